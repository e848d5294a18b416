/*
 * Finds AI tool flows through the resource catalog and reads them out of deployment archives. Each
 * method first resolves a catalog artifact, either one by path or all of type AiToolFlow, and then
 * opens that artifact's file inside its deployment's archive. The document-returning methods parse
 * the stream with AiFlowPersister. LoadToolFlowXml instead returns the raw text, reaching the
 * archive through the deployment record and the server's archive cache.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.AiAgent;

public class AiToolFlowLoader
{
    private readonly IServerComponentHost _host;

    public AiToolFlowLoader(IServerComponentHost host)
    {
        _host = host;
    }

    /// <summary>
    /// Only delegates to LoadToolFlowDocument, so both methods return the same parsed document for
    /// a given name.
    /// </summary>
    public AiFlowDocument Load(string toolFlowName)
    {
        var toolFlowDocument = LoadToolFlowDocument(toolFlowName);
        return toolFlowDocument;
    }

    public AiFlowDocument LoadToolFlowDocument(string toolFlowName)
    {
        var persister = new ResourceCatalogArtifactPersister(_host);

        var toolFlowArtifact = persister.GetArtifactByArtifactPath(toolFlowName);

        var archive = _host.GetArchive(toolFlowArtifact.DeploymentId);
        var fileStream = archive.CreateArchiveItemReadStream(toolFlowArtifact.FilePath.Path);

        var toolFlow = new AiFlowPersister().LoadXmlFromStream(toolFlowArtifact.FilePath.Path, fileStream);

        return toolFlow;
    }

    public string LoadToolFlowXml(string toolFlowName)
    {
        var persister = new ResourceCatalogArtifactPersister(_host);

        var toolFlowArtifact = persister.GetArtifactByArtifactPath(toolFlowName);

        var deploymentPersister = new DeploymentPersister(_host);

        // The connection serves only to load the deployment record, whose ClusterArchiveFilePath
        // locates the archive; the using declarations dispose the connection, archive and stream
        // at method end.
        using var connection = deploymentPersister.DbInfo.CreateAndOpenConnection();

        var deployment = deploymentPersister.Load(toolFlowArtifact.DeploymentId, connection);

        // The cast requires the host to be a TransferServer; any other IServerComponentHost makes
        // it throw InvalidCastException.
        using var archive = ((TransferServer)_host).ArchiveCache.Get(deployment.ClusterArchiveFilePath, true,
            true, new ResourceCatalogContext { Host = _host });

        using var fileStream =
            archive.CreateArchiveItemReadStream(toolFlowArtifact.FilePath.Path);

        var xml = fileStream.ConvertToString();

        return xml;
    }

    /// <summary>
    /// Loads every catalog artifact of type AiToolFlow; ToArray runs all loads at once, so an
    /// exception from any one archive or parse propagates out of the whole call.
    /// </summary>
    public AiFlowDocument[] GetStatelessAiToolFlows()
    {
        var persister = new ResourceCatalogArtifactPersister(_host);

        var toolFlowArtifacts = persister.GetArtifactsByType(CatalogArtifactType.AiToolFlow);

        return toolFlowArtifacts.Select(artifact =>
            {
                var archive = _host.GetArchive(artifact.DeploymentId);
                var fileStream = archive.CreateArchiveItemReadStream(artifact.FilePath.Path);

                var toolFlow = new AiFlowPersister().LoadXmlFromStream(artifact.FilePath.Path, fileStream);

                return toolFlow;
            })
            .ToArray();
    }
}
