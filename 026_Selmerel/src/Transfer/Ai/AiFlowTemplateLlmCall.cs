/*
 * Defines the AiLlmCall template in the Actions category. Editor pages follow a fixed order: the
 * call page, the options page, any pages the base derives from item data, and the MCP page last.
 */
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateLlmCall : AiFlowTemplateBase
    {
        public AiFlowTemplateLlmCall()
        {
            Name = "AiLlmCall";
            Category = Localizable.TemplateCategories.Actions;
            Descriptor = Localizable.FlowTemplates.AiLlmCall;
            Image = IconManager.GetImage(Localizable.Images.AiFlowLlmIcon);
        }
        public override Type[] GetEditorPages()
        {
            List<Type> list = [typeof(WizardPageLlmCall), typeof(WizardPageLlmOptions), ..base.GetEditorPages(), typeof(WizardPageMcp)];
            return list.ToArray();
        }
    }
}
