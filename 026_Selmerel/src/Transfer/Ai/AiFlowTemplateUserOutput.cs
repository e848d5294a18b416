/*
 * Defines the AiUserOutput template in the context-and-state category, with a localized descriptor
 * and icon. Its editor pages come unchanged from the base class's item-data checks.
 */
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateUserOutput : AiFlowTemplateBase
    {
        public AiFlowTemplateUserOutput()
        {
            Name = "AiUserOutput";
            Category = Localizable.TemplateCategories.ContextAndState;
            Descriptor = Localizable.FlowTemplates.AiUserOutput;
            Image = IconManager.GetImage(Localizable.Images.AiFlowUserOutputIcon);
        }

        public override Type[] GetEditorPages() => base.GetEditorPages();
    }
}
