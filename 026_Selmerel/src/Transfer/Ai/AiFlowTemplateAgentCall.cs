/*
 * Registers the AiAgentCall template in the Actions category, with a localized descriptor and
 * icon. Its editor pages put the agent-call page first, followed by whatever pages the base class
 * derives from item data.
 */
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateAgentCall : AiFlowTemplateBase
    {
        public AiFlowTemplateAgentCall()
        {
            Name = "AiAgentCall";
            Category = Localizable.TemplateCategories.Actions;
            Descriptor = Localizable.FlowTemplates.AiAgentCall;
            Image = IconManager.GetImage(Localizable.Images.AiFlowAgentIcon);
        }

        public override Type[] GetEditorPages() =>
            [typeof(WizardPageAgentCall), ..base.GetEditorPages()];
    }
}
