/*
 * Hosts an MCP tool server as a server component: subclasses register tool classes through
 * RegisterToolClass, and the McpToolExecuter built in the constructor both lists those tools for
 * capability queries and runs them. A tool call arrives as a protocol request, is converted into a
 * FunctionDefinition with one parameter per argument, is run through ExecuteToolAsync, and its
 * result comes back as a single text content item. Context data changed through UpdateContext is
 * copied into each snapshot that GetContextAsync returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json; 
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.AiAgent;
using ModelContextProtocol.Server;
using ModelContextProtocol.Protocol;
using ModelContextProtocol;
using Selmerel.Core.VSProject;
using Content = ModelContextProtocol.Protocol.Content;

namespace Selmerel.DataTransfer;

public abstract class McpServerBase : ServerComponentBase, Selmerel.Core.AI.MCP.IMcpServer
{
    protected override ServerComponentTypes ComponentType => ServerComponentTypes.McpServer;
    private readonly Dictionary<string, object> _contextData = new();
    
    protected McpServerBase(IServerComponentHost host) : base(host, null)
    {
        Name = "MCP Server";
        _toolExecutor = new McpToolExecuter(AiAgentSession.BuildDummySession(host));
        
        // The executor is initialized synchronously, so construction blocks until initialization
        // finishes and any initialization failure is thrown from the constructor.
        _toolExecutor.InitializeAsync().GetAwaiter().GetResult();
    }
    
    // Register your tools here
    protected abstract void RegisterTools();
    
    private readonly McpToolExecuter _toolExecutor;
    
    protected void RegisterToolClass(IMcpService service)
    {
        _toolExecutor.RegisterToolClass(service);
    }
        
    #region Mcp Server

    public virtual async Task<McpServerCapabilities> GetCapabilitiesAsync()
    {
        return await Task.FromResult(new McpServerCapabilities
        {
            ServerName = GetType().Name,
            Version = "1.0.0",
            AvailableTools = _toolExecutor.GetToolDefinitions().ToArray()
        });
    }

    public virtual async Task<McpToolResponse> ExecuteToolAsync(FunctionDefinition function)
    {
        // Success is set true whenever the executor returns; an exception from Execute propagates
        // to the caller rather than producing a failed response.
        var result = await _toolExecutor.Execute(function, "start");
        return new McpToolResponse
        {
            Success = true,
            Result = result,
            ErrorMessage = null
        };
    }
    
    public virtual async Task<McpContext> GetContextAsync()
    {
        // Each call gets a fresh ContextId and a copied dictionary, so later UpdateContext calls
        // don't change a snapshot already handed out.
        return await Task.FromResult(new McpContext
        {
            ContextId = Guid.NewGuid().ToString(),
            ContextData = new Dictionary<string, object>(_contextData)
        });
    }
    
    // Optional: Methods to manage context data
    protected void UpdateContext(string key, object value)
    {
        _contextData[key] = value;
    }
    
    protected T? GetContextValue<T>(string key, T? defaultValue = default)
    {
        // The default comes back when the key is missing or the stored value isn't a T; for
        // example, an int stored under a key and read as string yields defaultValue.
        return _contextData.TryGetValue(key, out var value) && value is T typedValue 
            ? typedValue 
            : defaultValue;
    }

    private async Task<CallToolResponse> Execute(RequestContext<CallToolRequestParams> request)
    {
        
        // A request without params or without a tool name is rejected before the try block, so
        // this exception isn't re-wrapped by the catch below.
        if (request.Params?.Name == null)
        {
            throw new McpException("Tool name is required");
        }
        try
        {
            // Convert to our format
            var function = new FunctionDefinition
            {
                Name = request.Params.Name,
                Parameters = request.Params.Arguments?.Select(kvp => new FunctionParameter
                {
                    Name = kvp.Key,
                    Value = kvp.Value
                }).ToList() ?? new List<FunctionParameter>()
            };

            // Execute through your MCP
            var result = await ExecuteToolAsync(function);

            return new CallToolResponse
            {
                Content = new List<Content>
                {
                    new Content
                    {
                        // A null result becomes an empty text item rather than a missing one.
                        Text = result.Result?.ToString() ?? string.Empty,
                        Type = "text",
                    }
                }
            };
        }
        catch (Exception ex)
        {
            // Any failure, including one from the executor, is rethrown as McpException carrying
            // only the original message text.
            throw new McpException($"Error executing tool: {ex.Message}");
        }
    }
        
    #endregion
}
