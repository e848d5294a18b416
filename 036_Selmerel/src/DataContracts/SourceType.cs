namespace Selmerel.DataContracts;

/// <summary>
/// Data source kinds; None is the first member and therefore the default value.
/// </summary>
public enum SourceType
{
    None,
    Excel,
    Delimited,
    ReportModel,
    DatabaseTable,
    DatabaseInfo,
    Dataprep,
    Connection,
    Lookup,
    XML,
    SharedAction,
    FileConnection,
    SharedVMConnection,
    SharedLLMConnection,
    ApiClient,
    Json,
    Default,
    SharedLookup,
    Database,
    SharedConnection,
    DataPrepFlow,
    Workflow,
    VirtualTable,
    Query,
    OpenApiClient,
    JsonFile,
    ExcelFile,
    DelimitedFile,
    DataFlow,
    CustomDataFlow
}
