/*
 * Accepts a data-validation request and passes it to a DataValidationManager, returning the
 * manager's int result through the base class's RunAsync helper. The user, basic-auth and tenant
 * policies must all pass before the action runs.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route($"{RoutePrefix}/DataValidation")]
    [ApiController]
    [Authorize(Policy = Policies.SelmerelUserRequirement)]
    [Authorize(Policy = Policies.BasicAuthRequirement)]
    [Authorize(Policy = Policies.TenantRequirement)]
    public class DataValidationController : ApiControllerBaseWithTenant
    {
        private readonly IHttpContextAccessor _ContextAccessor;
        private readonly DataValidationManager _dataValidationManager;


        public DataValidationController(IHttpContextAccessor contextAccessor, IProvidesHost tenantService,
            ServiceProvider serviceProvider)
            : base(tenantService, serviceProvider)
        {
            this._ContextAccessor = contextAccessor;
            // The manager is created directly rather than injected, so each controller instance
            // gets its own. Under default ASP.NET Core activation, that means one manager per
            // request.
            _dataValidationManager = new DataValidationManager();
        }

        /// <summary>
        /// [FromBody] binds the whole request body to validationObject, which is then passed to the
        /// manager unchanged.
        /// </summary>
        [HttpPost("RunDataValidation")]
        public async Task<ActionResult<int>> RunDataValidation([FromBody] DataValidationParameterInfo validationObject)
        {
            var response = await RunAsync(() => _dataValidationManager.RunDataValidationASync(validationObject));
            return response;
        }
    }
}
