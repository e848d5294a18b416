namespace Selmerel.NoSql;

/// <summary>
/// DynamoDB attribute kinds a layout field can hold; ToString gives the type name shown for the field.
/// </summary>
public enum DynamoDataTypes
{
    Str,
    Num,
    Binary,
    Bool,
    Null
}
