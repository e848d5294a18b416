namespace Selmerel.Core
{
    /// <summary>
    /// Who gets mail about the server's status, on which status events, and at which times of day
    /// when SendStatusAtSpecifiedTimes is set.
    /// </summary>
    [Serializable]
    public class ServerStatusNotificationSetup
    {
        public ServerStatusEvent ServerStatusEvent { get; set; } = ServerStatusEvent.None;

        public List<string> Recipients { get; set; } = new List<string>();

        public bool SendStatusAtSpecifiedTimes { get; set; }

        /// <summary>
        /// Times of day, measured from midnight.
        /// </summary>
        public List<TimeSpan> NotificationTimes { get; set; } = new List<TimeSpan>();
    }
}
