namespace Selmerel.NoSql;

/// <summary>
/// MongoDB choices shared by the NoSQL type mapping and the MongoDB writer.
/// </summary>
public static class MongoDbEnums
{
    /// <summary>
    /// BSON type names offered for a column; ToString gives the name shown for the type.
    /// </summary>
    public enum MongoDataTypes
    {
        String,
        Boolean,
        Date,
        Timestamp,
        Decimal128,
        Double,
        Binary,
        Int64
    }

    /// <summary>
    /// Acknowledgement the writer asks for; Acknowledged, the MongoDB default, is the default.
    /// </summary>
    public enum WriteConcern
    {
        Acknowledged,
        MultiReplicaAcknowledged,
        Majority,
        OneReplica,
        TwoReplica
    }

    /// <summary>
    /// Whether a bulk write stops at the first failing document (Ordered) or goes on with the rest.
    /// </summary>
    public enum BulkInsertType
    {
        Ordered,
        Unordered
    }
}
