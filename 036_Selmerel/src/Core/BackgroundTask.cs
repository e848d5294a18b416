using Selmerel.Core;
using System;
using System.Xml;

namespace Selmerel.Core
{
    public class BackgroundTask : IBackgroundTask, IDataModelOperation
    {
		public bool InvokeJobMonitoring { get; set; } = true;

        /// <summary>
        /// [Internal use]
        /// </summary>
        private JobStatus _status;

        /// <summary>
        /// [Internal use] indicates if completed event has been used to raise UI event
        /// </summary>
        private bool _completedRaised = false;

        /// <summary>
        /// Holds the value returned by LastMonitoredTime. Its setter may raise Progress.
        /// </summary>
        private DateTime? _lastMonitoredTime;

        #region  Properties

        /// <summary>
        /// Get the task id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Get or set the task name
        /// </summary>
        public string TaskName { get; set; }

        /// <summary>
        /// Get or set tsk description
        /// </summary>
        public string Description { get; set; }

        public bool CancelRequested { get; }

        /// <summary>
        /// Get or set the description
        /// </summary>
        public string TaskInfo { get; set; }

        /// <summary>
        /// Get or set the task status
        /// </summary>
        public JobStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;

                // Completed fires at most once per instance, on the first status that has run.
                // Setting the status again later does not raise it again.
                if (_status.HasRun() && !_completedRaised)
                {
                    _completedRaised = true;
                    RaiseCompleted();
                }
            }
        }

        public bool IsLoop { get; set; }

        /// <summary>
        /// Get or set the time when task started
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// Get or set the time when task completed
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Get or set the error info
        /// </summary>
        public ErrorInfo ErrorInfo { get; set; }

        /// <summary>
        /// Get or set the serialized object holding task result
        /// </summary>
        public string ResultXml { get; set; }

        /// <summary>
        /// Get or set the server where task was started
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// Get or set the last time the task was monitored by UI
        /// Setting this property raises Progress
        /// </summary>
        public DateTime? LastMonitoredTime
        {
            get
            {
                return _lastMonitoredTime;
            }
            set
            {
                _lastMonitoredTime = value;
                // Progress is raised only when a non-blank message exists. Set ProgressMessage
                // before updating this time.
                if (!string.IsNullOrWhiteSpace(ProgressMessage))
                    RaiseProgressEvent(ProgressMessage);
            }
        }

        /// <summary>
        /// (Optional) Get or set the current progress message. This is for background tasks to indicate 
        /// current state of operation. The message can be displayed on UI. Usually this field is 
        /// updated before <see cref="LastMonitoredTime"/>
        /// </summary>
        public string ProgressMessage { get; set; }

        /// <summary>
        /// Information about remote flow execution.
        /// </summary>
        public IJobMonitoringInfo MonitoringInfo { get; set; }

        #endregion


        #region Events

        public event EventHandler<BackgroundTaskEventArgs> Completed;

        /// <summary>
        /// Use this method to fire 'Completed' events for external
        /// consumers and update the progress dialogs in UI
        /// </summary>
        private void RaiseCompleted()
        {
            // The derived hook runs before external subscribers are notified.
            OnCompleted();
            this.Completed?.Invoke(this, new BackgroundTaskEventArgs(this));
        }

        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Use this method to fire 'Progress' events for external
        /// consumers and update the progress dialogs in UI
        /// </summary>
        public void RaiseProgressEvent(string message, params object[] args)
        {
            OnProgress();
            // The args parameter is not used, so the message is passed on unformatted.
            Progress?.Invoke(this, new ProgressEventArgs(message, false));
        }

        public event EventHandler<UnhandledErrorEventArgs> UnhandledException;
        public void RaiseUnhandledException(UnhandledErrorEventArgs args)
        {
            OnError(args);
            UnhandledException?.Invoke(this, args);
        }

        #endregion

        public BackgroundTask()
        {
        }

        public BackgroundTask(string taskName, string description, object taskInfo = null)
        {
            TaskName = taskName;
            Description = description;

            // Task info is stored as XML text. A null task info leaves TaskInfo unset.
            if (taskInfo != null)
                TaskInfo = XmlConverter.ClassObjectToXml(taskInfo, null, null);
        }

        /// <summary>
        /// Immediately starts the task
        /// 
        /// Do not use this method from ETL library tasks unless you are absolutely sure there 
        /// is a scenario for chaining together tasks. Calling this method directly 
        /// from the Task execution begs the question of who monitors the progress of those
        /// subtasks and complete them etc.
        /// It does not make sense to call this method from other tasks or completed 
        /// event handler of a task.
        /// </summary>

        public void StartTask()
        {
            // Hands this instance to the client's task manager. Completion and progress then
            // arrive through the property setters.
            JaldaLinContext.Client.BackgroundTaskManager.StartTask(this);
        }

        /// <summary>
        /// Cancels the task on server.
        /// </summary>
        public void Cancel()
        {
	        // Calls OnCompleted directly without raising the Completed event, and the
	        // _completedRaised flag is left unchanged.
	        JaldaLinContext.Client.BackgroundTaskManager.TerminateTask(Id);
            OnCompleted();
        }

        protected virtual void OnCompleted()
        {
            //Override to completion action in derived classes
        }

		protected virtual void OnProgress()
		{
			//Override to progress action in derived class
		}

		protected virtual void OnError(UnhandledErrorEventArgs args)
		{
			//Override to error action in derived class
		}
    }

    public class BackgroundTaskEventArgs : EventArgs
    {
        public BackgroundTaskEventArgs(IBackgroundTask task)
        {
            Task = task;
        }

        public IBackgroundTask Task { get; }
    }
}
