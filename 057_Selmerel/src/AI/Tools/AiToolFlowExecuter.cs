/*
 * Routes a model's function call. A name that maps to a catalog artifact of type AiToolDataflow is
 * sent to the host as an AiToolCallRequest and awaited; every other call falls back to the base
 * LLMFunctionExecuter. The result is the response's Result text on success and its ErrorMessage
 * otherwise.
 */
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer;
using System.Threading.Tasks;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.AI.Tools
{
    public class AiToolFlowExecuter : LLMFunctionExecuter
    {
        internal AiToolFlowExecuter(AiAgentSessionBase session) : base(session)
        {
        }

        public override async Task<string?> Execute(FunctionDefinition function, string nodeName)
        {
            var canGetArtifactName = CatalogArtifactAiFunctionCallPathBuilder.TryGetArtifactNameFromFunctionName(function.Name, out var artifactName);
            // A name without the catalog prefix is not a catalog tool, so the base executer
            // handles it.
            if (canGetArtifactName == false)
            {
                return await base.Execute(function, nodeName);
            }

            var artifact = ResourceCatalog.GetArtifactByArtifactPath(artifactName);
            if (artifact.ArtifactType != Core.CatalogArtifactType.AiToolDataflow)
            {
                return await base.Execute(function, nodeName);
            }

            // Execute resumes only when this source is completed through the request handed to the
            // host below.
            var tsc = new TaskCompletionSource<AiToolCallResponse>();
            var request = new AiToolCallRequest(function, artifact.ArtifactPath, _session.Host)
            {
                TaskCompletionSource = tsc,
                ParentTraceSessionId = _session.AiSessionInfo.TraceSessionId,
                ParentTraceWriter = _session.TraceWriter
            };
            
            request.Initialize();
            
            if (Host is null)
                throw new System.NullReferenceException("Host is null");
            Host.ProcessAiToolFlowCall(request);
            var result = await tsc.Task;
            return result.Success ? result.Result?.ToString() : result.ErrorMessage;
        }
    }
}
