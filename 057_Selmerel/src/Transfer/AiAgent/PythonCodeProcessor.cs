/*
 * Runs a flow node's Python code each time the node is processed. The previous node and any
 * additional data are ignored; a new PythonNodeRunner is built for each call and given the session
 * with a null second argument.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.DataTransfer.AIFeatures.AiAgent;
using Selmerel.Transfer.Server.Interaction;

namespace Selmerel.Transfer.AiAgent
{
    internal class PythonCodeProcessor : AiAgentNodeProcessor
    {
        public PythonCodeProcessor(AiProcessContext context, AiAgentNode node)
            : base(context, node)
        {
        }

        protected override async Task ProcessNode(AiAgentSession session, AiAgentNode previousNode,
            object additionalData = null)
        {
            var pythonRunner = new PythonNodeRunner(Node);

            await pythonRunner.RunPythonCode(session, null);
        }
    }
}
