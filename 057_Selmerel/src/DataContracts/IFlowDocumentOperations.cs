namespace Selmerel.DataContracts;

/// <summary>
/// Flow document editing tools shared by the agent's workflow and dataflow tool sets
/// (FlowDocumentOperationsBase implements them).
/// </summary>
public interface IFlowDocumentOperations : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
}
