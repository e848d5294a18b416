/*
 * Base class for tenant-scoped API controllers. The constructor captures the current tenant's
 * server, the username and the shared services once per instance. Derived controllers reach the
 * server through Server or Host. GetCloudRepositoryInfoForTenant reads the tenant's Git repository
 * settings from the cloud resource table.
 */
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts.Base;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using Selmerel.TransferServiceSkeleton.Services;

namespace Selmerel.TransferServiceSkeleton.Controllers;

public class ApiControllerBaseWithTenant : ApiControllerBase
{
    /// <summary>
    /// Leading segment of the routes of the tenant controllers.
    /// </summary>
    protected const string RoutePrefix = "api";

    protected readonly IProvidesHost TenantService;
    private readonly TransferServer _server;
    protected readonly string CurrentUsername;
    protected readonly ServiceProvider _serviceProvider;

    protected TransferServer Server
    {
        get
        {
            // A missing server is only reported here, on first use, with the tenant name in the
            // message.
            return _server ?? throw new InvalidOperationException($"Server is not available or not responding for tenant '{TenantService.GetCurrentTenantName()}'. The server may be disconnected, starting up, or experiencing connectivity issues.");
        }
    }

    protected IServerComponentHost Host => Server;

    public ApiControllerBaseWithTenant(IProvidesHost tenantService, ServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
        TenantService = tenantService;
        // If the server is not null but is of another type, this cast throws InvalidCastException
        // during construction.
        _server = (TransferServer)tenantService.GetCurrentServer();
        CurrentUsername = tenantService.GetCurrentUsername();
    }

    protected CloudGitRepositoryInfo GetCloudRepositoryInfoForTenant()
    {
        var cloudResourcePersister = new CloudResourcePersister(Server.DbInfo);

        // Query for all Git repositories
        var gitRepoFilter = new CloudResourceFilter
        {
            ResourceType = CloudResourceType.GitRepository
        };

        // Server was already dereferenced above, so _server cannot be null at this point.
        using var connection = _server.DbInfo.CreateAndOpenConnection();

        var gitResource = cloudResourcePersister.Query(gitRepoFilter, connection).FirstOrDefault();

        if (gitResource == null)
        {
            throw new InvalidOperationException($"No Git repository is configured for the cloud server: {Server.Name}");
        }

        // Only the first resource returned is used, and its Data is deserialized from XML into the
        // repository info.
        return XmlConverter.XmlToClassObject<CloudGitRepositoryInfo>(gitResource.Data);
    }
}
