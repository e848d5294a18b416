using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Interface of event processor. This interface is used to raise an server event
    /// </summary>
    public interface IServerEventProcessor : IProcessor
    {
        /// <summary>
        /// Gets or sets the flag indicating that this instance is in the process of raising event
        /// </summary>
        bool IsRaising { get; set; }

        /// <summary>
        /// Raised when this instance is closing.
        /// </summary>
        event EventHandler<System.EventArgs> Closing;
    }
}
