/*
 * Defines the AiCondition template in the control-flow category and marks it with the
 * multiple-links interface. Its editor pages are the pages the base derives from item data, with
 * the condition page appended after them.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateCondition : AiFlowTemplateControlFlow, IAiFlowTemplateWithMultipleLinks
    {
        public AiFlowTemplateCondition()
        {
            Name = "AiCondition";
            Descriptor = Localizable.FlowTemplates.AiCondition;
            Image = IconManager.GetImage(Localizable.Images.AiFlowConditionIcon);
        }
        public override Type[] GetEditorPages()
        {
            List<Type> list = [..base.GetEditorPages(), typeof(WizardPageAiCondition)];
            return list.ToArray();
        }
    }
}
