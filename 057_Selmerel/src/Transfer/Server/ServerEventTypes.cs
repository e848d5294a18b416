namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Defines the types of the events.
    /// </summary>
    public static class ServerEventTypes
    {
        /// <summary>
        /// Job Manager
        /// </summary>
        public const string JobManager = "JobManager";

        /// <summary>
        /// Email event type.
        /// </summary>
        public const string Email = "Email";

        /// <summary>
        /// Scheduler
        /// </summary>
        public const string Scheduler = "Scheduler";

        /// <summary>
        /// File drop event
        /// </summary>
        public const string FileDrop = nameof(FileDrop);

        /// <summary>
        /// DB Table Change event
        /// </summary>
        public const string DbTableChange = nameof(DbTableChange);
        
        /// <summary>
        /// Web service, available in deployed projects only.
        /// </summary>
        public const string WsInput = nameof(WsInput);

        /// <summary>
        /// Message queue input, available in deployed projects only.
        /// </summary>
        public const string MqInput = nameof(MqInput);
    }
}
