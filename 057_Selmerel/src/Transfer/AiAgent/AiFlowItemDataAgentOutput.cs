/*
 * Registers item data for the AiOutput template as an AiFlow action.
 */
namespace Selmerel.Transfer.AiAgent;

[FlowTemplateName("AiOutput")]
public class AiFlowItemDataAgentOutput : AiFlowItemData
{
    public override FlowActionTemplateType TemplateType => 
        FlowActionTemplateType.AiFlow;
}
