/*
 * Enumerations naming the steps of an agent creation flow and whether an agent is pre-built or
 * custom.
 */
namespace Selmerel.TransferFlowUI.AI.AgentCreation.Models
{
    public enum AgentCreationStep
    {
        WelcomeLite,
        Welcome,
        DescribeTasks,
        SelectTemplates,
        SelectTools,
        GeneratingTemplate,
    }

    public enum AgentType
    {
        PreBuilt,

        Custom,
    }
}
