/*
 * Runs one requested function call on the server and turns it into chat messages for the model.
 * Process notifies listeners of the start, runs the function through a new McpToolExecuterServer
 * over this assembly, stores the text result and notifies the end. A failure at any step replaces
 * the result with an error text.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Server.Interaction;
using FunctionDefinition = Selmerel.Core.AI.Tools.FunctionDefinition;

namespace Selmerel.Transfer.AiAgent
{
    internal class LlmFunctionCallProcessorItem : Selmerel.Core.Processor, IAiParallelProcessorItem
    {
        private readonly AiAgentSessionBase _session;
        private readonly FunctionDefinition _functionDefinition;
        private readonly string _nodeName;
        public string Result { get; private set; }

        public LlmFunctionCallProcessorItem(FunctionDefinition function, string nodeName, AiAgentSessionBase session)
        {
            _nodeName = nodeName;
            _session = session;
            _functionDefinition = function;
        }

        public async Task Process()
        {
            try
            {
                _session.Listeners.OnFunctionExecutionStart(_session, _nodeName, _functionDefinition.Name, _functionDefinition.ParameterValuesRaw).GetAwaiter().GetResult();

                var executer = new McpToolExecuterServer(_session, new[] { Assembly.GetExecutingAssembly() });

                await executer.InitializeAsync();

                Result = await executer.Execute(_functionDefinition, _nodeName);

                _session.Listeners.OnFunctionExecutionEnd(_session, _nodeName, _functionDefinition.Name, Result).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                // Failures at any step, including the start listener, end here. If the error
                // listener itself throws, RaiseUnhandledException is skipped, but the finally
                // block still runs.
                Result = $"Error executing function: {e.Message}";
                
                _session.Listeners.OnFunctionExecutionError(_session, _nodeName, e).GetAwaiter().GetResult();

                RaiseUnhandledException(e);
            }
            finally
            {
                // Completion is raised on success and failure alike, which lets the pool record a
                // result for every call.
                RaiseCompleted();
            }
        }

        public LlmInteraction GetToolCallChatMessage() =>
            LlmInteraction.FromInputToolCall(_functionDefinition.ToolCallId.ToString(), _functionDefinition.Name, 
                _functionDefinition.Parameters.ToDelimitedPath(), "");

        public LlmInteraction GetToolCallResponseChatMessage()
        {
            // Covers a Result that is still null, such as when the executer returned null.
            var result = Result ?? "Error: Function execution did not produce a result.";
            return LlmInteraction.FromToolCallResponse(_functionDefinition.ToolCallId.ToString(), result);
        }
    }
}
