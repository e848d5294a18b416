/*
 * Publishes a database agent's operations as HTTP endpoints, forwarding each call to a
 * DbAgentRemotingServer created from the host's DbAgentServer. Connections, commands, readers,
 * transactions and data adapters are referred to by Guid handles: creation endpoints return a
 * Guid, and later calls pass it back in the route. For example, ExecuteReader returns the Guid
 * that the Reader routes take, and BeginTransaction returns the Guid that Commit and Rollback
 * take. Results are wrapped by the base class's RunAsync or RunAsyncV helpers, and a few discovery
 * endpoints are open without authentication.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    /// <summary>
    /// All three policies apply to every action unless the action carries AllowAnonymous.
    /// </summary>
    [Route(RoutePrefix + "/db")]
    [ApiController]
    [Authorize(Policy = Policies.SelmerelUserRequirement)]
    [Authorize(Policy = Policies.BasicAuthRequirement)]
    [Authorize(Policy = Policies.TenantRequirement)]
    public class DbAgentApis : ApiControllerBaseWithTenant
    {
        /// <summary>
        /// Assigned only when Server.DbAgentServer is non-null; otherwise it remains null.
        /// </summary>
        private readonly DbAgentRemotingServer DbAgent;
        private UserInfo user;

        public DbAgentApis(IUserInfo _user, IProvidesHost tenantService, ServiceProvider serviceProvider) : base(tenantService, serviceProvider)
        {
            // This is a direct cast, so the injected IUserInfo must be a UserInfo instance or
            // construction throws InvalidCastException.
            user = (UserInfo)_user;
            if (Server.DbAgentServer != null)
            {
                // The agent server is cast to DbAgentServer to reach CreateRemotingServer, which
                // each controller instance calls once in its constructor.
                DbAgent = ((DbAgentServer)Server.DbAgentServer).CreateRemotingServer();
            }
        }

        /// <summary>
        /// AllowAnonymous exempts this empty 200 response from the class-level policies, so it
        /// answers without credentials.
        /// </summary>
        [HttpGet()]
        [AllowAnonymous]
        public ActionResult DefaultGet()
        {
            return Ok();
        }

        /// <summary>
        /// Also anonymous, so monitoring information is returned without credentials.
        /// </summary>
        [HttpGet("ServerInfo")]
        [AllowAnonymous]
        public async Task<ActionResult<ServerMonitoringInfo>> GetServerInfo()
        {
            return await RunAsync<ServerMonitoringInfo>(() => DbAgent.GetServerInfo());
        }

        [HttpGet("DbProviders")]
        [AllowAnonymous]
        public async Task<ActionResult<DbProviderInfo[]>> GetDbProviderList()
        {
            return await RunAsync<DbProviderInfo[]>(() => DbAgent.GetProviderInfos());
        }

        [HttpDelete("DisposeObject/{guid}")]
        public async Task<ActionResult> DisposeObject(Guid guid)
        {
            // Releases an agent-side object by its Guid handle and returns no value.
            return await RunAsyncV(() => DbAgent.Dispose(guid));
        }

        [HttpPost("GetDatabases")]
        public async Task<ActionResult<List<string>>> GetDatabases([FromBody] DatabaseInfo databaseInfo)
        {
            // Exceptions that escape RunAsync are turned into 400 responses carrying the message;
            // the other actions rely on the helper alone.
            try
            {
                return await RunAsync<List<string>>(() => DbAgent.GetDatabases(databaseInfo));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }

        }

        [HttpPost("BuildRepo")]
        public async Task<ActionResult> BuildRepo([FromBody] DatabaseInfo request)
        {
            return await RunAsyncV(() =>
            {
                // Unlike the other actions, this one goes through Server.Proxy rather than the
                // remoting agent, so it does not use the DbAgent field.
                Server.Proxy.BuildRepo(request);
            });
        }

        #region Reader Actions

        [HttpGet("Reader/{readerGuid}/{rowCount}")]
        public async Task<ActionResult<AObject>> GetRows(Guid readerGuid, int rowCount)
        {
            // readerGuid is the handle that ExecuteReader returned; rowCount is handed to the
            // agent as given, with no checking here.
            return await RunAsync<AObject>(() => DbAgent.GetRows(readerGuid, rowCount));
        }

        [HttpPost("Reader/{readerGuid}/Close")]
        public async Task<ActionResult> CloseReader(Guid readerGuid)
        {
            return await RunAsyncV(() => DbAgent.CloseReader(readerGuid));
        }

        [HttpGet("Reader/{readerGuid}")]
        public async Task<ActionResult<ReaderFieldMetadata[]>> GetMetadata(Guid readerGuid)
        {
            return await RunAsync<ReaderFieldMetadata[]>(() => DbAgent.GetMetadata(readerGuid));
        }

        [HttpGet("Reader/{readerGuid}/SchemaTable")]
        public async Task<ActionResult<AObject>> GetSchemaTable(Guid readerGuid)
        {
            return await RunAsync<AObject>(() => DbAgent.GetSchemaTable(readerGuid));
        }

        #endregion Reader Actions

        #region Command Actions

        [HttpPut("Command")]
        public async Task<ActionResult<Guid>> CreateCommand([FromBody] DbClientInfo client)
        {
            // Creates a command from the client description and returns its Guid, which the
            // Command routes below take as commandGuid.
            return await RunAsync<Guid>(() => DbAgent.CreateCommand(client));
        }

        [HttpPost("Command/{commandGuid}/Reader")]
        public async Task<ActionResult<Guid>> ExecuteReader(Guid commandGuid, [FromBody] CommandActionList actions)
        {
            // The body's action list is sent along with the command handle, and the returned Guid
            // identifies the new reader for the Reader routes.
            return await RunAsync<Guid>(() => DbAgent.ExecuteReader(commandGuid, actions));
        }

        [HttpPost("Command/{commandGuid}/NonQuery")]
        public async Task<ActionResult<int>> ExecuteNonQuery(Guid commandGuid, [FromBody] CommandActionList actions)
        {
            return await RunAsync<int>(() => DbAgent.ExecuteNonQuery(commandGuid, actions));
        }

        [HttpPost("Command/{commandGuid}/Scalar")]
        public async Task<ActionResult<object>> ExecuteScalar(Guid commandGuid, [FromBody] CommandActionList actions)
        {
            return await RunAsync<object>(() => DbAgent.ExecuteScalar(commandGuid, actions));
        }

        [HttpPost("Command/{commandGuid}/Prepare")]
        public async Task<ActionResult> PrepareCommand(Guid commandGuid, [FromBody] CommandActionList actions)
        {
            return await RunAsyncV(() => DbAgent.PrepareCommand(commandGuid, actions));
        }

        [HttpPost("Command/{commandGuid}/Cancel")]
        public async Task<ActionResult> CancelCommand(Guid commandGuid)
        {
            return await RunAsyncV(() => DbAgent.CancelCommand(commandGuid));
        }

        #endregion Command Actions

        #region Connection Actions

        [HttpPut("Connection")]
        public async Task<ActionResult<Guid>> CreateConnection([FromBody] DbClientInfo client)
        {
            // Returns a connection handle that Open, Close, ChangeDatabase,
            // GetConnectionProperties and BeginTransaction take as connectionGuid.
            return await RunAsync<Guid>(() => DbAgent.CreateConnection(client));
        }

        [HttpPost("Connection/{connectionGuid}/Open")]
        public async Task<ActionResult<AgentConnectionProperties>> OpenConnection(Guid connectionGuid, [FromBody] AgentConnectionProperties properties)
        {
            // The body's properties go to the agent along with the handle, and the agent's
            // AgentConnectionProperties result is returned.
            return await RunAsync<AgentConnectionProperties>(() => DbAgent.OpenConnection(connectionGuid, properties));
        }

        [HttpPost("Connection/{connectionGuid}/Close")]
        public async Task<ActionResult> CloseConnection(Guid connectionGuid)
        {
            return await RunAsyncV(() => DbAgent.CloseConnection(connectionGuid));
        }

        [HttpPost("Connection/{connectionGuid}/ChangeDatabase/{newDatabase}")]
        public async Task<ActionResult<AgentConnectionProperties>> ChangeDatabase(Guid connectionGuid, string newDatabase)
        {
            // newDatabase is taken from a route path segment rather than from a body.
            return await RunAsync<AgentConnectionProperties>(() => DbAgent.ChangeDatabase(connectionGuid, newDatabase));
        }

        /// <summary>
        /// GetSchema, GetTableList and GetTableSchema use PUT with an unattributed request object;
        /// ApiController inference binds such complex types from the body.
        /// </summary>
        [HttpPut("Schema")]
        public async Task<ActionResult<AObject>> GetSchema(DbSchemaRequest request)
        {
            return await RunAsync<AObject>(() => DbAgent.GetSchema(request));
        }

        [HttpPut("Tables")]
        public async Task<ActionResult<IEnumerable<TableInfo>>> GetTableList(DbTableListRequest request)
        {
            return await RunAsync<IEnumerable<TableInfo>>(() => DbAgent.GetTableList(request));
        }

        [HttpPut("Table")]
        public async Task<ActionResult<Table>> GetTableSchema(DbTableSchemaRequest request)
        {
            return await RunAsync<Table>(() => DbAgent.GetTableSchema(request));
        }

        [HttpGet("Connection/{connectionGuid}")]
        public async Task<ActionResult<AgentConnectionProperties>> GetConnectionProperties(Guid connectionGuid)
        {
            return await RunAsync<AgentConnectionProperties>(() => DbAgent.GetConnectionProperties(connectionGuid));
        }

        #endregion Connection Actions

        [HttpPut("{connectionGuid}/BeginTransaction")]
        public async Task<ActionResult<Guid>> BeginTransaction(Guid connectionGuid)
        {
            // Begins a transaction on the given connection handle and returns a transaction handle
            // for the Commit and Rollback routes.
            return await RunAsync<Guid>(() => DbAgent.BeginTransaction(connectionGuid));
        }

        [HttpPut("Transaction/{transactionGuid}/Commit")]
        public async Task<ActionResult> CommitTransaction(Guid transactionGuid)
        {
            return await RunAsyncV(() => DbAgent.CommitTransaction(transactionGuid));
        }

        [HttpPut("Transaction/{transactionGuid}/Rollback")]
        public async Task<ActionResult> RollbackTransaction(Guid transactionGuid)
        {
            return await RunAsyncV(() => DbAgent.RollbackTransaction(transactionGuid));
        }

        [HttpPut("Adapter/Create")]
        public async Task<ActionResult<Guid>> CreateDataAtapter([FromBody] DbClientInfo client)
        {
            // Returns an adapter handle, which the Fill route takes as adapterGuid.
            return await RunAsync<Guid>(() => DbAgent.CreateDataAdapter(client));
        }

        [HttpPut("Adapter/{adapterGuid}/Fill")]
        public async Task<ActionResult<DataSet>> AdapterFill(Guid adapterGuid, [FromBody] AgentAdapterProperties properties)
        {
            return await RunAsync<DataSet>(() => DbAgent.AdapterFill(adapterGuid, properties));
        }

        [HttpPut("Adapter/{adapterGuid}/Update")]
        public async Task<ActionResult<int>> AdapterUpdate([FromBody] AdapterUpdateRequest request)
        {
            return await RunAsync<int>(() => DbAgent.AdapterUpdate(request));
        }

        [HttpPut("ConnectionString")]
        public async Task<ActionResult<string>> CreateConnectionString([FromBody] DatabaseInfo dbInfo)
        {
            return await RunAsync<string>(() => DbAgent.CreateConnectionString(dbInfo));
        }

        /// <summary>
        /// Anonymous like the provider list, so details for a single providerType can be read
        /// without credentials.
        /// </summary>
        [HttpGet("DbProvider/{providerType}")]
        [AllowAnonymous]
        public async Task<ActionResult<DbProviderInfo>> GetProviderInfo(string providerType)
        {
            return await RunAsync<DbProviderInfo>(() => DbAgent.GetProviderInfo(providerType));
        }
    }
}
