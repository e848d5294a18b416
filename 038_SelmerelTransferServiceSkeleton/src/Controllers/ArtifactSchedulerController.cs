using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Selmerel.DataTransfer;
using Selmerel.TransferServiceSkeleton.Services;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    /// <summary>
    /// Provides scheduling API
    /// </summary>
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    [Authorize(Policy = "TenantRequirement")]
    [Route("api/ArtifactScheduler")]
    [ApiController]
    public class ArtifactSchedulerController : ApiControllerBaseWithTenant
    {
        private readonly IHttpContextAccessor _contextAccessor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtifactSchedulerController"/> class
        /// </summary>
        /// <param name="contextAccessor">Accessor for the current HTTP context</param>
        /// <param name="tenantService">The tenant service for multitenancy support</param>
        /// <param name="serviceProvider">DI container instance</param>
        public ArtifactSchedulerController(IHttpContextAccessor contextAccessor, IProvidesHost tenantService,
            ServiceProvider serviceProvider)
            : base(tenantService, serviceProvider)
        {
            _contextAccessor = contextAccessor;
        }

        /// <summary>
        /// Gets all the Schedules
        /// </summary>
        [HttpGet("GetSchedules")]
        public async Task<ActionResult<List<ArtifactScheduledJob>>> GetArtifactSchedules([FromQuery] GetArtifactSchedulesParametersDTO query)
        {
            try
            {
                return await RunAsync(() => Server.GetArtifactSchedule());
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Creates a new Schedule, if the Schedule exists, it will be updated.
        /// </summary>
        [HttpPost("CreateSchedules")]
        public async Task<ActionResult<string>> CreateArtifactSchedules(ScheduledJobTransfer job)
        {
            try
            {
                return await RunAsync(() => Server.CreateOrUpdateArtifactSchedule(job, GetUsername()));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Gets Schedule Logs. Includes manual and automatic runs.
        /// </summary>
        [HttpGet("GetLogs")]
        public async Task<ActionResult<List<JobInfo>>> GetArtifactScheduleLogs(long id)
        {
            try
            {
                return await RunAsync(() => Server.GetArtifactScheduleLogs(id));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Deletes an existing Schedule.
        /// </summary>
        [HttpDelete("DeleteSchedules")]
        public async Task<ActionResult<string>> DeleteArtifactSchedule(long id)
        {
            try
            {
                return await RunAsync(() => Server.DeleteArtifactSchedule(id, GetUsername()));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Manually runs a Schedule.
        /// </summary>
        [HttpGet("RunSchedules")]
        public async Task<ActionResult<string>> RunArtifactSchedule(long id)
        {
            try
            {
                return await RunAsync(() => Server.RunArtifactSchedule(id, GetUsername()));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        private string? GetUsername()
        {
            return _contextAccessor.HttpContext?.User.Identity?.Name;
        }
    }
}
