namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Server action types definition.
    /// </summary>
    public static class ServerActionTypes
    {
        /// <summary>
        /// email Job monitoring info
        /// </summary>
        public const string EmailJobMonitoringInfo = "GetJobMonitoringInfo";

        /// <summary>
        /// Email server monitoring info Email
        /// </summary>
        public const string EmailServerInfo = "GetServerInfo";
        
        /// <summary>
        /// Action name strings; the string value is what gets matched, so renaming the string
        /// breaks callers.
        /// </summary>
        public const string SuspendNewJobStart = "SuspendNewJobStart";
        /// <summary>
        /// Pairs with SuspendNewJobStart and undoes it.
        /// </summary>
        public const string ResumeNewJobStart = "ResumeNewJobStart";
    }
}
