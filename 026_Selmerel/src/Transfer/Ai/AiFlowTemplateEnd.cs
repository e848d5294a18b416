/*
 * Defines the AiEnd template in the control-flow category with its localized descriptor and icon.
 * Its editor pages start with the end page, followed by the pages the base class derives from item
 * data.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateEnd : AiFlowTemplateControlFlow
    {
        public AiFlowTemplateEnd()
        {
            Name = "AiEnd";
            Descriptor = Localizable.FlowTemplates.AiEnd;
            Image = IconManager.GetImage(Localizable.Images.AiFlowEndIcon);
        }

        public override Type[] GetEditorPages()
        {
            List<Type> resultPages = [typeof(WizardPageAiEnd), .. base.GetEditorPages()];

            return resultPages.ToArray();
        }
    }
}
