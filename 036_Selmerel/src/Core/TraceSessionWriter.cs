/*
 * Writes trace items under one trace session. Initialize has the current server create a session
 * from SessionName, Description and DocumentPath, so set those first. Each WriteTrace stamps the
 * item with the session id and sends it through a new TraceWriterImp built on the host.
 */
namespace Selmerel.Core;

public class TraceSessionWriter
{
    /// <summary>
    /// -1 means no session yet; items written before Initialize carry -1.
    /// </summary>
    public long TraceSessionId { get; set; } = -1;

    private readonly IServerComponentHost Host;

    public TraceSessionWriter(IServerComponentHost host)
    {
        Host = host;
    }

    public string? SessionName { get; set; }
    public string? Description { get; set; }
    public string? DocumentPath { get; set; }
    private ITransferServerProxy? Server => JaldaLinContext.Client.Servers.Current;

    public void Initialize()
    {
        if (TraceSessionId == -1)
        {
            TraceSessionId = GetSessionId();
        }
    }

    // Gets the trace session id to which all the trace items are persisted
    public long GetSessionId()
    {
        // Each call creates a new session on the server without storing the id; only Initialize
        // keeps it.
        TraceSession traceSession = new() { Document = DocumentPath, SessionName = SessionName, Description = Description };

        return Server!.CreateNewTraceSession(traceSession);
    }

    private TraceWriterImp CreateTraceWriter()
    {
        return new TraceWriterImp(Host);
    }

    public void WriteTrace(string message, TraceSeverity severity = TraceSeverity.Info)
    {
        CreateTraceWriter().Write(new TraceItem(message, severity) { TraceSessionId = TraceSessionId });
    }

    public void WriteTrace(TraceItem traceItem)
    {
        traceItem.TraceSessionId = TraceSessionId;
        CreateTraceWriter().Write(traceItem);
    }
}
