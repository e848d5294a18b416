/*
 * Exposes a DbAgentRemotingServer over HTTP under api/db so that remote clients can drive database
 * work. This covers connections, commands, readers, schemas, transactions and data adapters. The
 * agent keeps these objects between calls: create and execute endpoints return Guids, and later
 * routes take a Guid in the path to address them. Every action but DefaultGet is a one-line
 * delegation through the ApiControllerBase helpers. These set the auth token, run the agent call
 * on the thread pool and translate its result into an HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Database;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Selmerel.TransferServiceWebApi.Controllers
{
    /// <summary>
    /// The class policy applies to every action here except the four marked AllowAnonymous.
    /// </summary>
    [Route("api/db")]
    [ApiController]
    [Authorize(Policy = "SelmerelUserRequirement")]
    public class DbAgentApis : ApiControllerBase
    {
        /// <summary>
        /// ASP.NET Core builds a controller for each request, so this value is read from
        /// Startup.Bootstrap each time, and state that spans calls cannot live in this controller.
        /// </summary>
        private DbAgentRemotingServer DbAgent = Startup.Bootstrap.DbAgentServer;
        private UserInfo user;
        public DbAgentApis(IUserInfo _user)
        {
            // The cast throws InvalidCastException, failing construction, if the injected
            // IUserInfo is not a UserInfo.
            user = (UserInfo)_user;
        }

        [HttpGet]
        [AllowAnonymous]
        public ActionResult DefaultGet()
        {
            // Answers 200 with no body and no agent call, and needs no credentials.
            return Ok();
        }

        [HttpGet("ServerInfo")]
        [AllowAnonymous]
        public async Task<ActionResult<ServerMonitoringInfo>> GetServerInfo()
        {
            var result = await RunAsync(() => { return DbAgent.GetServerInfo(); });
            return result;
        }

        [HttpGet("DbProviders")]
        [AllowAnonymous]
        public async Task<ActionResult<DbProviderInfo[]>> GetDbProviderList()
        {
            var result = await RunAsync(() => { return DbAgent.GetProviderInfos(); });
            return result;
        }

        [HttpDelete("DisposeObject/{guid}")]
        public async Task<ActionResult> DisposeObject(Guid guid)
        {
            // The block lambda returns a value, so it binds to the Func<Response> overload of
            // RunAsyncV: 403 gives Forbid, Error gives 400 and any other result 200 with no body.
            // The same binding holds for every RunAsyncV route in this controller.
            var result = await RunAsyncV(() => { return DbAgent.Dispose(guid); });
            return result;
        }

        [HttpGet("Reader/{readerGuid}/{rowCount}")]
        public async Task<ActionResult<AObject>> GetRows(Guid readerGuid, int rowCount)
        {
            // readerGuid and rowCount come from the path. A segment that is not a Guid or an int
            // fails binding, and [ApiController] answers 400 before the agent is called.
            var result = await RunAsync(() => { return DbAgent.GetRows(readerGuid, rowCount); });
            return result;
        }

        [HttpPost("Reader/{readerGuid}/Close")]
        public async Task<ActionResult> CloseReader(Guid readerGuid)
        {
            var result = await RunAsyncV(() => { return DbAgent.CloseReader(readerGuid); });
            return result;
        }

        [HttpGet("Reader/{readerGuid}")]
        public async Task<ActionResult<ReaderFieldMetadata[]>> GetMetadata(Guid readerGuid)
        {
            var result = await RunAsync(() => { return DbAgent.GetMetadata(readerGuid); });
            return result;
        }

        [HttpGet("Reader/{readerGuid}/SchemaTable")]
        public async Task<ActionResult<AObject>> GetSchemaTable(Guid readerGuid)
        {
            var result = await RunAsync(() => { return DbAgent.GetSchemaTable(readerGuid); });
            return result;
        }

        [HttpPut("Command")]
        public async Task<ActionResult<Guid>> CreateCommand([FromBody] DbClientInfo client)
        {
            var result = await RunAsync(() => { return DbAgent.CreateCommand(client); });
            return result;
        }

        [HttpPost("Command/{commandGuid}/Reader")]
        public async Task<ActionResult<Guid>> ExecuteReader(Guid commandGuid, [FromBody] CommandActionList actions)
        {
            // The body's action list goes to the agent together with the command Guid, in the same
            // way as for the NonQuery, Scalar and Prepare routes.
            var result = await RunAsync(() => { return DbAgent.ExecuteReader(commandGuid, actions); });
            return result;
        }

        [HttpPost("Command/{commandGuid}/NonQuery")]
        public async Task<ActionResult<int>> ExecuteNonQuery(Guid commandGuid, [FromBody] CommandActionList actions)
        {
            var result = await RunAsync(() => { return DbAgent.ExecuteNonQuery(commandGuid, actions); });
            return result;
        }

        [HttpPost("Command/{commandGuid}/Scalar")]
        public async Task<ActionResult<object>> ExecuteScalar(Guid commandGuid, [FromBody] CommandActionList actions)
        {
            // The cast types the lambda as Response<object>, so RunAsync takes its Response
            // overload with object as TR and returns the scalar in Ok. If the agent's result is
            // not a Response<object>, the cast throws and RunAsync answers 400.
            var result = await RunAsync(() => { return (Response<object>)DbAgent.ExecuteScalar(commandGuid, actions); });
            return result;
        }

        [HttpPost("Command/{commandGuid}/Prepare")]
        public async Task<ActionResult> PrepareCommand(Guid commandGuid, [FromBody] CommandActionList actions)
        {
            var result = await RunAsyncV(() => { return DbAgent.PrepareCommand(commandGuid, actions); });
            return result;
        }

        [HttpPost("Command/{commandGuid}/Cancel")]
        public async Task<ActionResult> CancelCommand(Guid commandGuid)
        {
            var result = await RunAsyncV(() => { return DbAgent.CancelCommand(commandGuid); });
            return result;
        }

        [HttpPut("Connection")]
        public async Task<ActionResult<Guid>> CreateConnection([FromBody] DbClientInfo client)
        {
            var result = await RunAsync(() => { return DbAgent.CreateConnection(client); });
            return result;
        }

        [HttpPost("Connection/{connectionGuid}/Open")]
        public async Task<ActionResult<AgentConnectionProperties>> OpenConnection(Guid connectionGuid, [FromBody] AgentConnectionProperties properties)
        {
            // Properties sent in the body go to the agent, and the AgentConnectionProperties it
            // returns become the response body.
            var result = await RunAsync(() => { return DbAgent.OpenConnection(connectionGuid, properties); });
            return result;
        }

        [HttpPost("Connection/{connectionGuid}/Close")]
        public async Task<ActionResult> CloseConnection(Guid connectionGuid)
        {
            var result = await RunAsyncV(() => { return DbAgent.CloseConnection(connectionGuid); });
            return result;
        }

        [HttpPost("Connection/{connectionGuid}/ChangeDatabase/{newDatabase}")]
        public async Task<ActionResult<AgentConnectionProperties>> ChangeDatabase(Guid connectionGuid, string newDatabase)
        {
            // newDatabase is bound from a single path segment, not from the body.
            var result = await RunAsync(() => { return DbAgent.ChangeDatabase(connectionGuid, newDatabase); });
            return result;
        }

        [HttpPut("Schema")]
        public async Task<ActionResult<AObject>> GetSchema([FromBody] DbSchemaRequest request)
        {
            // The request arrives in a PUT body rather than in the query string, as it does for
            // the Tables and Table routes.
            var result = await RunAsync(() => { return DbAgent.GetSchema(request); });
            return result;
        }

        [HttpPut("Tables")]
        public async Task<ActionResult<IEnumerable<TableInfo>>> GetTableList([FromBody] DbTableListRequest request)
        {
            var result = await RunAsync(() => { return DbAgent.GetTableList(request); });
            return result;
        }

        [HttpPut("Table")]
        public async Task<ActionResult<Table>> GetTableSchema([FromBody] DbTableSchemaRequest request)
        {
            var result = await RunAsync(() => { return DbAgent.GetTableSchema(request); });
            return result;
        }

        [HttpGet("Connection/{connectionGuid}")]
        public async Task<ActionResult<AgentConnectionProperties>> GetConnectionProperties(Guid connectionGuid)
        {
            var result = await RunAsync(() => { return DbAgent.GetConnectionProperties(connectionGuid); });
            return result;
        }

        [HttpPut("{connectionGuid}/BeginTransaction")]
        public async Task<ActionResult<Guid>> BeginTransaction(Guid connectionGuid)
        {
            // This route has no Connection/ segment, so the connection Guid directly follows
            // api/db.
            var result = await RunAsync(() => { return DbAgent.BeginTransaction(connectionGuid); });
            return result;
        }

        [HttpPut("Transaction/{transactionGuid}/Commit")]
        public async Task<ActionResult> CommitTransaction(Guid transactionGuid)
        {
            var result = await RunAsyncV(() => { return DbAgent.CommitTransaction(transactionGuid); });
            return result;
        }

        [HttpPut("Transaction/{transactionGuid}/Rollback")]
        public async Task<ActionResult> RollbackTransaction(Guid transactionGuid)
        {
            var result = await RunAsyncV(() => { return DbAgent.RollbackTransaction(transactionGuid); });
            return result;
        }

        [HttpPut("Adapter/Create")]
        public async Task<ActionResult<Guid>> CreateDataAtapter([FromBody] DbClientInfo client)
        {
            var result = await RunAsync(() => { return DbAgent.CreateDataAdapter(client); });
            return result;
        }

        [HttpPut("Adapter/{adapterGuid}/Fill")]
        public async Task<ActionResult<DataSet>> AdapterFill(Guid adapterGuid, [FromBody] AgentAdapterProperties properties)
        {
            var result = await RunAsync(() => { return DbAgent.AdapterFill(adapterGuid, properties); });
            return result;
        }

        [HttpPut("Adapter/{adapterGuid}/Update")]
        public async Task<ActionResult<int>> AdapterUpdate([FromBody] AdapterUpdateRequest request)
        {
            var result = await RunAsync(() => { return DbAgent.AdapterUpdate(request); });
            return result;
        }

        [HttpPut("ConnectionString")]
        public async Task<ActionResult<string>> CreateConnectionString([FromBody] DatabaseInfo dbInfo)
        {
            var result = await RunAsync(() => { return DbAgent.CreateConnectionString(dbInfo); });
            return result;
        }

        [HttpGet("DbProvider/{providerType}")]
        [AllowAnonymous]
        public async Task<ActionResult<DbProviderInfo>> GetProviderInfo(string providerType)
        {
            // providerType is a free-form path string. Like the DbProviders list, this route needs
            // no credentials.
            var result = await RunAsync(() => { return DbAgent.GetProviderInfo(providerType); });
            return result;
        }
    }
}
