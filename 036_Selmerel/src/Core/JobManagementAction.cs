/*
 * Job actions. Start is 0 and so is the default value, while None is 9.
 */
namespace Selmerel.Core;

public enum JobManagementAction
{
    Start,
    Resume,
    Rerun,
    StartIfNotRunning,
    SaveMonitoringInfo,
    Terminate,
    Restart,
    Terminating,
    PullJob,
    None,
    Execution,
    DequeueStart,
}
