/*
 * Builds a fixed conversational flow around a given AiTemplate. It creates a start node, a
 * user-input node, an LLM-call node, an output node and a state node. These are linked start to
 * input, input to LLM, LLM to output, and output back to input, so the flow loops for each new
 * message. Each configured node gets a template and a Python snippet. The LLM node prompts with
 * the user's message, and the output node shows the LLM response. The state node carries the
 * supplied template with a parameter builder that returns no values.
 */
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.AI
{
    public class StatelessAiFlowBuilder : AiFlowBuilder
    {
        private readonly AiTemplate _template;
        public StatelessAiFlowBuilder(AiTemplate template)
        {
            _template = template;
        }
        public override void Build()
        {
            var startNodeAction = CreateAndAddStartNode("Start");

            var userInputNodeAction = CreateAndAddUserInputNode("UserInput");

            var llmNodeAction = CreateAndAddLlmCallNode("LlmCall");
            // The cast expects the base class to return LLM-call item data for this node, and it
            // throws otherwise.
            var llmItemData = (AiFlowItemDataLlmCall)llmNodeAction.ItemData;
            ConfigureLlmNode(llmItemData);


            var outputNodeAction = CreateAndAddUserOutputNode("Output");
            var outputItemData = (AiFlowItemDataUserOutput)outputNodeAction.ItemData;
            ConfigureOutputNode(outputItemData);

            // The state node gets no links in Build. It is only configured with the supplied
            // template.
            var stateNodeAction = CreateAndAddState("State");
            var stateItemData = (AiFlowItemDataState)stateNodeAction.ItemData;
            ConfigureStateNode(stateItemData);

            // All four links are rule-determined. The last link, from output back to user input,
            // is what makes the flow repeat.
            ConnectNodes(startNodeAction, userInputNodeAction, FlowDocumentLinkType.DeterminedByRule);
            ConnectNodes(userInputNodeAction, llmNodeAction, FlowDocumentLinkType.DeterminedByRule);
            ConnectNodes(llmNodeAction, outputNodeAction, FlowDocumentLinkType.DeterminedByRule);
            ConnectNodes(outputNodeAction, userInputNodeAction, FlowDocumentLinkType.DeterminedByRule);
        }

        private void ConfigureStateNode(AiFlowItemDataState stateNodeItemData)
        {
            stateNodeItemData.Template = _template;
            // The snippet returns an empty TemplateParams, so this node supplies no placeholder
            // values of its own.
            stateNodeItemData.PythonCode = "def build_prompt(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams : \n    return TemplateParams()";
        }

        private void ConfigureOutputNode(AiFlowItemDataUserOutput outputNodeItemData)
        {
            // The {output} placeholder is filled from the value the snippet returns. The snippet
            // reads State.LlmCall, which is the same name given to the LLM node in Build.
            outputNodeItemData.Template = AiTemplate.FromText("Template", "{output}");
            outputNodeItemData.PythonCode = "def build_message(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams : \n    return TemplateParams(agent_context.State.LlmCall.Response)";
        }

        private void ConfigureLlmNode(AiFlowItemDataLlmCall itemData)
        {
            // The {input} placeholder receives State.UserInput.Message. That name matches the
            // user-input node created in Build.
            itemData.Template = AiTemplate.FromText("Template", "{input}");
            itemData.PythonCode = "def build_prompt(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams : \n    return TemplateParams(agent_context.State.UserInput.Message)";
        }
    }
}
