/*
 * Holds a JSON schema token along with the action's name and a trace writer, so trace messages
 * carry the action name as a prefix; nothing is traced when the writer is null.
 */
using Selmerel.Core;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer;

internal class UnionContext
{
    public JToken Schema { get; set; }
    private readonly TraceWriter _traceWriter;
    private readonly string _actionName;
    public UnionContext(TraceWriter traceWriter, string actionName)
    {
        _traceWriter = traceWriter;
        _actionName = actionName;
    }

    public void Trace(string message, TraceSeverity severity = TraceSeverity.Verbose)
    {
        _traceWriter?.Write(new TraceItem($"{_actionName}: {message}", severity) { Level = FileTraceLevel.Response});
    }

    public void TraceWarning(string message) => Trace(message, TraceSeverity.Warning);

}
