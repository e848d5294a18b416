namespace Selmerel.Core.AI.MCP.Services;

/// <summary>
/// A null Columns means the request names no columns.
/// </summary>
public class CreateListReportRequest: BaseReportRequest
{
    /// <summary>
    /// Optional columns to save on the list report
    /// </summary>
    
    public Tuple<string, string>[]? Columns { get; set; }
}
