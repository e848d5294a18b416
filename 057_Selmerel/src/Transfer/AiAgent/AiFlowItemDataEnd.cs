/*
 * Design-time data for the end action, which allows no outgoing links. Its build_message Python
 * method returns TemplateParams for the text template, "{AgentName} has ended." by default, and
 * AiNodeProcessorEnd sends the resolved text as the final message.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
namespace Selmerel.Transfer.AiAgent
{
    [FlowTemplateName("AiEnd")]
    public class AiFlowItemDataEnd : AiFlowItemDataPython
    {
        public AiFlowItemDataEnd()
        {
            Template.Text = DefaultTemplateText;
            PythonCode = DefaultPythonCode;
        }
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
        public override bool AllowOutboundLinks => false;
        public override bool CanTemplateBeEmpty => true;

        public override bool NeedsSeparateTemplateEditorPage => false;
        /// <summary>
        /// Left empty, so no state fields are added for this action.
        /// </summary>
        protected override void PopulateStateIfEmpty()
        {

        }

        public override string PythonMethodName => "build_message";
        public override DataType PythonCodeReturnType => DataType.TemplateParams;
        public override string DefaultPythonCode => "def build_message(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams :  \r\n\r\n    Name = \"Chat Agent\" \r\n\r\n    return TemplateParams(Name) ";

        public override string DefaultTemplateText => "{AgentName} has ended.";
        internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
        {
            return new AiNodeProcessorEnd(context, context.GetNode(nodeName));
        }

        /// <summary>
        /// Zero or several incoming links produce warnings rather than errors, so the document
        /// still passes verification.
        /// </summary>
        public override void VerifyIncomingLinks(FlowDocumentItemLink[] incomingLinks, FlowDocumentVerifier verifier)
        {
            base.VerifyIncomingLinks(incomingLinks, verifier);

            if (incomingLinks.Length > 1)
            {
                verifier.AddWarning(Name, "End action has more than one links attached.");
            }

            if (incomingLinks.Length == 0)
            {
                verifier.AddWarning(Name, "End action is unlinked.");
            }
        }
    }

}
