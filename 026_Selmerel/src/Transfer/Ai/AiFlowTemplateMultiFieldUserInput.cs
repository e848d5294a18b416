/*
 * Defines the AiMultiFieldInput template in the context-and-state category, with a localized
 * descriptor and icon. Its editor pages are exactly those the base derives from the item data of a
 * new action.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateMultiFieldUserInput : AiFlowTemplateBase
    {
        public AiFlowTemplateMultiFieldUserInput()
        {
            Name = "AiMultiFieldInput";
            Category = Localizable.TemplateCategories.ContextAndState;
            Descriptor = Localizable.FlowTemplates.AiMultiFieldUserInput;
            Image = IconManager.GetImage(Localizable.Images.AiFlowMultiFieldUserInputIcon);
        }

        public override Type[] GetEditorPages() => base.GetEditorPages();
    }
}
