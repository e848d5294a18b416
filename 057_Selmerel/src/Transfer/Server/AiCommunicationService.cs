/*
 * Routes AI agent messages received by the host's communication manager to the process that should
 * handle them, and reports failed deliveries back to the client. After
 * InitializeAiCommunicationManager subscribes the handler, each message is copied and passed to
 * DeliverMessage. DeliverMessage looks up the session. AI flow sessions go to their running
 * AiFlowServerProcess, or to one rebuilt by RestoreSession when the session is held inactive; all
 * other messages are offered to a stateless delivery path. RestoreSession rebuilds a job from
 * saved session state and stored job info, then registers and resumes the process.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Transfer.AiAgent;
using System.Threading.Tasks;

namespace Selmerel.Transfer.Server
{
	public class AiCommunicationService
	{
		private readonly IServerComponentHost _host;
		private readonly ISessionStateManager _sessionStateManager;
		private readonly AiHibernatedSessionPersister _sessionPersister;
		private readonly IAiProcessManager _processManager;

		internal AiCommunicationService(IServerComponentHost host, IAiProcessManager processManager)
		{
			_host = host;
			_processManager = processManager;

			_sessionStateManager = new SessionStateManager(_host);
			_sessionPersister = new AiHibernatedSessionPersister(_host);
		}

		public void InitializeAiCommunicationManager()
		{
			_host.AiCommunicationManager.MessageReceived += AiCommunicationManager_MessageReceived;
		}

		public void DisposeAiCommunicationManager()
		{
			_host.AiCommunicationManager.MessageReceived -= AiCommunicationManager_MessageReceived;
		}

		/// <summary>
		/// The copy carries only routing fields and text, so DeliverMessage overwriting
		/// AiAgentJobId leaves msg untouched. A failed delivery is raised as an unhandled-exception
		/// event and also sent to the client as an error message.
		/// </summary>
		private async Task AiCommunicationManager_MessageReceived(AiAgentMessage msg)
		{
			var response = new AiAgentMessage
			{
				ClientId = msg.ClientId,
				AiAgentJobId = msg.AiAgentJobId,
				SessionId = msg.SessionId,
				Message = msg.Message,
				UserId = msg.UserId,
				AgentName = msg.AgentName,
				IsDeployedAgent = msg.IsDeployedAgent
			};

			var deliveryStatus = await DeliverMessage(response);

			if (deliveryStatus.ErrorInfo != null)
			{
				JaldaLinContext.EventManager.RaiseEvent(new Events.ErrorEvents.UnhandledExceptionEvent(deliveryStatus.ErrorInfo));
				await SendErrorMessage(response, deliveryStatus.ErrorInfo);
			}
		}

		/// <summary>
		/// Any exception from the lookup or from delivery is caught and returned as an Error
		/// response instead of propagating to the event handler.
		/// </summary>
		public async Task<Response<bool>> DeliverMessage(AiAgentMessage message)
		{
			var response = new Response<bool>();

			try
			{
				var sessionInfo = GetSessionInfo(message);
				// Without session info the job id becomes -1, and that value also appears in the
				// error text below.
				message.AiAgentJobId = sessionInfo?.AiAgentJobId ?? -1;

				// Requires a non-null AiFlow session with a job id; every other case falls through
				// to the stateless attempt.
				if (sessionInfo is { AgentType: AiAgentType.AiFlow } && sessionInfo.AiAgentJobId is { } jobId)
				{
					await DeliverToAiFlow(message, jobId, response);
				}
				else if (await TryDeliveringToStatelessSession(message))
				{
					response.Result = true;
					response.ResponseType = CommandResponseType.Success;
				}
				else
				{
					response.ErrorInfo = new ErrorInfo($"No active AI process found for SessionId: {message.AiAgentJobId}");
					response.ResponseType = CommandResponseType.Error;
				}
			}
			catch (Exception ex)
			{
				response.ErrorInfo = new ErrorInfo(ex);
				response.ResponseType = CommandResponseType.Error;
			}

			return response;
		}

		/// <summary>
		/// Sets response only on success; when there is no running AiFlowServerProcess and no
		/// inactive session, or the restore returns null, response is left as passed in.
		/// </summary>
		private async Task DeliverToAiFlow(AiAgentMessage message, long jobId, Response<bool> response)
		{
			//Job is active, can be found in the queue
			var process = _processManager.GetRunningProcess(jobId);

			if (process is AiFlowServerProcess aiFlowProcess)
			{
				await aiFlowProcess.ProcessMessage(message);
				response.Result = true;
				response.ResponseType = CommandResponseType.Success;
			}
			// Job is not active
			// Could have been activated due to tiemout
			// Or Deleted after timeout if not active for too long
			else if (_sessionStateManager.DoesSessionExistInInactiveState(jobId))
			{
				// DeliverMessage set message.AiAgentJobId from the session info, so it equals
				// jobId here.
				if (await RestoreSession(message.AiAgentJobId) is { } aiFlowProcess2)
				{
					await aiFlowProcess2.ProcessMessage(message);
					response.Result = true;
					response.ResponseType = CommandResponseType.Success;
				}
			}
		}

		private async Task<bool> TryDeliveringToStatelessSession(AiAgentMessage message)
		{
			var _ = new PassiveSessionDeliveryBoy(_host);

			return await _.TryDeliver(message);
		}

		private AiSessionInfo GetSessionInfo(AiAgentMessage message)
		{
			var sessionService = SessionInfoServiceFactory.Create(_host.DbInfo);

			return sessionService.GetSessionInfo(message.SessionId);
		}

		/// <summary>
		/// Returns null when no inactive state can be activated or no job info exists for its job
		/// id. The finally block deletes the hibernated entry for jobId on every exit, including
		/// exceptions, which then reach DeliverMessage's catch.
		/// </summary>
		internal async Task<AiFlowServerProcess?> RestoreSession(long jobId)
		{
			try
			{
				var sessionState = _sessionStateManager.ActivateSession(jobId);

				if (sessionState is null)
				{
					return null;
				}

				var response = await _processManager.GetJobInfos(new JobListFilter
				{
					JobIds = { sessionState.JobId }

				}, new UserInfo(true));

				var jobInfo = (response.Result ?? []).FirstOrDefault();

				if (jobInfo is not null)
				{
					var job = CreateSessionJob(sessionState, jobInfo);
					job.FilePathResolved = new FilePath(sessionState.FlowDocument?.Name);
					var restoredProcess = (AiFlowServerProcess) _processManager.CreateProcess(_host, job);

					// If the job has no JobInfo writer set, create JobInfoWriterForBulkWrite as writer at server side
					// to write JobInfo/JobInfoDetails in Async mode to database.
					if (restoredProcess.JobInfoWriter is null)
					{
						restoredProcess.JobInfoWriter = new JobInfoWriterForBulkWrite(restoredProcess);
					}

					restoredProcess.RestoredSessionId = sessionState.SessionId;
					restoredProcess.MonitoringInfo.Name = sessionState.AgentSessionState?.SessionName ?? string.Empty;
					// The process is initialized and registered under its Id before Resume
					// receives the saved state.
					_processManager.InitializeProcess(restoredProcess);
					_processManager.RestoreSession(restoredProcess.Id, restoredProcess);

					restoredProcess.Resume(sessionState);

					OnSessionRestored(restoredProcess, restoredProcess.SessionId);

					return restoredProcess;
				}
				else
				{
					return null;
				}
			}
			finally
			{
				CleanupHibernatedSession(jobId);
			}
		}

		/// <summary>
		/// Acts only when the sender is an AiFlowServerProcess. It registers the process under
		/// sessionId, raises an info event and deletes any hibernated entry under that id.
		/// </summary>
		public void OnSessionRestored(object sender, long sessionId)
		{
			if (sender is AiFlowServerProcess process)
			{
				_processManager.RestoreSession(sessionId, process);
				_processManager.RaiseEvent(new ServerEvent
				{
					Message = $"AI Process restored with SessionId: {sessionId}",
					Severity = ServerEventSeverity.Info
				});

				CleanupHibernatedSession(sessionId);
			}
		}

		/// <summary>
		/// Errors become error events instead of exceptions, so a cleanup failure inside
		/// RestoreSession's finally cannot replace that method's result or exception.
		/// </summary>
		public void CleanupHibernatedSession(long sessionId)
		{
			try
			{
				if (_sessionPersister.SessionExists(sessionId))
				{
					_sessionPersister.DeleteSession(sessionId);
					// Log cleanup (no user notification needed - this is internal maintenance)
					_processManager.RaiseEvent(new ServerEvent
					{
						Message = $"Cleaned up hibernated session entry for SessionId: {sessionId}",
						Severity = ServerEventSeverity.Info
					});
				}
			}
			catch (Exception ex)
			{
				_processManager.RaiseErrorEvent(new Exception($"Failed to clean up hibernated session {sessionId}: {ex.Message}", ex));
			}
		}

		/// <summary>
		/// Identity fields come from the saved session state, scheduling fields come from the
		/// stored job info, and the type is fixed to AiFlow.
		/// </summary>
		public Job CreateSessionJob(AiSessionState sessionState, JobInfo jobInfo)
		{
			var job = new Job(sessionState.FlowDocument, string.Empty, null, true)
			{
				Id = sessionState.AiAgentJobId,
				ParentId = jobInfo.ParentId,
				SessionId = jobInfo.SessionId,
				ServerName = jobInfo.ServerName,
				JobPriority = jobInfo.Priority,
				UserInfo = new UserInfo(jobInfo.UserInfo),
				QueuedTime = jobInfo.QueuedTime,
				Host = _host,
				ClientId = sessionState.ClientId,
				TransferJobType = ServerJobType.AiFlow 	 
			};
			return job;
		}

		/// <summary>
		/// Echoes the original routing fields so the client can match the error to its session. The
		/// event is raised only after the send completes.
		/// </summary>
		public async Task SendErrorMessage(AiAgentMessage aiAgentMessage, ErrorInfo responseErrorInfo)
		{
			var notFoundResponse = new AiAgentMessage
			{
				MessageId = Guid.Empty,
				LastMessageId = Guid.Empty,
				ClientId = aiAgentMessage.ClientId,
				AiAgentJobId = aiAgentMessage.AiAgentJobId,
				SessionId = aiAgentMessage.SessionId,
				Message = "Error reaching the agent process: " + responseErrorInfo.Message,
				ArtifactPath = aiAgentMessage.ArtifactPath,
				Source = MessageSource.System,
				SourceNode = null,
				Target = MessageTarget.Client,
				MessageType = AiMessageType.Error,
				MessagePriority = AiMessagePriority.Normal,
				ContentType = AiMessageContentType.Text,
				IsDeployedAgent = aiAgentMessage.IsDeployedAgent,
			};

			await _host.AiCommunicationManager.SendMessage(notFoundResponse);
			
			// Log error event (no user notification needed - error is sent to user via AiAgentMessage)
			_processManager.RaiseEvent(new ServerEvent
			{
				Message = $"AI Process not found for SessionId: {aiAgentMessage.AiAgentJobId} with error: {responseErrorInfo.Message}",
				Severity = ServerEventSeverity.Error,
				ErrorInfo = responseErrorInfo
			});
		}
	}
}
