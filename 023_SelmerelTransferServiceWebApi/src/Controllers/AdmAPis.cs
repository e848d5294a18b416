/*
 * Exposes operations of the AdmDbServer held in the static Startup.Bootstrap over HTTP under
 * api/adm. Each action wraps one server call in RunAsync when it yields a value, or in RunAsyncV
 * when it yields none; both come from ApiControllerBase. Reading data is a sequence of calls:
 * ExecuteReader yields a Guid handle, and FetchNext, FetchNextInJson and GetReaderMetadata take
 * that handle. Catalog listings are converted with ToAObject before they are returned. Most calls
 * go through ?., so they yield null instead of throwing when no server is set.
 */
using Selmerel.Core;
using System;
using System.Threading.Tasks;
using Selmerel.Transfer.AdmServer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Selmerel.TransferServiceWebApi.Controllers
{
    /// <summary>
    /// Both Authorize attributes apply, so a caller must satisfy both policies; GetServerInfo is
    /// AllowAnonymous and skips both.
    /// </summary>
    [Route("api/adm")]
    [ApiController]
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "VdmRequirement")]
    public class AdmAPis: ApiControllerBase
    {
        /// <summary>
        /// The cast throws InvalidCastException if the injected IUserInfo is not a UserInfo;
        /// GetDatabases is the only action that uses the value.
        /// </summary>
        private UserInfo user;
        /// <summary>
        /// The field initializer reads the static bootstrap each time a controller instance is
        /// created.
        /// </summary>
        private AdmDbServer Adm = Startup.Bootstrap.AdmDbServer;
        public AdmAPis(IUserInfo _user)
        {
            this.user = (UserInfo)_user;
        }
        [HttpGet("ServerInfo")]
        [AllowAnonymous]
        public async Task<ActionResult<ServerMonitoringInfo>> GetServerInfo()
        {
            var ret = await RunAsync(()=>Adm?.GetServerInfo());
            return ret;
        }

        public Boolean UsesRepository=>true;
        [HttpPut("ChangeDb/{databaseName}")]
        public async Task<ActionResult> ChangeAdmDatabase(String databaseName)
        {
            var ret = await RunAsyncV(()=>Adm?.ChangeDatabase(databaseName));
            return ret;
        }

        [HttpPost("Connection")]
        public async Task<ActionResult<AdmServerConnection>> CreateConnection()
        {
            var ret = await RunAsync(()=>Adm?.CreateConnection());
            return ret;
        }

        [HttpDelete("Dispose/{serverObject}")]
        public async Task<ActionResult> Dispose(Guid serverObject)
        {
            var ret = await RunAsyncV(()=>Adm?.Dispose(serverObject));
            return ret;
        }

        /// <summary>
        /// The Guid in the result is the reader handle that the fetch and schema actions take.
        /// </summary>
        [HttpPost("Reader/Db/{databaseName}")]
        public async Task<ActionResult<Guid>> ExecuteReader(VirtualQuery query)
        {
            var ret = await RunAsync(()=>
            {
                var v=Adm.ExecuteReader(query);
                return v;
            });
            return ret;
        }
        
        /// <summary>
        /// Reader and count both come from route segments here.
        /// </summary>
        [HttpGet("Reader/{reader}/{count}")]
        public async Task<ActionResult<AdmServerDataObject[]>> FetchNext(Guid reader, int count)
        {
            var ret = await RunAsync(()=>Adm?.FetchNext(reader, count));
            return ret;
        }
        /// <summary>
        /// Unlike FetchNext, reader and count are bound from the query string because the route has
        /// no segments for them.
        /// </summary>
        [HttpGet("Reader/FetchNextJson")]
        public async Task<ActionResult<String>> FetchNextInJson(Guid reader, int count)
        {
            var ret = await RunAsync(()=>Adm?.FetchNextJson(reader, count));
            return ret;
        }
        [HttpGet("Db/{databaseName}/Entity/{entityName}/Columns")]
        public async Task<ActionResult<AObject>> GetColumns(String databaseName, String entityName)
        {
            // ?. short-circuits the whole chain, so ToAObject is not called when Adm is null and
            // the lambda yields null.
            var cols = await RunAsync(()=>Adm?.GetColumns(databaseName, entityName).ToAObject());
            return cols;
        }
        [HttpGet("Db/{databaseName}")]
        public async Task<ActionResult<VirtualDbInfo>> GetDatabaseInfo(String databaseName)
        {
            var acsr = await RunAsync(()=>Adm?.GetDatabaseInfo(databaseName));
            return acsr;
        }
        [HttpGet("Databases")]
        public async Task<ActionResult<AObject>> GetDatabases()
        {
            // The current user is passed so the server can decide which databases to list.
            var acs = await RunAsync(()=> Adm?.GetDatabases(user).ToAObject());
            return acs;
        }
        [HttpGet("DataTypes")]
        public async Task<ActionResult<AObject>> GetDataTypes()
        {
            var acs = await RunAsync(()=> Adm?.GetDataTypes().ToAObject());
            return acs;
        }
        [HttpGet("Db/{databaseName}/Schema")]
        public async Task<ActionResult<AdmDbMetadata>> GetDbMetadata(String databaseName)
        {
            var mtd = await RunAsync(()=>Adm?.GetDbMetadata(databaseName));
            return mtd;
        }
        [HttpGet("Db/{databaseName}/Parent/{parentEntity}/Child/{childEntity}")]
        public async Task<ActionResult<AObject>> GetForeignKeys(String databaseName, String parentEntity
            ,String childEntity)
        {
            var cols = await RunAsync(()=>Adm?.GetForeignKeys(databaseName, parentEntity).ToAObject());
            return cols;
        }
        [HttpGet("Reader/{reader}/Schema")]
        public async Task<ActionResult<AdmReaderMetadata>> GetReaderMetadata(Guid reader)
        {
            var mtd = await RunAsync(()=>Adm?.GetReaderMetadata(reader));
            return mtd;
        }

        [HttpGet("Db/{databaseName}/Entities")]
        public async Task<ActionResult<AObject>> GetTables(String databaseName)
        {
            var tbs = await RunAsync(()=> Adm?.GetTables(databaseName).ToAObject());
            return tbs;
        }

        /// <summary>
        /// With no route segment or attribute, the string connectionString is bound from the query
        /// string, not the body.
        /// </summary>
        [HttpPost("Open")]
        public async Task<ActionResult> OpenConnection(String connectionString)
        {
            var ret = await RunAsyncV(()=>Adm?.OpenConnection(connectionString));
            return ret;
        }

        [HttpPut("Db/{databaseName}/RebuildSchedules")]
        public async Task<ActionResult> RebuildSchedules(String databaseName)
        {
            var ret = await RunAsyncV(()=>Adm?.RebuildSchedules(databaseName));
            return ret;
        }
        [HttpPut("Db/{databaseName}/Entity/{entityName}/RepopulateCache")]
        public async Task<ActionResult> RepopulateCache(String databaseName, String entityName)
        {
            var ret = await RunAsyncV(()=>Adm?.RepopulateCache(databaseName, entityName));
            return ret;
        }
        /// <summary>
        /// Differs from the next route only in its last segment, Cache versus CacheDetailed, which
        /// selects the summary or the detailed result.
        /// </summary>
        [HttpGet("Cache/Db/{databaseName}/Entity/{entityName}/Cache")]
        public async Task<ActionResult<EntityCacheInfo>> GetCacheInfo(String databaseName, String entityName)
        {
            var ret = await RunAsync(()=>Adm?.GetCacheInfo(databaseName, entityName));
            return ret;
        }
        [HttpGet("Cache/Db/{databaseName}/Entity/{entityName}/CacheDetailed")]
        public async Task<ActionResult<EntityCacheInfoDetailed>> GetCacheInfoDetailed(String databaseName, String entityName)
        {
            var ret = await RunAsync(()=>Adm?.GetCacheInfoDetailed(databaseName, entityName));
            return ret;
        }
        /// <summary>
        /// Without an entity segment, returns one cache entry for each entity of the database.
        /// </summary>
        [HttpGet("Cache/Db/{databaseName}/Cache")]
        public async Task<ActionResult<EntityCacheInfo[]>> GetCacheInfos(String databaseName)
        {
            var ret = await RunAsync(()=>Adm?.GetCacheInfos(databaseName));
            return ret;
        }

    }
}
