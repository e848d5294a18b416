using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Interface of event data
    /// </summary>
    public interface IServerEventData
    {
        /// <summary>
        /// Gets or sets Event type
        /// </summary>
        string EventType { get; set; }

        /// <summary>
        /// Creates a new instance of <see cref="IServerEventProcessor"/> to raise this event.
        /// </summary>
        /// <returns>A new instance of <see cref="IServerEventProcessor"/> to raise this event.</returns>
        IServerEventProcessor CreateProcessor();
    }
}
