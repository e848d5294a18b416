/*
 * Loads dataflow documents from a deployed archive, trying the shared cache service first and the
 * archive only on a miss, and removes those cached documents again for a deployment. Both paths
 * build cache keys through ArchiveDocumentKeyBuilder from the archive path and the document path,
 * so an entry written by LoadRDataflow is the one RemoveDocumentsFromCache deletes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.Server
{
    /// <summary>
    /// Class to load single archive File from Server Cache or DbArchive.
    /// </summary>
    internal class ArchiveLoader
    {
        private readonly IServerComponentHost _host;

        public ArchiveLoader(IServerComponentHost host)
        {
            _host = host;
        }

        IArchive LoadArchive(long id, string path)
        {
            try
            {
                // The tenant name is set from the host before the lookup. A cache miss falls back
                // to the path-based lookup, and any other failure is raised as an error event and
                // yields null.
                TenantContext.TenantName = _host.Name;
                return _host.GetArchive(id);
            }
            catch (CacheMissException)
            {
                return _host.GetArchiveFromCache(path);
            }
            catch (Exception ex)
            {
                _host.RaiseErrorEvent(new ErrorInfo(ex));

                return null;
            }
        }

        public async Task<RDataflowDocument> LoadRDataflow(long deploymentId, string archivePath, string documentPath)
        {
            var keyBuilder = ArchiveDocumentKeyBuilder.GetKeyBuilderInstance(documentPath);

            var document = await JaldaLinContext.CacheService.GetAsync(
                keyBuilder.BuildKey(archivePath, documentPath),
                XmlConverter.XmlToClassObject<RDataflowDocument>);

            if (document != null)
            {
                return document;
            }

            // Reached only on a cache miss; a null archive returns null without caching anything.
            var archive = LoadArchive(deploymentId, archivePath);

            if (archive == null)
            {
                return null;
            }

            // A non-null result of another type throws InvalidCastException here. The loaded
            // document is then written back as XML under the same key that was read above.
            document = (RDataflowDocument)archive.LoadDeployedRestApi(documentPath);

            await JaldaLinContext.CacheService.SetAsync(keyBuilder.BuildKey(archivePath, documentPath),
                document,
                o => XmlConverter.ClassObjectToXml(o));

            return document;
        }

        public void RemoveDocumentsFromCache(Deployment deployment)
        {
            var archive = LoadArchive(deployment.Id, deployment.ClusterArchiveFilePath);

            var keys = archive?.GetFileList();

            if (keys == null || !keys.Any())
                return;

            // Plain File entries are skipped, and each other entry gets the key builder for its
            // own type.
            var tasks = keys.Where(f => f.GetFileType() != FileType.File).Select(file =>
            {
                var cacheKeyBuilder = ArchiveDocumentKeyBuilder.GetKeyBuilderInstance(file);

                return JaldaLinContext.CacheService.RemoveAsync(
                    cacheKeyBuilder.BuildKey(deployment.ClusterArchiveFilePath, file));
            });

            Task.WhenAll(tasks);
        }
    }
}
