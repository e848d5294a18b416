/*
 * Routes a model's tool call either to a catalog artifact or to the MCP remote executer it
 * extends. A function name that maps to an artifact path is resolved in the AI resource catalog,
 * matched by type to an artifact executer, run with an agent session, and that executer's
 * ToolCallResult is returned. The advertised tool list joins the catalog artifacts' AI signatures
 * with the remote tools.
 */
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server.Chat;
using Selmerel.Transfer.Server.Interaction;
using Selmerel.Transfer.Workflow;
using DataflowDataObject = Selmerel.Core.DynamicDataObject;

namespace Selmerel.AI.Tools;

public class LLMFunctionExecuter: McpRemoteToolExecuter
{
    /// <summary>
    /// Kept as the base session type; Execute narrows it to AiAgentSession when it can.
    /// </summary>
    protected readonly AiAgentSessionBase _session;

    protected IResourceCatalogAi? ResourceCatalog => Host?.ResourceCatalogAi;

    internal LLMFunctionExecuter(AiAgentSessionBase session): base(session?.Host)
    {
        _session = session;
    }

    public override async Task<string> Execute(FunctionDefinition function, string nodeName)
    {
        // Names that do not decode to an artifact path are handed to the remote tool executer
        // unchanged.
        if (!CatalogArtifactAiFunctionCallPathBuilder.TryGetArtifactNameFromFunctionName(function.Name,
                out var artifactPath))
            return await base.Execute(function, nodeName);

        var artifact = ResourceCatalog.GetArtifactByArtifactPath(artifactPath);
        // Artifact executers need an AiAgentSession, so any other session kind is replaced by a
        // dummy one built from the host, client id and user info.
        var session = _session as AiAgentSession ??
            AiAgentSession.BuildDummySession(Host, _session.ClientId, _session.UserInfo);
        
        var executer = GetArtifactExecuter(artifact, session);

        await executer.Execute(function);

        // The executer stores its answer instead of returning it, so the result is read after the
        // await.
        return executer.ToolCallResult;
    }

    public override IEnumerable<FunctionDefinition> GetToolDefinitions()
    {
        // Artifacts without a signature are left out; if the catalog is null the whole ?. chain
        // yields null and the result is empty, remote tools included.
        return ResourceCatalog?.GetArtifacts()
            .Where(a => a.AIToolSignature != null)
            .Select(a => a.AIToolSignature)
            .Concat(base.GetToolDefinitions()) ?? [];
    }

    protected static ArtifactExecuterBase GetArtifactExecuter(ResourceCatalogArtifact artifact, AiAgentSession session)
    {
        // TemplateAgent artifacts run through PromptAgentExecuter; any type not listed throws
        // NotImplementedException.
        return artifact.ArtifactType switch
        {
            CatalogArtifactType.Dataflow => new DataflowExecuter(artifact, session),
            CatalogArtifactType.ApiEndpoint => new ApiEndpointExecuter(artifact, session),
            CatalogArtifactType.CapiEndpoint => new CapiEndpointExecuter(artifact, session),
            CatalogArtifactType.Workflow => new WorkflowExecuter(artifact, session),
            CatalogArtifactType.Datamodel => new DatamodelExecuter(artifact, session),
            CatalogArtifactType.DatabaseSource =>new DatabaseSourceExecuter(artifact, session),
            CatalogArtifactType.DelimitedSource => new DelimitedSourceExecuter(artifact, session),
            CatalogArtifactType.ExcelSource => new ExcelSourceExecuter(artifact, session),
            CatalogArtifactType.FixedLengthSource => new FixedLengthSourceExecuter(artifact, session),
            CatalogArtifactType.AiAgent => new AiAgentExecuter(artifact, session),
            CatalogArtifactType.TemplateAgent => new PromptAgentExecuter(artifact, session),
            _ => throw new NotImplementedException("executer for this artifact type is not implemented")
        };
    }
}
