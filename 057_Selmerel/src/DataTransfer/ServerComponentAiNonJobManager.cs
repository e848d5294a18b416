/*
 * Job manager base for AI chat and flow sessions that keeps idle sessions from holding a running
 * process during long waits for user input. Processes that raise OnWaitingForUserInput are
 * timestamped in a concurrent map. Each Pulse scans that map and hibernates any still-running
 * process that has waited longer than two minutes, persisting its state and terminating it. An
 * incoming message goes to the running process, or restores a session that is stored as inactive
 * into a new process and resumes it. Restore and startup cleanup delete hibernated session records
 * from the persister.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using MassTransit;
using AiToolServerComponent = Selmerel.Core.AI.MCP.ServerComponentAiToolFlow;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.DataTransfer.Server.Components.Job_Manager;

namespace Selmerel.DataTransfer
{
	internal abstract class ServerComponentAiNonJobManager : ServerComponentBatchedJobManager
    {
        protected readonly ISessionStateManager SessionStateManager;
        protected readonly AiHibernatedSessionPersister SessionPersister;
        /// <summary>
        /// Maps session id to the UTC time the process last reported waiting; an entry leaves when
        /// a message is delivered, when the process completes or hibernates, or when the timeout
        /// scan hibernates it.
        /// </summary>
        private readonly ConcurrentDictionary<long, DateTime> _processesWaitingForInput;
        /// <summary>
        /// The hibernation event text states two minutes literally, so that message has to change
        /// along with this value.
        /// </summary>
        private readonly TimeSpan _waitingTimeout = TimeSpan.FromMinutes(2);

        protected ServerComponentAiNonJobManager(IServerComponentHost host) : base(host)
		{
            SessionStateManager = new SessionStateManager(Host);
            SessionPersister = new AiHibernatedSessionPersister(Host);
            _processesWaitingForInput = new ConcurrentDictionary<long, DateTime>();
            PulseCount = 1;
        }

        private void VerifyVectorDbSetup()
        {
            // A null Host or a null VectorRepo counts as not configured through the ?? true
            // fallback; a Host that is not a TransferServer throws InvalidCastException from the
            // cast.
            if (((TransferServer)Host)?.VectorRepo?.DbInfo.IsNotSet ?? true)
            {
                throw new Exception("Vector database is not configured. Please configure a vector database to use AI features.");
            }
        }

        private bool CanRunNonJob()
        {
            var productType = JaldaLinContext.ProductType;
            return productType == ProductType.Community ||
                   productType == ProductType.Desktop;
        }


        private static bool IsNonJob(FlowDocument document)
        {
            // True only for an AiFlowDocument whose IsChatAgent is true; null and other document
            // types give false.
            return document is AiFlowDocument { IsChatAgent: true };
        }

        private Core.Response<long> StartChatNonJob(Job job,UserInfo userInfo)
        {
            // The licensing and repository checks run before the try, so their exceptions
            // propagate instead of being folded into the response.
            Host.CheckLicensing(userInfo);
            Host.WaitForRepository();

            SetJobType(job);

            var response = new Core.Response<long>();

            try
            {
                var permission = Host.ClusterSettings.GetPermission(userInfo);

                // Any exception from this permission check is turned into the response by
                // ProcessException in the catch below.
                ThrowSecurityExceptionIf(!permission.CanSubmitJobs, permission);

                // Job types other than AiFlow and AiChat match no case and return the response
                // with Result left at its default.
                switch (job.TransferJobType)
                {
                    case ServerJobType.AiFlow:
                    case ServerJobType.AiChat:
                    {
                        // A job with Id 0 has no queue row yet, so a taken row is inserted;
                        // otherwise the existing row is marked taken. The process is then started,
                        // a JobStartedMessage is published on the MassTransit bus, and the queue
                        // id is returned.
                        var queueItem = job.Id == 0 ? JobQueue.InsertTaken(job, userInfo) : JobQueue.UpdateJobItemToTaken(job, userInfo);
                        StartProcessAsync(queueItem);
                        JaldaLinContext.MassTransitBus.Publish(new JobStartedMessage(queueItem.Id, Host.Name));
                        response.Result = queueItem.Id;
                        return response;
                    }
                }
            }
            catch (Exception ex)
            {
	           response = ProcessException(ex, job, response);
            }

            return response;
        }

        /// <summary>
		/// Creates a process instance for the given job and subscribes to the
		/// waiting-for-input notifications of AI flow processes.
		/// </summary>
		/// <param name="host">The server component host providing configuration.</param>
		/// <param name="job">The job to create a process for.</param>
		/// <returns>An <see cref="IProcess"/> instance.</returns>
		protected override IProcess CreateProcessInstance(IServerComponentHost host, Job job)
        {
	        var process = base.CreateProcessInstance(host, job);

	        var chatProcess = process as AiFlowServerProcess;

	        if (chatProcess != null)
	        {
		        // The subscription feeds _processesWaitingForInput, which drives timeout
		        // hibernation in Pulse.
		        chatProcess.OnWaitingForUserInput += OnProcessWaitingForUserInput;
	        }


	        return process;
        }

        protected async Task DeliverToAiFlow(AiAgentMessage message, long jobId,Core.Response<bool> response)
        {
            if (RunningProcesses.TryGetValue(jobId, out var process) &&
                process is AiFlowServerProcess chatProcess)
            {
	            // Removing the wait entry before processing keeps the timeout scan from
	            // hibernating the process while it handles the message.
	            _processesWaitingForInput.TryRemove(jobId, out _);

	            await chatProcess.ProcessMessage(message);

	            
	            response.Result = true;
	            response.ResponseType = CommandResponseType.Success;
                return;
            }

            
            // A process that is not running is restored only if the state manager holds its
            // session as inactive; any other case throws. When restoring yields null, the response
            // is left unchanged.
            if (SessionStateManager.DoesSessionExistInInactiveState(jobId))
            {
                var session = RestoreSession(message.AiAgentJobId);

                if (session != null)
                {
	                _processesWaitingForInput.TryRemove(jobId, out _);

	                await session.ProcessMessage(message);
	                
	                response.Result = true;
	                response.ResponseType = CommandResponseType.Success;
                }
            }
            else
            {
	            throw new Exception("No active AI process found for SessionId: " + message.AiAgentJobId);
            }
        }

        protected AiFlowServerProcess RestoreSession(long jobId)
        {
            try
            {
	            // A null session state or missing job info makes the method return null. The
	            // finally block deletes the hibernated record in every case, including these
	            // returns and any exception.
	            var sessionState = SessionStateManager.ActivateSession(jobId);

	            if (sessionState == null)
	            {
		            return null;
	            }

	            // Blocks synchronously on GetJobInfos through .Result and takes the first match,
	            // if any.
	            var jobInfoList = GetJobInfos(new JobListFilter { JobIds = { sessionState.JobId } }, new UserInfo(true)).Result;
	            
	            var jobInfo = jobInfoList.Length > 0 ? jobInfoList[0] : null;

	            if (jobInfo == null)
	            {
		            return null;
	            }

	            var job = CreateSessionJob(sessionState, jobInfo);

	            // A null FlowDocument passes a null name into FilePath.
	            job.FilePathResolved = new FilePath(sessionState.FlowDocument?.Name);
	            
	            var process = (AiFlowServerProcess)CreateProcess(Host, job);

	            // The restored process is subscribed like a newly created one, so its later waits
	            // are tracked and can time out again.
	            process.OnWaitingForUserInput += OnProcessWaitingForUserInput;

	            if (process.JobInfoWriter == null)
	            {
		            process.JobInfoWriter = new JobInfoWriterForBulkWrite(process);
	            }

	            process.RestoredSessionId = sessionState.SessionId;
	            process.MonitoringInfo.Name = sessionState.AgentSessionState?.SessionName ?? string.Empty;
	            
	            InitializeProcess(process);

	            // Registered here under process.Id and again under SessionId by OnSessionRestored;
	            // TryAdd makes a repeat add for an existing key a no-op.
	            RunningProcesses.TryAdd(process.Id, process);
	            process.Resume(sessionState);
	            OnSessionRestored(process, process.SessionId);
	            return process;
            }
            finally
            {
	            CleanupHibernatedSession(jobId);
            }
        }

         /// <summary>
         /// Hibernated processes are ignored, and a completed process is dropped from both maps.
         /// Otherwise the wait start is set to now, overwriting any older time, so the two-minute
         /// window restarts with each new wait.
         /// </summary>
         private void OnProcessWaitingForUserInput(object sender, EventArgs e)
		{
			if (!(sender is AiFlowServerProcess chatProcess))
			{
				return;
			}

			if (chatProcess.Status == JobStatus.Hibernated)
			{
				return;
			}

			if (chatProcess.IsCompleted)
			{
				RunningProcesses.TryRemove(chatProcess.SessionId, out _);
				_processesWaitingForInput.TryRemove(chatProcess.SessionId, out _);
			}
			else
			{
				_processesWaitingForInput.AddOrUpdate(
					chatProcess.SessionId,
					DateTime.UtcNow,
					(_, _) => DateTime.UtcNow);
			}
		}

        protected override void Pulse()
		{
			base.Pulse();

			// While the safe-shutdown warning is set, the timeout scan is skipped and no session
			// is hibernated.
			if (!SafeShutdownWarning)
			{
				CheckWaitingProcessTimeouts();
			}
		}

		private void CheckWaitingProcessTimeouts()
		{
			var now = DateTime.UtcNow;
			var sessionsToHibernate = new List<long>();

			// The first pass only prunes and collects, and removing entries while enumerating a
			// ConcurrentDictionary does not throw. For example, waiting since 10:00:00 and checked
			// at 10:02:01 gives 2m01s, which is over 2m, so the id is collected. At exactly
			// 10:02:00 it is not, because the test is strictly greater.
			foreach (var kvp in _processesWaitingForInput)
			{
				var sessionId = kvp.Key;
				var waitingSince = kvp.Value;

					if (!RunningProcesses.TryGetValue(sessionId, out var process) ||
						process is not AiFlowServerProcess chatProcess)
					{
						_processesWaitingForInput.TryRemove(sessionId, out _);
						continue;
					}

					if (chatProcess.Status == JobStatus.Hibernated)
					{
						_processesWaitingForInput.TryRemove(sessionId, out _);
						continue;
					}

					if (chatProcess.IsCompleted)
					{
						RunningProcesses.TryRemove(sessionId, out _);
						_processesWaitingForInput.TryRemove(sessionId, out _);
						continue;
					}

					if (now - waitingSince > _waitingTimeout)
					{
						sessionsToHibernate.Add(sessionId);
					}
			}

			// Each candidate is checked again, since a delivered message or a process event may
			// have changed its state after the first pass.
			foreach (var sessionId in sessionsToHibernate)
			{
				if (_processesWaitingForInput.ContainsKey(sessionId))
				{
					if (!RunningProcesses.TryGetValue(sessionId, out var process) ||
					    process is not AiFlowServerProcess chatProcess)
					{
						_processesWaitingForInput.TryRemove(sessionId, out _);
						continue;
					}

					if (chatProcess.Status == JobStatus.Hibernated || chatProcess.IsCompleted)
					{
						_processesWaitingForInput.TryRemove(sessionId, out _);
						continue;
					}

					// The process is hibernated first, its LastSavedState is passed to the state
					// manager, and then it is terminated and untracked. A failure raises an error
					// event and leaves the entry in the map, so a later pulse can try again.
					try
					{
						chatProcess.Hibernate();
						SessionStateManager.Hibernate(chatProcess.LastSavedState);
						chatProcess.Terminate();
						_processesWaitingForInput.TryRemove(sessionId, out _);
						RaiseEvent(new ServerEvent
						{
							Message = $"AI Session {chatProcess.SessionId} hibernated due to inactivity (2 minutes waiting for input)",
							Severity = ServerEventSeverity.Info
						});
					}
					catch (Exception ex)
					{
						RaiseErrorEvent(ex);
					}
				}
			}
		}

		/// <summary>
		/// Registers an existing process under the given id; an id already present is left as it
		/// is.
		/// </summary>
		public void RestoreSession(long processId ,IProcess process)
		{
			RunningProcesses.TryAdd(processId, process);
		}

		protected Job CreateSessionJob(AiSessionState sessionState, JobInfo jobInfo)
		{
			// The Id comes from the session's AiAgentJobId, while parent, session, server,
			// priority, user and queue time come from the stored job info. A missing or unparsable
			// monitoring process type falls back to AiFlow.
			var job = new Job(sessionState.FlowDocument, string.Empty, null, true)
			{
				Id = sessionState.AiAgentJobId,
				ParentId = jobInfo.ParentId,
				SessionId = jobInfo.SessionId,
				ServerName = jobInfo.ServerName,
				JobPriority = jobInfo.Priority,
				UserInfo = new UserInfo(jobInfo.UserInfo),
				QueuedTime = jobInfo.QueuedTime,
				Host = Host,
				ClientId = sessionState.ClientId,
				TransferJobType = Enum.TryParse<ServerJobType>(jobInfo.MonitoringInfo?.ProcessType, out var jobType) ? jobType : ServerJobType.AiFlow,
			};

			return job;
		}
       
		/// <summary>
		/// Failures become error events instead of propagating, because this runs inside
		/// RestoreSession's finally block and would otherwise replace that method's result or
		/// exception.
		/// </summary>
		private void CleanupHibernatedSession(long sessionId)
		{
			try
			{
				if (SessionPersister.SessionExists(sessionId))
				{
					SessionPersister.DeleteSession(sessionId);
					RaiseEvent(new ServerEvent
					{
						Message = $"Cleaned up hibernated session entry for SessionId: {sessionId}",
						Severity = ServerEventSeverity.Debug
					});
				}
			}
			catch (Exception ex)
			{
				RaiseErrorEvent(new Exception($"Failed to clean up hibernated session {sessionId}: {ex.Message}", ex));
			}
		}

		private void OnSessionRestored(object sender, long sessionId)
		{
			if (!(sender is AiFlowServerProcess chatProcess))
			{
				return;
			}

			RunningProcesses.TryAdd(sessionId, chatProcess);
			
			RaiseEvent(new ServerEvent
			{
				Message = $"AI Process restored with SessionId: {sessionId}",
				Severity = ServerEventSeverity.Debug
			});

			CleanupHibernatedSession(sessionId);
		}

		protected void CleanupTerminalHibernatedSessions()
		{
			try
			{
				// Only records older than seven days are considered. A record is deleted when its
				// state deserializes to a terminal status; unreadable XML yields null, so such a
				// record is kept.
				var olderThanTime = DateTime.UtcNow.AddDays(-7);
				var allSessions = SessionPersister.GetSessionsOlderThan(olderThanTime);
				var cleanedUp = 0;

				foreach (var sessionInfo in allSessions)
				{
					try
					{
						var sessionState = DeserializeSessionState(sessionInfo.SessionState);
						
						if (sessionState != null && IsJobInTerminalState(sessionState.Status))
						{
							SessionPersister.DeleteSession(sessionInfo.AiAgentJobId);
							cleanedUp++;
						}
					}
					catch (Exception)
					{
						// If the first delete throws, it is tried once more and a second failure
						// is swallowed, so one bad record does not stop the loop; cleanedUp counts
						// only deletes that returned.
						try
						{
							SessionPersister.DeleteSession(sessionInfo.AiAgentJobId);
							cleanedUp++;
						}
						catch
						{
						}
					}
				}

				if (cleanedUp > 0)
				{
					RaiseEvent(new ServerEvent
					{
						Message = $"Cleaned up {cleanedUp} terminal hibernated session entries during startup",
					Severity = ServerEventSeverity.Debug
					});
				}
			}
			catch (Exception ex)
			{
				RaiseErrorEvent(new Exception("Failed to clean up terminal hibernated sessions: " + ex.Message, ex));
			}
		}

		private bool IsJobInTerminalState(JobStatus status)
		{
			// Hibernated and other non-listed statuses are not terminal, so their records survive
			// the cleanup.
			return status == JobStatus.TerminatedDueToError ||
				   status == JobStatus.AbortedByUser ||
				   status == JobStatus.Completed ||
				   status == JobStatus.Deleted ||
				   status == JobStatus.Skipped;
		}

		private AiSessionState DeserializeSessionState(string xml)
		{
			try
			{
				// Any parse or cast failure returns null, which the cleanup treats as not
				// terminal.
				return (AiSessionState)XmlConverter.XmlToClassObject(xml, typeof(AiSessionState));
			}
			catch
			{
				return null;
			}
		}
	}
}
