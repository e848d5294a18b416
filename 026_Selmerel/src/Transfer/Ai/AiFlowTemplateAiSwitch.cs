/*
 * Defines the AiAgentSwitch template, whose category comes from the control-flow parent, and marks
 * it with the multiple-links interface. Its editor pages are the base-derived pages followed by
 * the switch page, so the switch page is always last.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateAiSwitch : AiFlowTemplateControlFlow, IAiFlowTemplateWithMultipleLinks
    {
        public AiFlowTemplateAiSwitch() 
        {
            Name = "AiAgentSwitch";
            Descriptor = Localizable.FlowTemplates.AiAgentSwitch;
            Image = IconManager.GetImage(Localizable.Images.AiFlowSwitchIcon);
        }
        public override Type[] GetEditorPages()
        {
            List<Type> list = [..base.GetEditorPages(), typeof(WizardPageAiSwitch)];
            return list.ToArray();
        }
    }
}
