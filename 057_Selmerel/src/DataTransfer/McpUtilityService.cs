/*
 * Utility tools for an AI agent session: sending text to the user, listing the configured LLMs as
 * JSON, and forwarding a prompt to a named LLM through the session. Every tool catches exceptions
 * and reports them as a failed McpToolResponse, so a missing session surfaces as an error message
 * rather than a throw.
 */
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.PromptBuilder;
using Newtonsoft.Json;
using MessageSource = Selmerel.Transfer.AiAgent.MessageSource;

namespace Selmerel.DataTransfer;

public class McpUtilityService : McpServiceServer, IMcpUtilityService, IMcpInternalService
{
    private AiAgentSessionBase _session;
    private readonly string _nodeName;

    /// <summary>
    /// Assigned from outside, e.g. by McpServiceBuilderServer through IMcpInternalService. Each
    /// tool that uses it fails with an error response until it is set.
    /// </summary>
    public AiAgentSessionBase Session { get => _session; set => _session = value; }

    public override string ServiceName => "Utility";
    public override string Category => "Utility";

    /// <summary>
    /// Has no McpToolAttribute, so GetMethods does not expose it as a tool. It sends the message,
    /// then puts the message itself into Result, replacing the empty string that SendOutputToUser
    /// returns. A failed send still leaves Success false.
    /// </summary>
    public async Task<McpToolResponse> GetUserInput(string message)
    {
        try
        {
            var response = await SendOutputToUser(message);
            response.Result = message;

            return response;
        }
        catch (Exception e)
        {
            return new McpToolResponse()
            {
                Success = false,
                ErrorMessage = e.Message
            };
        }
    }

    [McpTool(false, false)]
    public async Task<McpToolResponse> SendOutputToUser(string message)
    {
        try
        {
            await _session.SendOutputMessage(message, MessageSource.AiAgent);

            return new McpToolResponse
            {
                Success = true,
                Result  = ""
            };
        }
        catch (Exception e)
        {
            return new McpToolResponse
            {
                Success      = false,
                ErrorMessage = e.Message
            };
        }
    }
    
    [McpTool(false, false)]
    public async Task<McpToolResponse> GetAvailableLlms()
    {
        try
        {
            var llms = LLMConfigurationProvider.GetLLMConfigurations();
            // A null configuration list is reported with its text in Result, not in ErrorMessage.
            if (llms == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    Result  = "This operation is not possible at the moment!"
                };
            }
            var json = JsonConvert.SerializeObject(llms);
            
            return new McpToolResponse
            {
                Success = true,
                Result  = json
            };
        }
        catch (Exception e)
        {
            return new McpToolResponse
            {
                Success      = false,
                ErrorMessage = e.Message
            };
        }
    }
    
    [McpTool(false, false)]
    public async Task<McpToolResponse> SendLlmRequest(string llmName, string prompt)
    {
        try
        {
            // The configurations serve only as an availability check; the request itself is built
            // from the name alone.
            var llms = LLMConfigurationProvider.GetLLMConfigurations();
            if (llms == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    Result  = "LLM configurations are not available at the moment!"
                };
            }

            var response = await _session.GetLlmResponse(new LlmModel { Name = llmName }, prompt);
            // Only the Result of the session's response is forwarded to the caller.
            var result   = response.Result;
            
            return new McpToolResponse
            {
                Success = true,
                Result  = result
            };
        }
        catch (Exception e)
        {
            return new McpToolResponse
            {
                Success      = false,
                ErrorMessage = e.Message
            };
        }
    }
}
