/*
 * Decides whether a trace event passes a file trace level by its integer value. None and Job pass
 * values below 2000, Action below 3000 and Detailed below 4000, and any other level passes
 * nothing. For example, value 2500 passes only Action and Detailed.
 */
namespace Selmerel.Core;

public static class TraceEventMethods
{
    public static bool IsOkForTraceLevel(this TraceEvent value, FileTraceLevel level)
    {
        var eventValue = (int)value;

        return level switch
        {
            FileTraceLevel.None or FileTraceLevel.Job => eventValue < 2000,
            FileTraceLevel.Action => eventValue < 3000,
            FileTraceLevel.Detailed => eventValue < 4000,
            _ => false
        };
    }
}
