/*
 * Builds the list of function definitions offered to an AI agent session and resolves its system
 * prompt. GetAllAvailableFunctions gathers tools from a McpToolExecuterServer scanned over this
 * assembly plus the extra definitions held by McpMethodHandler. On a client it also merges in the
 * functions reported by the connected server. GetFilteredFunctions narrows that list to the
 * caller's selection.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataTransfer;
using System.Reflection;

namespace Selmerel.Transfer.AiAgent.Utils
{
    public class AiAgentFunctionHelper
    {
        /// <summary>
        /// Each selected name matches on its last dot-separated segment only, so "Files.Read" and
        /// "Read" both select a function named Read in any category. Matches with the same Name are
        /// then collapsed to the first one, so when two categories share a name only the earlier
        /// entry survives.
        /// </summary>
        public static async Task<FunctionDefinition[]> GetFilteredFunctions(
            AiAgentSessionBase session,
            IEnumerable<string> selectedFunctionNames
        )
        {
            var availableFunctions =  await GetAllAvailableFunctions(session);
            return availableFunctions
                .Where(function =>
                    selectedFunctionNames.Any(selected =>
                    {
                        var nameParts = selected.Split('.');
                        return nameParts[^1] == function.Name;
                    }))
                .GroupBy(f => f.Name)
                .Select(g => g.First())
                .ToArray();
        }

        public static async Task <List<FunctionDefinition>> GetAllAvailableFunctions(AiAgentSessionBase session)
        {
            var executer = new McpToolExecuterServer(session,
                new[] { Assembly.GetAssembly(typeof(McpToolExecuterServer)) });
            // A new executer is built and initialized on every call, before its definitions are
            // read.
            await executer.InitializeAsync();

            IEnumerable<FunctionDefinition> mcpTools = executer.GetToolDefinitions();

            var additionalFunctionDefinitions = McpMethodHandler.Instance.AdditionalFunctionDefinitions;
            var allMcpFunctions =
                new List<FunctionDefinition>(mcpTools.Count() + additionalFunctionDefinitions.Length);

            allMcpFunctions.AddRange(mcpTools);
            allMcpFunctions.AddRange(additionalFunctionDefinitions);

            // Only clients merge in server functions; a server returns its local definitions as
            // they are.
            if (!JaldaLinContext.IsServer)
            {
                // Get the server instance based on the connection type
                var proxyServer = JaldaLinContext.Client.Servers.CurrentAsync ??
                                  JaldaLinContext.GetInstance(TenantContext.TenantName).ProxyAsync;
                if (proxyServer is not null)
                {
                    var mashupServerFunctions = await proxyServer.GetLlmFunctionsAsync()
                                                ?? [];

                    // Combine MCP functions with cloud function definitions
                    var localFunctions = allMcpFunctions;
                    // Server functions go first so that DistinctBy, which keeps the first
                    // occurrence of each Category.Name pair, prefers the server's definition over
                    // a local one with the same category and name.
                    allMcpFunctions = new List<FunctionDefinition>(mashupServerFunctions.Length + localFunctions.Count);
                    allMcpFunctions.AddRange(mashupServerFunctions);
                    allMcpFunctions.AddRange(localFunctions);

                    // Remove duplicates base on tool name
                    allMcpFunctions = allMcpFunctions
                        .DistinctBy(tool => $"{tool.Category}.{tool.Name}")
                        .ToList();
                }
            }

            return allMcpFunctions;
        }

        /// <summary>
        /// Returns the session prompt when there is no template, or when resolving the template
        /// (with SystemPrompt mapped to the session prompt) reports an error or yields blank text.
        /// Otherwise returns the resolved text.
        /// </summary>
        public static string ResolveMasterPrompt(string sessionSystemPrompt, AiTemplate? masterPrompt)
        {
            var replacements = new Dictionary<string, string>
                        {
                            { "SystemPrompt", sessionSystemPrompt }
                        };


            if (masterPrompt is null)
                return sessionSystemPrompt;


            masterPrompt.Resolve(replacements);

            // Only use resolved text if no errors and text exists
            if (masterPrompt.ErrorInfo is null && !string.IsNullOrWhiteSpace(masterPrompt.ResolvedText))
                return masterPrompt.ResolvedText;


            return sessionSystemPrompt;
        }

        /// <summary>
        /// Builds a FunctionDefinition from SinglePromptAgentMcpService.InvokeAgent by reflection,
        /// with IsClientFunction false, and throws InvalidOperationException when GetMethod finds
        /// no such method.
        /// </summary>
        public static FunctionDefinition GetAgentCallingTool()
        {
            // Find the AET method by name
            var methodInfo = typeof(SinglePromptAgentMcpService).GetMethod(nameof(SinglePromptAgentMcpService.InvokeAgent));

            if (methodInfo == null)
                throw new InvalidOperationException("HandleAgentTask method not found in StatelessMcpService.");

            var mcpMethod = new McpMethodInfo
            {
                Method = methodInfo,
                IsClientFunction = false
            };

            return mcpMethod.ToFunctionDefinition();
        }
    }
}
