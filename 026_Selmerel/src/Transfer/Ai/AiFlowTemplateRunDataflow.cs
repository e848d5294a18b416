/*
 * Defines the AiRunDataflow template in the Actions category, using the dataflow icon and a
 * localized descriptor. Its editor pages put the dataflow job page first, followed by the pages
 * the base class derives.
 */
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateRunDataflow : AiFlowTemplateBase
    {
        public AiFlowTemplateRunDataflow()
        {
            Name = "AiRunDataflow";
            Category = Localizable.TemplateCategories.Actions;
            Descriptor = Localizable.FlowTemplates.RunDataflow2;
            Image = IconManager.GetImage(Localizable.Images.Dataflow16);
        }

        public override Type[] GetEditorPages() =>
            [typeof(WizardPageStartDataflowjobWPF), ..base.GetEditorPages()];
    }
}
