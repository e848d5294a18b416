namespace Selmerel.Core
{
    /// <summary>
    /// A call from one agent to another stored agent: the agent's name and the task it is handed.
    /// </summary>
    public class AgentInvocationRequest
    {
        /// <summary>
        /// The name of the agent to invoke
        /// </summary>
        public string AgentName { get; set; } = string.Empty;

        /// <summary>
        /// The task or question the invoked agent works on
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// Optional information the invoked agent needs for the task
        /// </summary>
        public string Context { get; set; }

        /// <summary>
        /// The message followed by the context, if any; empty when neither is given.
        /// </summary>
        public string ToFormattedMessage()
        {
            if (string.IsNullOrWhiteSpace(Context))
                return Message ?? string.Empty;

            return string.IsNullOrWhiteSpace(Message)
                ? Context
                : $"{Message}{Environment.NewLine}{Environment.NewLine}Context:{Environment.NewLine}{Context}";
        }
    }
}
