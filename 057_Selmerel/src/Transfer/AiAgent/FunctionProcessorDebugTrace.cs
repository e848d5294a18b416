/*
 * A function pool that executes nothing: each added function is reported as text to the
 * debug-trace listener, blocking until it returns, and the batch yields no results.
 */
using System.Threading.Tasks;

using Selmerel.Core.AI.Tools;

namespace Selmerel.Transfer.AiAgent
{
    internal class FunctionProcessorDebugTrace : ISupportsFunctionProcessing
	{
		public void AddProcessor(FunctionDefinition function, string nodeName, AiAgentSessionBase session)
			=> session.Listeners.OnFunctionExecutionDebugTrace(session, nodeName, function.ToString()).GetAwaiter().GetResult();

        public Task WaitForAll() => Task.CompletedTask;

        public System.Collections.Generic.IEnumerable<FunctionCallResult> GetReturnValues() => System.Array.Empty<FunctionCallResult>();
    }
}
