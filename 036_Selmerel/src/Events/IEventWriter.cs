using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Selmerel.Events
{
    /// <summary>
    /// Writes queued events; the queueing members come from IEventConsumer.
    /// </summary>
    public interface IEventWriter : IEventConsumer, IAsyncDisposable, IDisposable
    {
        /// <summary>
        /// Helps to prevent Deadlocks from occurring.
        /// Each logical flow in .NET (e.g., an async method or explicit yield context) gets its own independent AsyncLocal state, not shared with sibling branches.
        /// </summary>
        AsyncLocal<bool> IsWritingEvent { get; }

        FilePath TempFilePath { get; set; }
        Guid RunId { get; }

        /// <summary>
        /// Takes a whole batch of events in one call.
        /// </summary>
        void Write(List<BaseEvent> baseEvent);
    }
}
