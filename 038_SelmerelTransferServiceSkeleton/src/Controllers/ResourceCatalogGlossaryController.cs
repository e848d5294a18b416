using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Selmerel.DataTransfer;
using Selmerel.Core;
namespace Selmerel.TransferServiceSkeleton.Controllers
{
    /// <summary>
    /// Provides methods to manage glossary entries for the Resource Catalog.
    /// </summary>
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    [Route("api/ResourceCatalogGlossary")]
    [ApiController]
    public class ResourceCatalogGlossaryController : ApiControllerBaseWithTenant
    {
        private readonly ResourceCatalogGlossaryManager _catalogGlossaryManager;
        private readonly IHttpContextAccessor _ContextAccessor;
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceCatalogGlossaryController"/> class.
        /// </summary>
        public ResourceCatalogGlossaryController(IHttpContextAccessor contextAccessor, IProvidesHost tenantService, Selmerel.TransferServiceSkeleton.Services.ServiceProvider serviceProvider) : base(tenantService,serviceProvider)
        {
            _ContextAccessor = contextAccessor;
            _catalogGlossaryManager = new ResourceCatalogGlossaryManager(Server, Server.AiCacheManager);
        }

        /// <summary>
        /// Adds a glossary entry to an artifact.
        /// </summary>
        /// <param name="id">The artifact ID.</param>
        /// <param name="artifactGlossaryRequestDTO">The glossary and field to attach.</param>
        /// <returns>The result of the operation.</returns>
        [HttpPost("AddGlossary/{id}")]
        public ActionResult<ArtifactGlossaryResponse> AddGlossaryToArtifact(long id, ArtifactGlossaryRequestDTO artifactGlossaryRequestDTO)
        {
            try
            {
                var username = GetUsername();
               var response= _catalogGlossaryManager.AddGlossaryToArtifact(new ResourceCatalogArtifactProvider(new SingleHostProvider(Host)).GetCatalogArtifactById(username, id), artifactGlossaryRequestDTO.Glossary, username, artifactGlossaryRequestDTO.FieldId);
                return response;
            }
            catch (Exception ex)
            {
                return NotFound(ex.Message);
            }
        }

        /// <summary>
        /// Retrieves all glossary entries associated with an artifact.
        /// </summary>
        /// <param name="artifactId">The unique identifier of the artifact.</param>
        /// <returns>A list of glossary entries.</returns>
        [HttpGet("ArtifactGlossary/{artifactId}")]
        public ActionResult<List<ArtifactGlossaryDTO>> GetArtifactGlossary(long artifactId)
        {
            try
            {
                return _catalogGlossaryManager.GetArtifactGlossary(artifactId);
            }
            catch (Exception ex)
            {
                return NotFound(ex.Message);
            }
        }

        /// <summary>
        /// Removes a specified glossary entry from an artifact.
        /// </summary>
        /// <param name="glossary">The glossary entry to remove.</param>
        /// <returns>A string indicating the outcome of the operation.</returns>
        [HttpDelete("RemoveGlossary")]
        public ActionResult<string> RemoveArtifactGlossary(ArtifactGlossaryDTO glossary)
        {
            try
            {
                var username = GetUsername();
                return _catalogGlossaryManager.RemoveGlossaryFromArtifact(glossary,username);
            }
            catch (Exception ex)
            {
                return NotFound(ex.Message);
            }
        }

        private string? GetUsername()
        {
            return _ContextAccessor.HttpContext?.User.Identity?.Name;
        }
    }
}
