/*
 * Defines the AiOutput template in the context-and-state category. ShowInToolbox returns false
 * unconditionally, and its editor pages come unchanged from the base class's item-data checks.
 */
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateAgentOutput : AiFlowTemplateBase
    {
        public AiFlowTemplateAgentOutput()
        {
            Name = "AiOutput";
            Category = Localizable.TemplateCategories.ContextAndState;
            Descriptor = Localizable.FlowTemplates.AiOutput;
            Image = IconManager.GetImage(Localizable.Images.AiFlowAgentOutputIcon);
        }

        public override bool ShowInToolbox => false;

        public override Type[] GetEditorPages() => base.GetEditorPages();
    }
}
