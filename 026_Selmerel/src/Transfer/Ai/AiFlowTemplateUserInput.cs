/*
 * Defines the AiUserInput event template with the localized Events category, descriptor and icon.
 * Its editor pages come unchanged from the base class's item-data checks.
 */
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateUserInput : AiFlowTemplateEventBase
    {
        public AiFlowTemplateUserInput()
        {
            Name = "AiUserInput";
            Category = Localizable.TemplateCategories.Events;
            Descriptor = Localizable.FlowTemplates.AiUserInputEvent;
            Image = IconManager.GetImage(Localizable.Images.AiFlowUserInputIcon);
        }

        public override Type[] GetEditorPages() => base.GetEditorPages();
    }
}
