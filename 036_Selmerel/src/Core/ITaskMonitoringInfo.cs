using System;
using Selmerel.Core;

namespace Selmerel.Core
{
	/// <summary>
	/// An interface for a monitorable task.
	/// </summary>
	public interface ITaskMonitoringInfo : ITaskMonitoringInfoBase
	{
		/// <summary>
		/// Flags indicating the properties of a monitorable task.
		/// </summary>
		TaskMonitoringInfoFlags Flag { get; }

		/// <summary>
		/// Zero-based index of the current item being processed.
		/// </summary>
		int TaskItemIndex { get; set; }

		/// <summary>
		/// Text to indicate the normal progress of a monitorable task.
		/// </summary>
		string NormalProgress { get; }

		/// <summary>
		/// Percent progress of the task.
		/// </summary>
		double PercentCompleted { get; set; }

		/// <summary>
		/// Text to indicate the error progress (number of errors so far) of a monitorable task.
		/// </summary>
		string ErrorProgress { get; }

		/// <summary>
		/// Indicates whether the monitorable task can supply a valid percentage complete estimate.
		/// </summary>
		bool CanProvidePercentage { get; }

		/// <summary>
		/// Tracing object to log job's progress information.
		/// </summary>
		TraceWriter TraceWriter { get; set; }

		/// <summary>
		/// Parent job's id if a job has to be started within another job.
		/// </summary>
		long ParentId { get; set; }

		/// <summary>
		/// Unique id (session id) to show which trace entries belong to the current job in the trace database.
		/// </summary>
		long SessionId { get; set; }

		/// <summary>
		/// Details file path for trace output.
		/// </summary>
		string TraceFilePath { get; }

		/// <summary>
		/// Trace object.
		/// </summary>
		TraceHelper TraceHelper { get; }

		/// <summary>
		/// Server who provides infrastructure for execution of the job.
		/// </summary>
		IServerComponentHost Host { get; set; }

		/// <summary>
		/// Listener to save trace information in a log file.
		/// </summary>
		/// <param name="sender">Object who issues the event.</param>
		/// <param name="args">Trace item event arguments.</param>
		void TraceListener(object sender, TraceItemEventArgs args);

		/// <summary>
		/// Text result of the task.
		/// </summary>
		string TaskResult { get; set; }
	}
	
	/// <summary>
	/// An inteface for a task being monitored        
	/// </summary>
	public interface ITaskMonitoringInfoBase : INamed
	{
		/// <summary>
		/// Id number of a monitorable task.
		/// </summary>
		long Id { get; set; }

		/// <summary>
		/// Start time of a monitorable task.
		/// </summary>
		DateTime StartTime { get; set; }

		/// <summary>
		/// End time of a monitorable task.
		/// </summary>
		DateTime EndTime { get; set; }

		/// <summary>
		/// Status of a monitorable task.
		/// </summary>
		JobStatus Status { get; set; }
		
		/// <summary>
		/// Error info info of a monitorable task containing information about the last error.
		/// </summary>
		ErrorInfo ErrorInfo { get; set; }
	}
}
