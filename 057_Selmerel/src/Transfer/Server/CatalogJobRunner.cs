/*
 * Starts a catalog dataflow or workflow for a user and returns the new job's id as text. Each
 * public start method looks the artifact up by path for that user and rejects it with an exception
 * if its type does not match. RunJob then loads the flow document from the deployment's archive
 * and hands a Job to the server's job manager.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Server;

public class CatalogJobRunner
{
    private readonly IServerComponentHost _host;
    private readonly ResourceCatalogArtifactProvider _artifactProvider;

    /// <summary>
    /// The host is resolved once here and shared by the artifact provider and every later job
    /// start.
    /// </summary>
    public CatalogJobRunner(IProvidesHost iProvidesHost)
    {
        _host = iProvidesHost.GetCurrentServer();

        _artifactProvider =
            new ResourceCatalogArtifactProvider(new SingleHostProvider(_host));
    }

    /// <summary>
    /// The read connection is disposed when the method returns, after the archive has been fetched
    /// from the host cache by the deployment's cluster archive path.
    /// </summary>
    private IArchive GetArchiveForDeployment(long deploymentId)
    {
        var deploymentPersister = new DeploymentPersister(_host);

        using var conn = _host.CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        var deployment = deploymentPersister.Load(deploymentId, conn);

        return _host.GetArchiveFromCache(deployment.ClusterArchiveFilePath);
    }

    public string StartDataflow(string path, string username)
    {
        var artifact = _artifactProvider.GetCatalogArtifactByPath(username, path);

        if (artifact.ArtifactType != CatalogArtifactType.DataflowTask)
            throw new Exception(Localizable.Messages.ArtifactIsNotADataflow.Text);

        var id = RunJob(username, artifact);

        return BuildResponse(id);
    }

    public string StartWorkflow(string path, string username)
    {
        var artifact = _artifactProvider.GetCatalogArtifactByPath(username, path);

        if (artifact.ArtifactType != CatalogArtifactType.Flow)
            throw new Exception(Localizable.Messages.ArtifactIsNotAWorkflow.Text);

        var id = RunJob(username, artifact);

        return BuildResponse(id);
    }

    private string BuildResponse(long id)
    {
        var responseBuilder = new CatalogResponseBuilder();
        return responseBuilder.Build(id);
    }

    private long RunJob(string username, ResourceCatalogArtifact artifact)
    {
        var archive = GetArchiveForDeployment(artifact.DeploymentId);
        var flow = (FlowDocument)archive.LoadFlowDocument(artifact.FilePath.Path);

        Job job = new(flow, artifact.FilePath.Path);
        UserInfo userInfo = new(username);

        // The host must be a TransferServer, or the cast throws InvalidCastException. The id taken
        // from the start call becomes the response text, so job 42 is answered as "42".
        return ((TransferServer)_host).JobManager.StartJob(job, userInfo).Result;
    }
}
