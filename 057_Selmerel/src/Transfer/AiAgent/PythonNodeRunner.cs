/*
 * Runs a node's Python code through the session's Python runner and returns what the script's
 * entry point yields. The code comes from the pythonCode argument when it is given, otherwise from
 * the node's item data. The agent context is passed in as agent_context. Session listeners get
 * start, error and end notices around the run.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent
{
    internal class PythonNodeRunner
    {
        private readonly AiAgentNode Node;

        public PythonNodeRunner(AiAgentNode node)
        {
            Node = node;
        }

        public async Task<object> RunPythonCode(AiAgentSession session, IHasPythonCode pythonCode = null)
        {
            var itemData = pythonCode ?? Node.ItemData as IHasPythonCode;

            if (!string.IsNullOrWhiteSpace(itemData.PythonCode))
            {
                try
                {
                    await session.Listeners.OnPythonScriptRunStart(session, Node.Name, itemData.PythonCode);

                    var pythonCodeRunner = session.GetPythonCodeRunner();
                    var pythonRunSettings = PythonRunSettings.CreateAiAgentRunSettings(itemData.PythonCode);
                    pythonRunSettings.Instances.Add("agent_context", session.Context);
                    pythonRunSettings.PyInstances.Add("data_context");
                    pythonRunSettings.EntryPoint = itemData.PythonMethodName;
                    // The session's cancellation token is handed to the run.
                    pythonRunSettings.CancellationToken = session.CancellationToken;

                    return await pythonCodeRunner.RunAsync(pythonRunSettings, Node.Name);
                }
                catch (Exception e)
                {
                    await session.Listeners.OnError(session, Node.Name, e);
                    // The error goes to listeners and the original exception is rethrown; the end
                    // notice in finally still runs.
                    throw;
                }
                finally
                {
                    await session.Listeners.OnPythonScriptRunEnd(session, Node.Name);
                }
            }

            // Blank code is never run; the exception is thrown without any listener notices.
            throw new InvalidOperationException("No python code found.");
        }
    }
}
