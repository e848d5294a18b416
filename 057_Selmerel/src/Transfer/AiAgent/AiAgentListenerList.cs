/*
 * Fans each listener callback out to every listener in the list, in insertion order. The class is
 * both a List and an IAiAgentListener, so a session can hold one listener while concrete listeners
 * are added or removed through the List API. Each method awaits one listener before calling the
 * next. Callbacks therefore run one at a time: a slow listener delays the ones after it, and an
 * exception from one ends the loop so later listeners miss that event. An empty list completes at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// The list must never contain itself, because every method iterates over this and would then
    /// call itself again without end.
    /// </summary>
    public class AiAgentListenerList : List<IAiAgentListener>, IAiAgentListener
    {
        public async Task OnInputMessage(AiAgentSessionBase session, AiAgentMessage message)
        {
            // Adding or removing listeners while an awaited listener runs breaks the enumeration:
            // List's enumerator throws InvalidOperationException on its next step.
            foreach (var listener in this)
                await listener.OnInputMessage(session, message);
        }

        /// <summary>
        /// Every listener receives the same arguments; nothing is copied or filtered between calls.
        /// </summary>
        public async Task OnOutputMessage(AiAgentSessionBase session, AiAgentMessage message)
        {
            foreach (var listener in this)
                await listener.OnOutputMessage(session, message);
        }

        /// <summary>
        /// Listeners added earlier see the start first. For example, with [monitoring, logger], the
        /// monitoring listener has sent its update before the logger runs.
        /// </summary>
        public async Task OnStart(AiAgentSessionBase session)
        {
            foreach (var listener in this)
                await listener.OnStart(session);
        }

        public async Task OnEnd(AiAgentSessionBase session)
        {
            foreach (var listener in this)
                await listener.OnEnd(session);
        }

        public async Task OnTerminate(AiAgentSessionBase session)
        {
            foreach (var listener in this)
                await listener.OnTerminate(session);
        }

        /// <summary>
        /// An exception thrown by a listener while handling an error propagates to the caller, and
        /// the remaining listeners are skipped, since nothing here catches it.
        /// </summary>
        public async Task OnError(AiAgentSessionBase session, string name, Exception ex)
        {
            foreach (var listener in this)
                await listener.OnError(session, name, ex);
        }

        public async Task OnRestore(AiAgentSessionBase session)
        {
            foreach (var listener in this)
                await listener.OnRestore(session);
        }

        /// <summary>
        /// The same runningNodes object goes to every listener, so a listener that changes it
        /// alters what the later listeners receive.
        /// </summary>
        public async Task OnNodeRunStart(AiAgentSessionBase session, string nodeName, List<string> runningNodes)
        {
            foreach (var listener in this)
                await listener.OnNodeRunStart(session, nodeName, runningNodes);
        }

        public async Task OnNodeRunEnd(AiAgentSessionBase session, string nodeName, List<string> runningNodes)
        {
            foreach (var listener in this)
                await listener.OnNodeRunEnd(session, nodeName, runningNodes);
        }

        public async Task OnPythonScriptRunStart(AiAgentSessionBase session, string nodeName, string script)
        {
            foreach (var listener in this)
                await listener.OnPythonScriptRunStart(session, nodeName, script);
        }

        public async Task OnPythonScriptRunEnd(AiAgentSessionBase session, string nodeName)
        {
            foreach (var listener in this)
                await listener.OnPythonScriptRunEnd(session, nodeName);
        }

        public async Task OnUserInput(AiAgentSessionBase session, AiAgentMessage inputMessage)
        {
            foreach (var listener in this)
                await listener.OnUserInput(session, inputMessage);
        }

        public async Task OnUserOutput(AiAgentSessionBase session, AiAgentMessage outputMessage)
        {
            foreach (var listener in this)
                await listener.OnUserOutput(session, outputMessage);
        }

        public async Task OnTrace(AiAgentSessionBase session, string message)
        {
            foreach (var listener in this)
                await listener.OnTrace(session, message);
        }

        public async Task OnSendPromptToLlm(AiAgentSessionBase session, string nodeName, string prompt)
        {
            foreach (var listener in this)
                await listener.OnSendPromptToLlm(session, nodeName, prompt);
        }

        public async Task OnReceiveResponseFromLlm(AiAgentSessionBase session, string nodeName, string response)
        {
            foreach (var listener in this)
                await listener.OnReceiveResponseFromLlm(session, nodeName, response);
        }

        /// <summary>
        /// The string arguments pass through unchanged, so their meaning depends only on the caller
        /// and each listener.
        /// </summary>
        public async Task OnFunctionExecutionStart(AiAgentSessionBase session, string nodeName, string functionName,
            string detail)
        {
            foreach (var listener in this)
                await listener.OnFunctionExecutionStart(session, nodeName, functionName, detail);
        }

        public async Task OnFunctionExecutionEnd(AiAgentSessionBase session, string nodeName,
            string functionName, string result)
        {
            foreach (var listener in this)
                await listener.OnFunctionExecutionEnd(session, nodeName, functionName, result);
        }

        public async Task OnFunctionExecutionDebugTrace(AiAgentSessionBase session, string nodeName, string traceString)
        {
            foreach (var listener in this)
                await listener.OnFunctionExecutionDebugTrace(session, nodeName, traceString);
        }

        public async Task OnFunctionExecutionError(AiAgentSessionBase session, string nodeName, Exception ex)
        {
            foreach (var listener in this)
                await listener.OnFunctionExecutionError(session, nodeName, ex);
        }

        public async Task OnAgentCallSkip(AiAgentSessionBase session, string nodeName)
        {
            foreach (var listener in this)
                await listener.OnAgentCallSkip(session, nodeName);
        }

        public async Task OnConditionResolutionEnd(AiAgentSessionBase session, string nodeName, string condition)
        {
            foreach (var listener in this)
                await listener.OnConditionResolutionEnd(session, nodeName, condition);
        }

        public async Task OnWaitingForInput(AiAgentSessionBase session, string nodeName)
        {
            foreach (var listener in this)
                await listener.OnWaitingForInput(session, nodeName);
        }

        public async Task OnSendContextToLlm(AiAgentSessionBase session, string nodeName, string context)
        {
            foreach (var listener in this)
                await listener.OnSendContextToLlm(session, nodeName, context);
        }

        public async Task OnSendingToolsToLlm(AiAgentSessionBase session, string nodeName, string tools)
        {
            foreach (var listener in this)
                await listener.OnSendingToolsToLlm(session, nodeName, tools);
        }
    }
}
