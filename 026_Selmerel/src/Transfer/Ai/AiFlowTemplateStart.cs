/*
 * Defines the AiStart template in the control-flow category with its localized descriptor and
 * icon. Its editor pages start with the start page, followed by the pages the base class derives
 * from item data.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateStart : AiFlowTemplateControlFlow
    {
        public AiFlowTemplateStart()
        {
            Name = "AiStart";
            Descriptor = Localizable.FlowTemplates.AiStart;
            Image = IconManager.GetImage(Localizable.Images.AiFlowStartIcon);
        }

        public override Type[] GetEditorPages()
        {
            List<Type> resultPages = [typeof(WizardPageAiStart), .. base.GetEditorPages()];

            return resultPages.ToArray();
        }
    }
}
