/*
 * Turns each AI agent session callback into a TraceItem and writes it through one shared
 * TraceWriter, so the trace shows session lifecycle, node and Python script runs, LLM prompts and
 * responses, and function calls. Every item is stamped with the session's
 * AiSessionInfo.TraceSessionId, which ties the records of one session together. Larger payloads
 * such as messages, scripts, prompts, context and tool lists go into SqlStatement.
 * AdditionalInfoType and ContentType on the same item say what that text is and how it is to be
 * shown. Each handler writes synchronously and then returns an already completed task, so awaiting
 * it adds nothing beyond the write itself.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Implements IAiAgentListener only by writing trace records. It keeps no state besides the
    /// writer, so each call depends only on its arguments.
    /// </summary>
    internal class AiAgentTraceListener : IAiAgentListener
    {
        /// <summary>
        /// Sink for every record written by this class; it is set once in the constructor, and each
        /// handler calls Write on it with no null check.
        /// </summary>
        private readonly TraceWriter _traceWriter;

        public AiAgentTraceListener(TraceWriter traceWriter) =>
            _traceWriter = traceWriter;
        
        /// <summary>
        /// Files the user's text as Text detail in SqlStatement at Verbose severity, and keeps the
        /// text out of the Message line, unlike OnUserInput.
        /// </summary>
        public async Task OnInputMessage(AiAgentSessionBase session, AiAgentMessage message)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgent,
                Severity = TraceSeverity.Verbose,
                Message = "User sent a message",
                AdditionalInfoType = AdditionalInfoType.Text,
                SqlStatement = message.Message, 
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            
            // Write runs synchronously; the await only completes the async method. Because the
            // method is async, an exception from Write ends up in the returned task rather than
            // being thrown at the call.
            _traceWriter.Write(traceItem); 
            await Task.CompletedTask;
        }

        public async Task OnOutputMessage(AiAgentSessionBase session, AiAgentMessage message)
        {
            // Only Normal messages are traced; any other MessageType returns before a record is
            // built, so such outputs leave no entry here.
            if (message.MessageType != AiMessageType.Normal) return;

            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgent,
                Severity = TraceSeverity.Verbose,
                Message = "AI Agent sent a message",
                AdditionalInfoType = AdditionalInfoType.Text,
                SqlStatement = message.Message,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            }; 
            
            _traceWriter.Write(traceItem); 
            await Task.CompletedTask;
        }

        /// <summary>
        /// The start record carries the agent job id in its text and the session name as
        /// ActionName. No Severity is set, so TraceItem's own default applies.
        /// </summary>
        public async Task OnStart(AiAgentSessionBase session)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgent,
                Message = $"AI Agent Session Started: {session.AgentJobId}" ,
                ActionName = session.Name,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            }; 
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        /// <summary>
        /// A hibernated session writes nothing here, so hibernating does not appear as an end in
        /// the trace; OnRestore writes the record when the session comes back.
        /// </summary>
        public async Task OnEnd(AiAgentSessionBase session)
        {
            if (session.IsHibernated)
            {
                await Task.CompletedTask;
                return;
            }
            
            // Uses the AiAgentEnd event rather than the AiAgent event used by the start record.
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentEnd,
                Message = $"AI Agent Session Ended: {session.AgentJobId}",
                ActionName = session.Name,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            }; 
            // There is no await after the hibernation check, so the returned task completes as
            // soon as Write returns.
            _traceWriter.Write(traceItem); 
        }
        
        /// <summary>
        /// Same hibernation rule as OnEnd: a hibernated session writes no termination record.
        /// </summary>
        public async Task OnTerminate(AiAgentSessionBase session)
        {
            if (session.IsHibernated)
            {
                await Task.CompletedTask;
                return;
            }
            
            // Termination is written under AiAgentDataMappingTransferStage, not AiAgentEnd, so a
            // filter on the end event does not pick it up.
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentDataMappingTransferStage,
                Message = $"AI Agent Session Terminated: {session.AgentJobId}",
                ActionName = session.Name,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            _traceWriter.Write(traceItem); 
        }

        /// <summary>
        /// The name argument becomes ActionName, and the exception is wrapped in ErrorInfo while
        /// Message stays unset. This is the only handler in the class that sets Error severity.
        /// </summary>
        public async Task OnError(AiAgentSessionBase session, string name, Exception ex)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentError,
                ActionName = name,
                ErrorInfo = new ErrorInfo(ex),
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
                Severity = TraceSeverity.Error,
            };
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }
        
        /// <summary>
        /// No TraceEvent is set, so the restore record carries TraceItem's default event, unlike
        /// the start, end and terminate records.
        /// </summary>
        public async Task OnRestore(AiAgentSessionBase session)
        {
            var traceItem = new TraceItem
            {
                Message = $"AI Agent Session Restored from Hibernation: {session.AgentJobId}",
                ActionName = session.Name,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
                Severity = TraceSeverity.Verbose,
            }; 
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Start and end records of a node share ActionName = nodeName, with
        /// AiAgentProcessingStarted and AiAgentProcessingEnded marking the two sides.
        /// </summary>
        public async Task OnNodeRunStart(AiAgentSessionBase session, string nodeName, List<string> runningNodes)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentProcessingStarted,
                ActionName = nodeName,
                Message = "Node Execution Started: " + nodeName,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }
        
        public async Task OnNodeRunEnd(AiAgentSessionBase session, string nodeName, List<string> runningNodes)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentProcessingEnded,
                ActionName = nodeName,
                Message = "Node Execution Completed: " + nodeName,
                TraceSessionId = session.AiSessionInfo.TraceSessionId
            };
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        public async Task OnPythonScriptRunStart(AiAgentSessionBase session, string nodeName, string script)
        {
            // The script body is attached as PythonCode so it is shown as code.
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentProcessingStarted,
                ActionName = nodeName,
                Message = "Python Script Execution Started: " + nodeName,
                AdditionalInfoType = AdditionalInfoType.PythonCode,
                SqlStatement = script,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
           
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        /// <summary>
        /// The end record carries no script text; only the start record holds it.
        /// </summary>
        public async Task OnPythonScriptRunEnd(AiAgentSessionBase session, string nodeName)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentProcessingEnded,
                ActionName = nodeName,
                Message = "Python Script Execution Completed: " + nodeName,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Unlike OnInputMessage, the text is appended straight to Message with no separator and no
        /// detail field, e.g. input "hi" gives "User Input Received hi".
        /// </summary>
        public async Task OnUserInput(AiAgentSessionBase session, AiAgentMessage inputMessage)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgent,
                Severity = TraceSeverity.Verbose,
                Message = "User Input Received " + inputMessage.Message,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        /// <summary>
        /// The output text follows a colon, e.g. "ok" gives "User Output Sent: ok". This is the
        /// only one of the user message handlers that also sets ActionName to the session name.
        /// </summary>
        public async Task OnUserOutput(AiAgentSessionBase session, AiAgentMessage outputMessage)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgent,
                Severity = TraceSeverity.Verbose,
                Message = "User Output Sent: " + outputMessage.Message,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
                ActionName = session.Name,
            };
            
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Free-form trace: the caller's text is written unchanged as Message, with the session
        /// name as ActionName and no Severity set.
        /// </summary>
        public async Task OnTrace(AiAgentSessionBase session, string message)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgent,
                Message = message,
                ActionName = session.Name,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        /// <summary>
        /// The prompt is stored as given; ContentType only labels it Json for display, and nothing
        /// here checks that it parses.
        /// </summary>
        public async Task OnSendPromptToLlm(AiAgentSessionBase session, string nodeName, string prompt)
        {
            // The prompt is attached as JSON under AiPrompt so the viewer can format it.
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgent,
                Severity = TraceSeverity.Verbose,
                ActionName = nodeName,
                Message = "Sending Prompt to LLM",
                AdditionalInfoType = AdditionalInfoType.AiPrompt,
                ContentType = TraceContentType.Json,
                SqlStatement = prompt,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        public async Task OnReceiveResponseFromLlm(AiAgentSessionBase session, string nodeName, string response)
        {
            // The response appears twice, in Message and as Markdown detail under AiResult.
            // TraceEvent given to the constructor is set again in the initializer.
            var traceItem = new TraceItem(TraceEvent.AiAgent)
            {
                Message = "Received Response from LLM: " + response,
                ActionName = nodeName,
                AdditionalInfoType = AdditionalInfoType.AiResult,
                SqlStatement = response,
                Severity = TraceSeverity.Verbose,
                TraceEvent = TraceEvent.AiAgent,
                ContentType = TraceContentType.Markdown,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        /// <summary>
        /// From here on several handlers are not async and return Task.CompletedTask directly. An
        /// exception from building or writing the item is therefore thrown to the caller at once,
        /// not placed in a task.
        /// </summary>
        public Task OnFunctionExecutionStart(AiAgentSessionBase session, string nodeName, string functionName, string detail)
        {
            // The detail is filed under AiFunctionCall, the same info type used by the end, debug
            // and error records for a function; functionName appears only in Message.
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentProcessingStarted,
                ActionName = nodeName,
                Message = "Function Execution Started: " + functionName,
                AdditionalInfoType = AdditionalInfoType.AiFunctionCall,
                SqlStatement = detail,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            _traceWriter.Write(traceItem);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The result is stored as the end record's own AiFunctionCall detail, so the start and end
        /// records of one call each carry their own payload.
        /// </summary>
        public Task OnFunctionExecutionEnd(AiAgentSessionBase session, string nodeName, string functionName, string result)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentProcessingEnded,
                ActionName = nodeName,
                Message = "Function Execution Completed: " + functionName,
                AdditionalInfoType = AdditionalInfoType.AiFunctionCall,
                SqlStatement = result,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            _traceWriter.Write(traceItem);
            return Task.CompletedTask;
        }

        /// <summary>
        /// traceString is written twice, appended to Message and as AiFunctionCall detail, under
        /// the AiAgentStageDebugTrace event.
        /// </summary>
        public Task OnFunctionExecutionDebugTrace(AiAgentSessionBase session, string nodeName, string traceString)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentStageDebugTrace,
                ActionName = nodeName,
                Message = "Function Execution Debug Trace: " + traceString,
                AdditionalInfoType = AdditionalInfoType.AiFunctionCall,
                SqlStatement = traceString,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
           
            _traceWriter.Write(traceItem);
            return Task.CompletedTask;
        }

        /// <summary>
        /// ex.ToString() puts the exception type, message and stack trace into the detail as plain
        /// text. Unlike OnError, no ErrorInfo or Severity is set and Message is left unset.
        /// </summary>
        public Task OnFunctionExecutionError(AiAgentSessionBase session, string nodeName, Exception ex)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentError,
                ActionName = nodeName,
                AdditionalInfoType = AdditionalInfoType.AiFunctionCall,
                SqlStatement = ex.ToString(),
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
        
            _traceWriter.Write(traceItem);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Written under AiAgentError at Warning severity. The depth in the text is read from
        /// JaldaLinContext.PythonEnvironmentOptions when the record is built, e.g. a limit of 5
        /// gives "Node Execution Skipped: Max Depth of 5 reached."
        /// </summary>
        public Task OnAgentCallSkip(AiAgentSessionBase session, string nodeName)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentError,
                ActionName = nodeName,
                Message = $"Node Execution Skipped: Max Depth of {JaldaLinContext.PythonEnvironmentOptions.MaxAgentCallDepth} reached.",
                Severity = TraceSeverity.Warning,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            _traceWriter.Write(traceItem);
            return Task.CompletedTask;
        }
        /// <summary>
        /// The chosen condition text makes up the whole message, e.g. "approved" gives "approved
        /// selected.".
        /// </summary>
        public Task OnConditionResolutionEnd(AiAgentSessionBase session, string nodeName, string condition)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentStageDebugTrace,
                ActionName = nodeName,
                Message = condition +  " selected.",
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            _traceWriter.Write(traceItem);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records, under the AiAgentStageDebugTrace event, that nodeName is waiting for user
        /// input; no payload is attached.
        /// </summary>
        public Task OnWaitingForInput(AiAgentSessionBase session, string nodeName)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgentStageDebugTrace,
                ActionName = nodeName,
                Message = "Waiting for user input.",
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            _traceWriter.Write(traceItem);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The context is labelled Json for display but filed as Text detail, while the prompt
        /// handler files its payload under AiPrompt.
        /// </summary>
        public async Task OnSendContextToLlm(AiAgentSessionBase session, string nodeName, string context)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgent,
                Severity = TraceSeverity.Verbose,
                ActionName = nodeName,
                Message = "Sending Context to LLM",
                AdditionalInfoType = AdditionalInfoType.Text,
                ContentType = TraceContentType.Json,
                SqlStatement = context,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }

        /// <summary>
        /// The tool list is filed as AiFunctionCall detail and labelled Xml for display.
        /// </summary>
        public async Task OnSendingToolsToLlm(AiAgentSessionBase session, string nodeName, string tools)
        {
            var traceItem = new TraceItem
            {
                TraceEvent = TraceEvent.AiAgent,
                Severity = TraceSeverity.Verbose,
                ActionName = nodeName,
                Message = "Sending tools to LLM",
                AdditionalInfoType = AdditionalInfoType.AiFunctionCall,
                ContentType = TraceContentType.Xml,
                SqlStatement = tools,
                TraceSessionId = session.AiSessionInfo.TraceSessionId,
            };
            
            _traceWriter.Write(traceItem);
            await Task.CompletedTask;
        }
    }
}
