/*
 * Chooses how much file tracing to write, with None as zero.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum FileTraceLevel
{
    None,
    Job,
    Action,
    Detailed,
    Info,
    Response,
    Informational,
    Dataflow
}
