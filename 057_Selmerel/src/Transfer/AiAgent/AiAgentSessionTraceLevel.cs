/*
 * Trace detail rises from None at zero through High at three, in listed order.
 */
namespace Selmerel.Transfer.AiAgent
{
    public enum AiAgentSessionTraceLevel
    {
        None,
        Low,
        Medium,
        High
    }
}
