/*
 * Exposes the language-model and training-VM operations as HTTP endpoints. Each action forwards
 * its arguments to the tenant's Server, mostly through RunAsync, and returns the result. Both
 * authorization policies apply to every action.
 */
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Python.LLM;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Localization;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Security.Claims;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    [Route("api")]
    [ApiController]
    public class LLMController : ApiControllerBaseWithTenant
    {
        public LLMController(IProvidesHost tenantService, ServiceProvider serviceProvider) : base(tenantService, serviceProvider)
        {
        }

        [HttpPost("PredictLLM")]
        public async Task<ActionResult<string>> PredictLLM([FromBody] Dictionary<string, object> llmName)
        {
            // The body must hold the keys "prompt" and "properties". A missing key makes the
            // dictionary indexer throw before RunAsync is reached. The "properties" value is
            // turned back into JSON text and deserialized into inference settings.
            var weightsObject = JsonConvert.DeserializeObject<LLMInferenceProperties>(llmName["properties"].ToString());
            return await RunAsync(() => Server.PredictLLM(llmName["prompt"].ToString(), weightsObject));
        }

        [HttpGet("GetVMSystemInfo")]
        public async Task<ActionResult<VMSystemInfo>> GetVMSystemInfo()
        {
            return await RunAsync(() => Server.GetVMSystemInfo());
        }

        /// <summary>
        /// This is the one action that calls Server directly instead of through RunAsync. It
        /// returns no body, so the caller gets no result from the setup.
        /// </summary>
        [HttpPost("SetUpTrainingEnvironment")]
        public void SetUpTrainingEnvironment(VMConnectInfo vMConnectInfo)
        {
            Server.SetUpTrainingEnvironment(vMConnectInfo);
        }

        [HttpGet("DeployLLMWeights")]
        public async Task<ActionResult<string>> DeployLLMWeights(string deploymentFilePath, string status)
        {
            return await RunAsync(() => Server.DeployLLMWeights(deploymentFilePath, status));
        }

        /// <summary>
        /// The id comes from the route and llmName from the JSON body. outputDirectory has no
        /// source attribute, so under ApiController conventions it binds from the query string.
        /// </summary>
        [HttpPost("DownloadLLMWeights/{id}")]
        public async Task<ActionResult<string>> DownloadLLMWeights([FromRoute] long id, [FromBody] string llmName, string outputDirectory)
        {
            return await RunAsync(() => Server.DownloadWeights(id, llmName, outputDirectory));
        }

        [HttpPost("Train")]
        public async Task<ActionResult<long>> Train(TrainingRequest trainingInfo)
        {
            return await RunAsync(() => Server.StartLLMTraining(trainingInfo));
        }

        /// <summary>
        /// The port from the route is passed through to Server unchanged, and the training-request
        /// text is returned as it comes back.
        /// </summary>
        [HttpGet("TrainingRequests/{port}")]
        public async Task<ActionResult<string>> GetTrainingRequests(int port)
        {
            return await RunAsync(() => Server.GetTrainingRequests(port));
        }

        [HttpGet("MonitorLLM")]
        public async Task<ActionResult<MonitoringInfoLLM>> MonitorLLM(long id)
        {
            return await RunAsync(() => Server.GetLLMMonitoringInfo(id));
        }

        /// <summary>
        /// The container to stop is described entirely by the ContainerInfo in the request. The
        /// bool returned is whatever Server reports.
        /// </summary>
        [HttpPost("StopContainer")]
        public async Task<ActionResult<bool>> StopContainer(ContainerInfo containerInfo)
        {
            return await RunAsync(() => Server.StopContainer(containerInfo));

        }

        [HttpPost("ShutDownRemoteServer")]
        public async Task<ActionResult<bool>> ShutDownRemoteServer()
        {
            return await RunAsync(() => Server.ShutDownRemoteServer());
        }
    }
}
