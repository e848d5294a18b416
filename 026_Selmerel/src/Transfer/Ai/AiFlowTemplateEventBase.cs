/*
 * Abstract base that replaces the default category with the plain string Events.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Ai
{
    public abstract class AiFlowTemplateEventBase : AiFlowTemplateBase
    {
        public AiFlowTemplateEventBase()
        {
            Category = "Events";
        }
    }
}
