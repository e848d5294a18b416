/*
 * Defines an Or node for AI agent flows and the processor that runs it. The item takes links in
 * and out, keeps a fixed layout and skips incoming-link checks. Its processor lets the node
 * complete once per round, as soon as any predecessor reaches it.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer;

namespace Selmerel.Transfer.AiAgent
{
    [FlowTemplateName("AiAgentOr")]
    public class AiFlowItemDataOr : AiFlowItemData
    {
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
        public override bool AllowInboundLinks => true;
        public override bool AllowOutboundLinks => true;
        public override bool CanChangeLayout => false;

        internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
            => new AiNodeProcessorOr(context, context.Chain.Nodes[nodeName]);

        public override void VerifyIncomingLinks(FlowDocumentItemLink[] incomingLinks, FlowDocumentVerifier verifier) {}
    }

    internal class AiNodeProcessorOr : AiFlowControlNodeProcessor
    {
        /// <summary>
        /// Keys and values are both predecessor names; only the keys are read.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _completedNodes = new ConcurrentDictionary<string, string>();

        public AiNodeProcessorOr(AiProcessContext context, AiAgentNode node)
            : base(context, node)
        {
        }

        protected override Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object additionalData = null)
        {
            // A repeat arrival after completion starts a new round. Example: A arrives, the set is
            // {A} and completion is issued; B arrives, the set is {A,B} and nothing new completes;
            // A arrives again, the set resets to {A} and the flag clears, so the node can complete
            // again.
            if(_completedNodes.ContainsKey(previousNode.Name) && CompletionIssued) {
                _completedNodes.Clear();
                _completedNodes.TryAdd(previousNode.Name, previousNode.Name);
                CompletionIssued = false;
            }

            _completedNodes.TryAdd(previousNode.Name, previousNode.Name);
            return Task.CompletedTask;
        }

        private bool CompletionIssued { get; set; } = false;

        protected override bool CanIssueStepCompleted(AiAgentSession session)
            => !_completedNodes.IsEmpty && !CompletionIssued;

        protected override void RaiseStepCompleted()
        {
            base.RaiseStepCompleted();
            CompletionIssued = true;
        }
    }
}
