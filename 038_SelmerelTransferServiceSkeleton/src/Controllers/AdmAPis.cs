/*
 * Publishes the tenant's ADM database server over api/adm as thin REST actions, each calling one
 * method on that server through the base class RunAsync or RunAsyncV helpers. Adm is re-resolved
 * on every access from the tenant's current server, and most actions call it through the
 * null-conditional operator, so a missing ADM server gives a null result instead of an exception.
 * Query reading works through server-side objects named by Guid. ExecuteReader returns a reader
 * Guid, which FetchNext, FetchNextJson and GetReaderMetadata then take, and Dispose releases a
 * server object by its Guid. Several list results are turned into AObject before they are
 * returned.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.AdmServer;
using Selmerel.Transfer.Server;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

[Route("api/adm")]
[ApiController]
[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
[Authorize(Policy = "VdmRequirement")]
[Authorize(Policy = "TenantRequirement")]
public class AdmAPis : ApiControllerBaseWithTenant
{
    /// <summary>
    /// Holds the injected user as the concrete UserInfo type. GetDatabases passes it on, presumably
    /// so the database list can depend on the caller.
    /// </summary>
    private readonly UserInfo user;

    public AdmAPis(IUserInfo _user, IProvidesHost tenantService, ServiceProvider serviceProvider)
        : base(tenantService, serviceProvider)
    {
        // A direct cast, so an IUserInfo registration of another type throws InvalidCastException
        // when the controller is created.
        user = (UserInfo)_user;
    }

    /// <summary>
    /// Evaluated on each access. The cast to TransferServer throws if the current server is of
    /// another type. A null AdmDbServer casts to null, which the null-conditional calls below turn
    /// into a null result.
    /// </summary>
    private AdmDbServer Adm => (AdmDbServer)((TransferServer)TenantService.GetCurrentServer()).AdmDbServer;

    public bool UsesRepository => true;

    [HttpGet("ServerInfo")]
    public async Task<ActionResult<ServerMonitoringInfo>> GetServerInfo() =>
        await RunAsync(() => Adm?.GetServerInfo());

    [HttpPut("ChangeDb/{databaseName}")]
    public async Task<ActionResult> ChangeAdmDatabase(string databaseName) =>
        await RunAsyncV(() => Adm?.ChangeDatabase(databaseName));

    [HttpPost("Connection")]
    public async Task<ActionResult<AdmServerConnection>> CreateConnection() =>
        await RunAsync(() => Adm?.CreateConnection());

    [HttpDelete("Dispose/{serverObject}")]
    public async Task<ActionResult> Dispose(Guid serverObject) =>
        await RunAsyncV(() => Adm?.Dispose(serverObject));

    /// <summary>
    /// VirtualQuery is a complex type, so ApiController binds it from the request body. The
    /// returned Guid identifies the reader for the fetch and schema actions.
    /// </summary>
    [HttpPost("Reader/Db/{databaseName}")]
    public async Task<ActionResult<Guid>> ExecuteReader(VirtualQuery query) =>
        await RunAsync(() => Adm.ExecuteReader(query));

    /// <summary>
    /// count limits how many rows this fetch returns from the reader named by the route Guid.
    /// </summary>
    [HttpGet("Reader/{reader}/{count}")]
    public async Task<ActionResult<AdmServerDataObject[]>> FetchNext(Guid reader, int count) =>
        await RunAsync(() => Adm?.FetchNext(reader, count));

    /// <summary>
    /// reader and count are not in the route template, so they are bound from the query string.
    /// </summary>
    [HttpGet("Reader/FetchNextJson")]
    public async Task<ActionResult<string>> FetchNextInJson(Guid reader, int count) =>
        await RunAsync(() => Adm?.FetchNextJson(reader, count));

    /// <summary>
    /// The null-conditional operator short-circuits the whole chain, so ToAObject is skipped when
    /// Adm is null.
    /// </summary>
    [HttpGet("Db/{databaseName}/Entity/{entityName}/Columns")]
    public async Task<ActionResult<AObject>> GetColumns(string databaseName, string entityName) =>
        await RunAsync(() => Adm?.GetColumns(databaseName, entityName).ToAObject());

    [HttpGet("Db/{databaseName}")]
    public async Task<ActionResult<VirtualDbInfo>> GetDatabaseInfo(string databaseName) =>
        await RunAsync(() => Adm?.GetDatabaseInfo(databaseName));

    [HttpGet("Databases")]
    public async Task<ActionResult<AObject>> GetDatabases() =>
        await RunAsync(() => Adm?.GetDatabases(user).ToAObject());

    [HttpGet("DataTypes")]
    public async Task<ActionResult<AObject>> GetDataTypes() =>
        await RunAsync(() => Adm?.GetDataTypes().ToAObject());

    /// <summary>
    /// clientCopyDateTime is not in the template and comes from the query string as a DateTime.
    /// </summary>
    [HttpGet("Db/{databaseName}/Schema")]
    public async Task<ActionResult<AdmDbMetadata>> GetDbMetadata(string databaseName, DateTime clientCopyDateTime) =>
        await RunAsync(() => Adm?.GetDbMetadata(databaseName, clientCopyDateTime));

    [HttpGet("Db/{databaseName}/Parent/{parentEntity}/Child/{childEntity}")]
    public async Task<ActionResult<AObject>> GetForeignKeys(string databaseName, string parentEntity, string childEntity) =>
        await RunAsync(() => Adm?.GetForeignKeys(databaseName, parentEntity).ToAObject());

    [HttpGet("Reader/{reader}/Schema")]
    public async Task<ActionResult<AdmReaderMetadata>> GetReaderMetadata(Guid reader) =>
        await RunAsync(() => Adm?.GetReaderMetadata(reader));

    [HttpGet("Db/{databaseName}/Entities")]
    public async Task<ActionResult<AObject>> GetTables(string databaseName) =>
        await RunAsync(() => Adm?.GetTables(databaseName).ToAObject());

    /// <summary>
    /// connectionString is a simple type outside the template, so it is bound from the query string
    /// and not from the body.
    /// </summary>
    [HttpPost("Open")]
    public async Task<ActionResult> OpenConnection(string connectionString) =>
        await RunAsyncV(() => Adm?.OpenConnection(connectionString));

    [HttpPut("Db/{databaseName}/RebuildSchedules")]
    public async Task<ActionResult> RebuildSchedules(string databaseName) =>
        await RunAsyncV(() => Adm?.RebuildSchedules(databaseName));

    [HttpPut("Db/{databaseName}/Entity/{entityName}/RepopulateCache")]
    public async Task<ActionResult> RepopulateCache(string databaseName, string entityName) =>
        await RunAsyncV(() => Adm?.RepopulateCache(databaseName, entityName));

    [HttpGet("Cache/Db/{databaseName}/Entity/{entityName}/Cache")]
    public async Task<ActionResult<EntityCacheInfo>> GetCacheInfo(string databaseName, string entityName) =>
        await RunAsync(() => Adm?.GetCacheInfo(databaseName, entityName));

    [HttpGet("Cache/Db/{databaseName}/Entity/{entityName}/CacheDetailed")]
    public async Task<ActionResult<EntityCacheInfoDetailed>> GetCacheInfoDetailed(string databaseName, string entityName) =>
        await RunAsync(() => Adm?.GetCacheInfoDetailed(databaseName, entityName));

    [HttpGet("Cache/Db/{databaseName}/Cache")]
    public async Task<ActionResult<EntityCacheInfo[]>> GetCacheInfos(string databaseName) =>
        await RunAsync(() => Adm?.GetCacheInfos(databaseName));

    /// <summary>
    /// Adm?.StartDataValidation yields a nullable long, and ?? -1L turns a missing ADM server into
    /// -1. For example, with Adm null the action returns -1 rather than null.
    /// </summary>
    [HttpPost("Db/Validation/{databaseName}")]
    public async Task<ActionResult<long>> StartDataValidation(string databaseName, [FromBody] object validationOptions) =>
        await RunAsync(() => Adm?.StartDataValidation(databaseName, validationOptions) ?? -1L);
}
