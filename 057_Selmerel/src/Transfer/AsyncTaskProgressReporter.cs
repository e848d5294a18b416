/*
 * Publishes progress, highlighted, warning and error messages through the Progress event, with the
 * reporter as sender and each message carrying a severity and a completed flag. Cancellation is
 * cooperative: Cancel only sets CancelRequested, so running work has to poll that flag itself.
 */
using System;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// AsyncTaskProgressReporter reports progress, warnings and errors
	/// of an async operation through its Progress event
	/// </summary>
	public class AsyncTaskProgressReporter: IDataModelOperation
	{
		public string Description { get; }
		public bool CancelRequested { get; set; }
		public CancellationTokenSource Token;

		public event EventHandler<ProgressEventArgs> Progress;

		public virtual void Cancel()
		{
			CancelRequested = true;
		}

		public virtual void StartTask()
		{ }

		public virtual void RaiseProgressEvent(string message, params object[] args)
		{
			// Formatting happens only when arguments are passed, so a message containing literal
			// braces and no arguments is sent unchanged.
			var str = args.Length > 0 ? string.Format(message, args) : message;
			// With no subscribers, the null-conditional call drops the message silently.
			Progress?.Invoke(this, new ProgressEventArgs(str, false));
		}

		public virtual void RaiseHighlightedEvent(string message, bool isCompleted = false, params object[] args)
		{
			var str = args.Length > 0 ? string.Format(message, args) : message;

			Progress?.Invoke(this, new ProgressEventArgs(str, isCompleted)
							 {
								 Severity = TraceSeverity.HighlightedInfo
							 });
		}

		/// <summary>
		/// Unlike the progress and highlighted variants, error and warning messages are sent as
		/// given, without format arguments.
		/// </summary>
		public virtual void RaiseErrorEvent(string message, bool completed = false)
		{
			Progress?.Invoke(this, new ProgressEventArgs(message, completed)
							 {
								 Severity = TraceSeverity.Error
							 });
		}

		public virtual void RaiseWarningEvent(string message, bool completed = false)
		{
			Progress?.Invoke(this, new ProgressEventArgs(message, completed)
							 {
								 Severity = TraceSeverity.Warning
							 });
		}
	}
}
