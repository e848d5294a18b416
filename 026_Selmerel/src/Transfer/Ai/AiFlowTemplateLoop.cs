/*
 * Defines the AiLoop template in the control-flow category and marks it with the multiple-links
 * interface. The loop page comes before the pages the base class derives.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    using Wizards;

    public class AiFlowTemplateLoop : AiFlowTemplateControlFlow, IAiFlowTemplateWithMultipleLinks
    {
        public AiFlowTemplateLoop()
        {
            Name = "AiLoop";
            Descriptor = Localizable.FlowTemplates.AiLoop;
            Image = IconManager.GetImage(Localizable.Images.AiFlowLoopIcon);
        }

        public override Type[] GetEditorPages() =>
            [typeof(WizardPageAiLoop), .. base.GetEditorPages()];
    }
}
