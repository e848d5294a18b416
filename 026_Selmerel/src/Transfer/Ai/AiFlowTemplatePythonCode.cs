/*
 * Defines the AiPythonCode template in the Actions category. It adds no page of its own; any code
 * editor page comes from the base class inspecting the item data.
 */
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplatePythonCode : AiFlowTemplateBase
    {
        public AiFlowTemplatePythonCode()
        {
            Name = "AiPythonCode";
            Category = Localizable.TemplateCategories.Actions;
            Descriptor = Localizable.FlowTemplates.AiPythonCode;
            Image = IconManager.GetImage(Localizable.Images.AiFlowPythonIcon);
        }

        public override Type[] GetEditorPages() => base.GetEditorPages();
    }
}
