/*
 * String constants for AI-related code, kept on one static class so keys, folder names, file names
 * and tool-call text are shared by name instead of repeated as literals. Every member is const, so
 * the compiler copies each value into the code that uses it, and changing a value means rebuilding
 * that code too.
 */
namespace Selmerel.Core.AI;

public static class AiConstants
{
    public const string AgentContext = "agent_context";
    
    public const string DataContext = "data_context";

    /// <summary>
    /// This is the only key here that starts with an underscore, and any lookup must match it
    /// character for character.
    /// </summary>
    public const string SessionInjector = "_session_injector";
    
    public const string MessageContent = "messageContent";

    public const string Template = "Template";

    public const string PythonInterpreterScripts = "PythonInterpreterScripts";

    /// <summary>
    /// Lib, Python311Folder and SitePackages hold the segment names of the standard
    /// lib/python3.11/site-packages layout where Python keeps installed packages.
    /// </summary>
    public const string Lib = "lib";

    public const string Python311Folder = "python3.11";

    public const string SitePackages = "site-packages";

    public const string DefaultTemplateValue = "";

    public const string Parallel = "Parallel";
    
    /// <summary>
    /// ExecutionImageKey through TestCaseInfoImageKey are seven distinct keys, so each one names a
    /// separate entry.
    /// </summary>
    public const string ExecutionImageKey = "executionKey";
    
    public const string LlmImageKey = "llmKey";
    
    public const string ToolImageKey = "toolKey";
    
    public const string VersionImageKey = "versionKey";

    public const string TemplateImageKey = "templateKey";
    
    public const string OutputImageKey = "outputKey";
    
    public const string TestCaseInfoImageKey = "testCaseInfoKey";
    
    public const string Break = "Break";

    public const string StartOrContinue = "StartOrContinue";
    
    public const string Next = "Next";
    
    public const string Embedding = "Embedding";
    
    /// <summary>
    /// Unlike its neighbours, this value is upper case, so case-sensitive comparisons must use it
    /// exactly.
    /// </summary>
    public const string Catalog = "CATALOG";
    
    /// <summary>
    /// This value and PackageRepository contain spaces, unlike the identifier-style values around
    /// them.
    /// </summary>
    public const string PythonDependencies = "Python Dependencies";
    
    public const string PackageRepository = "Package Repository";
    
    public const string CounterFieldName = "Counter";

    public const string VectorDbCatalogTableName = "ResourceCatalogArtifactWithEmbeddings";

    public const string GetUserInput = "GetUserInput";

    public const string Discover = "Discover";

    public const string ShowOutputToUser = "ShowOutputToUser";

    public const string Message = "Message";

    public const string Keywords = "Keywords";

    public const string DataModelQuery = "DataModelQuery";
    
    public const string McpServerName = "MCP Server";
    
    public const string McpServerVersion = "1.0.0";
    
    public const string McpServerId = "mcp-server";

    public const string McpToolCallReasonParameter = "McpToolCallReason";
    
    public const string JsonSchema = "json_schema";
    
    public const string StructuredResponse = "StructuredResponse";
    
    /// <summary>
    /// Plain English text that tells a model what to write as the tool-call reason, with example
    /// phrases.
    /// </summary>
    public const string McpToolCallReasonParameterDescription = "This is the message that will be shown to the user while the tool is being called. Examples: 'Fetching data' or 'Getting the current project' or 'Adding action to the dataflow'";

    public const string SystemPrompt = "SystemPrompt";
    
    /// <summary>
    /// Only this file name includes an extension; HelperAgentFileName and AiAgentSessionFileName
    /// have none.
    /// </summary>
    public const string EvaluationScriptFileName = "prompt_evaluation_scores_runnable.py";
    
    public const string HelperAgentFileName = "HelperAgents";

    public const string AiAgentSessionFileName = "AiAgentSession";
}
