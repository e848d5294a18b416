namespace Selmerel.Core
{
    /// <summary>
    /// Display text differs from some names: Completed shows "Success", AbortedByUser shows
    /// "Terminated", and TerminatedDueToError shows "Error". Invalid, NotStarted and Skipped have
    /// no description. The default value is Unknown.
    /// </summary>
    public enum JobStatus
    {
        [EnumDescription("Unknown")]
        Unknown,

        Invalid,

        NotStarted,

        [EnumDescription("Queued")]
        Queued,

        [EnumDescription("Initializing")]
        Initializing,

        [EnumDescription("Running")]
        Running,

        [EnumDescription("Success")]
        Completed,

        [EnumDescription("Terminating")]
        Terminating,

        [EnumDescription("Terminated")]
        AbortedByUser,

        [EnumDescription("Error")]
        TerminatedDueToError,

        [EnumDescription("Failed To Start")]
        FailedToStart,

        [EnumDescription("Hibernated")]
        Hibernated,

        [EnumDescription("Server shutdown")]
        TerminatedServerShutdown,
        
        Skipped,
        
        [EnumDescription("Job Expired")]
        JobExpired,
        
        [EnumDescription("Job Limit Termination")]
        JobLimitTermination,

        [EnumDescription("Scheduled")]
        Scheduled,

        [EnumDescription("Not Yet Scheduled")]
        NotYetScheduled,
        [EnumDescription("Failed")]Failed,
        [EnumDescription("Terminated")]Terminated,
        [EnumDescription("Error")]Error,
        [EnumDescription("Cancelled")]Cancelled,
        [EnumDescription("Finished With Errors")]FinishedWithErrors,
        [EnumDescription("Success")]Success,
        [EnumDescription("Stopped")]Stopped,
        [EnumDescription("Waiting")]Waiting,
        [EnumDescription("Timed Out")]TimedOut,
        [EnumDescription("Inactive")]Inactive,
        [EnumDescription("Aborted")]Aborted,
        [EnumDescription("Verification Error")]VerificationError,
        [EnumDescription("Requested")]Requested,
        [EnumDescription("Ready")]Ready,
        [EnumDescription("Processing")]Processing,
        [EnumDescription("No Effect")]NoEffect,
        [EnumDescription("Faulted")]Faulted,
        [EnumDescription("Cancelling")]Cancelling,
        [EnumDescription("Picked")]Picked,
        [EnumDescription("Pending Error")]PendingError,
        [EnumDescription("Pending")]Pending,
        [EnumDescription("Not Executed")]NotExecuted,
        [EnumDescription("Initialized")]Initialized,
        [EnumDescription("Deleted")]Deleted,
        [EnumDescription("Cancel Pending")]CancelPending,
        [EnumDescription("Write Failed")]WriteFailed,
        [EnumDescription("Terminated With Error")]TerminatedWithError,
        [EnumDescription("Terminated Forcefully")]TerminatedForcefully,
        [EnumDescription("Suspended")]Suspended,
        [EnumDescription("Stopping")]Stopping,
        [EnumDescription("Starting")]Starting,
        [EnumDescription("Ready For Execution")]ReadyForExecution,
        [EnumDescription("Read Failed")]ReadFailed,
        [EnumDescription("Production Verification Error")]ProductionVerificationError,
        [EnumDescription("Preview Completed")]PreviewCompleted,
        [EnumDescription("Pausing")]Pausing,
        [EnumDescription("Paused")]Paused,
        [EnumDescription("Not Yet Started")]NotYetStarted,
        [EnumDescription("Not Scheduled")]NotScheduled,
        [EnumDescription("Not Run")]NotRun,
        [EnumDescription("None")]None,
        [EnumDescription("Never")]Never,
        [EnumDescription("Lost")]Lost,
        [EnumDescription("Killed")]Killed,
        [EnumDescription("Initial")]Initial,
        [EnumDescription("In Progress Errors")]InProgressErrors,
        [EnumDescription("In Progress Cancelled")]InProgressCancelled,
        [EnumDescription("Held")]Held,
        [EnumDescription("Finished")]Finished,
        [EnumDescription("Fatal Error")]FatalError,
        [EnumDescription("Expired")]Expired,
        [EnumDescription("Draft")]Draft,
        [EnumDescription("Disabled")]Disabled,
        [EnumDescription("Crashed")]Crashed,
        [EnumDescription("Completed Without Data")]CompletedWithoutData,
        [EnumDescription("Completed With Errors")]CompletedWithErrors,
        [EnumDescription("Closing")]Closing,
        [EnumDescription("Cancel Requested")]CancelRequested,
        [EnumDescription("Cached")]Cached,
        [EnumDescription("Acknowledging")]Acknowledging,
        [EnumDescription("Abnormal")]Abnormal,
        [EnumDescription("Passed")]Passed,
        [EnumDescription("Other")]Other,
        [EnumDescription("Unable To Stop")]UnableToStop,
        [EnumDescription("Warnings")]Warnings,
        [EnumDescription("Failed Records Not Empty")]FailedRecordsNotEmpty,
        [EnumDescription("Added")]Added,
        [EnumDescription("Confirmed")]Confirmed,
        ResourcesUnavailable,
        WaitingInQueue,
        WaitingOnResource,
        NotRunning,
        Completed_JobHasRecordErrors,
        Errored,
        Paused_HoldingFutureJobs,
        TerminatingJob
    }
}
