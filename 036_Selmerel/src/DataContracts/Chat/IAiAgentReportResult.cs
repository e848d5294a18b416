namespace Selmerel.DataContracts.Chat;

/// <summary>
/// A result an AI agent reports back for a session: a graph or a tabular report.
/// </summary>
public interface IAiAgentReportResult
{
    Guid ClientId { get; set; }
    long AiAgentJobId { get; set; }
    Guid SessionId { get; set; }
}
