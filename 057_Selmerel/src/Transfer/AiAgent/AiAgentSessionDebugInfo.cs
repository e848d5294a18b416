/*
 * Carries a session's trace level and debug flag as settable properties.
 */
namespace Selmerel.Transfer.AiAgent
{
    public class AiAgentSessionDebugInfo
    {
        public AiAgentSessionTraceLevel TraceLevel { set; get; }
        public bool IsDebug { set; get; }
    }
}
