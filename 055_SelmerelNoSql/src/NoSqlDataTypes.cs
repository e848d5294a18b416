/*
 * Maps a generic DataType to the type names a NoSQL provider uses, filling a new list for the
 * caller.
 */
using Selmerel.Core;

namespace Selmerel.NoSql;

public class NoSqlDataTypes
{
    /// <summary>
    /// The provider picks the mapper, and that mapper adds to the list created here. A provider
    /// without a case returns the list empty.
    /// </summary>
    public static List<string> GetDbDataTypes(NoSqlProviderType provider, DataType dataType)
    {
        List<string> listDbDataTypes = [];
        switch (provider)
        {
            case NoSqlProviderType.MongoDb:
                GetMongoDataTypes(dataType, listDbDataTypes);
                break;
            case NoSqlProviderType.Cassandra:
                CassandraTypeMapper.GetCassandraDataTypes(dataType, listDbDataTypes);
                break;
            case NoSqlProviderType.DynamoDb:
                DynamoDbTypeMapper.GetDynamoDbDataTypes(dataType, listDbDataTypes);
                break;
        }

        return listDbDataTypes;
    }

    /// <summary>
    /// Adds one MongoDB type name for each supported DataType. Integer maps to Int64, Real to
    /// Double and Decimal to Decimal128, so integers get the 64-bit type. Any other DataType adds
    /// nothing, leaving the caller's list unchanged.
    /// </summary>
    public static void GetMongoDataTypes(DataType dataType, List<string> listDbTypes)
    {
        switch (dataType)
        {
            case DataType.String:
                listDbTypes.Add(MongoDbEnums.MongoDataTypes.String.ToString());
                break;
            case DataType.Boolean:
                listDbTypes.Add(MongoDbEnums.MongoDataTypes.Boolean.ToString());
                break;
            case DataType.Date:
                listDbTypes.Add(MongoDbEnums.MongoDataTypes.Date.ToString());
                break;
            case DataType.TimeStamp:
                listDbTypes.Add(MongoDbEnums.MongoDataTypes.Timestamp.ToString());
                break;
            case DataType.Decimal:
                listDbTypes.Add(MongoDbEnums.MongoDataTypes.Decimal128.ToString());
                break;
            case DataType.Real:
                listDbTypes.Add(MongoDbEnums.MongoDataTypes.Double.ToString());
                break;
            case DataType.Binary:
                listDbTypes.Add(MongoDbEnums.MongoDataTypes.Binary.ToString());
                break;
            case DataType.Integer:
                listDbTypes.Add(MongoDbEnums.MongoDataTypes.Int64.ToString());
                break;
        }
    }
}
