/*
 * Classifies an AI template; Template is member zero and therefore the default.
 */
namespace Selmerel.Transfer.AiAgent
{
    public enum AiTemplateType
    {
        Template,
        Agent,
        HelperAgent,
        DefaultAgent,
        External,
        Invoke
    }
}
