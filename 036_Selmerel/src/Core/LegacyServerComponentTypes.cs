/*
 * Each component is one bit, from JobManager (1) to CacheInfoManager (2097152). The enum has no
 * Flags attribute, so ToString on a combination that is not a named member prints its number
 * instead of names. All ORs every member from JobManager through JobManagerRt, the twenty bits 1
 * to 524288, giving 1048575. It includes the three members marked EnumDisabled and leaves out
 * DeploymentManager and CacheInfoManager.
 */
namespace Selmerel.Core;

public enum LegacyServerComponentTypes
{
    None = 0,
    JobManager = 1,
    ScheduledJobManager = 2,
    Scheduler = 4,
    FileDropListener = 8,
    DroppedFileProcessor = 16,
    [EnumDisabled(true)] RealTimeManager = 32,
    RequestProcessor = 64,
    ServerHealthMonitor = 128,
    FailoverProcessor = 256,
    ConfigUiSupport = 512,
    InProcJobManager = 1024,
    [EnumDisabled(true)] RtEventListenerManager = 2048,
    [EnumDisabled(true)] RtEventSubscriberManager = 4096,
    PreviewJobManager = 8192,
    ClientHealthManager = 16384,
    PortalManager = 32768,
    DbAgent = 65536,
    VirtualDataModel = 131072,
    Authorization = 262144,
    JobManagerRt = 524288,
    DeploymentManager = 1048576,
    CacheInfoManager = 2097152,
    All = JobManager | ScheduledJobManager | Scheduler | FileDropListener | DroppedFileProcessor |
          RealTimeManager | RequestProcessor | ServerHealthMonitor | FailoverProcessor | ConfigUiSupport |
          InProcJobManager | RtEventListenerManager | RtEventSubscriberManager | PreviewJobManager |
          ClientHealthManager | PortalManager | DbAgent | VirtualDataModel | Authorization | JobManagerRt,
}
