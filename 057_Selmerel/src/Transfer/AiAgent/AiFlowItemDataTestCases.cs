/*
 * Data shapes for a flow item that holds test cases. Each case is a NamedBase with a list of
 * messages, and each message pairs its text with an AiFlowTestValidator. The item takes no links
 * in or out and skips layout.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

[FlowTemplateName("TestCases")]
public class AiFlowItemDataTestCases : AiFlowItemData
{
    public List<AiFlowTestCase> TestCases { get; set; } = new();
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
    public override bool AllowInboundLinks => false;

    public override bool AllowOutboundLinks => false;

    public override bool NeedsLayout => false;
}

public class AiFlowTestCase : NamedBase
{
    public List<AiFlowTestMessage> Messages { get; set; } = new();
}

public class AiFlowTestMessage
{
    public string Message { get; set; }

    public AiFlowTestValidator Validator { get; set; }
}
