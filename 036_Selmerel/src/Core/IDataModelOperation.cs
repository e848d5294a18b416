/*
 * A described operation that can be started and cancelled, with a CancelRequested flag and a
 * Progress event fed through RaiseProgressEvent.
 */
using System;

namespace Selmerel.Core
{
	public interface IDataModelOperation
	{
		string Description { get; }
		bool CancelRequested { get; }
		event EventHandler<ProgressEventArgs> Progress;
		void Cancel();
		void StartTask();
		void RaiseProgressEvent(string message, params object[] args);
	}
}
