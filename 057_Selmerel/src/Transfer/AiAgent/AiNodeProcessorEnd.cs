/*
 * Sends the end action's resolved template text to the session as an End-sourced output message
 * tagged with the node's name.
 */
using System;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent
{
    internal class AiNodeProcessorEnd : AiAgentProcessorWithTextTemplate
    {
        private readonly AiAgentNode _node;

        public AiNodeProcessorEnd(AiProcessContext context, AiAgentNode node) : base(context, node)
        {
            _node = node;
        }

        protected override async Task ProcessPrompt(AiAgentSession session, AiTemplate resolved)
        {
            await session.SendOutputMessage(resolved.ResolvedText, MessageSource.End, _node.Name);
        }
    }
}
