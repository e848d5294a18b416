namespace Selmerel.Core.AI.MCP.Services;

/// <summary>
/// Fields shared by every report and chart request. The string fields default to empty rather than
/// null; only Title may be null.
/// </summary>
public abstract class BaseReportRequest
{
    /// <summary>
    /// The query to run for the report 
    /// </summary>
    public string Query { get; set; } = String.Empty;
    
    /// <summary>
    /// The title to use for the report
    /// </summary>
    public string? Title { get; set; }
  
    public string ArtifactPath { get; set; } = String.Empty;

    public string TargetCellId { get; set; } = String.Empty;
}
