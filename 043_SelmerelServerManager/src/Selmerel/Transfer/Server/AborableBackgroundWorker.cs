using System.ComponentModel;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Background worker that can be told to stop at once. Threads cannot be aborted on .NET, so
	/// StopImmediately asks for cancellation and marks the worker stopped; a completion that
	/// arrives afterwards sees StopCalled and is ignored by its caller.
	/// </summary>
	public class AborableBackgroundWorker : BackgroundWorker
	{
		public bool StopCalled { get; private set; }

		public void StopImmediately(bool abortThread)
		{
			StopCalled = true;

			if (WorkerSupportsCancellation)
			{
				CancelAsync();
			}
		}
	}
}
