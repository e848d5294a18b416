/*
 * Stores the AiDataSourceManager passed at construction in a read-only field.
 */
using Selmerel.Transfer.AiAgent;

internal class AiWorkflowTaskManager
{
    private readonly AiDataSourceManager _dataSourceManager;

    public AiWorkflowTaskManager(AiDataSourceManager dataSourceManager)
    {
        _dataSourceManager = dataSourceManager;
    }
}
