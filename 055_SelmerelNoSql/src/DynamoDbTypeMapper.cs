using Selmerel.Core;
using Selmerel.NoSql.DynamoDbEnums;

namespace Selmerel.NoSql;

/// <summary>
/// Maps DynamoDB attribute kinds to the product's data types and sort key options to PartiQL operators.
/// </summary>
public static class DynamoDbTypeMapper
{
    public static DataType GetDataType(DynamoDataTypes dynamoDataType)
    {
        return dynamoDataType switch
        {
            DynamoDataTypes.Num => DataType.Real,
            DynamoDataTypes.Binary => DataType.Binary,
            DynamoDataTypes.Bool => DataType.Boolean,
            _ => DataType.String
        };
    }

    /// <summary>
    /// The PartiQL comparison operator of a sort key option; Between and BeginsWith are written by the caller.
    /// </summary>
    public static string GetSortType(DynamoSortKeyOptions option)
    {
        return option switch
        {
            DynamoSortKeyOptions.LessThan => "<",
            DynamoSortKeyOptions.LessThanOrEqual => "<=",
            DynamoSortKeyOptions.GreaterThan => ">",
            DynamoSortKeyOptions.GreaterThanOrEqual => ">=",
            _ => "="
        };
    }

    public static void GetDynamoDbDataTypes(DataType dataType, List<string> listDbTypes)
    {
        switch (dataType)
        {
            case DataType.String:
                listDbTypes.Add(DynamoDataTypes.Str.ToString());
                break;
            case DataType.Boolean:
                listDbTypes.Add(DynamoDataTypes.Bool.ToString());
                break;
            case DataType.Binary:
                listDbTypes.Add(DynamoDataTypes.Binary.ToString());
                break;
            case DataType.Real:
            case DataType.Decimal:
            case DataType.Integer:
                listDbTypes.Add(DynamoDataTypes.Num.ToString());
                break;
        }
    }
}
