using MongoDB.Bson;

namespace Selmerel.NoSql;

/// <summary>
/// Maps BSON values to plain .NET values that serialize as ordinary JSON: documents become dictionaries,
/// arrays lists, ObjectIds their hex text, Decimal128 decimals, timestamps and dates UTC DateTimes,
/// UUID binaries Guids and other binaries byte arrays; null and undefined become null.
/// </summary>
public static class CustomBsonTypeMapper
{
    public static Dictionary<string, object> MapToDotNetValue(BsonDocument document)
    {
        var result = new Dictionary<string, object>();
        foreach (var element in document.Elements)
        {
            result[element.Name] = MapToDotNetValue(element.Value);
        }

        return result;
    }

    public static object MapToDotNetValue(BsonValue value)
    {
        switch (value.BsonType)
        {
            case BsonType.Document:
                return MapToDotNetValue(value.AsBsonDocument);
            case BsonType.Array:
                return value.AsBsonArray.Select(MapToDotNetValue).ToList();
            case BsonType.ObjectId:
                return value.AsObjectId.ToString();
            case BsonType.Decimal128:
                return (decimal)value.AsDecimal128;
            case BsonType.DateTime:
                return value.ToUniversalTime();
            case BsonType.Timestamp:
                return DateTimeOffset.FromUnixTimeSeconds(value.AsBsonTimestamp.Timestamp).UtcDateTime;
            case BsonType.Binary:
                var binary = value.AsBsonBinaryData;
                return binary.SubType is BsonBinarySubType.UuidStandard or BsonBinarySubType.UuidLegacy
                    ? binary.ToGuid(binary.SubType == BsonBinarySubType.UuidStandard ? GuidRepresentation.Standard : GuidRepresentation.CSharpLegacy)
                    : binary.Bytes;
            case BsonType.RegularExpression:
                return value.AsBsonRegularExpression.ToString();
            case BsonType.JavaScript:
                return value.AsBsonJavaScript.Code;
            case BsonType.JavaScriptWithScope:
                return value.AsBsonJavaScriptWithScope.Code;
            case BsonType.Symbol:
                return value.AsBsonSymbol.Name;
            case BsonType.MinKey:
            case BsonType.MaxKey:
                return value.ToString();
            case BsonType.Null:
            case BsonType.Undefined:
                return null;
            default:
                return BsonTypeMapper.MapToDotNetValue(value);
        }
    }
}
