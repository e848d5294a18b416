/*
 * Turns AI agent session lifecycle and node-progress events into flow monitoring updates and
 * passes them to the communication manager of the current tenant. Start, End, Terminate, Error,
 * NodeRunStart and NodeRunEnd follow the same path. Each builds a FlowMonitoringUpdate with an
 * UpdateType and adds the flow name and path when the session is an AiAgentSession with a flow
 * process. It then wraps the update in a request keyed by the session's ClientId and a new Guid,
 * and sends it only if a manager can be resolved. The manager is looked up again for every event,
 * so the listener keeps no state between calls. All other callbacks return a completed task and
 * report nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Interfaces;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Has no fields, so one instance carries nothing from one session or event to the next.
    /// </summary>
    internal class AiAgentFlowMonitoringListener : IAiAgentListener
    {
        public AiAgentFlowMonitoringListener()
        {
        }

        /// <summary>
        /// Incoming messages are not part of flow monitoring, so nothing is built or sent.
        /// </summary>
        public async Task OnInputMessage(AiAgentSessionBase session, AiAgentMessage message)
        {
            await Task.CompletedTask;
        }

        public async Task OnStart(AiAgentSessionBase session)
        {
            // A Start update carries only its type unless the session supplies flow details in the
            // next step.
            var flowMonitoringUpdate = new FlowMonitoringUpdate
            {
                Type = UpdateType.Start
            };

            // Only AiAgentSession exposes AiFlowProcess. Any other AiAgentSessionBase, or a
            // session whose AiFlowProcess is null, still sends an update, with FlowName and
            // FlowPath left at their defaults. Once AiFlowProcess is set, its Job and
            // Job.FilePathResolved are read without checks, so they must be non-null here.
            if (session is AiAgentSession agentSession && agentSession.AiFlowProcess is not null)
            {
                flowMonitoringUpdate.FlowName = agentSession.AiFlowProcess.Name;
                // FlowPath is taken from the UNC form of the job's resolved file path, not from
                // any path stored on the session.
                flowMonitoringUpdate.FlowPath = agentSession.AiFlowProcess.Job.FilePathResolved.UncPath;
            }

            // A new Guid for every request keeps updates apart even when two events carry
            // identical content, for example an End and a Terminate for the same flow. ClientId
            // links the request to the session's client.
            var request = new AiFlowMonitoringUpdateRequest(
                session.ClientId,
                Guid.NewGuid(),
                flowMonitoringUpdate
            );


            // Resolved on each call rather than cached, so the manager always matches the tenant
            // named in TenantContext when the event fires.
            IAiCommunicationManager aiCommunicationManager = GetAiCommunicationManager();

            // If there is no component host or no manager for the tenant, the update is dropped
            // without an error and the event still completes normally.
            if (aiCommunicationManager is not null)
            {
                aiCommunicationManager.SendMonitoringUpdateRequest(request);
            }

            // Nothing in the method is asynchronous; this await only satisfies the async signature
            // and finishes at once.
            await Task.CompletedTask;
        }

        public async Task OnEnd(AiAgentSessionBase session)
        {
            // The End update has the same shape as the Start update and differs only in its Type.
            var flowMonitoringUpdate = new FlowMonitoringUpdate
            {
                Type = UpdateType.End
            };

            if (session is AiAgentSession agentSession && agentSession.AiFlowProcess is not null)
            {
                flowMonitoringUpdate.FlowName = agentSession.AiFlowProcess.Name;
                flowMonitoringUpdate.FlowPath = agentSession.AiFlowProcess.Job.FilePathResolved.UncPath;
            }

            var request = new AiFlowMonitoringUpdateRequest(
                session.ClientId,
                Guid.NewGuid(),
                flowMonitoringUpdate
            );

            var componentHost = JaldaLinContext.GetInstance(TenantContext.TenantName);

            IAiCommunicationManager aiCommunicationManager = GetAiCommunicationManager();

            if (aiCommunicationManager is not null)
            {
                aiCommunicationManager.SendMonitoringUpdateRequest(request);
            }

            await Task.CompletedTask;
        }

        public async Task OnTerminate(AiAgentSessionBase session)
        {
            // Termination sends UpdateType.End, the same type OnEnd sends, so a terminated flow
            // reaches monitoring as an ended one with the same name and path fields.
            var flowMonitoringUpdate = new FlowMonitoringUpdate
            {
                Type = UpdateType.End
            };

            if (session is AiAgentSession agentSession && agentSession.AiFlowProcess is not null)
            {
                flowMonitoringUpdate.FlowName = agentSession.AiFlowProcess.Name;
                flowMonitoringUpdate.FlowPath = agentSession.AiFlowProcess.Job.FilePathResolved.UncPath;
            }

            var request = new AiFlowMonitoringUpdateRequest(
                session.ClientId,
                Guid.NewGuid(),
                flowMonitoringUpdate
            );

            IAiCommunicationManager aiCommunicationManager = GetAiCommunicationManager();

            if (aiCommunicationManager is not null)
            {
                aiCommunicationManager.SendMonitoringUpdateRequest(request);
            }

            await Task.CompletedTask;
        }

        public async Task OnError(AiAgentSessionBase session, string name, Exception ex)
        {
            // An error also closes the flow with type End, and ErrorNodes holds just the name
            // passed in. For example, a failure in node "Summarize" gives ErrorNodes =
            // ["Summarize"].
            var flowMonitoringUpdate = new FlowMonitoringUpdate
            {
                ErrorNodes = [name],
                Type = UpdateType.End
            };

            if (session is AiAgentSession agentSession && agentSession.AiFlowProcess is not null)
            {
                flowMonitoringUpdate.FlowName = agentSession.AiFlowProcess.Name;
                flowMonitoringUpdate.FlowPath = agentSession.AiFlowProcess.Job.FilePathResolved.UncPath;
            }

            var request = new AiFlowMonitoringUpdateRequest(
                session.ClientId,
                Guid.NewGuid(),
                flowMonitoringUpdate
            );

            IAiCommunicationManager aiCommunicationManager = GetAiCommunicationManager();

            if (aiCommunicationManager is not null)
            {
                aiCommunicationManager.SendMonitoringUpdateRequest(request);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// A restored session produces no monitoring update.
        /// </summary>
        public async Task OnRestore(AiAgentSessionBase session)
        {
            await Task.CompletedTask;
        }

        public async Task OnNodeRunStart(AiAgentSessionBase session, string nodeName, List<string> runningNodes)
        {
            // Progress updates report the whole RunningNodes list supplied by the caller, not the
            // single nodeName that changed, so the list contents show the flow's current state.
            var flowMonitoringUpdate = new FlowMonitoringUpdate()
            {
                RunningNodes = runningNodes,
                Type = UpdateType.Progress
            };

            if (session is AiAgentSession agentSession && agentSession.AiFlowProcess is not null)
            {
                flowMonitoringUpdate.FlowName = agentSession.AiFlowProcess.Name;
                flowMonitoringUpdate.FlowPath = agentSession.AiFlowProcess.Job.FilePathResolved.UncPath;
            }

            var request = new AiFlowMonitoringUpdateRequest(
                session.ClientId,
                Guid.NewGuid(),
                flowMonitoringUpdate
            );


            IAiCommunicationManager aiCommunicationManager = GetAiCommunicationManager();

            if (aiCommunicationManager is not null)
            {
                aiCommunicationManager.SendMonitoringUpdateRequest(request);
            }

            await Task.CompletedTask;
        }

        public async Task OnNodeRunEnd(AiAgentSessionBase session, string nodeName, List<string> runningNodes)
        {
            // A node finishing sends the same Progress shape as a node starting. Only the contents
            // of runningNodes tell the two apart.
            var flowMonitoringUpdate = new FlowMonitoringUpdate()
            {
                RunningNodes = runningNodes,
                Type = UpdateType.Progress
            };


            if (session is AiAgentSession agentSession && agentSession.AiFlowProcess is not null)
            {
                flowMonitoringUpdate.FlowName = agentSession.AiFlowProcess.Name;
                flowMonitoringUpdate.FlowPath = agentSession.AiFlowProcess.Job.FilePathResolved.UncPath;
            }

            var request = new AiFlowMonitoringUpdateRequest(
                session.ClientId,
                Guid.NewGuid(),
                flowMonitoringUpdate
            );

            IAiCommunicationManager aiCommunicationManager = GetAiCommunicationManager();

            if (aiCommunicationManager is not null)
            {
                aiCommunicationManager.SendMonitoringUpdateRequest(request);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// From here on, script runs, user input and output, traces, LLM traffic and function calls
        /// are outside flow monitoring, and each callback simply completes.
        /// </summary>
        public async Task OnPythonScriptRunStart(AiAgentSessionBase session, string nodeName, string script)
        {
            await Task.CompletedTask;
        }

        public async Task OnPythonScriptRunEnd(AiAgentSessionBase session, string nodeName)
        {
            await Task.CompletedTask;
        }

        public async Task OnUserInput(AiAgentSessionBase session, AiAgentMessage inputMessage)
        {
            await Task.CompletedTask;
        }

        public async Task OnUserOutput(AiAgentSessionBase session, AiAgentMessage outputMessage)
        {
            await Task.CompletedTask;
        }

        public async Task OnTrace(AiAgentSessionBase session, string message)
        {
            await Task.CompletedTask;
        }

        public async Task OnSendPromptToLlm(AiAgentSessionBase session, string nodeName, string prompt)
        {
            await Task.CompletedTask;
        }

        public async Task OnReceiveResponseFromLlm(AiAgentSessionBase session, string nodeName, string response)
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// These members are not async and return Task.CompletedTask directly. The effect is the
        /// same as the awaited no-ops above, without an async state machine.
        /// </summary>
        public Task OnFunctionExecutionStart(AiAgentSessionBase session, string nodeName, string functionName,
            string detail)
        {
            return Task.CompletedTask;
        }

        public Task OnFunctionExecutionEnd(AiAgentSessionBase session, string nodeName, string functionName, string detail)
        {
            return Task.CompletedTask;
        }

        public Task OnFunctionExecutionDebugTrace(AiAgentSessionBase session, string nodeName, string traceString)
        {
            return Task.CompletedTask;
        }

        public Task OnFunctionExecutionError(AiAgentSessionBase session, string nodeName, Exception ex)
        {
            return Task.CompletedTask;
        }

        public Task OnAgentCallSkip(AiAgentSessionBase session, string nodeName)
        {
            return Task.CompletedTask;
        }

        public Task OnConditionResolutionEnd(AiAgentSessionBase session, string nodeName, string condition)
        {
            return Task.CompletedTask;
        }

        public Task OnWaitingForInput(AiAgentSessionBase session, string nodeName)
        {
            return Task.CompletedTask;
        }

        public Task OnOutputMessage(AiAgentSessionBase session, AiAgentMessage message)
        {
            return Task.CompletedTask;
        }

        public Task OnSendContextToLlm(AiAgentSessionBase session, string nodeName, string context)
        {
            return Task.CompletedTask;
        }

        public Task OnSendingToolsToLlm(AiAgentSessionBase session, string nodeName, string tools)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Looks up the component host by the current tenant name. The null-conditional access
        /// turns a missing host into a null manager, which every sending method checks before use.
        /// </summary>
        private IAiCommunicationManager GetAiCommunicationManager()
        {
            var componentHost = JaldaLinContext.GetInstance(TenantContext.TenantName);

            return componentHost?.AiCommunicationManager;
        }
    }
}
