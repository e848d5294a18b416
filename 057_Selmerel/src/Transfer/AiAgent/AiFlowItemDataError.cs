using Selmerel.Core;
using System;

namespace Selmerel.Transfer.AiAgent
{
    /* Action representing AI Flow: Error action */
    [FlowTemplateName("AiError")]
    public class AiFlowItemDataError : AiFlowItemData
    {
        /* Flow action that denotes AI Agent Flow: Error action */
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;

        /// <summary>
        /// Defaults to ending the whole flow.
        /// </summary>
        public bool TerminateFlow { get; set; } = true;

        /// <summary>
        /// Has no links in or out, so it is reached other than through the flow's links.
        /// </summary>
        public override bool AllowInboundLinks => false;
        public override bool AllowOutboundLinks => false;

        protected override void PopulateStateIfEmpty()
        {
            // Adds _ErrorInfo only when the layout is empty, so user-defined fields are kept.
            if (StateLayout.Fields.Count == 0)
            {
                StateLayout.AddField("_ErrorInfo", DataType.String);
            }
        }
    }
}
