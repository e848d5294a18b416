/*
 * Loads a dataflow document from a deployment's cluster archive, taken from the archive cache by
 * the archive's file path. The second overload first fetches the deployment by id from the current
 * server, then uses the first overload. Null is returned when the archive is not found or lacks
 * the requested file.
 */
using Selmerel.Core;
using Selmerel.ServerManager;
using Selmerel.Transfer.Dataflow;
using System.IO.Packaging;
using Selmerel.Transfer.Server;

namespace Selmerel.ServerManager
{
    public static class RDataflowDocumentRetriever
    {
        public static RDataflowDocument RetrieveFromArchive(Deployment deployment, string flowFilepath)
        {
            RDataflowDocument RDocument = null;

            var archive = JaldaLinContext.ArchiveCache.Get(deployment.ClusterArchiveFilePath, false, true, null);
            // Both the archive and the file must exist; otherwise RDocument stays null, and
            // callers must check for that.
            if (archive != null && archive.DoesFileExist(flowFilepath))
            {
                var stream = archive.CreateArchiveItemReadStream(flowFilepath, null);

                var persister = new RDataflowPersister(null, false, null);
                // The persister is pointed at the open project's archive, which stays null when no
                // project controller exists.
                persister.Archive = JaldaLinContext.ProjectController?.GetArchive();
                RDocument = persister.LoadXmlFromStream(flowFilepath, stream);
                // The document is named by its path inside the archive.
                RDocument.Name = flowFilepath;
            }

            return RDocument;
        }

        public static RDataflowDocument RetrieveFromArchive(
            long deploymentId,
            string flowFilepath)
        {
            var repository = JaldaLinContext.Client.Servers.Current;
            var deployment = repository.GetArtifactDeployment(new CatalogArtifactFilter
            {
                DeploymentId = deploymentId,
            }, null);
            return RetrieveFromArchive(deployment, flowFilepath);
        }
    }
}
