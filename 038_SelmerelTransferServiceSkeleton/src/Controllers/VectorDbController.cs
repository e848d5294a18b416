/*
 * Exposes vector database and embedding provider operations over HTTP, passing each request to the
 * base class's Server. The six provider and index actions build a VectorDatabaseInfo or
 * VectorEmbeddingInfo from route or query values, wrapping the access token in a
 * WebAuthentication, and hand the Server call to RunAsync. The schema and template-embedding
 * actions instead await the Server's async method first and then give RunAsync the finished value.
 * Configuration can also be loaded, saved and checked, with the table count and is-configured
 * checks open to anonymous callers.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Net.Http.Json;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    /// <summary>
    /// Both policies must pass for every action except those marked AllowAnonymous.
    /// </summary>
    [Route("api/VectorDb")]
    [ApiController]
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    public class VectorDbController : ApiControllerBaseWithTenant
    {
        private readonly IHttpContextAccessor _ContextAccessor;

        public VectorDbController(
           IHttpContextAccessor contextAccessor, IProvidesHost tenantService,
          ServiceProvider serviceProvider) : base(tenantService, serviceProvider)
        {
            _ContextAccessor = contextAccessor;
        }


        /// <summary>
        /// The access token is a URL path segment; route template names differ from parameter names
        /// only in case, which route binding ignores.
        /// </summary>
        [HttpGet("GetEmbeddings/{AccessToken}/{EmbeddingProviderType}")]
        public async Task<ActionResult<List<String>>> GetEmbeddings(string accessToken, EmbeddingProviderType embeddingProviderType)
        {
            var task = this.RunAsync(() =>
            {
                // ToList turns the provider's sequence into the List the action type declares, so
                // the sequence is enumerated inside the delegate.
                return this.Server.GetEmbeddings(new VectorEmbeddingInfo() { EmbeddingAuthentication = new WebAuthentication() { AccessToken = accessToken }, EmbeddingProviderType = embeddingProviderType }).ToList();
            });

            return await task;
        }


        [HttpGet("GetModelDimension/{AccessToken}/{EmbeddingProviderType}/{ModelName}")]
        public async Task<ActionResult<int>> GetModelDimension(string accessToken, EmbeddingProviderType embeddingProviderType, string modelName)
        {
            var task = this.RunAsync(() =>
            {
                return this.Server.GetModelDimension(new VectorEmbeddingInfo() { EmbeddingAuthentication = new WebAuthentication() { AccessToken = accessToken }, EmbeddingProviderType = embeddingProviderType, EmbeddingModelName = modelName});
            });

            return await task;
        }

        [HttpGet("GetIndexes/{AccessToken}/{ProviderType}/{Enviroment}")]
        public async Task<ActionResult<List<String>>> GetIndexes(string accessToken, VectorDbProviderType providerType, string enviroment)
        {
            var task = this.RunAsync(() =>
            {
                return this.Server.GetIndices(new VectorDatabaseInfo() { VectorDbAuthentication = new WebAuthentication() { AccessToken = accessToken }, ProviderType = providerType, Enviroment = enviroment}).ToList();
            });

            return await task;
        }

        [HttpGet("describeIndex")]
        public async Task<ActionResult<VectorDbIndex>> DescribeIndex()
        {         
            // Query values are optional here: a missing key leaves its StringValues empty rather
            // than failing binding.
            Request.Query.TryGetValue("AccessToken", out var accessToken);
            Request.Query.TryGetValue("ProviderType", out var providerType);
            Request.Query.TryGetValue("IndexName", out var indexName);
            Request.Query.TryGetValue("Enviroment", out var enviroment);

            var task = this.RunAsync(() =>
            {
                
                // StringValues converts implicitly to string, and Enum.Parse is case-sensitive, so
                // ProviderType must match a VectorDbProviderType member name exactly or be its
                // number (for example 2 parses as the member with value 2); a missing or unknown
                // value throws inside the delegate given to RunAsync.
                return this.Server.DescribeIndex(new VectorDatabaseInfo() { VectorDbAuthentication = new WebAuthentication() { AccessToken = accessToken }, ProviderType = (VectorDbProviderType)Enum.Parse(typeof(VectorDbProviderType), providerType), Enviroment = enviroment, IndexName = indexName });
            });

            return await task;
        }


        [HttpGet("VectorDbTestConnection/{AccessToken}/{ProviderType}/{Enviroment}")]
        public async Task<ActionResult<bool>> VectorDbTestConnection(string accessToken, VectorDbProviderType providerType, string enviroment)
        {
            var task = this.RunAsync(() =>
            {
                return this.Server.TestVectorDbConnection(new VectorDatabaseInfo() { VectorDbAuthentication = new WebAuthentication() { AccessToken = accessToken }, ProviderType = providerType, Enviroment = enviroment });
            });
            return await task;
        }

        /// <summary>
        /// Shares the VectorDbTestConnection prefix with the action above; the two-segment form
        /// reaches this embedding test and the three-segment form the database test.
        /// </summary>
        [HttpGet("VectorDbTestConnection/{AccessToken}/{EmbeddingProviderType}")]
        public async Task<ActionResult<bool>> VectorEmbeddingsTestConnection(string accessToken, EmbeddingProviderType embeddingProviderType)
        {
            var task = this.RunAsync(() =>
            {
                return this.Server.TestEmbeddingsConnection(new VectorEmbeddingInfo() { EmbeddingAuthentication = new WebAuthentication() { AccessToken = accessToken }, EmbeddingProviderType = embeddingProviderType});
            });
            return await task;
        }

        [HttpGet("LoadVectorDbInfo")]
        public async Task<ActionResult<Selmerel.Core.DatabaseInfo>> LoadVectorDatabaseInfo()
        {
            var task = this.RunAsync(() =>
            {
                return this.Server.LoadVectorDatabaseInfo();
            });

            return await task;
        }

        /// <summary>
        /// AllowAnonymous skips both class policies, so any caller may post connection details and
        /// get the table count.
        /// </summary>
        [HttpPost("CountOfTablesVectorInDb"), AllowAnonymous]
        public async Task<ActionResult<int>> GetCountOfTablesInVectorDb(Selmerel.Core.DatabaseInfo dbInfo)
        {
            var task = this.RunAsync(() =>
            {
                return this.Server.GetCountOfTablesInVectorDb(dbInfo);
            });

            return await task;
        }

        [HttpPost("SaveVectorDbInfo")]
        public async Task<ActionResult<bool>> SaveVectorDatabaseInfo([FromBody] Selmerel.Core.DatabaseInfo vectorDbInfo)
        {
            var task = this.RunAsync(() =>
            {
                // Passes the current Host's name along with the posted settings.
                return this.Server.SaveVectorDatabaseInfo(vectorDbInfo, Host.Name);
            });

            return await task;
        }

        [HttpPost("CreateVectorDbSchema")]
        public async Task<ActionResult<bool>> CreateVectorDbSchema([FromBody] Selmerel.Core.DatabaseInfo vectorDbInfo)
        {
        
            // The Server's async schema creation is awaited here, outside RunAsync; RunAsync only
            // wraps the finished bool, so an exception from the creation itself propagates before
            // RunAsync runs.
            var task = await this.Server.CreateVectorDbSchema(vectorDbInfo);

            var result = task;

            return await this.RunAsync(() =>
            {
                return result;
            });
        }

        [HttpPost("UpgradeVectorDbSchema")]
        public async Task<ActionResult<bool>> UpgradeVectorDbSchema([FromBody] Selmerel.Core.DatabaseInfo vectorDbInfo)
        {

            // Same pattern as CreateVectorDbSchema: await the upgrade, then hand its result to
            // RunAsync.
            var task = await this.Server.UpgradeVectorDbSchema(vectorDbInfo);

            var result = task;

            return await this.RunAsync(() =>
            {
                return result;
            });
        }

        [HttpPost("UpdateTemplateEmbeddings")]
        public async Task<ActionResult<int>> UpdateTemplateEmbeddings([FromBody] TemplateEmbeddingRequest request)
        {

            // Only request.VectorDbInfo reaches the Server; the int it returns is what the action
            // sends back.
            var task = await this.Server.UpdateTemplateEmbeddingsAsync(request.VectorDbInfo);

            var result = task;

            return await this.RunAsync(() =>
            {
                return result;
            });
        }

        /// <summary>
        /// Open to anonymous callers, so a caller that has not authenticated can still ask whether
        /// vector storage is configured.
        /// </summary>
        [HttpGet("IsVectorDbConfigured"), AllowAnonymous]
        public async Task<ActionResult<bool>> IsVectorDbConfigured()
        {

            var task = this.RunAsync(() =>
            {
                return this.Server.IsVectorDbConfigured();
            });

            return await task;
        }
    }
}
