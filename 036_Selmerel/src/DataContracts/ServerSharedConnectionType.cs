namespace Selmerel.DataContracts;

/// <summary>
/// Kinds of shared connection the server can hold; None is the first member and therefore the
/// default value.
/// </summary>
public enum ServerSharedConnectionType
{
    None,
    Database,
    CloudFile,
    NoSql,
    RestApi,
    Email,
    Erp,
    LLM,
    Mcp,
    File,
    FileConnection,
    MongoDb,
    Destination,
    TargetDb,
    SapBapi,
    S3Cloud,
    PostgreSQL,
    DynamoDB,
    DatabaseInfo,
    DataPipelineConnection,
    Cassandra,
    Cache,
    ADO,
    CloudConnection,
    DatabaseConnection,
    RestConnection
}
