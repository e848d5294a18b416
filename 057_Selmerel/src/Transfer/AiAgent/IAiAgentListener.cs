using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core.AI.Tools;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Defines a contract for an object that listens and
/// reacts to a variety of agent events.
/// </summary>
public interface IAiAgentListener
{
    /// <summary>
    /// Called when the *user* sends an input message to the agent
    /// </summary>
    /// <param name="session">Session context</param>
    /// <param name="message">The message sent</param>
    Task OnInputMessage(AiAgentSessionBase session, AiAgentMessage message);

    /// <summary>
    /// Called when the agent sends an output message to the user
    /// </summary>
    /// <param name="session">Session context</param>
    /// <param name="message">The message sent</param>
    Task OnOutputMessage(AiAgentSessionBase session, AiAgentMessage message);

    /// <summary>
    /// Called at the start of an agent session
    /// </summary>
    /// <param name="session">Session context</param>
    Task OnStart(AiAgentSessionBase session);

    /// <summary>
    /// Called at the end of an agent session
    /// </summary>
    /// <param name="session">Session context</param>
    Task OnEnd(AiAgentSessionBase session);

    /// <summary>
    /// Called when an agent session is terminated prematurely
    /// </summary>
    /// <param name="session">Session context</param>
    Task OnTerminate(AiAgentSessionBase session);

    /// <summary>
    /// Called when an error occurs during agent execution
    /// </summary>
    /// <param name="session">Session</param>
    /// <param name="name">Name of the node where error occurred</param>
    /// <param name="ex">Exception thrown by the node</param>
    Task OnError(AiAgentSessionBase session, string name, System.Exception ex);

    /// <summary>
    /// Called just before the execution of a node begins
    /// </summary>
    /// <param name="session">Session Context</param>
    /// <param name="nodeName">Name of the node being executed</param>
    Task OnNodeRunStart(AiAgentSessionBase session, string nodeName, List<string> runningNodes);

    /// <summary>
    /// Called right after the execution of a node ends
    /// </summary>
    /// <param name="session">Session Context</param>
    /// <param name="nodeName">Name of the node being executed</param>
    Task OnNodeRunEnd(AiAgentSessionBase session, string nodeName, List<string> runningNodes);

    /// <summary>
    /// Called when an agent wishes to communicate something to the user.
    /// </summary>
    /// <param name="session">Session</param>
    /// <param name="inputMessage">The message sent</param>
    Task OnUserInput(AiAgentSessionBase session, AiAgentMessage inputMessage);

    /// <summary>
    /// Called for agent output back to the user
    /// </summary>
    /// <param name="session">Session</param>
    /// <param name="outputMessage">Message sent back to the user</param>
    Task OnUserOutput(AiAgentSessionBase session, AiAgentMessage outputMessage);

    /// <summary>
    /// Called when trace info is available
    /// </summary>
    /// <param name="session">Session Context</param>
    /// <param name="message">Trace info to emit to the user</param>
    Task OnTrace(AiAgentSessionBase session, string message);

    /// <summary>
    /// Called before a prompt is sent to the LLM
    /// </summary>
    /// <param name="session">Session Context</param>
    /// <param name="nodeName">Node where the prompt is being sent from</param>
    /// <param name="prompt">Prompt text</param>
    Task OnSendPromptToLlm(AiAgentSessionBase session, string nodeName, string prompt);

    /// <summary>
    /// Called before a context is sent to the LLM
    /// </summary>
    /// <param name="session">Session Context</param>
    /// <param name="nodeName">Node where the context is being sent from</param>
    /// <param name="context">Context text</param>
    Task OnSendContextToLlm(AiAgentSessionBase session, string nodeName, string context);

    /// <summary>
    /// Called when a response is received from the LLM
    /// </summary>
    /// <param name="session">Session Context</param>
    /// <param name="nodeName">Node where the context is being sent from</param>
    /// <param name="response">Response text</param>
    Task OnReceiveResponseFromLlm(AiAgentSessionBase session, string nodeName, string response);

    /// <summary>
    /// Called when a function is executed by a processor
    /// </summary>
    /// <param name="session">Session Context</param>
    /// <param name="nodeName">Node where the function is executing</param>
    /// <param name="functionName">Name of the function</param>
    /// <param name="detail">Any additional detail of execution</param>
    /// <returns></returns>
    Task OnFunctionExecutionStart(AiAgentSessionBase session, string nodeName, string functionName, string detail);

    /// <summary>
    /// Called when a function is finished executing
    /// </summary>
    /// <param name="session">Session Context</param>
    /// <param name="nodeName">Node where the function is executing</param>
    /// <param name="functionName">Name of the function</param>
    /// <param name="result">Any result of execution</param>
    /// <returns></returns>
    Task OnFunctionExecutionEnd(AiAgentSessionBase session, string nodeName, string functionName, string result);

    /// <summary>
    /// Called when a function throws an exception during execution
    /// </summary>
    /// <param name="session">Session Context</param>
    /// <param name="nodeName">Node where the function is executing</param>
    /// <param name="ex">Exception to handle</param>
    /// <returns></returns>
    Task OnFunctionExecutionError(AiAgentSessionBase session, string nodeName, System.Exception ex);

    /// <summary>
    /// Debug-level trace produced while a function is executing.
    /// </summary>
    Task OnFunctionExecutionDebugTrace(AiAgentSessionBase session, string nodeName, string traceString);

    /// <summary>
    /// Called when a session is restored from saved state instead of being started.
    /// </summary>
    Task OnRestore(AiAgentSessionBase session);

    /// <summary>
    /// Called when an agent call at the given node is skipped.
    /// </summary>
    Task OnAgentCallSkip(AiAgentSessionBase session, string nodeName);

    /// <summary>
    /// The script text is passed before it runs.
    /// </summary>
    Task OnPythonScriptRunStart(AiAgentSessionBase session, string nodeName, string script);

    /// <summary>
    /// Paired with OnPythonScriptRunStart for the same node.
    /// </summary>
    Task OnPythonScriptRunEnd(AiAgentSessionBase session, string nodeName);

    /// <summary>
    /// The condition string is the one resolved at that node.
    /// </summary>
    Task OnConditionResolutionEnd(AiAgentSessionBase session, string nodeName, string condition);

    /// <summary>
    /// Called when a node is blocked waiting for user input.
    /// </summary>
    Task OnWaitingForInput(AiAgentSessionBase session, string nodeName);

    /// <summary>
    /// The tools are passed as a single serialized string.
    /// </summary>
    Task OnSendingToolsToLlm(AiAgentSessionBase session, string nodeName, string tools);
}
