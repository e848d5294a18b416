/*
 * Defines the AiAgentState template in the context-and-state category. It does not override
 * GetEditorPages, so the base class picks pages from its item data.
 */
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateState : AiFlowTemplateBase
    {
        public AiFlowTemplateState()
        {
            Name = "AiAgentState";
            Category = Localizable.TemplateCategories.ContextAndState;
            Descriptor = Localizable.FlowTemplates.AiAgentState;
            Image = IconManager.GetImage(Localizable.Images.AiFlowAgentStateIcon);
        }
    }
}
