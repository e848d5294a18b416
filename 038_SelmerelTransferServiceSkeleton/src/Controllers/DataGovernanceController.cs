/*
 * Serves data-governance requests for resource catalog artifacts. It reads profiles by catalog
 * path or by id, starts profile-and-quality generation, reports status and the related job,
 * terminates that job, and updates field descriptions. Requests are passed to the injected
 * DataGovernanceService and ResourceCatalogArtifactService, or to Server, and most of those calls
 * are wrapped in the base class's RunAsync or RunAsyncV. Each lookup passes CurrentUsername along
 * with the id. Caught failures are returned as 404 with the exception message, except generation,
 * which returns 400.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Selmerel.Transfer.Log;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    /// <summary>
    /// The two Authorize attributes combine, so both the user policy and the basic-auth policy must
    /// pass.
    /// </summary>
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    [Route("api/DataGovernance")]
    [ApiController]
    public class DataGovernanceController : ApiControllerBaseWithTenant
    {
        private readonly ResourceCatalogArtifactService _resourceCatalogArtifactService;
        private readonly DataGovernanceService _dataGovernanceService;
        public DataGovernanceController(IProvidesHost tenantService,
                                        ResourceCatalogArtifactService resourceCatalogArtifactService,
                                        DataGovernanceService dataGovernanceService,
                                        ServiceProvider serviceProvider) : base(tenantService, serviceProvider)
        {
            _resourceCatalogArtifactService = resourceCatalogArtifactService;
            _dataGovernanceService = dataGovernanceService;
        }


        [HttpGet("CatalogProfile/{*path}")]
        public async Task<ActionResult<DataProfileDTO>> GetDataProfileByArtifactPath(string path)
        {
            try
            {
                // The path is resolved to an artifact before RunAsync, and the artifact's Id is
                // then used for the profile lookup. Only the not-found exception from this service
                // type becomes a 404 here.
                var artifact = _resourceCatalogArtifactService.GetCatalogArtifactByPath(CurrentUsername, path);

                return await RunAsync(() =>
                {
                    return _dataGovernanceService.GetCatalogArtifactProfile(CurrentUsername, artifact.Id);
                });
            }
            catch (ResourceCatalogArtifactNotFoundException ex)
            {
                return NotFound(ex.Message);
            }

        }


        [HttpGet("CatalogProfileById/{id}")]
        public async Task<ActionResult<DataProfileDTO>> GetDataProfileByArtifactId(long id)
        {
            try
            {
                return await RunAsync(() =>
                {
                    return _dataGovernanceService.GetCatalogArtifactProfile(CurrentUsername, id);
                });
            }
            catch (Exception ex)
            {
                // Any exception, not only a missing artifact, is reported as 404 with its message.
                return NotFound(ex.Message);
            }
        }


        [HttpPost("GenerateProfileAndQuality/{id}")]
        public async Task<ActionResult<string>> GenerateProfileAndQuality(long id)
        {
            try
            {
                return await RunAsync(() =>
                {
                    return _dataGovernanceService.GenerateCatalogArtifactProfileAndQuality(CurrentUsername, id);
                });
            }
            catch (Exception ex)
            {
                // Generation failures are reported as 400 rather than 404, unlike the read
                // endpoints.
                return BadRequest(ex.Message);
            }
        }

        [HttpGet("Status/{id}")]
        public async Task<ActionResult<ProfileStatusDTO>> GetProfileAndJobStatus(long id)
        {
            try
            {
                return await RunAsync(() =>
                {
                    return _dataGovernanceService.GetCatalogArtifactProfileStatus(CurrentUsername, id);
                });
            }
            catch (Exception ex)
            {
                return NotFound(ex.Message);
            }
        }

        [HttpGet("Job/{id}")]
        public async Task<ActionResult<JobInfo>> GetProfileAndQualityJob(long id)
        {
            try
            {
                return await RunAsync(() =>
                {
                    return _dataGovernanceService.GetCatalogArtifactProfileAndQualityJob(CurrentUsername, id);
                });
            }
            catch (Exception ex)
            {
                return NotFound(ex.Message);
            }
        }

        [HttpPost("TerminateJob/{id}")]
        public ActionResult<string> TerminateProfileJob(long id)
        {
            try
            {
                // The route id is passed the same way GetProfileAndQualityJob passes it. The job
                // found for it supplies the job.Id that is actually terminated, under the current
                // user's identity.
                var job = _dataGovernanceService.GetCatalogArtifactProfileAndQualityJob(CurrentUsername, id);

                Server.JobManager.TerminateProcess(job.Id, new UserInfo(CurrentUsername));

                // The localized text is converted implicitly to ActionResult<string> and returned
                // as the 200 body.
                return Messages.DataProfileTerminationSucces.Text;
            }
            catch (Exception ex)
            {
                return NotFound(ex.Message);
            }
        }

        [HttpPut("UpdateFieldDescription")]
        public async Task<ActionResult<Fields>> UpdateFieldDescription([FromBody] FieldsDTO fieldsDTO)
        {
            // There is no local catch here, so failures are left to RunAsync and the pipeline.
            // This overload and the one below share a method name and are told apart by route and
            // parameter type.
            return await RunAsync(() => _resourceCatalogArtifactService.UpdateFieldDescription(fieldsDTO));
        }

        [HttpPost("UpdateFieldDescriptionBulk")]
        public async Task<ActionResult> UpdateFieldDescriptionBulk([FromBody] List<FieldsDTO> fieldsRequestDTO)
        {
            // The bulk update goes through Server rather than the catalog service, and RunAsyncV
            // is used because nothing is returned to the caller.
            return await RunAsyncV(() => Server.UpdateFieldDescriptionBulk(fieldsRequestDTO));
        }

        [HttpPut("UpdateHierarchicalFieldDescription")]
        public async Task<ActionResult<bool>> UpdateFieldDescription([FromBody] UpdateHierachialFieldDescriptionModel model)
        {
            // The model's fields and artifactId are passed on unchanged to the hierarchical
            // update, which returns the bool result.
            return await RunAsync(() => _resourceCatalogArtifactService.UpdateHierachicalFieldDescription(model.fields, model.artifactId));
        }
    }
}
