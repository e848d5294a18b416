/*
 * Serves the resource catalog: listing, searching, reading, updating, deleting and deploying
 * artifacts, and starting dataflows and workflows stored under a catalog path. Most actions pass
 * the current user's name with the request data to ResourceCatalogArtifactService inside RunAsync.
 * A few actions call Server directly, and the two start actions call CatalogJobRunner
 * synchronously. Path segments are URL-decoded before lookup, and the two filter-based GETs build
 * the same CatalogArtifactFilter from query parameters.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.TransferServiceSkeleton.Extensions;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using System;
using Microsoft.AspNetCore.Http;
using System.IO;
using Selmerel.Transfer.Server;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    [Route("api/ResourceCatalogArtifact")] //do not change the controller name. It will break the service
    [ApiController]
    public class ResourceCatalogArtifactController : ApiControllerBaseWithTenant
    {
        /// <summary>
        /// Handles the catalog queries and changes; the job runner below is used only by
        /// StartDataflow and StartWorkflow.
        /// </summary>
        private readonly ResourceCatalogArtifactService _resourceCatalogArtifactService;
        private readonly CatalogJobRunner _catalogJobRunner;
        public ResourceCatalogArtifactController(
            IProvidesHost tenantService,
            ResourceCatalogArtifactService resourceCatalogArtifactService,
            CatalogJobRunner catalogJobRunner,
            ServiceProvider serviceProvider)
            : base(tenantService, serviceProvider)
        {
            _resourceCatalogArtifactService = resourceCatalogArtifactService;
            _catalogJobRunner = catalogJobRunner;
        }
        #region Deployment
        [HttpGet("Deployments/{id}")]
        public Task<ActionResult<IEnumerable<string>>> GetDeploymentItems(long id)
        {
            // Reads deployment items straight from Server rather than through the artifact
            // service. A non-numeric id fails model binding and gets the automatic 400 from
            // [ApiController].
            return RunAsync(() => Server.GetProjectDeploymentItems(id));
        }
        #endregion
        #region Resource Catalog Artifact Management Methods
        /// <summary>
        /// Gets all artifacts
        /// </summary>
        [HttpGet("AllArtifacts")]
        public Task<ActionResult<List<ResourceCatalogArtifact>>> GetAllArtifacts()
        {
            return RunAsync(() => _resourceCatalogArtifactService.GetAllCatalogArtifacts(CurrentUsername));
        }

        /// <summary>
        /// Gets all artifacts for the data source explorer (includes inactive flowuoise tasks)
        /// </summary>
        [HttpGet("AllArtifactsDataSourceBrowser")]
        public Task<ActionResult<List<ResourceCatalogArtifact>>> GetAllArtifactsForDataSourceBrowser()
        {
            // Unlike GetAllArtifacts, this bypasses the artifact service and calls Server with
            // true as the extra argument; the summary describes this variant as including inactive
            // tasks.
            return RunAsync(() => Server.GetAllCatalogArtifacts(CurrentUsername, true));
        }

        /// <summary>
        /// Search artifacts
        /// </summary>
        [HttpPost("SearchArtifacts")]
        public Task<ActionResult<ResourceCatalogArtifactList>> SearchArtifacts(
            CatalogArtifactWebFilter catalogArtifactWebFilter)
        {
            return RunAsync(() => _resourceCatalogArtifactService.SearchArtifacts(
                catalogArtifactWebFilter, CurrentUsername));
        }
        
        /// <summary>
        /// Gets an artifact by Id
        /// </summary>
        [HttpGet("Artifacts/{id}")]
        public Task<ActionResult<ResourceCatalogArtifact>> GetArtifactById(long id)
        {
            return RunAsync(() => _resourceCatalogArtifactService.GetCatalogArtifactById(CurrentUsername, id));
        }

        [HttpGet("Artifacts/Path/{path}")]
        public Task<ActionResult<ResourceCatalogArtifact>> GetArtifactByPath(string path)
        {
            // Routing already decodes most escapes but leaves %2F encoded, so this second decode
            // turns a path sent as folder%2Freport into folder/report. UrlDecode also turns any +
            // that survives routing into a space.
            var decodedPath = HttpUtility.UrlDecode(path);
            return RunAsync(() => _resourceCatalogArtifactService.GetCatalogArtifactByPath(
                CurrentUsername, decodedPath));
        }


        [HttpGet("GetArtifactDeployment")]
        public Task<ActionResult<Deployment>> GetArtifactDeployment(int MaxItems,
             long Id,
             long DeploymentId,
             string ArtifactPath,
             string FilePath,
             CatalogArtifactType? ArtifactType,
             bool IsActive,
             int StartAt,
             string CreatedBy,
             string OrderByList,
             string AlternateKey)
        {
            // Query parameters bind by name, and any that are left out take their defaults (0,
            // false or null), which Construct receives unchanged. OrderByList arrives as a string
            // and is turned into the filter's ordering by an extension; GetArtifacts repeats the
            // same two steps.
            var filter = CatalogArtifactFilter.Construct(MaxItems, Id, DeploymentId, ArtifactPath, FilePath, ArtifactType, IsActive, StartAt, CreatedBy, AlternateKey);
            filter.OrderByList = OrderByList.DeserializeOrderByList();
            return RunAsync(() => _resourceCatalogArtifactService.GetArtifactDeployment(filter, CurrentUsername));
        }
        [HttpGet("GetArtifacts")]
        public Task<ActionResult<IEnumerable<ResourceCatalogArtifact>>> GetArtifacts(int MaxItems,
         long Id,
         long DeploymentId,
         string ArtifactPath,
         string FilePath,
         CatalogArtifactType? ArtifactType,
         bool IsActive,
         int StartAt,
         string CreatedBy,
         string OrderByList,
         string AlternateKey)
        {
            var filter = CatalogArtifactFilter.Construct(MaxItems, Id, DeploymentId, ArtifactPath, FilePath, ArtifactType, IsActive, StartAt, CreatedBy, AlternateKey);
            filter.OrderByList = OrderByList.DeserializeOrderByList();
            return RunAsync(() => _resourceCatalogArtifactService.GetArtifacts(filter, CurrentUsername));
        }

        /// <summary>
        /// Gets an artifact by path
        /// </summary>
        /// <param name="path"></param>
        [HttpGet("ArtifactsXml/Path/{path}")]
        public Task<ActionResult<string>> GetArtifactXmlByPath(string path)
        {
            // Decodes the path the same way as GetArtifactByPath, but the service returns the
            // artifact's XML text instead of the model.
            var decodedPath = HttpUtility.UrlDecode(path);
            return RunAsync(() => _resourceCatalogArtifactService.GetCatalogArtifactXmlByPath(
                CurrentUsername, decodedPath));
        }

        /// <summary>
        /// Gets the artifact list by type
        /// </summary>
        /// <param name="artifactType"></param>
        [HttpGet("Artifacts/type")]
        public Task<ActionResult<ResourceCatalogArtifactWithGlossary[]>> GetArtifactByType(CatalogArtifactType artifactType)
        {
            return RunAsync(() => _resourceCatalogArtifactService.GetCatalogArtifactsByType(CurrentUsername, artifactType));
        }

        /// <summary>
        /// Add Project to landlord
        /// </summary>
        /// <param name="valuePairs"></param>
        [HttpPost("DeployToLandlord")]
        public async Task DeployArtifactToLandlord(Dictionary<string, object> valuePairs)
        {
            // The body must hold ProjectCatalogId as GUID text and IsTool as a bool. Both are read
            // inside the delegate, so under RunAsync a missing key throws KeyNotFoundException, a
            // non-GUID throws FormatException, and any other IsTool type fails the cast. The
            // action returns no body.
            await RunAsync(() => _resourceCatalogArtifactService.DeployArtifactToLandlord(
                CurrentUsername, Guid.Parse(valuePairs["ProjectCatalogId"].ToString()),(bool)valuePairs["IsTool"]));
        }

        /// <summary>
        /// Delete Artifact From the Resource Catalog
        /// </summary>
        /// <param name="path"></param>
        [HttpDelete("Artifacts/{path}")]
        public async Task<ActionResult<int>> DeleteArtifact(string path)
        {
            try
            {
                var decodedPath = HttpUtility.UrlDecode(path);
                // Only the two catalog exceptions below are mapped, to 401 and 404 with the
                // exception as the body. They are caught only if they escape RunAsync; any other
                // exception propagates out of the action.
                return await RunAsync<int>(
                    () => _resourceCatalogArtifactService.DeleteCatalogArtifactByPath(
                        CurrentUsername, decodedPath));
            }
            catch (ResourceCatalogArtifactAccessDeniedException exception)
            {
                return Unauthorized(exception);
            }
            catch (ResourceCatalogArtifactNotFoundException exception)
            {
                return NotFound(exception);
            }
        }

        /// <summary>
        /// Updates an existing Artifact
        /// </summary>
        /// <param name="model"></param>
        [HttpPut("Artifacts/Artifact")]
        public Task<ActionResult<long>> UpdateArtifact([FromBody] ResourceCatalogArtifactUpdateModel model)
        {
            // Returns the id produced by the service; UpdateArtifactTitle below follows the same
            // pattern with the title model.
            return RunAsync(() => _resourceCatalogArtifactService.UpdateCatalogArtifact(CurrentUsername, model));
        }
        /// <summary>
        /// Update artifact Title
        /// </summary>
        /// <param name="model"></param>
        [HttpPut("Artifacts/Artifact/title")]
        public Task<ActionResult<long>> UpdateArtifactTitle([FromBody] ResourceCatalogArtifactUpdateTitleModel model)
        {
            return RunAsync(() => _resourceCatalogArtifactService.UpdateCatalogArtifactTitle(CurrentUsername, model));
        }
        #endregion Resource Catalog Artifact Management Methods

        /// <summary>
        /// Starts the dataflow.
        /// </summary>
        /// <param name="path">The path.</param>
        [HttpGet("StartDataflow/{*path}")]
        public ActionResult<string> StartDataflow(string path)
        {
            // The catch-all {*path} lets the path span segments, so StartDataflow/Sales/Daily/Load
            // binds path as Sales/Daily/Load. Unlike the other path actions, it is not URL-decoded
            // here. The runner is called synchronously and its string result is returned with a
            // 200.
            var username = CurrentUsername;
            return new ActionResult<string>(_catalogJobRunner.StartDataflow(path, username));
        }

        /// <summary>
        /// Starts the workflow.
        /// </summary>
        /// <param name="path">The path.</param>
        [HttpGet("StartWorkflow/{*path}")]
        public ActionResult<string> StartWorkflow(string path)
        {
            var username = CurrentUsername;
            // Uses the same route pattern and flow as StartDataflow, but starts a workflow.
            return new ActionResult<string>(_catalogJobRunner.StartWorkflow(path, username));
        }
    }
}
