/*
 * Writes trace entries for a job in response to its lifecycle events. The constructor hooks the
 * process's Started and StatusChanged events. On start, the tracer writes license notices and then
 * the start entry; on status changes, it writes initialization, termination-request and end
 * entries through the TraceWriter held by the job's monitoring info. When the job reaches an end
 * status and instrumentation is on, it also reports database connections still open for the job
 * and resources the leak tracker still holds, raising a warning server event for each.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Events;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Provides tracing defined for job execution.
    /// </summary>
    class JobTracer
    {
        private readonly IServerComponentHost Host;
        private readonly FlowProcessBase Process;
        private readonly JobMonitoringInfoBase _MonitoringInfo;

        /// <summary>
        /// Initializes an instance of JobTracer.
        /// </summary>
        /// <param name="process">The job for which tracing is defined.</param>
        public JobTracer(ProcessBase process)
        {
            this.Host = process.Host;
            // The direct cast makes a FlowProcessBase a precondition. The 'as' cast leaves
            // _MonitoringInfo null for any other monitoring info type.
            this.Process = (FlowProcessBase)process;
            _MonitoringInfo = process.MonitoringInfo as JobMonitoringInfoBase;
            
            process.StatusChanged += Process_StatusChanged;
			process.Started += process_Started;
        }

        /// <summary>
        /// Gets the trace writer being used.
        /// </summary>
        protected TraceWriter TraceWriter
        {
            // Read from the monitoring info on every access rather than cached, so it follows
            // whichever writer the monitoring info currently holds.
            get { return _MonitoringInfo.TraceWriter; }
        }

        /// <summary>
        /// Event handler for job execution show status change events
        /// </summary>
        /// <param name="sender">The sender of this event. Is in reality, a job.</param>
        /// <param name="e">Event parameters</param>
        private void Process_StatusChanged(object sender, StatusChangeEventArgs e)
        {
            var newStatus = e.After;

            // Write job end trace entry
            if (IsJobStatusTerminal(newStatus))
            {
                // Order on an end status: update outbound parameters, write the end entry with the
                // new status, then add the instrumentation report.
                Process.UpdateOutboundParameters();
                _MonitoringInfo.AddEndTraceEntry(e.After);
                AddInstrumentationTrace(newStatus);
            }
            else if (newStatus == JobStatus.Initializing)
            {
                var jobName = _MonitoringInfo.Name;
                var jobId = _MonitoringInfo.Id;

                TraceWriter.WriteJobTrace($"{jobName} : JobId {jobId} Initialization started.", TraceSeverity.None, TraceEvent.JobInitialized);
            }
            else if (newStatus is JobStatus.Terminating or JobStatus.Closing)
            {
                TraceWriter.WriteJobTrace(TraceEvent.JobTerminationRequested, Localizable.Messages.JobTerminationInitiated_ThisMayTakeAFewMoments.Text);
            }

        }

        /// <summary>
        /// Acknowledging and Unknown count as end statuses alongside Completed,
        /// TerminatedDueToError and AbortedByUser, so they also trigger the end entry.
        /// </summary>
        private bool IsJobStatusTerminal(JobStatus status)
        {
            return status == JobStatus.Completed
                || status == JobStatus.TerminatedDueToError
                || status == JobStatus.Acknowledging
                || status == JobStatus.AbortedByUser
                || status == JobStatus.Unknown;
        }

        public void AddInstrumentationTrace(JobStatus status)
        {
            // The whole report is skipped unless QA, debug or instrumentation mode is on.
            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn == false)
            {
                return;
            }

            // Check for open database connections
            var connections = DbProviderBase.ActiveConnections.GetConnectionInfos(_MonitoringInfo.Id).ToArray();
            var leakedResources = _MonitoringInfo.ResourceLeakTracker.Count;

            // Nothing is written when the job has no open connections and the tracker reports zero
            // leaked resources.
            if (connections.Length == 0 && leakedResources == 0)
            {
                return;
            }


            // After an error termination, leaked resources are released through the tracker
            // without being traced; for any other end status, each one is traced instead. Open
            // connections are traced in both cases.
            if (status == JobStatus.TerminatedDueToError)
            {
                DisposeLeakedResources(leakedResources);
            }
            else
            {
                WriteLeakedResourcesTrace();
            }

            WriteConnectionsTrace(connections);


            #region Delegates

            void WriteItem(string message, string stack)
            {
                // Each item goes to three places: the job trace as a warning, the host's server
                // events when a host exists, and the global event manager.
                TraceWriter.WriteJobTrace(message, TraceSeverity.Warning, TraceEvent.JobInitialized);

                var messageWithId = string.Format(Localizable.Messages.JobTraceWithIdAndMessage.Text, _MonitoringInfo.Id, message);

                var errorInfo = new ErrorInfo { Message = messageWithId, StackTrace = stack };

                // errorInfo was just created, so Verbosity always comes out as Error.
                var serverEvent = new ServerEvent()
                {
                    Severity = ServerEventSeverity.Warning,
                    Message = messageWithId,
                    ErrorInfo = errorInfo,
                    Verbosity = errorInfo != null ? EventVerbosity.Error : EventVerbosity.Information
                };
                Host?.RaiseServerEvent(serverEvent);
                JaldaLinContext.EventManager.RaiseEvent(serverEvent);
            }

            void WriteLeakedResourcesTrace()
            {
                foreach (var resource in _MonitoringInfo.ResourceLeakTracker.LeakedResources)
                {
                    string message =
                        $"{resource.ResourceType.GetDescription()} leak. Name {resource.Name}. Create location {resource.Stack}";

                    WriteItem(message, resource.Stack);
                }
            }

            void WriteConnectionsTrace(ActiveConnection[] connections)
            {
                // Log all connections to file
                foreach (var connection in connections)
                {
                    // The connection string is masked before it enters the message, which also
                    // reaches server events.
                    string message = string.Format(
                        Localizable.Messages.ConnectionLeak_InfoP0_StackTraceP1.Text, MaskConnectionString(connection.ConnectionString),
                        connection.StackInfo);

                    WriteItem(message, connection.StackInfo);
                }
            }

            #endregion
        }

        /// <summary>
        /// Hides password values in a connection string. DbConnectionStringBuilder matches keys
        /// without regard to case, so "PWD" is masked as well. A string the builder cannot parse is
        /// replaced entirely by "*****", and null or empty input is returned unchanged.
        /// </summary>
        private static string MaskConnectionString(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return connectionString;
            }

            try
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };

                foreach (var key in new[] { "Password", "Pwd" })
                {
                    if (builder.ContainsKey(key))
                    {
                        builder[key] = "*****";
                    }
                }

                return builder.ConnectionString;
            }
            catch (ArgumentException)
            {
                return "*****";
            }
        }

        private void DisposeLeakedResources(int leakedResources)
        {
            // A snapshot list is taken so the loop indexes a fixed sequence even if ObjectDisposed
            // changes the tracker.
            var leakedResourcesList = _MonitoringInfo.ResourceLeakTracker.LeakedResources.ToList();

            // Walks from the end: with a count of 3, it disposes indices 2, 1 and then 0.
            while (leakedResources > 0)
            {
                leakedResources--;

                var resource = leakedResourcesList[leakedResources];

                _MonitoringInfo.ResourceLeakTracker.ObjectDisposed(resource);
            }
        }

		private void process_Started(object sender, EventArgs e)
		{
            // License notices are written before the start trace entry.
            AddTrialText();

            _MonitoringInfo.AddStartTraceEntry();
		}

		private void AddTrialText()
		{
            if (Host?.LicenseManager == null)
			{
				return;
			}

			// The two record-limit messages exclude each other. A restricted trial writes only the
			// trial-limit message, and otherwise a MaxNumberOfRecordsAllowed of -1 writes no limit
			// message at all.
			if (Host.LicenseManager.Status == LicenseStatus.RestrictedTrial)
			{
				int jobLimit = Host.LicenseManager.MaxNumberOfRecordsAllowed;
				TraceWriter.WriteJobTrace(string.Format(Localizable.Messages.ThisIsATrialVersionAndIsLimitedToP0RecordsPerTransfer.Text, jobLimit), TraceSeverity.Info, TraceEvent.JobInitialized);
			}
			else if (Host.LicenseManager.MaxNumberOfRecordsAllowed != -1)
			{
                TraceWriter.WriteJobTrace(string.Format(Localizable.Messages.LimitedToP0RecordsPerTransfer.Text, Host.LicenseManager.MaxNumberOfRecordsAllowed), TraceSeverity.Info, TraceEvent.JobInitialized);
			}

			// The checks from here on are independent, so several notices can appear for one job.
			if (Host.LicenseManager.IsNonProduction)
			{
                TraceWriter.WriteJobTrace(Localizable.Messages.ThisIsANONPRODUCTIONServerAndIsNotToBeUsedInAProductionEnvironment.Text, TraceSeverity.Info, TraceEvent.JobInitialized);
			}

			if (Host.LicenseManager.IsOem)
			{
                TraceWriter.WriteJobTrace(Host.LicenseManager.CurrentLicensingInfo.RestrictionText, TraceSeverity.Info, TraceEvent.JobInitialized);
			}

			if (Host.LicenseManager.IsTrial)
			{
                TraceWriter.WriteJobTrace(string.Format(Localizable.Messages.LicenseIsTrialItExpiresOnP0.Text, Host.LicenseManager.CurrentLicensingInfo.TrialPeriod.ToString()), TraceSeverity.Info, TraceEvent.JobInitialized);
			}

			// The soft-expiry check runs only for non-trial licenses.
			if (!Host.LicenseManager.IsTrial)
			{
				if (Host.LicenseManager.IsSoftExpired())
				{
                    TraceWriter.WriteJobTrace(Localizable.Messages.LicenseSoftExpiredMessage.Text, TraceSeverity.Info, TraceEvent.JobInitialized);
				}
			}
		}
    }
}
