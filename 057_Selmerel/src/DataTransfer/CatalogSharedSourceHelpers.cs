/*
 * Loads a shared action's flow document from its deployment archive, without an instance. It finds
 * the deployment by reading every deployment through a DeploymentPersister inside a transactional
 * host connection.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer;

public static class CatalogSharedSourceHelpers
{
    public static SharedAction LoadSharedAction(ResourceCatalogArtifact artifact, IServerComponentHost host)
    {
        // make sure deployment of this artifact still exists
        var archive = GetArchiveForDeployment(artifact.DeploymentId, host);
        if (archive == null)
            throw new Exception(string.Format(Messages.DeploymentNotFoundForArtifact.Text));
        
        return (SharedAction)archive.LoadFlowDocument(artifact.FilePath!.Path);
    }

    private static IArchive GetArchiveForDeployment(long deploymentId, IServerComponentHost host)
    {
        DeploymentPersister deploymentPersister = new(host);
        using var transaction = host.CreateAndOpenConnection(
            HostConnectionUsage.WithTransaction
        );
        // The null filter reads all deployments. First then throws InvalidOperationException when
        // no id matches, and a deployment whose archive file is missing on disk raises
        // CacheMissException.
        var deployments = deploymentPersister.Query((IPersistableFilter)null, transaction).ToArray();
        var deployment = deployments.First(i => i.Id == deploymentId);

        if (deployment == null || !File.Exists(deployment?.ClusterArchiveFilePath))
            throw new CacheMissException(Messages.DeploymentNotFound.Text);

        return LorlaviaArchive.GetArchiveOnServer(deployment);
    }
}
