using Selmerel.Core.AI.MCP;
namespace Selmerel.DataContracts;

/// <summary>
/// Layout tools for dataflow documents (DataflowLayoutOperations implements them).
/// </summary>
public interface IDataflowLayoutOperations : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    Task<McpToolResponse> CopyLayoutAndPaste(string sourcePath, string targetPath);
}
