namespace Selmerel.Core.AI;

public class AiIdeContext
{
    /// <summary>
    /// Context sent by the server when requesting context from the client
    /// </summary>
    public string? ContextRequestId { get; set; }
    
    /// <summary>
    /// Context data for each window type
    /// </summary>
    public AiDataPrepWindowInfo? DataPrepWindowInfo { get; set; }
    public AiReportMinerWindowInfo? ReportMinerWindowInfo { get; set; }
    public AiDataModelWindowInfo? DataModelWindowInfo { get; set; }
}
