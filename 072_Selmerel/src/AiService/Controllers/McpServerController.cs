/*
 * Serves the Model Context Protocol over server-sent events, separated by tenant. A GET opens a
 * long-lived event stream for a named MCP group. It registers the stream's transport in a static
 * session table under a random id, then runs an MCP server over that transport until the client
 * disconnects. The transport tells the client to POST to a tenant-prefixed message URL that
 * carries the session id. Each POST looks up that session, checks that the tenant and user match
 * those recorded when the stream opened, and feeds the JSON-RPC message into the transport. The
 * session entry exists only while the GET request runs.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.TransferServiceSkeleton.Controllers;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Options;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;
using ModelContextProtocol;
using Selmerel.Localization;
using EmptyResult = Microsoft.AspNetCore.Mvc.EmptyResult;
using IMcpServer = ModelContextProtocol.Server.IMcpServer;

namespace Selmerel.AiService.Controllers;

[ApiController]
[Authorize(Policy = "SelmerelUserRequirement")]
[Route("sse")]
public class McpServerController(IProvidesHost tenantService, 
    ILoggerFactory loggerFactory,
    IOptions<McpServerOptions> mcpServerOptions, 
    IMcpGroupProvider mcpGroupProvider,
    Selmerel.TransferServiceSkeleton.Services.ServiceProvider selmerelServiceProvider, 
    IServiceProvider serviceProvider) : ApiControllerBaseWithTenant(tenantService, selmerelServiceProvider)
{
    /// <summary>
    /// Static, so every controller instance and request shares it. The GET handler adds and removes
    /// entries, and PostMessage only reads them. Ordinal comparison matches the case-sensitive
    /// base64url ids exactly.
    /// </summary>
    private static readonly
        ConcurrentDictionary<string, (SseResponseStreamTransport Transport, string McpGroupName, string TenantName, string UserName, string UserEmail)>
        McpSessions = new(StringComparer.Ordinal);

    private readonly ILoggerFactory _loggerFactory = loggerFactory;
    private readonly IOptions<McpServerOptions> _mcpServerOptions = mcpServerOptions;
    private readonly IMcpGroupProvider _mcpGroupProvider = mcpGroupProvider;
    private readonly IServiceProvider _coreServiceProvider = serviceProvider;

    [HttpGet("{mcpGroupName}")]
    public async Task<IActionResult> GetServerSentEventStream(string mcpGroupName, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(mcpGroupName))
            return BadRequest("Missing mcpGroupName in route.");

        // The lookup is scoped by the request host. A null result returns 404 before any streaming
        // header or body is written.
        var mcpGroup = _mcpGroupProvider.GetMcpGroup(mcpGroupName, Host);
        if (mcpGroup == null)
            return NotFound($"MCP group '{mcpGroupName}' not found.");

        var response = HttpContext.Response;
        var requestAborted = HttpContext.RequestAborted;

        response.Headers.ContentType = "text/event-stream";
        response.Headers.CacheControl = "no-cache,no-store";

        // Throws when an authenticated user's tenant claim differs from the host's tenant. This
        // happens before the session is registered, so there is nothing to clean up.
        var tenantName = SetupTenantContext(HttpContext, TenantService);

        HttpContext.Items["McpGroupName"] = mcpGroupName;

        var sessionId = GenerateNewSessionId();
        // The client is told to POST to this URL. PostMessage later compares the tenant derived
        // from its own host against the tenantName captured here.
        await using var transport = new SseResponseStreamTransport(response.Body, $"/{tenantName}/sse/message?sessionId={sessionId}");

        // Both values are null for an unauthenticated stream. PostMessage compares user names only
        // when the POST itself is authenticated.
        string? userName = HttpContext.User.Identity is {IsAuthenticated: true} ? HttpContext.User.Identity.Name : null;
        string? userEmail =
            HttpContext.User.Identity is {IsAuthenticated: true}
            ? HttpContext.User.Claims
                .FirstOrDefault(c => c.Type == ClaimTypes.Email)?.Value
            : null;


        // With 128 random bits a collision is not expected. Throwing keeps another client's live
        // session from being overwritten, and because this is outside the try, that session is not
        // removed.
        if (!McpSessions.TryAdd(sessionId, (transport, mcpGroupName, tenantName, userName, userEmail)))
            throw new Exception(
                $"Unreachable given good entropy! Session with ID '{sessionId}' has already been created.");

        try
        {
            HttpContext.Response.Headers.ContentEncoding = "identity"; // Disable response compression
            HttpContext.Features.GetRequiredFeature<IHttpResponseBodyFeature>()
                .DisableBuffering(); // Disable buffering to allow for streaming

            // Started without awaiting so the transport pumps events while the server runs. It is
            // awaited in the finally so its completion or cancellation is observed before leaving.
            var transportTask = transport.RunAsync(requestAborted);

            await using var server = McpServerFactory.Create(transport, _mcpServerOptions.Value,
                _loggerFactory, _coreServiceProvider);
            try
            {
                // Returns once requestAborted fires, which is how a client disconnect ends the
                // session.
                await ExecuteSession(server, requestAborted);
            }
            finally
            {
                await transportTask;
            }
        }
        catch (OperationCanceledException) when (requestAborted.IsCancellationRequested)
        {
            // RequestAborted always triggers when the client disconnects before a complete response body is written,
            // but this is how SSE connections are typically closed.
        }
        finally
        {
            // Runs on every exit path. Afterwards, POSTs with this id get "Session ID not found."
            McpSessions.TryRemove(sessionId, out _);
        }

        // The body has already been streamed, so nothing more is written.
        return new EmptyResult();
    }


    [HttpPost("message")]
    public async Task<IActionResult> PostMessage([FromQuery] string sessionId, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(sessionId))
            return BadRequest("Missing sessionId query parameter.");

        if (!McpSessions.TryGetValue(sessionId, out var mcpSessionInfo))
            return BadRequest("Session ID not found.");

        // A missing IProvidesHost registration yields a bare 500 rather than an exception.
        var tenantService = (IProvidesHost?) HttpContext.RequestServices.GetService(typeof(IProvidesHost));
        if (tenantService == null)
        {
            return StatusCode(StatusCodes.Status500InternalServerError);
        }

        var tenantName = tenantService.GetSubdomain(HttpContext.Request.Host.Host);

        // Stops a session id from being used through a different tenant's host.
        if (tenantName != mcpSessionInfo.TenantName)
            throw new
                SelmerelApiUnauthorizedException(Localizable.Messages.YouAreNotAuthorizedToPerformThisAction.Text);

        if (HttpContext.User.Identity is {IsAuthenticated: true})
        {
            var userName = HttpContext.User.Identity.Name;
            if (userName != mcpSessionInfo.UserName)
                throw new UnauthorizedAccessException(
                    Localizable.Messages.YouAreNotAuthorizedToPerformThisAction.Text);
        }

        // Restores the group chosen at stream time so downstream handling sees the same group as
        // the GET request.
        HttpContext.Items["McpGroupName"] = mcpSessionInfo.McpGroupName;
        // Uses the MCP library's serializer options. The as-cast gives null for an empty or
        // non-message body, which becomes a 400.
        var message = await HttpContext.Request.ReadFromJsonAsync(
            McpJsonUtilities.DefaultOptions.GetTypeInfo(typeof(JsonRpcMessage)),
            HttpContext.RequestAborted) as JsonRpcMessage;

        if (message is null)
            return BadRequest("No message in request body.");

        // The server's reply travels back on the SSE stream, not in this response, which is why
        // this request only answers 202.
        await mcpSessionInfo.Transport.OnMessageReceivedAsync(message, HttpContext.RequestAborted);

        HttpContext.Response.StatusCode = StatusCodes.Status202Accepted;
        await HttpContext.Response.WriteAsync("Accepted", cancellationToken);
        return new EmptyResult();
    }

    private static async Task ExecuteSession(IMcpServer server, CancellationToken requestAborted)
        => await server.RunAsync(requestAborted);

    /// <summary>
    /// Exposes each function of the group as an MCP tool by mapping it through
    /// ConvertFunctionToTool.
    /// </summary>
    private static async Task<ListToolsResult> CreateGroupToolsList(IMcpGroup mcpGroup)
    {
        var tools = await mcpGroup.GetAvailableToolsAsync();
        return new ListToolsResult {Tools = tools.Select(ConvertFunctionToTool).ToList()};
    }

    private static async Task<CallToolResponse> ExecuteGroupTool(IMcpGroup mcpGroup, RequestContext<CallToolRequestParams> request)
    {
        // Throws ArgumentNullException when either the parameters or the tool name are missing.
        ArgumentNullException.ThrowIfNull(request.Params?.Name, nameof(request.Params.Name));

        // Each argument key/value pair becomes a FunctionParameter. A call with no arguments gets
        // an empty list.
        var function = new FunctionDefinition
        {
            Name = request.Params.Name,
            Parameters = request.Params?.Arguments?.Select(kvp => new FunctionParameter()
            {
                Name = kvp.Key,
                Value = kvp.Value
            })?.ToList() ?? []
        };

        var response = await mcpGroup.ExecuteToolAsync(function);
            
        return new CallToolResponse
        {
            Content = new List<Content>()
            {
                new()
                {
                    // The result is rendered through ToString as a single text item. A null result
                    // produces empty text.
                    Text = response.Result?.ToString() ?? string.Empty,
                    Type = "text"
                }
            }
        };
    }

    private static Tool ConvertFunctionToTool(FunctionDefinition function)
    {
        // Every parameter is declared as a string whose description is its Value text. Two
        // parameters with the same name make ToDictionary throw. For example, {Name="city",
        // Value="City name"} becomes properties.city = {type:"string", description:"City name"}.
        var properties = function.Parameters.ToDictionary(p => p.Name, p => (object)new
        {
            type = "string",
            description = p.Value?.ToString() ?? ""
        });

        // A parameter is required only when its Value text is non-empty. For example, a parameter
        // with a null Value is listed in properties but is optional.
        var schema = new
        {
            type = "object",
            properties = properties,
            required = function.Parameters
                .Where(p => !string.IsNullOrEmpty(p.Value?.ToString()))
                .Select(p => p.Name)
                .ToArray()
        };

        return new Tool
        {
            Name = function.Name,
            Description = function.Description,
            InputSchema = JsonSerializer.SerializeToElement(schema)
        };
    }

    private static string GenerateNewSessionId()
    {
        // 16 random bytes give 128 bits. Base64url without padding turns them into 22 URL-safe
        // characters that fit the query string unescaped.
        Span<byte> bytes = stackalloc byte[16];
        RandomNumberGenerator.Fill(bytes);
        return WebEncoders.Base64UrlEncode(bytes);
    }

    private static string SetupTenantContext(HttpContext context, IProvidesHost tenantService)
    {
        // The tenant is the subdomain of the request host.
        string tenantName = tenantService.GetSubdomain(context.Request.Host.Host);
        
        // Check user authorization (if authenticated)
        if (context.User.Identity is { IsAuthenticated: true })
        {
            var tenantClaim = context.User.Claims.FirstOrDefault(c => c.Type == "tenant")?.Value;
            // An absent or empty "tenant" claim passes. Only a non-empty claim that names a
            // different tenant is rejected.
            if (!string.IsNullOrEmpty(tenantClaim) && tenantClaim != tenantName)
            {
                throw new SelmerelApiUnauthorizedException(
                    Localizable.Messages.YouAreNotAuthorizedToPerformThisAction.Text);
            }
        }

        // Stored both in the request items and in TenantContext so code reading either source sees
        // the same tenant.
        context.Items["TenantName"] = tenantName;

        TenantContext.TenantName = tenantName;
        
        return tenantName;
    }
}
