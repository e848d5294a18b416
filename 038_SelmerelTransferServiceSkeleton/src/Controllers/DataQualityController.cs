/*
 * Exposes data-quality operations for a catalog over HTTP; each action passes its route or body
 * values to the shared Server object and returns the result or a fixed message. Most actions run
 * the synchronous Server method inside Task.Run and await it, while GetAllDataQualityRules goes
 * through the base class's RunAsync instead. Pass-through and compile calls first resolve a tenant
 * id from the current tenant name, and rule additions and edits pass the caller's identity name.
 * Termination runs in a fixed order: look up the job, ask the job manager to end it, then reset
 * rules only if that succeeded.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Authorization;
using Selmerel.DataTransfer;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;
using Newtonsoft.Json;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    /// <summary>
    /// Both Authorize policies below must pass, because ASP.NET Core requires every Authorize
    /// attribute on a controller to be satisfied.
    /// </summary>
    [ApiController]

    [Authorize(Policy = Policies.SelmerelUserRequirement)]
    [Authorize(Policy = Policies.BasicAuthRequirement)]
    [Route($"{RoutePrefix}/Quality")]
    public class DataQualityController : ApiControllerBaseWithTenant
    {
        /// <summary>
        /// Gives access to the current HttpContext; only GetUserName reads it, to get the caller's
        /// identity name.
        /// </summary>
        private readonly IHttpContextAccessor _contextAccessor;

        public DataQualityController(IHttpContextAccessor contextAccessor,
            IProvidesHost tenantService,
            ServiceProvider serviceProvider
            ) : base(tenantService, serviceProvider)
        {
            _contextAccessor = contextAccessor;
        }

        [HttpGet("rule/{idOfCatalog}")]
        public async Task<ActionResult<DataQualityMainPageResponseDTO>> GetAllDataQualityRules(long idOfCatalog)
        {
            var state = await RunAsync(() => Server.DataQualityRulesMainPayload(idOfCatalog));
            return state;
        }

        [HttpGet("overview/{idOfCatalog}")]
        public async Task<OverviewPayloadDTO> GetOverview(long idOfCatalog)
        {
            // Task.Run moves the synchronous Server call onto a thread-pool thread, so the action
            // awaits it instead of blocking the request thread on it.
            var state = await Task.Run(() => Server.OverviewPageDTO(idOfCatalog));
            return state;
        }

        [HttpGet("overviewhierarchical/{idOfCatalog}")]
        public async Task<OverviewHierachicalPayloadDTO> GetHierachialOverview(long idOfCatalog)
        {
            var state = await Task.Run(() => Server.OverviewPageHierachicalDTO(idOfCatalog));
            return state;
        }

        [HttpDelete("terminate")]
        public async Task<string> TerminateDataQualityJob(TerminateDataQualityRule body)
        {
            await Task.Run(() =>
            {
                var user = GetUserName();
                // The catalog id is turned into a job reference, and the job manager terminates
                // the job by that reference's Id.
                var jobId = Server.TerminateDataQuality(body.IdOfCatalog);
                var response = Server.JobManager.TerminateProcess(jobId.Id, new UserInfo(user));
                // Rules are reset to the added state only after a successful termination; any
                // other response type leaves them unchanged.
                if (response.ResponseType == CommandResponseType.Success)
                {
                    Server.ResetDataQualityRulesToAdded(body.IdOfCatalog);
                }

            });
            // This localized message is returned whatever response the job manager gave.
            return Messages.DataProfileAndQualityTerminated.Text;
        }

        /// <summary>
        /// Maps the current tenant name to its id through JaldaLinContext.TenantManager; the
        /// pass-through and compile actions need this id.
        /// </summary>
        private string GetTenantID()
        {
            return JaldaLinContext.TenantManager.GetTenantId(TenantService.GetCurrentTenantName());
        }

        [HttpDelete("passthru/{idOfCatalog}")]
        public async Task<ActionResult<DataQualityPollingDTO>> DeletePassThruActionOfCatalog(long idOfCatalog)
        {
            try
            {
                // The tenant lookup sits inside the try, so a failure there also becomes a problem
                // response.
                var tenantId = GetTenantID();
                var result = await Task.Run(() => Server.DeletePassThruAction(idOfCatalog, tenantId));
                // A true result gives 200 with true in the body, and a false result gives 400 with
                // false in the body.
                if (result)
                {
                    return Ok(result);
                }
                else
                {
                    return BadRequest(result);
                }                              
            }
            catch (Exception ex)
            {

                // Any exception becomes a ProblemDetails response that carries the exception
                // message; Problem uses status 500 when no status is given.
                return Problem(detail: ex.Message, type: "Exception");
            }
        }

        [HttpGet("poll/{idOfCatalog}")]
        public async Task<DataQualityPollingDTO> PollForDataQuality(long idOfCatalog)
        {
            var state = await Task.Run(() => Server.DataQualityPolling(idOfCatalog));
            return state;
        }

        [HttpGet("addPassThru/{idOfCatalog}")]
        public async Task<string> AddPassThru(long idOfCatalog)
        {
            // The tenant id is resolved before the work moves to the thread pool, and the fixed
            // message is returned once GeneratePassThruFlowForArtifact finishes.
            var tenantId = GetTenantID();
            await Task.Run(() => Server.GeneratePassThruFlowForArtifact(idOfCatalog,tenantId));
            return Messages.PassThruActionAdded.Text;
        }

        [HttpGet("fields/{id}")]
        public async Task<string[]> GetFields(long id)
        {
            var state = await Task.Run(()=> Server.GetDisplayMetaFieldNames(id));
            return state;
        }

        [HttpGet("meta/{id}")]
        public async Task<IMetaObject> GetMeta(long id)
        {
            var state = await Task.Run(() => Server.GetMetaOfArtifact(id));
            return state;
        }

        [HttpGet("rules/{catalogId}")]
        public async Task<List<DataQualityRule>> FetchAllDataQualityRules(long catalogId)
        {
            var state = await Task.Run(() => Server.GetAllDataQualityRules(catalogId));
            return state;
        }


        [HttpPost("rule")]
        public async Task<IActionResult> AddDataQualityRule(AddDataQualityRule rule)
        {
            var task = await Task.Run(() =>
            {
                // Exceptions from AddDataQualityRule are not caught here, so they propagate out of
                // the action instead of producing the 200 result.
                Server.AddDataQualityRule(rule, GetUserName());
                return new ContentResult() { StatusCode = 200, Content = "Data quality added successfully.", ContentType = "application/json" };
            });

            return task;
        }

        [HttpPost("compile")]
        public async Task<IActionResult> CompileDataQualityRule(CompileExpression expression)
        {
            var task = await Task.Run(() =>
            {
                // Compile failures are caught inside the task and returned as a 400 result whose
                // content is the exception message.
                try
                {
                    var tenantId = GetTenantID();
                    var response = Server.Compile(expression, tenantId);
                    return new ContentResult() { StatusCode = 200, Content = response, ContentType = "application/json" };
                }
                catch (Exception ex)
                {
                    return new ContentResult() { StatusCode = 400, Content = ex.Message, ContentType = "application/json" };
                }

            });

            return task;
        }

        [HttpDelete("rule")]
        public async Task<IActionResult> DeleteDataQualityRule(DeleteDataQualityRule request)
        {
            await Task.Run(() =>
            {
                Server.DeleteDataQualityRules(request);
            });

            // The success response is sent only after DeleteDataQualityRules returns; an exception
            // from that call means this line is never reached.
            return new ContentResult() { StatusCode = 200, Content = "Rule(s) deleted successfully.", ContentType = "application/json" };
        }

        [HttpPatch("rule")]
        public async Task<IActionResult> EditDataQualityRule(EditDataQualityRule request)
        {
            await Task.Run(() =>
            {
                Server.EditDataQualityRule(request, GetUserName());
            });

            return new ContentResult() { StatusCode = 200, Content = "Rule editted successfully.", ContentType = "application/json" };
        }


        [HttpGet("validity/{catalogId}")]
        public async Task<double> GetOverAllValidity(long catalogId)
        {
            var task = await Task.Run(() => Server.GetOverallValidity(catalogId));
            return task;
        }

        private string GetUserName()
        {
            // The null-conditional chain yields null when there is no accessor, no current
            // HttpContext or no identity.
            return _contextAccessor?.HttpContext?.User.Identity?.Name;
        }
    }
}
