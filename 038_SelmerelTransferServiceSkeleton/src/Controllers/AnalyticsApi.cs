/*
 * Routes script-execution requests under api to the server-side R and Python script helpers. Each
 * action passes its single request-body string straight through RunAsync from the tenant-aware
 * base controller. Callers must satisfy both the user and the tenant authorization policies. The
 * run actions call the helpers' package-install script runners, and the progress actions pass
 * their body string to the helpers' progress queries.
 */
using Selmerel.Core;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route("api")]
    [ApiController]
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "TenantRequirement")]
    public class AnalyticsApi : ApiControllerBaseWithTenant
    {
        public AnalyticsApi(IProvidesHost tenantService, ServiceProvider serviceProvider) : base(tenantService,
            serviceProvider)
        {
        }

        [HttpPost("RunRscript")]
        public async Task<ActionResult<RunRResponse>> RunRscript([FromBody] string RScript)
        {
            return await RunAsync(() => Transfer.Server.RScriptServerHelper.RunPackageInstallRScript(RScript));
        }

        [HttpPost("GetRProgress")]
        public async Task<ActionResult<RunRResponse>> GetRunProgress([FromBody] string RScript)
        {
            return await RunAsync(() => Transfer.Server.RScriptServerHelper.GetRScriptProgress(RScript));
        }

        [HttpPost("RunPyscript")]
        public async Task<ActionResult<RunPyResponse>> RunPyscript([FromBody] string PyScript)
        {
            return await RunAsync(() => Transfer.Server.PyScriptServerHelper.RunPackageInstallPyScript(PyScript));
        }

        [HttpPost("GetPyProgress")]
        public async Task<ActionResult<RunPyResponse>> GetPyRunProgress([FromBody] string PyScript)
        {
            return await RunAsync(() => Transfer.Server.PyScriptServerHelper.GetPyScriptProgress(PyScript));
        }

        /// <summary>
        /// This action returns a RunRResponse like the R script actions, but its body string is an
        /// RDS path rather than script text.
        /// </summary>
        [HttpPost("GetRModelHeaders")]
        public async Task<ActionResult<RunRResponse>> GetRModelHeaders([FromBody] string RDSPath)
        {
            return await RunAsync(() => Transfer.Server.RScriptServerHelper.RunGetRModelHeaderRScript(RDSPath));
        }
    }
}
