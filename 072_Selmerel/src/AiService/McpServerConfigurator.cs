/*
 * Registers an MCP server whose list-tools and call-tool handlers pick a tool group for each
 * request, using the tenant and group names stored in the current HTTP context items. Both
 * handlers find the tenant's host through JaldaLinContext and ask IMcpGroupProvider for that
 * host's group. Listing turns each group function into an MCP tool with a JSON input schema.
 * Calling packs the request arguments into a FunctionDefinition and returns the group's result as
 * one text item. Unless the names are in HttpContext.Items, listing yields no tools and calling
 * throws.
 */
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;
using FunctionDefinition = Selmerel.Core.AI.Tools.FunctionDefinition;
using Tool = ModelContextProtocol.Protocol.Tool;

namespace Selmerel.AiService;

internal class McpServerConfigurator(IServiceCollection services)
{
    private readonly IServiceCollection _services = services;

    public void Configure()
    {
        _services.AddMcpServer()
            .WithListToolsHandler(async (context, token) =>
            {
                var result = await CreateToolsList(context, token);
                return result;
            })
            .WithCallToolHandler(async (request, cancellationToken) =>
            {
                var result = await ExecuteTool(request, cancellationToken);
                return result;
            });
    }

    /// <summary>
    /// Every lookup goes through this static provider rather than a request scope, so it throws
    /// InvalidOperationException until JaldaLinContext.ServiceProvider has been set.
    /// </summary>
    private static IServiceProvider GetServiceProvider()
    {
        return JaldaLinContext.ServiceProvider
               ?? throw new InvalidOperationException("Service provider is not available in JaldaLinContext.");
    }

    /// <summary>
    /// A null from GetService becomes an InvalidOperationException naming the type, so callers
    /// never receive null.
    /// </summary>
    private static T GetService<T>() where T : class
    {
        return GetServiceProvider().GetService<T>()
               ?? throw new InvalidOperationException($"Service of type {typeof(T).FullName} is not available.");
    }

    /// <summary>
    /// A missing group name or an unknown group yields an empty tool list rather than an error, but
    /// a missing host for the tenant throws; the tenant name may be null and is passed to
    /// GetInstance as is.
    /// </summary>
    private async Task<ListToolsResult> CreateToolsList(RequestContext<ListToolsRequestParams> context,
        CancellationToken token)
    {
        // Get the group name from HTTP context
        var groupName = GetGroupNameFromHttpContext();
        var tenantName = GetTenantNameFromHttpContext();
        var groupProvider = GetService<IMcpGroupProvider>();

        if (string.IsNullOrEmpty(groupName))
        {
            // Return empty tools if no group specified
            return new()
            {
                Tools = []
            };
        }

        // Get the appropriate host for this tenant
        var host = JaldaLinContext.GetInstance(tenantName)
            ?? throw new InvalidOperationException("No host available for the current tenant.");

        var mcpGroup = groupProvider.GetMcpGroup(groupName, host);
        if (mcpGroup == null)
        {
            // Return empty tools if group not found
            return new()
            {
                Tools = []
            };
        }

        var toolsList = await mcpGroup.GetAvailableToolsAsync();

        return new()
        {
            Tools = [.. toolsList.Select(ConvertFunctionToTool)]
        };
    }

    /// <summary>
    /// Unlike listing, execution throws the same InvalidOperationException for a missing group name
    /// and for an unknown group, and the tool name is checked for null only after the group is
    /// found. With no arguments, ParameterValuesRaw holds the JSON text null.
    /// </summary>
    private async Task<CallToolResponse> ExecuteTool(RequestContext<CallToolRequestParams> request,
        CancellationToken cancellationToken)
    {
        // Get the group name from HTTP context
        var groupName = GetGroupNameFromHttpContext();
        var groupProvider = GetService<IMcpGroupProvider>();
        var tenantName = GetTenantNameFromHttpContext();

        // Get the appropriate host for this tenant
        var host = JaldaLinContext.GetInstance(tenantName)
            ?? throw new InvalidOperationException("No host available for the current tenant.");

        // Get the appropriate group from the service registry
        var mcpGroup = (!string.IsNullOrEmpty(groupName)
            ? groupProvider.GetMcpGroup(groupName, host)
            : throw new InvalidOperationException("No MCP group found for execution and no fallback available."))
            ?? throw new InvalidOperationException("No MCP group found for execution and no fallback available.");

        // Execute using the group
        ArgumentNullException.ThrowIfNull(request.Params?.Name);
        // Every argument is passed through with its name and value unchanged; no arguments gives
        // an empty parameter list. The tool's method arguments are bound from the raw values.
        var functionDefinition = new FunctionDefinition
        {
            Name = request.Params!.Name!,
            Parameters = request.Params.Arguments?.Select(kvp => new FunctionParameter()
            { Name = kvp.Key, Value = kvp.Value }).ToList() ?? [],
            ParameterValuesRaw = JsonSerializer.Serialize(request.Params.Arguments)
        };

        var result = await mcpGroup.ExecuteToolAsync(functionDefinition);

        return new()
        {
            Content =
            [
                new()
                {
                    // A null result still yields one text item, with empty text; any other result
                    // is sent as its ToString text.
                    Text = result.Result?.ToString() ?? string.Empty,
                    Type = "text"
                }
            ]
        };
    }

    /// <summary>
    /// Returns null when there is no current HTTP context or no McpGroupName item; a present item
    /// is converted with ToString.
    /// </summary>
    private static string? GetGroupNameFromHttpContext()
    {
        // Get the HTTP context accessor from the service provider
        var httpContextAccessor = GetService<IHttpContextAccessor>();
        var httpContext = httpContextAccessor?.HttpContext;

        // Try to get from HTTP context items
        if (httpContext?.Items.TryGetValue("McpGroupName", out var groupName) == true)
        {
            return groupName?.ToString();
        }

        return null;
    }

    /// <summary>
    /// Follows the same rules as the group lookup, but reads the TenantName item.
    /// </summary>
    private static string? GetTenantNameFromHttpContext()
    {
        // Get the HTTP context accessor from the service provider
        var httpContextAccessor = GetService<IHttpContextAccessor>();
        var httpContext = httpContextAccessor?.HttpContext;

        // Try to get from HTTP context items
        if (httpContext?.Items.TryGetValue("TenantName", out var tenantName) == true)
        {
            return tenantName?.ToString();
        }

        return null;
    }

    /// <summary>
    /// Every parameter becomes a string-typed schema property carrying its current value, and only
    /// parameters whose value is non-empty go into required: for a = "x" and b = null, properties
    /// holds a with "x" and b with "", and required is ["a"]. Duplicate parameter names make
    /// ToDictionary throw.
    /// </summary>
    private static Tool ConvertFunctionToTool(FunctionDefinition function)
    {
        var properties = function.Parameters.ToDictionary(
            p => p.Name,
            p => new { type = "string", value = p.Value?.ToString() ?? "" }
        );

        var requiredList = function.Parameters
            .Where(p => !string.IsNullOrEmpty(p.Value?.ToString()))
            .Select(p => p.Name)
            .ToArray();

        var tool = new Tool
        {
            Name = function.Name,
            Description = function.Description,
            InputSchema = JsonSerializer.SerializeToElement(new
            {
                type = "object",
                properties,
                required = requiredList
            })
        };

        return tool;
    }
}
