namespace Selmerel.Core;

/// <summary>
/// One page of the server event log as a web grid asks for it: paging (Start, Limit), sort column
/// and order, severity, search text and a date range given as "dd/MM/yyyy hh:mm:ss tt" text.
/// </summary>
public class ServerLogsRequestDTO
{
    public int Start { get; set; }

    public int Limit { get; set; }

    public string SortColumnName { get; set; }

    public SortOrder SortOrder { get; set; }

    public ServerEventSeverity Severity { get; set; }

    public string Search { get; set; }

    public string FromDate { get; set; }

    public string ToDate { get; set; }
}
