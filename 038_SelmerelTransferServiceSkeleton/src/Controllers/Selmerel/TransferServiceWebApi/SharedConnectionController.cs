/*
 * Serves read-only HTTP GET endpoints that list the shared connections visible to the calling
 * user, or fetch one of them by name. Each action reads the user name from the current HttpContext
 * and runs a service call inside the inherited RunAsync. Database, cloud, LLM, NoSQL and REST API
 * lookups go through the firewall-wrapped shared connection service. The email list comes from the
 * inherited Server instead. The tenant service and service provider go to the base controller,
 * which supplies RunAsync and Server.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;


/// <summary>
/// ASP.NET Core combines stacked Authorize attributes, so a request must pass both policies.
/// </summary>
[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
[Route("api/SharedConnection")]
[ApiController]
public class SharedConnectionController : ApiControllerBaseWithTenant
{
    private readonly IHttpContextAccessor _ContextAccessor;
    /// <summary>
    /// Every lookup except the email list goes through this service.
    /// </summary>
    private readonly SharedConnectionServiceWithFirewall _sharedConnectionService;
    public SharedConnectionController(IHttpContextAccessor contextAccessor, IProvidesHost tenantService, SharedConnectionServiceWithFirewall sharedConnectionService, ServiceProvider serviceProvider) : base(tenantService, serviceProvider)
    {
        _ContextAccessor = contextAccessor;
        _sharedConnectionService = sharedConnectionService;
    }

    [HttpGet("DbConnectionList")]
    public async Task<ActionResult<DatabaseInfo[]>> GetDbConnectionList()
    {
        return await RunAsync(() => _sharedConnectionService.GetDatabaseConnections(GetUsername()));
    }

    [HttpGet("CloudConnectionList")]
    public async Task<ActionResult<FtpConnectInfo[]>> GetCloudConnectionList()
    {
        return await RunAsync(() => _sharedConnectionService.GetCloudConnections(GetUsername()));
    }

    [HttpGet("EmailConnectionList")]
    public async Task<ActionResult<EmailConnectInfo[]>> GetEmailConnectionList()
    {
        // This list uses the inherited Server, not the shared connection service.
        return await RunAsync(() => Server.GetEmailConnectionList(GetUsername()));
    }

    [HttpGet("LLMConnectionList")]
    public async Task<ActionResult<LLMConnectInfo[]>> GetLLMConnectionList()
    {
        return await RunAsync(() => _sharedConnectionService.GetLLMConnections(GetUsername()));
    }

    [HttpGet("NoSqlConnectionList")]
    public async Task<ActionResult<DatabaseInfo[]>> GetNoSqlConnectionList()
    {
        return await RunAsync(() => _sharedConnectionService.GetNoSqlConnections(GetUsername()));
    }
    
    [HttpGet("RestApiConnectionList")]
    public async Task<ActionResult<RestApiConnectInfo[]>> GetRestApiConnectionList()
    {
        return await RunAsync(() => _sharedConnectionService.GetRestApiConnections(GetUsername()));
    }
    
    /// <summary>
    /// The per-name endpoints add the ConnectionUserRequirement policy on top of the two
    /// class-level policies.
    /// </summary>
    [HttpGet("DbConnectionList/{name}")]
    [Authorize(Policy = "ConnectionUserRequirement")]
    public async Task<ActionResult<DatabaseInfo>> GetDbConnection(string name)
    {
        return await RunAsync(() => _sharedConnectionService.GetDatabaseConnection(GetUsername(), name));
    }

    [HttpGet("CloudConnectionList/{name}")]
    [Authorize(Policy = "ConnectionUserRequirement")]
    public async Task<ActionResult<FtpConnectInfo>> GetCloudConnection(string name)
    {
        return await RunAsync(() => _sharedConnectionService.GetCloudConnection(GetUsername(), name));
    }

    [HttpGet("RestApiConnectionList/{name}")]
    [Authorize(Policy = "ConnectionUserRequirement")]
    public async Task<ActionResult<RestApiConnectInfo>> GetRestApiConnection(string name)
    {
        return await RunAsync(() => _sharedConnectionService.GetRestApiConnection(GetUsername(), name));
    }

    /// <summary>
    /// Returns null when there is no HttpContext or identity; otherwise it returns the name of the
    /// authenticated principal.
    /// </summary>
    private string GetUsername()
    {
        return _ContextAccessor.HttpContext?.User.Identity?.Name;
    }
}
