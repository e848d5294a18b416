/*
 * Base class for executers that run a resource catalog artifact. It resolves the artifact's
 * deployment from the host, then that deployment's archive from the host cache, each lazily and
 * once. Subclasses then load the artifact's document from Archive by its file path.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.AI.Tools;

public abstract class ArtifactExecuterBase(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : FunctionExecuterBase(session)
{
    public abstract CatalogArtifactType ArtifactType { get; }
    private Deployment _deployment;
    private IArchive _archive;
    protected Deployment Deployment => _deployment ?? (_deployment = Host.GetDeployment(CatalogArtifact.DeploymentId));
    protected IArchive Archive => _archive ?? (_archive = Host.GetArchiveFromCache(Deployment.ClusterArchiveFilePath));
    protected ResourceCatalogArtifact CatalogArtifact { get; init; } = catalogArtifact;

}
