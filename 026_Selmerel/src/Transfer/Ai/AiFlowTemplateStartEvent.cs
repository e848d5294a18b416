/*
 * Abstract event template base that adds nothing beyond a protected constructor.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Ai
{
    public abstract class AiFlowTemplateStartEvent : AiFlowTemplateEventBase
    {
        protected AiFlowTemplateStartEvent() { }
    }
}
