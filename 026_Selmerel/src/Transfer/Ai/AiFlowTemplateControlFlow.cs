/*
 * Sets the control-flow category before any derived constructor runs.
 */
using Selmerel.Localization;

namespace Selmerel.Transfer.Ai
{
    public abstract class AiFlowTemplateControlFlow : AiFlowTemplateBase
    {
        public AiFlowTemplateControlFlow()
        {
            Category = Localizable.TemplateCategories.ControlFlow;
        }
    }
}
