namespace Selmerel.NoSql;

/// <summary>
/// Holds the rule functions a MongoDB filter may call; only the "Default" map is created.
/// </summary>
public class MongoDbFunctionManager
{
    private const string Default = "Default";

    private readonly Dictionary<string, MongoDbFunctionMap> Maps = new() { { Default, new MongoDbFunctionMap() } };

    public MongoDbFunctionMap DefaultMap => Maps[Default];
}
