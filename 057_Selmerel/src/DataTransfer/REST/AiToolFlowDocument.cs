using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// The dataflow document class used for Ai Tool.
    /// </summary>
    public class AiToolFlowDocument : RDataflowDocument
    {
        /// <summary>
        /// The input item data for Ai Tool.
        /// </summary>
        public AiToolFlowItemDataInput InputItemData =>
            Actions.Select(a => a.ItemData).OfType<AiToolFlowItemDataInput>().FirstOrDefault();

        /// <summary>
        /// Specifies whether a template type is allowed in the Designer.
        /// </summary>
        /// <param name="template">The template to be added in the Source, Destination or In-process asset.</param>
        /// <returns><c>true</c> if the specified template is a serverless deployment or serverless integration template
        /// type, or is allowed by the base document; otherwise, <c>false</c>.</returns>
        public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
        {
            // Serverless templates are always allowed; all others follow the base document rules.
            var templateType = template.TemplateType;

            return templateType == FlowActionTemplateType.ServerlessDeployment ||
                     templateType == FlowActionTemplateType.ServerlessIntegration ||
                      base.IsTemplateAllowedInDesigner(template);
        }

        /// <inheritdoc />
        internal override DataflowDocument CreateDocument(Dictionary<string, string> actionNames)
        {
            // Only the first input action is taken.
            var action = Actions.FirstOrDefault(a => a.ItemData is AiToolFlowItemDataInput);

            // The input action is registered under its own name unless a name for it was already
            // given, which is kept.
            if (action != null && !actionNames.ContainsKey(action.Name))
            {
                actionNames[action.Name] = action.Name;
            }

            return base.CreateDocument(actionNames);
        }
    }

}
