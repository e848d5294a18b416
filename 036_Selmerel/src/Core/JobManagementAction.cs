namespace Selmerel.Core;

/// <summary>
/// Start, Resume, Rerun and Terminate match calls of the same names on the proxy interfaces.
/// </summary>
public enum JobManagementAction
{
    Start,
    Resume,
    Rerun,
    StartIfNotRunning,
    SaveMonitoringInfo,
    Terminate,
    Restart,
    TerminateProcess,
    Submit,
    StartNewOrIgnore,
    Run,
    Create,
    Terminating,
    Terminated,
    Skip,
    SaveJobInfo,
    PullJob,
    None,
    ForceStart,
    Execution,
    DequeueStart,
    CreateTerminateStart,
    CreateIfNotRunning,
    Complete,
    Abort
}
