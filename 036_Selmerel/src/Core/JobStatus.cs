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
        NotYetScheduled
    }
}
