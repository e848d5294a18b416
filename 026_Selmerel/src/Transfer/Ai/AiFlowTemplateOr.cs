/*
 * Defines the AiAgentOr template; its constructor sets the same control-flow category its parent
 * already set. GetEditorPages returns an empty array and never calls the base, so no item-data
 * pages are added.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateOr : AiFlowTemplateControlFlow
    {
        public AiFlowTemplateOr()
        {
            Name = "AiAgentOr";
            Category = Localizable.TemplateCategories.ControlFlow;
            Descriptor = Localizable.FlowTemplates.AiAgentOr;
            Image = IconManager.GetImage(Localizable.Images.AiFlowOrIcon);
        }

        public override Type[] GetEditorPages()
        {
            return [];
        }
    }
}
