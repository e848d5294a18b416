/*
 * A disposable processor that holds a listener, raises EventOccurred and can be stopped.
 */
using System;

namespace Selmerel.Core
{
	public interface IEventProcessor : IProcessor, IDisposable
	{
		EventListener Listener { get; set; }

		event EventHandler<EventProcessorEventArgs> EventOccurred;

		void Stop();
	}
}
