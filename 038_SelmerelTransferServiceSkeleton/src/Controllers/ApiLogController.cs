/*
 * Serves API client logs for the current tenant. It offers a filtered, paged read of stored log
 * items and a write path for authentication log entries, and both go through an ApiLogManager
 * built from the current tenant server's database info. A third action, which needs no
 * authorization, raises a test exception through the event manager, but only when the app config
 * reports a QA or debug environment. The log manager is created in the constructor, so the tenant
 * server must already be resolvable when the controller is constructed.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.TransferServiceSkeleton.Extensions;
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route("api/ApiLogs")]
    [ApiController]
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    public class ApiLogController : ApiControllerBaseWithTenant
    {
        private readonly ApiLogManager _apiLogManager;
        private readonly AppConfig _appConfig;

        public ApiLogController(IProvidesHost tenantService, ServiceProvider serviceProvider,
            AppConfig appConfig) : base(tenantService, serviceProvider)
        {
            _apiLogManager = new ApiLogManager(Server.DbInfo);
            _appConfig = appConfig;
        }

        /// <summary>
        /// The server is resolved again on each access rather than cached, and the cast requires
        /// the tenant's current server to be a TransferServer.
        /// </summary>
        private TransferServer Server => (TransferServer)TenantService?.GetCurrentServer();

        /// <summary>
        /// Get Api Client Logs
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetApiLogs")]
        public async Task<ActionResult<IEnumerable<ApiClientLogItem>>> GetApiLogs(int MaxItems, long FromId, long FromIdDescending,
            DateRangeType DataRange, ApiLogType logType, int StartAt, string OrderByList, string SearchText, DateTime? FromDate,
            DateTime? ToDate)
        {
            // Query parameters are copied one-to-one into the filter. OrderByList arrives as a
            // serialized string and is converted into the filter's ordering list by
            // DeserializeOrderByList.
            var filter = new ApiClientLogFilter
            {
                MaxItems = MaxItems,
                FromId = FromId,
                FromIdDescending = FromIdDescending,
                DataRange = DataRange,
                LogType = logType,
                StartAt = StartAt,
                OrderByList = OrderByList.DeserializeOrderByList(),
                SearchText = SearchText,
                FromDate = FromDate,
                ToDate = ToDate
            };
            return await RunAsync(() => _apiLogManager.GetApiLogs(filter));
        }

        [AllowAnonymous]
        [HttpGet("GenerateError")]
        public ActionResult GenerateError()
        {
            // AllowAnonymous lets unauthenticated callers reach this action, so the environment
            // check is the only gate. Outside QA or debug it returns 400 and raises nothing.
            if (!_appConfig.IsQaOrDebug)
            {
                return BadRequest("Error generation is not allowed in this environment");
            }

            var exception = new CPException("Test exception");
            // The exception is never thrown. It is wrapped in a HandledExceptionEvent and raised,
            // so it follows the handled-error event path while the request still returns 200.
            JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(exception));
            return Ok("Error generated");
        }

        /// <summary>
        /// Write Authentication Logs to Client Database
        /// </summary>
        /// <returns></returns>
        [HttpPost("WriteAuthLogs")]
        public async Task<ActionResult> WriteAuthLogs([FromBody] AuthLogsBuilder logItem)
        {
            // This uses RunAsyncV rather than RunAsync, and the action's result carries no typed
            // payload.
            return await RunAsyncV(() => _apiLogManager.SaveApiLogs(logItem));
        }
    }
}
