/*
 * Instances can only be created inside this assembly, through the internal constructor that holds
 * an AiWorkflowTaskManager.
 */
namespace Selmerel.Transfer.AiAgent;

public class AiWorkflowTaskContext
{
    internal AiWorkflowTaskContext(AiWorkflowTaskManager taskManager)
    {
        TaskManager = taskManager;
    }

    private AiWorkflowTaskManager TaskManager { get; }
}
