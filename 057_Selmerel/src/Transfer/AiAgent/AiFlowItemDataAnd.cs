using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Join step that waits for every incoming branch.
    /// </summary>
    [FlowTemplateName("AiAgentAnd")]
    public class AiFlowItemDataAnd : AiFlowItemData
    {
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;

        internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
        {
            return new AiNodeProcessorAnd(context, context.Chain.Nodes[nodeName]);
        }

        /// <summary>
        /// Empty on purpose, so the base single-link check does not reject several incoming links.
        /// </summary>
        public override void VerifyIncomingLinks(FlowDocumentItemLink[] incomingLinks, FlowDocumentVerifier verifier)
        {
            // We overwrite the base implementation, because we allow multiple incoming links
            // for the AND action
        }
    }
}
