using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.DataTransfer.ObjectManipulation;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
namespace Selmerel.DataContracts;

/// <summary>
/// Dataflow editing tools exposed to an agent (DataflowActionOperations implements them).
/// </summary>
public interface IMcpDataflowAction : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    Task<McpToolResponse> ModifyAction(string actionName, PropertyModification[] modifications, string dataflowPath = null);
    Task<McpToolResponse> GetDataflowOverviewStructure(string dataflowPath = null);
    Task<McpToolResponse> GetDataflowActionItemData(string actionName);
    Task<McpToolResponse> GetActionStateDescription(string actionName, string flowDocumentPath = null);
    Task<McpToolResponse> GetActionTemplateUsageInstructions(string actionTemplateName);
    Task<McpToolResponse> SetActionSharedConnectionName(string actionName, string sharedConnectionName, string dataflowPath = null);
    Task<McpToolResponse> OpenDataflowInIDE(string dataflowPath);
    Task<McpToolResponse> CreateNewDataflow(string dataflowPath);
    Task<McpToolResponse> AddSourceActionToDataflow(string sourceType, string dataflowPath = null, string sourceFilePath = null);
    Task<McpToolResponse> AddDestinationFileActionToDataflow(string destinationTemplateType, string dataflowPath = null, string destinationFilePath = null, string previousActionLayoutTreePath = null, string actionName = null);
    Task<McpToolResponse> RemoveActionFromDataflow(string actionName, string dataflowPath = null, bool rerouteMaps = true);
    Task<McpToolResponse> AddFieldToAction(string actionName, string fieldName, DataType fieldType, string dataflowPath = null);
    Task<McpToolResponse> RemoveFieldFromAction(string actionName, string fieldName, string dataflowPath = null);
    Task<McpToolResponse> GetDataflowActionDetails(string actionTemplateName);
    Task<McpToolResponse> GetDataflowActionParameters(string actionName);
    Task<McpToolResponse> SearchWorkflowSourceActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> SearchWorkflowTaskActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> SearchWorkflowTransformationActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> SearchWorkflowDestinationActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> InsertSortActionAfter(string nodePath, SortKey[] sortKeys, string actionName = null, string dataflowPath = null);
    Task<McpToolResponse> InsertJoinActionAfter(InsertJoinActionConfig config);
    Task<McpToolResponse> ModifyJoinAction(string actionName, JoinConfiguration config, string dataflowPath = null);
    Task<McpToolResponse> InsertFilterActionAfter(string nodePath, string filterExpression, string actionName = null, string dataflowPath = null);
    Task<McpToolResponse> InsertRouteActionAfter(string nodePath, DataflowRouteCondition[] conditions, string actionName = null, string dataflowPath = null);
    Task<McpToolResponse> ModifyExpressionAction(string actionName, FieldNameAndExpression[] fieldExpressions, string dataflowPath = null);
    Task<McpToolResponse> ModifyUnionAction(string actionName, string[] inputItems, string dataflowPath = null);
    Task<McpToolResponse> ModifyDistinctAction(string actionName, string[] keyFieldNames, string dataflowPath = null);
    Task<McpToolResponse> ModifyRouteAction(string actionName, RouteConfiguration config, string dataflowPath = null);
    Task<McpToolResponse> ModifyListLookupAction(string actionName, LookupMapping[] lookupMappings, string dataflowPath = null);
    Task<McpToolResponse> ModifyFileLookupAction(string actionName, FileLookupConfiguration config, string dataflowPath = null);
    Task<McpToolResponse> ModifyDenormalizeAction(string actionName, DenormalizeConfiguration denormalizeConfig, string dataflowPath = null);
    Task<McpToolResponse> ModifyNormalizeAction(string actionName, NormalizeConfiguration normalizeConfig, string dataflowPath = null);
    Task<McpToolResponse> ModifyAggregateAction(string actionName, AggregateConfig config, string dataflowPath = null);
    Task<McpToolResponse> ModifyPassthru2Action(string actionName, Passthru2Configuration config, string dataflowPath = null);
    Task<McpToolResponse> ModifyMetaTransforms(string actionName, MetaTransformConfiguration[] transforms, string dataflowPath = null);
    Task<McpToolResponse> GetAvailableDataflowActions(string searchString = null);
    Task<McpToolResponse> GetAvailableDataflowSourceActions(string searchString = null);
    Task<McpToolResponse> GetAvailableDataflowDestinationActions(string searchString = null);
    Task<McpToolResponse> GetAvailableDataflowTransformationActions(string searchString = null);
    Task<McpToolResponse> SearchDataflowActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> SearchDataflowSourceActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> SearchDataflowTransformationActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> SearchDataflowDestinationActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> SearchSourceActionsAsync(string queryText, string category, int count = 5);
}
