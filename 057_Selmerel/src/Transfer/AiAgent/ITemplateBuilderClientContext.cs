/*
 * Defines the operations a prompt-template builder client performs, each addressed by the path of
 * the template file it reads or changes. Versions, LLM entries, test messages and tools are
 * referred to by name strings within that file. Creating or opening a template, evaluating
 * versions and adding or selecting tools return Task<McpToolResponse>; every other call returns
 * its McpToolResponse directly. Because the interface extends IMcpClientService and IMcpService,
 * an implementer must also fulfil both of those contracts.
 */
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.Transfer.AiAgent;

public interface ITemplateBuilderClientContext : IMcpClientService, IMcpService
{
    Task<McpToolResponse> CreateNewTemplate(string templateFilePath);

    Task<McpToolResponse> OpenTemplateInIDE(string templateFilePath);

    McpToolResponse GetDocumentDescription(string templateFilePath);

    McpToolResponse UpdatePromptTemplate(string templateFilePath, string description, string[] parameters);

    McpToolResponse GetCurrentPromptTemplate(string templateFilePath);

    McpToolResponse AddVersion(string templateFilePath, string versionName, string content);

    McpToolResponse UpdateVersion(string templateFilePath, string versionName, string content);

    McpToolResponse DeleteVersion(string templateFilePath, string versionName);

    /// <summary>
    /// properties defaults to null, so a caller may pass only the LLM name.
    /// </summary>
    McpToolResponse AddLlm(string templateFilePath, string llmName, LlmProperties properties = null);

    McpToolResponse UpdateLlm(string templateFilePath, string llmName, LlmProperties properties = null);

    McpToolResponse RemoveLlm(string templateFilePath, string llmName);

    McpToolResponse SetSelectedLlm(string templateFilePath, string llmName);

    McpToolResponse GetSelectedLlm(string templateFilePath);

    McpToolResponse AddTestMessage(string templateFilePath, string name, string resolutionCode, string expectedResponse);

    McpToolResponse UpdateTestMessage(string templateFilePath, string name, string resolutionCode, string expectedResponse);

    McpToolResponse RemoveTestMessage(string templateFilePath, string name);

    McpToolResponse GetAllTests(string templateFilePath);

    /// <summary>
    /// The three name arrays pick the versions, test messages and LLMs to evaluate, while
    /// EvaluateAllPromptVersions takes only the file path.
    /// </summary>
    Task<McpToolResponse> EvaluatePromptVersions(string templateFilePath, string[] versionNames, string[] testNames, string[] llmNames);

    Task<McpToolResponse> EvaluateAllPromptVersions(string templateFilePath);

    McpToolResponse SetSelectedVersion(string templateFilePath, string versionName);

    McpToolResponse GetSelectedVersion(string templateFilePath);

    McpToolResponse GetPromptVersion(string templateFilePath, string versionName);

    McpToolResponse GetAllVersions(string templateFilePath);

    /// <summary>
    /// AddTools and SetSelectedTools both take tool names as a string array and are asynchronous.
    /// </summary>
    Task<McpToolResponse> AddTools(string templateFilePath, string[] toolNames);

    McpToolResponse GetCurrentPromptTemplateTools(string templateFilePath);

    McpToolResponse GetCurrentSelectedTools(string templateFilePath);

    Task<McpToolResponse> SetSelectedTools(string templateFilePath, string[] toolNames);
}
