using MongoDB.Bson;
using MongoDB.Driver;
using Selmerel.RulesEngine;
using static Selmerel.Localization.Localizable;

namespace Selmerel.NoSql;

/// <summary>
/// The rule functions a MongoDB filter supports, by name (case-insensitive). A filter compares fields with
/// values, so each function is evaluated here on its argument values and its result becomes the value
/// compared: for example Name = ToUpper('smith') compares Name with "SMITH".
/// </summary>
public class MongoDbFunctionMap
{
    private readonly Dictionary<string, Func<BsonValue[], BsonValue>> Functions = new(StringComparer.OrdinalIgnoreCase);

    public MongoDbFunctionMap()
    {
        Build();
    }

    public bool CheckIfFunctionSupportedByName(string functionName)
    {
        return functionName != null && Functions.ContainsKey(functionName);
    }

    /// <summary>
    /// The value of the function node for the argument values; throws when the function is not supported.
    /// </summary>
    public BsonValue GetMongoDbFunction(IMongoCollection<BsonDocument> mongoCollection, AeFunction node, BsonValue[] args)
    {
        var name = node.Function?.Name ?? node.Left?.Expression;
        if (name == null || !Functions.TryGetValue(name, out var function))
        {
            throw new NotSupportedException(string.Format(Messages.FunctionP0IsNotSupported.Text, name));
        }

        return function(args);
    }

    private void Build()
    {
        Functions.Add("ToUpper", args => args[0].IsBsonNull ? BsonNull.Value : args[0].ToString().ToUpperInvariant());
        Functions.Add("ToLower", args => args[0].IsBsonNull ? BsonNull.Value : args[0].ToString().ToLowerInvariant());
        Functions.Add("Trim", args => args[0].IsBsonNull ? BsonNull.Value : args[0].ToString().Trim());
        Functions.Add("Length", args => args[0].IsBsonNull ? BsonNull.Value : args[0].ToString().Length);
        Functions.Add("Concatenate", args => string.Concat(args.Where(arg => !arg.IsBsonNull).Select(arg => arg.ToString())));
        Functions.Add("Now", _ => new BsonDateTime(DateTime.UtcNow));
        Functions.Add("Year", args => ToDateTime(args[0]).Year);
        Functions.Add("Month", args => ToDateTime(args[0]).Month);
        Functions.Add("Day", args => ToDateTime(args[0]).Day);
        Functions.Add("Hour", args => ToDateTime(args[0]).Hour);
        Functions.Add("Minute", args => ToDateTime(args[0]).Minute);
        Functions.Add("Second", args => ToDateTime(args[0]).Second);
        Functions.Add("Round", args => args.Length > 1
            ? Math.Round(args[0].ToDouble(), args[1].ToInt32(), MidpointRounding.AwayFromZero)
            : Math.Round(args[0].ToDouble(), MidpointRounding.AwayFromZero));
        Functions.Add("Floor", args => Math.Floor(args[0].ToDouble()));
        Functions.Add("Ceiling", args => Math.Ceiling(args[0].ToDouble()));
    }

    /// <summary>
    /// A BSON date as UTC; text is parsed as a date.
    /// </summary>
    private static DateTime ToDateTime(BsonValue value)
    {
        return value.IsValidDateTime ? value.ToUniversalTime() : DateTime.Parse(value.ToString());
    }
}
