/*
 * Keeps an in-memory list of active deployment configurations read from deployment archives, and
 * loads a flow document or an error handler from one deployment on demand. LoadActiveDeployments
 * and RefreshActiveDeployments query every stored deployment and clear the list. Deployments
 * flagged for deletion are then purged: the record, the archive file and their REST API config
 * rows. Every active config found in the remaining archives is appended to the list. The Get
 * methods enumerate that shared list lazily, so they see whatever the latest load or refresh put
 * there.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server
{
    public class DeploymentConfigCache : DisposableBase, IDeploymentConfigCache
    {
        /// <summary>
        /// Filled only by the load and refresh methods; each entry carries the id of the deployment
        /// whose archive it came from.
        /// </summary>
        private List<DeploymentConfigBase> DepConfigCache = new List<DeploymentConfigBase>();
        
        private ConcurrentBag<string> PathsToDelete { get; set; } = new ConcurrentBag<string>();

        /// <summary>
        /// Resolved from the shared context on every access rather than captured when the cache is
        /// built.
        /// </summary>
        private IServerComponentHost Host => JaldaLinContext.Host;

        /// <summary>
        /// Loads the deployment record by id, opens its archive and XML-deserializes the item at
        /// flowPath as an RDataflowDocument. The stream is read fully before the archive and
        /// connection are disposed on return.
        /// </summary>
        public object LoadApiFlowFromDeployment(long deploymentId, string flowPath)
        {
            var depPersister = new Deployment2Persister(Host.DbInfo);

            using var persistenceContext = Host.CreateAndOpenConnection();
            var dep = depPersister.Load(deploymentId, persistenceContext);
            using var archive = LorlaviaArchive.Create(dep.ArchivePath);
            var stream = archive.CreateReadStreamDisplayPath(flowPath, new GlobalFileContext());

            var deserializer = new XmlSerializer(typeof(RDataflowDocument));
            return deserializer.Deserialize(stream);
        }
        /// <summary>
        /// Matches the handler by exact, case-sensitive name and returns its ItemData; when no
        /// handler has that name it throws instead of returning null.
        /// </summary>
        public object LoadErrorHandlerFromDeployment(long deploymentId, string actionName)
        {
            var depPersister = new Deployment2Persister(Host.DbInfo);
            using var persistedDeployment2 = Host.CreateAndOpenConnection();

            var dep = depPersister.Load(deploymentId, persistedDeployment2);
            using (var archive = LorlaviaArchive.Create(dep.ArchivePath))
            {
                var errorHandler = archive.RestEndpointErrorHandlers.FirstOrDefault(i => i.Name == actionName);

                if (errorHandler == null)
                {
                    throw new Exception("Error handler not found in project.");
                }
                return errorHandler.ItemData;
            }
        }

        public IEnumerable<DeploymentConfigBase> GetActiveDeploymentConfigs()
        {
            foreach (var depConfig in DepConfigCache)
            {
                yield return depConfig;
            }
        }
        /// <summary>
        /// The foreach casts every entry whose ConfigType is RestAPI to DeploymentConfigRestApi, so
        /// an entry of another class with that type would throw InvalidCastException during
        /// iteration.
        /// </summary>
        public IEnumerable<DeploymentConfigRestApi> GetActiveDeploymentConfigRestApis()
        {
            foreach (DeploymentConfigRestApi depConfig in DepConfigCache.Where(c => c.ConfigType == DeploymentConfigType.RestAPI))
            {
               yield return depConfig;
            }
        }

        public void LoadActiveDeployments()
        {
            var depPersister = new Deployment2Persister(Host.DbInfo);
            using (var persistedDeployment2 = Host.CreateAndOpenConnection())
            {
                var deployments = depPersister.Query((SqlExpression)null, persistedDeployment2);
                // Cleared before the loop, so if a deployment fails partway the cache holds only
                // the configs added up to that point.
                DepConfigCache.Clear();

                // ToArray takes a snapshot of the query result before any deletions run over the
                // same connection.
                foreach (var deployment in deployments.ToArray())
                {
                    // Deletion order: database record first, then the archive file, then the REST
                    // API config rows for that deployment id.
                    if (deployment.ToBeDeleted)
                    {
                        depPersister.Delete(deployment, persistedDeployment2);
                        FilePath.DeleteFile(deployment.ArchivePath);
                        DeleteApiDepConfig(deployment.Id);
                    }
                    else
                    {
                        foreach (var depConfig in LoadActiveDeploymentConfigs(deployment))
                        {
                            DepConfigCache.Add(depConfig);
                        }
                    }
                }
            }
        }

        private DeploymentConfigPersistable LoadDeploymentConfig(string filePath, LorlaviaArchive archive)
        {
            return (DeploymentConfigPersistable)XmlConverter.XmlToClassObject(
                archive.CreateArchiveItemReadStream(filePath, new GlobalFileContext()),
                typeof(DeploymentConfigPersistable));
        }

        /// <summary>
        /// Lazy iterator: the archive and its connection stay open until the caller finishes
        /// enumerating. Only configs with Instance.Active set are returned, each stamped with the
        /// owning deployment's id.
        /// </summary>
        private IEnumerable<DeploymentConfigBase> LoadActiveDeploymentConfigs(Deployment2 deployment)
        {
            using var archive = LorlaviaArchive.Create(deployment.ArchivePath);
            using var persitenceContext = Host.CreateAndOpenConnection();

            foreach (var config in archive.GetFileList(FileType.Cfg)
                .Select(path => LoadDeploymentConfig(path, archive)))
            {
                if (config.Instance.Active)
                {
                    config.Instance.DeploymentId = deployment.Id;
                    yield return config.Instance;
                }
            }
        }

        /// <summary>
        /// Performs the same steps as LoadActiveDeployments; the deployment manager calls it on
        /// every pulse.
        /// </summary>
        public void RefreshActiveDeployments()
        {
            var depPersister = new Deployment2Persister(Host.DbInfo);
            using (var persistedDeployment2 = Host.CreateAndOpenConnection())
            {
                var deployments = depPersister.Query((SqlExpression)null, persistedDeployment2);
                DepConfigCache.Clear();

                foreach (var deployment in deployments.ToArray())
                {
                    if (deployment.ToBeDeleted)
                    {
                        depPersister.Delete(deployment, persistedDeployment2);
                        FilePath.DeleteFile(deployment.ArchivePath);
                        DeleteApiDepConfig(deployment.Id);
                    }
                    else
                    {
                        foreach (var depConfig in LoadActiveDeploymentConfigs(deployment))
                        {
                            DepConfigCache.Add(depConfig);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Deletes each REST API deployment config row stored for the deployment, querying and
        /// deleting over one connection opened for EventLog usage.
        /// </summary>
        private void DeleteApiDepConfig(long deploymentId)
        {
            var persister = new RestApiDepConfigPersister();
            var filter = new ResApiDepConfigFilter { DeploymentId = deploymentId };
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.EventLog))
            {
                persister.Query(filter, connection).ForEach(c => persister.Delete(c, connection));
            }
        }
    }
}
