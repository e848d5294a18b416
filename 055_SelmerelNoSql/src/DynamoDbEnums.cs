namespace Selmerel.NoSql.DynamoDbEnums;

/// <summary>
/// How a DynamoDB source reads its table: Query reads by partition key (and sort key condition),
/// Scan reads the whole table.
/// </summary>
public enum DynamoDbActions
{
    Query,
    Scan
}

/// <summary>
/// Key types of a DynamoDB key schema; ToString gives the name the service reports.
/// </summary>
public enum DynamoDbKeys
{
    HASH,
    RANGE
}

/// <summary>
/// Conditions on the sort key of a Query; Between takes two values.
/// </summary>
public enum DynamoSortKeyOptions
{
    [Selmerel.Core.EnumDescription("=")]
    Equal,
    [Selmerel.Core.EnumDescription("<")]
    LessThan,
    [Selmerel.Core.EnumDescription("<=")]
    LessThanOrEqual,
    [Selmerel.Core.EnumDescription(">")]
    GreaterThan,
    [Selmerel.Core.EnumDescription(">=")]
    GreaterThanOrEqual,
    [Selmerel.Core.EnumDescription("Between")]
    Between,
    [Selmerel.Core.EnumDescription("Begins with")]
    BeginsWith
}

/// <summary>
/// The sort key conditions offered where Begins with does not apply (a numeric sort key);
/// the numbers match DynamoSortKeyOptions, so a value converts between the two.
/// </summary>
public enum DynamoSortKeyOptionsWithoutBeginsWith
{
    [Selmerel.Core.EnumDescription("=")]
    Equal,
    [Selmerel.Core.EnumDescription("<")]
    LessThan,
    [Selmerel.Core.EnumDescription("<=")]
    LessThanOrEqual,
    [Selmerel.Core.EnumDescription(">")]
    GreaterThan,
    [Selmerel.Core.EnumDescription(">=")]
    GreaterThanOrEqual,
    [Selmerel.Core.EnumDescription("Between")]
    Between
}
