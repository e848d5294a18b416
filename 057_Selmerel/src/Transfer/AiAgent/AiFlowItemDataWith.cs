/*
 * Defines the starting node of an AI agent flow and its processor. A new item is preset with
 * Python code whose build_message function returns template parameters, and with a short text
 * template. The item accepts no incoming links and meets the two first-node conditions noted
 * below. At run time the processor sends the resolved template text to the session as an
 * agent-related output message tagged with the node's name.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.Core.AI.Tools;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.AiAgent
{
    [FlowTemplateName("AiStart")]
    public class AiFlowItemDataStart : AiFlowItemDataPython
    {
        /// <summary>
        /// Presets every new item with the default text and code returned by the overridable
        /// properties below.
        /// </summary>
        public AiFlowItemDataStart() : base()
        {
            Template.Text = DefaultTemplateText;
            PythonCode = DefaultPythonCode;
        }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
        public override bool AllowInboundLinks => false;

        // A flowitem has to satisfy two conditions to appear as the first node in an AI flow:
        // 	1) CanTemplateBeEmpty is true
        // 	2) NeedsSeparateTemplateEditorPage is false
        public override bool CanTemplateBeEmpty    => true;

        public override bool NeedsSeparateTemplateEditorPage => false;

        protected override void PopulateStateIfEmpty() { }

        public override string PythonMethodName => "build_message";
        public override DataType PythonCodeReturnType => DataType.TemplateParams;

        public override string DefaultPythonCode =>
@"def build_message(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams :  

    Name = ""Chat Agent"" 

    return TemplateParams(Name) ";
        public override string DefaultTemplateText => @"{AgentName} has started.";

        internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
                            => new AiStartProcessorWith(context, context.GetNode(nodeName));
    }

    internal class AiStartProcessorWith : AiAgentProcessorWithTextTemplate
    {
        private readonly AiAgentNode _node;

        public AiStartProcessorWith(AiProcessContext context, AiAgentNode node) : base(context, node)
        {
            _node = node;
        }

        /// <summary>
        /// Receives the template already resolved and only forwards its text to the session.
        /// </summary>
        protected override async Task ProcessPrompt(AiAgentSession session, AiTemplate resolved)
        {
            await session.SendOutputMessage(
                resolved.ResolvedText,
                MessageSource.AgentRelated,
                _node.Name);
        }
    }
}
