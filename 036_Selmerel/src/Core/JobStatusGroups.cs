/*
 * Job status filter groups; All is 0 and therefore the default.
 */
namespace Selmerel.Core;

public enum JobStatusGroups
{
    All,
    Queued,
    Running,
    Error,
    Done,
    Success,
    Terminated,
    TerminatedServerShutdown,
    Hibernated,
    Active,
    WithoutError,
}
