/*
 * Turns one filter query parameter of an API request into a filter condition. FilterParamParser
 * reads the operator from the brackets in the parameter key, matches it against the
 * RestFilterOperator names and stores that enum's description as the operator.
 * FilterParsedParameterInfo then renders the condition as expression text, quoting the value
 * unless the type is numeric or boolean and the value parses as one. It also maps the operator to
 * a SQL binary operator type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Server;

public class FilterParamParser : IParameterParser
{
    private readonly ExpressionParamInfo Field;
    protected KeyValuePair<string, string>? ParsePair;

    /// <summary>
    /// The pair is the query key and value. BuildParameterInfo and GetOperator read
    /// ParsePair.Value, which throws InvalidOperationException when no pair was given.
    /// </summary>
    public FilterParamParser(ExpressionParamInfo field, KeyValuePair<string, string>? pair)
    {
        Field = field;
        ParsePair = pair;
    }

    public virtual FilterParsedParameterInfo BuildParameterInfo()
    {
        return new FilterParsedParameterInfo 
        {
            Name = Field.Name,
            DataType = Field.DataType,
            Value = ParsePair.Value.Value,
            Operator = GetOperator()
        };
    }

    protected string GetOperator()
    {
        var operation = ParsePair.Value.Key;

        var length = operation.Length;

        // For key "price[gt]" the '[' is at 5, so scanning starts at 6 and collects "gt" up to
        // ']'. Without a '[' IndexOf gives -1, scanning starts at 0 and the whole key is
        // collected, which then fails the operator match unless it equals an operator name.
        var index = operation.IndexOf('[');

        index++;

        var builder = new StringBuilder();

        while (index < length && operation[index] != ']')
        {
            builder.Append(operation[index]);
            index++;
        }

        var value = builder.ToString();

        if (string.IsNullOrWhiteSpace(value))
        {
            throw new SelmerelApiBadRequestException(Localizable.Strings.OperatorMustBeProvidedAfterTheFieldName, "https://docs.vendor.example/projects/data-services/en/latest/develop/enable-filter-and-sort-functionalities.html");
        }

        return ParseOperator(value);
    }
    
    private string ParseOperator(string direction)
    {
        var operators = EnumProcessor.GetAllValues(typeof(RestFilterOperator)).Cast<RestFilterOperator>();
        
        foreach (var op in operators)
        {
            // Matching is by exact, case-sensitive enum name, and the returned value is the enum's
            // description rather than its name.
            if (op.ToString() == direction)
            {
                return EnumProcessor.GetDescription(op);
            }
        }
        
        throw new SelmerelApiBadRequestException(string.Format(Localizable.Strings.P1IsNotAValidOperator, direction), "https://docs.vendor.example/projects/data-services/en/latest/develop/enable-filter-and-sort-functionalities.html");
    }
}

public class FilterParsedParameterInfo : NamedBase
{
    public string Value { get; set; }

    public DataType DataType { get; set; } = DataType.String;

    public string Operator { get; set; }

    public string GetExpressionText()
    {
        if (string.IsNullOrEmpty(Value))
        {
            return string.Empty;
        }

        // Integer field Age with ">" and " 30 " gives "Age > 30". The same field with "abc" fails
        // the parse and is quoted as 'abc'. A Real value such as "NaN" is also quoted because it
        // is not finite.
        if (!RequireQuotes(DataType) && IsLiteral(DataType, Value))
        {
            return $"{Name} {Operator} {Value.Trim()}";
        }

        // Single quotes are doubled, so O'Brien becomes 'O''Brien'.
        return $"{Name} {Operator} '{Value.Replace("'", "''")}'";
    }

    private static bool IsLiteral(DataType datatype, string value)
    {
        if (datatype == DataType.Integer)
        {
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
        }

        if (datatype == DataType.Boolean)
        {
            return bool.TryParse(value, out _);
        }

        if (datatype == DataType.Real)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
                   && double.IsFinite(number);
        }

        if (datatype == DataType.Decimal)
        {
            return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        return false;
    }

    private bool RequireQuotes(DataType datatype)
    {
        return datatype != DataType.Integer
               && datatype != DataType.Boolean
               && datatype != DataType.Real
               && datatype != DataType.Decimal;
    }
    
    public SqlBinaryOperatorType GetSqlBinaryOperatorType()
    {
        // Integer, Boolean, Real and Decimal use the plain mapping. Other types use the string
        // mapping, where = becomes Like and other operators fall back to the plain mapping, and an
        // unrecognized operator maps to Equal.
        if (!RequireQuotes(DataType))
        {
            return SqlOperator();
        }
        
        return StrTypeOperator();
    }

    private SqlBinaryOperatorType SqlOperator()
    {
        return Operator switch
        {
            "=" => SqlBinaryOperatorType.Equal,
            "!=" => SqlBinaryOperatorType.NotLike,
            ">" => SqlBinaryOperatorType.GreaterThan,
            "<" => SqlBinaryOperatorType.LessThan,
            ">=" => SqlBinaryOperatorType.GreaterThanEqual,
            "<=" => SqlBinaryOperatorType.LessThanOrEqual,
            _ => SqlBinaryOperatorType.Equal
        };
    }
    
    private SqlBinaryOperatorType StrTypeOperator()
    {
        return Operator switch
        {
            "=" => SqlBinaryOperatorType.Like,
            "!=" => SqlBinaryOperatorType.NotLike,
            _ => SqlOperator()
        };
    }
}
