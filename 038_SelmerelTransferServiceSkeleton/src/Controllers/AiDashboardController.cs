using Selmerel.Core;
using Selmerel.DataContracts.Chat;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route("api/Dashboard")]
    [ApiController]
    [Authorize]
    public class AiDashboardController : ApiControllerBaseWithTenant
    {
        private readonly AiDashboardService _aiDashboardService;
        public AiDashboardController(IProvidesHost tenantService, ServiceProvider serviceProvider, AiDashboardService aiDashboardService)
            : base(tenantService, serviceProvider)
        {
            _aiDashboardService = aiDashboardService;
        }

        [HttpPost("Create")]
        public async Task<ActionResult<Response<AiDashboard>>> CreateAiDashboard([FromBody] CreateAiDashboardDTO aiDashboard)
        {
            return Ok(await RunAsync(() => _aiDashboardService.SaveAiDashboard(aiDashboard, CurrentUsername)));
        }
        /// <summary>
        /// Gets the aidashboards of the current user.
        /// </summary>
        [HttpGet("Get")]
        public async Task<ActionResult<Response<List<AiDashboardDTO?>>>> GetAiDashboardByUserId()
        {
            return Ok(await RunAsync(() => _aiDashboardService.GetAiDashboardByUserId(CurrentUsername)));
        }

        /// <summary>
        /// Gets aidashboard by given ID.
        /// </summary>
        /// <param name="id">ID of an existing aidashboard.</param>
        [HttpGet("Get/{id}")]
        public async Task<ActionResult<Response<AiDashboardDTO?>>> GetAiDashboardById(Guid id)
        {
            return Ok(await RunAsync(() => _aiDashboardService.GetAiDashboardById(id)));
        }

        /// <summary>
        /// Gets report message by given ID.
        /// </summary>
        /// <param name="id">ID of an existing report message.</param>
        [HttpGet("GetReportMessage/{id}")]
        public async Task<ActionResult<Response<IAiAgentReportResult>>> GetReportMessageById(Guid id)
        {
            return Ok(await _aiDashboardService.GetReportMessageById(id));
        }

        /// <summary>
        /// Deletes aidashboard by given ID.
        /// </summary>
        /// <param name="id">ID of an existing aidashboard.</param>
        [HttpDelete("Delete/{id}")]
        public async Task<ActionResult<Response<bool>>> DeleteAiDashboardById(Guid id)
        {
            return Ok(await RunAsync(() => _aiDashboardService.DeleteAiDashboard(id)));
        }

        #region DETAIL

        [HttpPost("Detail/Create")]
        public async Task<ActionResult<Response<AiDashboardDetail>>> CreateAiDashboardDetail([FromBody] CreateAiDashboardDetailDTO aiDashboardDetail)
        {
            return Ok(await _aiDashboardService.SaveAiDashboardDetail(aiDashboardDetail));
        }
        /// <summary>
        /// Gets aidashboard detail by given ID.
        /// </summary>
        /// <param name="id">ID of an existing aidashboard detail.</param>
        [HttpGet("Detail/Get/{id}")]
        public async Task<ActionResult<Response<AiDashboardDetailDTO?>>> GetAiDashboardDetailById(Guid id)
        {
            return Ok(await RunAsync(() => _aiDashboardService.GetAiDashboardDetailById(id)));
        }

        /// <summary>
        /// Deletes aidashboard detail by given ID.
        /// </summary>
        /// <param name="id">ID of an existing aidashboard detail.</param>
        [HttpDelete("Detail/Delete/{id}")]
        public async Task<ActionResult<Response<bool>>> DeleteAiDashboardDetailById(Guid id)
        {
            return Ok(await RunAsync(() => _aiDashboardService.DeleteAiDashboardDetail(id)));
        }

        #endregion DETAIL

    }
}
