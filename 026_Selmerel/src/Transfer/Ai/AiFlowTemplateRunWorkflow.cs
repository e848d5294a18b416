/*
 * Defines the AiRunWorkflow template in the Actions category, using the workflow icon and a
 * localized descriptor. Its editor pages put the workflow job page first, followed by the pages
 * the base class derives.
 */
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateRunWorkflow : AiFlowTemplateBase
    {
        public AiFlowTemplateRunWorkflow()
        {
            Name = "AiRunWorkflow";
            Category = Localizable.TemplateCategories.Actions;
            Descriptor = Localizable.FlowTemplates.RunWorkflow2;
            Image = IconManager.GetImage(Localizable.Images.Workflow16);
        }

        public override Type[] GetEditorPages() =>
            [typeof(WizardPageStartWorkflowjobWPF), ..base.GetEditorPages()];
    }
}
