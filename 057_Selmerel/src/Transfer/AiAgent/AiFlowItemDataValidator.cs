/*
 * Flow item data that carries one AiFlowTestValidator and, unlike the test-case item, accepts
 * links both in and out.
 */
namespace Selmerel.Transfer.AiAgent;

public class AiFlowItemDataValidator : AiFlowItemData
{
    public override bool AllowInboundLinks => true;

    public override bool AllowOutboundLinks => true;

    public AiFlowTestValidator Validator { get; set; }
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
}
