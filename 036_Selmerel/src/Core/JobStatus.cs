/*
 * Job states stored as implicit integers counted from 0 in declaration order, so inserting or
 * reordering members changes the number of every later one. The EnumDescription text sometimes
 * differs from the member name.
 */
namespace Selmerel.Core
{
    public enum JobStatus
    {
        /// <summary>
        /// Unknown is 0, the value of any JobStatus that was never assigned.
        /// </summary>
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

        /// <summary>
        /// Completed, value 6, is described as "Success" rather than by its name.
        /// </summary>
        [EnumDescription("Success")]
        Completed,

        [EnumDescription("Terminating")]
        Terminating,

        /// <summary>
        /// AbortedByUser (8) is described as "Terminated" and TerminatedDueToError (9) as "Error",
        /// so text matched against descriptions must use those words, not the member names.
        /// </summary>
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
        
        /// <summary>
        /// Skipped (13) has no EnumDescription, like Invalid, NotStarted and the last five members.
        /// </summary>
        Skipped,
        
        [EnumDescription("Job Expired")]
        JobExpired,
        
        [EnumDescription("Job Limit Termination")]
        JobLimitTermination,

        [EnumDescription("Scheduled")]
        Scheduled,

        [EnumDescription("Not Yet Scheduled")]
        NotYetScheduled,
        /// <summary>
        /// From here on, members are declared one per line with their description inline;
        /// FinishedWithErrors is 18 and Confirmed is 60.
        /// </summary>
        [EnumDescription("Finished With Errors")]FinishedWithErrors,
        [EnumDescription("Waiting")]Waiting,
        [EnumDescription("Timed Out")]TimedOut,
        [EnumDescription("Verification Error")]VerificationError,
        [EnumDescription("Requested")]Requested,
        [EnumDescription("Ready")]Ready,
        [EnumDescription("No Effect")]NoEffect,
        [EnumDescription("Cancelling")]Cancelling,
        [EnumDescription("Picked")]Picked,
        [EnumDescription("Pending Error")]PendingError,
        [EnumDescription("Pending")]Pending,
        [EnumDescription("Not Executed")]NotExecuted,
        [EnumDescription("Deleted")]Deleted,
        [EnumDescription("Cancel Pending")]CancelPending,
        [EnumDescription("Write Failed")]WriteFailed,
        [EnumDescription("Suspended")]Suspended,
        [EnumDescription("Starting")]Starting,
        [EnumDescription("Ready For Execution")]ReadyForExecution,
        [EnumDescription("Read Failed")]ReadFailed,
        [EnumDescription("Production Verification Error")]ProductionVerificationError,
        [EnumDescription("Preview Completed")]PreviewCompleted,
        [EnumDescription("Pausing")]Pausing,
        [EnumDescription("Paused")]Paused,
        [EnumDescription("Not Scheduled")]NotScheduled,
        [EnumDescription("Lost")]Lost,
        [EnumDescription("In Progress Errors")]InProgressErrors,
        [EnumDescription("In Progress Cancelled")]InProgressCancelled,
        [EnumDescription("Held")]Held,
        [EnumDescription("Draft")]Draft,
        [EnumDescription("Disabled")]Disabled,
        [EnumDescription("Crashed")]Crashed,
        [EnumDescription("Completed Without Data")]CompletedWithoutData,
        [EnumDescription("Completed With Errors")]CompletedWithErrors,
        [EnumDescription("Closing")]Closing,
        [EnumDescription("Cached")]Cached,
        [EnumDescription("Acknowledging")]Acknowledging,
        [EnumDescription("Abnormal")]Abnormal,
        [EnumDescription("Other")]Other,
        [EnumDescription("Unable To Stop")]UnableToStop,
        [EnumDescription("Warnings")]Warnings,
        [EnumDescription("Failed Records Not Empty")]FailedRecordsNotEmpty,
        [EnumDescription("Added")]Added,
        [EnumDescription("Confirmed")]Confirmed,
        /// <summary>
        /// These last five members carry no EnumDescription; Paused_HoldingFutureJobs, the final
        /// one, is 65.
        /// </summary>
        ResourcesUnavailable,
        WaitingInQueue,
        WaitingOnResource,
        Completed_JobHasRecordErrors,
        Paused_HoldingFutureJobs,
    }
}
