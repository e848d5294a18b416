/*
 * Defines the AiAgentAnd control-flow template. GetEditorPages returns an empty array without
 * calling the base, so none of the layout, parameter or code pages the base could add are offered.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateAnd : AiFlowTemplateControlFlow
    {
        public AiFlowTemplateAnd()
        {
            Name = "AiAgentAnd";
            Descriptor = Localizable.FlowTemplates.AiAgentAnd;
            Image = IconManager.GetImage(Localizable.Images.AiFlowAndIcon);
        }

        public override Type[] GetEditorPages()
        {
            return [];
        }
    }
}
