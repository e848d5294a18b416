/*
 * Keeps the data models that this server knows about, indexed both by name and by deployment id,
 * and brings them in line with the active model rows read from the database.
 * ManageVirtualDataModels drives the work under a lock. Each loaded row is compared with the
 * cached entry for its id and is then skipped, loaded as new, or updated against a diff. A cached
 * id that no longer appears is removed together with its schedules and files. Loading a model
 * reads its document from the deployment archive, and the steps write the model's Status and
 * ErrorInfo back to the VirtualDataModelInfo table. Cache-table creation, population and schedule
 * rebuilding go through the AdmDbServer and a schedule builder, and errors from those steps are
 * recorded on the model and rethrown.
 */
using Selmerel.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Selmerel.Transfer.Server;
using Selmerel.Events;
using Selmerel.Transfer.DataModel;
using Selmerel.Localization;

namespace Selmerel.Transfer.AdmServer
{
    internal class AdmDataModelCache
    {
        private readonly ServerComponentProjectDeployment _ServerComponentProjectDeployment;
        /// <summary>
        /// Serializes whole synchronization passes only; the indexer, TryGetModel, Exists and
        /// RunningDataModels never take it and rely on the concurrent dictionaries while a pass
        /// updates them.
        /// </summary>
        private readonly object _Locker = new object();

        /// <summary>
        /// Name lookup ignores case under the current culture, so "Sales" and "SALES" address the
        /// same entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, DataModelInfo> _DataModelCache = new ConcurrentDictionary<string, DataModelInfo>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Maps a deployment id to the same DataModelInfo object held in _DataModelCache;
        /// SetDataModel and RemoveDataModel keep both maps in step, and ManageVirtualDataModels
        /// uses this map to find models whose rows have disappeared.
        /// </summary>
        private readonly ConcurrentDictionary<long, DataModelInfo> _IdHash = new ConcurrentDictionary<long, DataModelInfo>();

        protected readonly IServerComponentHost Host;

        /// <summary>
        /// Local time of the last add or removal. It starts at DateTime.MinValue, so IsCacheStale
        /// returns false for any since value until the first change.
        /// </summary>
        private DateTime _LastUpdated = DateTime.MinValue;
        private readonly AdmDbServer _Server;

        internal AdmDataModelCache(IServerComponentHost host, AdmDbServer server, ServerComponentProjectDeployment serverComponentProjectDeployment)
        {
            _ServerComponentProjectDeployment = serverComponentProjectDeployment;
            Host = host;
            _Server = server;
        }

        /// <summary>
        /// Throws a CPException instead of returning null when the name is not cached; use
        /// TryGetModel to probe without an exception.
        /// </summary>
        public DataModelInfo this[string name]
        {
            get { return GetDataModel(name); }
        }

        private DataModelInfo GetDataModel(string name)
        {
            if (_DataModelCache.TryGetValue(name, out var info))
            {
                return info;
            }

            throw new CPException(string.Format(Localizable.Messages.DatabaseP0DoesNotExist.Text, name));
        }

        public bool TryGetModel(string name, out DataModelInfo info)
        {
            return _DataModelCache.TryGetValue(name, out info);
        }

        /// <summary>
        /// Returns true when the cache changed after since; a caller that last read at 10:00 gets
        /// true if a model was removed at 10:05.
        /// </summary>
        public bool IsCacheStale(DateTime since)
        {
            return _LastUpdated > since;
        }

        /// <summary>
        /// Replaces whatever model is registered under info.Id, then loads the document and
        /// registers the result under both name and id. LoadModel reports load failures by
        /// returning an entry with Error status, so such entries are registered too. An exception
        /// thrown here only becomes a server info event and never reaches the caller.
        /// </summary>
        private void SetDataModel(VirtualDataModelInfo info)
        {
            try
            {
                if (_IdHash.TryGetValue(info.Id, out var existingModel))
                {
                    // Removing by the old entry's name matters when a redeployment renames the
                    // model, because the stale name would otherwise stay reachable.
                    RemoveDataModel(existingModel.Name);
                }

                var newModel = LoadModel(info);

                // TryAdd does not overwrite: if another id already holds this name, the name map
                // keeps that entry while the id map still receives the new one.
                _DataModelCache.TryAdd(info.Name, newModel);
                _IdHash.TryAdd(info.Id, newModel);

                _LastUpdated = DateTime.Now;
            }
            catch (Exception ex)
            {
                // The message is formatted with info.Name as its single argument.
                RaiseInfoEvent(Localizable.Messages.ErrorLoadingVirtualDatabaseP0.Text + ex.Message, info.Name);
            }
        }

        public bool Exists(string databaseName)
        {
            return _DataModelCache.ContainsKey(databaseName);
        }

        /// <summary>
        /// The id entry is removed using the DeployedInfo id of the object that was removed. A name
        /// that is not cached changes nothing but still bumps _LastUpdated.
        /// </summary>
        private void RemoveDataModel(string name)
        {
            if (_DataModelCache.TryRemove(name, out var dataModelInfo))
            {
                _IdHash.TryRemove(dataModelInfo.DeployedInfo.Id, out _);
            }

            _LastUpdated = DateTime.Now;
        }

        /// <summary>
        /// Returns a lazy query, so the filter runs against the cache contents at the time it is
        /// enumerated. A user counts as a super user only when the host is a TransferServer whose
        /// Auth finds them and IsSuperUser agrees. Everyone else, including unknown users, sees
        /// only running models whose GetUsers list contains their user name.
        /// </summary>
        public IEnumerable<string> RunningDataModels(UserInfo userInfo)
        {
            var serverUser = (Host as TransferServer)?.Auth?.GetUser(userInfo.UserName);

            if (serverUser != null && serverUser.IsSuperUser(Host))
            {
                // Status is stored as text, so it is compared with the enum member's name.
                return _DataModelCache.Where(item => item.Value.DeployedInfo.Status == VirtualDbStatus.Running.ToString())
                    .Select(item => item.Key);
            }

            else
            {
                return _DataModelCache.Where(item =>
                                item.Value.DeployedInfo.Status == VirtualDbStatus.Running.ToString()
                                && item.Value.DeployedInfo.GetUsers().Contains(userInfo.UserName))
                            .Select(item => item.Key);
            }
        }

        /// <summary>
        /// Does nothing in this class; being virtual, a subclass can react to added and deleted
        /// catalog artifacts.
        /// </summary>
        public virtual void RefreshArtifacts(IEnumerable<ResourceCatalogArtifact> newItems, IEnumerable<ResourceCatalogArtifact> deleted)
        {

        }

        /// <summary>
        /// Returns the active rows keyed by deployment id, after PathsToServer has adjusted each
        /// row's paths for this host. ManageVirtualDataModels relies on the id keys to find deleted
        /// models.
        /// </summary>
        internal Dictionary<long, VirtualDataModelInfo> LoadActiveModels()
        {
            var persister = new VirtualDataModelInfoPersister(Host);
            var virtualModelIds = persister.LoadActiveModels(null);

            foreach (var model in virtualModelIds.Values)
            {
                model.PathsToServer(Host);
            }

            return virtualModelIds;
        }

        /// <summary>
        /// Runs one synchronization pass, and every loaded row is processed before any deletion is
        /// looked for. A model whose processing throws ends the pass, so later rows and the
        /// deletion step wait for the next pass.
        /// </summary>
        public void ManageVirtualDataModels()
        {
            lock (_Locker)
            {
                var modelInfos = LoadActiveModels();

                foreach (var model in modelInfos)
                {
                    ProcessModel(model.Value);
                }

                // This query is lazy and is evaluated while the loop below removes entries from
                // _IdHash, which ConcurrentDictionary enumeration tolerates. Any cached id missing
                // from the freshly loaded set counts as deleted.
                var deleted = _IdHash.Where(item => !modelInfos.ContainsKey(item.Key));

                foreach (var modelInfo in deleted)
                {
                    ProcessDeletedModel(modelInfo.Value.DeployedInfo);
                }
            }
        }

        /// <summary>
        /// Chooses the path by id. Unknown ids are new. Known ids are skipped when AreIdentical
        /// finds nothing to do, and are otherwise updated against the deployed copy held in the
        /// cache.
        /// </summary>
        private void ProcessModel(VirtualDataModelInfo newModel)
        {
            if (_IdHash.TryGetValue(newModel.Id, out var existingDataModel))
            {
                if (AreIdentical(newModel, existingDataModel.DeployedInfo)) return;

                ProcessExistingModel(newModel, existingDataModel.DeployedInfo);
            }

            else
            {
                ProcessNewModel(newModel);
            }
        }

        /// <summary>
        /// Loads and registers the model and checks that the server reports it running. For virtual
        /// documents that need cached data, it then creates and fills every cache table. A database
        /// that is not running is traced and returns early, which skips the status write and does
        /// not throw. Failures thrown in the try are recorded on newModel, written through
        /// UpdateModelStatus and then rethrown, ending the ManageVirtualDataModels pass.
        /// </summary>
        protected void ProcessNewModel(VirtualDataModelInfo newModel)
        {
            Exception exception = null;
            var traceWriter = new TraceWriterImp(Host);

            try
            {
                SetDataModel(newModel);

                var dataModelInfo = _Server.DataModels[newModel.Name];
                var dbInfo = _Server.GetDatabaseInfo(newModel.Name);

                if (dbInfo.DbStatus != VirtualDbStatus.Running)
                {
                    traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.ErrorProcessingNewVirtualModel.Text
                        + " : " + dbInfo.ErrorInfo.Message, newModel.Name))
                    {
                        TraceSessionId = newModel.TraceSessionId,
                        ErrorInfo = dbInfo.ErrorInfo,
                        Severity = TraceSeverity.Error
                    });

                    return;
                }

                var document = dataModelInfo.ModelDocument;

                // Tables are created before they are populated; a failure in either one marks
                // newModel as Error and rethrows into the catch below.
                if (document is DataModelDocumentVirtual && document.CacheDbInfoRequired)
                {
                    BuildCacheTables(newModel, traceWriter);
                    PopulateCacheTables(newModel, traceWriter);
                }

                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.DeploymentProcessedAtServer.Text, newModel.Name))
                {
                    TraceSessionId = newModel.TraceSessionId,
                    TraceEvent = TraceEvent.ScheduleDatabase,
                    Severity = TraceSeverity.Verbose
                });

                // Set only after all cache work has succeeded.
                newModel.Status = VirtualDbStatus.Running.ToString();
            }

            catch (Exception ex)
            {
                newModel.ErrorInfo = new ErrorInfo(ex);
                newModel.Status = VirtualDbStatus.Error.ToString();

                exception = ex;
            }

            // Runs after both the success path and the catch, but not after the early return
            // above, so the stored row reflects the outcome before the exception leaves this
            // method.
            UpdateModelStatus(newModel);

            if (exception != null)
            {
                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.ErrorProcessingNewVirtualModel.Text
                    + " : " + exception.Message, newModel.Name))
                {
                    TraceSessionId = newModel.TraceSessionId,
                    ErrorInfo = new ErrorInfo(exception),
                    Severity = TraceSeverity.Error
                });

                throw exception;
            }
        }

        /// <summary>
        /// Deletes the deployment's archive file, after evicting it from the shared archive cache,
        /// and then its config file. Null or empty paths are skipped, and any failure is swallowed
        /// so that ProcessDeletedModel completes even when a file cannot be deleted.
        /// </summary>
        private void PerformDelete(VirtualDataModelInfo deployment)
        {
            try
            {
                var configFilePath = deployment.ConfigFilePath?.UncPath;
                var archiveFilePath = deployment.ArchiveFilePath?.UncPath;

                if (!string.IsNullOrEmpty(archiveFilePath))
                {
                    JaldaLinContext.ArchiveCache?.RemoveArchive(archiveFilePath, true);
                    archiveFilePath.DeleteFile();
                }

                if (!string.IsNullOrEmpty(configFilePath))
                {
                    configFilePath.DeleteFile();
                }
            }

            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Writes Status and ErrorInfo to the model's row. LoadModel passes false because
        /// re-registering there would call SetDataModel, which calls LoadModel again.
        /// </summary>
        protected virtual void UpdateModelStatus(VirtualDataModelInfo dataModel, bool setDataModel = true)
        {
            var query = BuildUpdateStatusQuery(dataModel);

            Host.DbInfo.GetProvider().ExecuteNonQuery(query, Host.DbInfo);

            if (setDataModel && dataModel.ErrorInfo == null)
            {
                // With setDataModel left at true and no error recorded, the model is reloaded from
                // its archive and re-registered after the status row is written. The callers below
                // therefore load each successfully processed deployment twice.
                SetDataModel(dataModel);
            }
        }

        /// <summary>
        /// Produces an UPDATE of VirtualDataModelInfo for the row with this Id. It sets Status, and
        /// sets ErrorInfo to the error's XML or to null once cleared, and the SQL comes from the
        /// host database's code generator.
        /// </summary>
        private string BuildUpdateStatusQuery(VirtualDataModelInfo dataModel)
        {
            var update = new SqlUpdate("VirtualDataModelInfo");
            update.AddSet("Status", dataModel.Status);
            update.AddSet("ErrorInfo", dataModel.ErrorInfo?.GetXml());

            update.Where.AddBinaryExpression("Id", (int)dataModel.Id);

            var query = Host.DbInfo.CreateSqlCodeGenerator(update).GenerateSql();

            return query;
        }

        /// <summary>
        /// Deletes the scheduled jobs for one entity of the model. A failure is traced and
        /// rethrown, but unlike the populate and rebuild helpers it leaves the model's Status and
        /// ErrorInfo untouched.
        /// </summary>
        private void DeleteCacheSchedule(VirtualDataModelInfo newModel, TraceWriterImp traceWriter, string entity)
        {
            try
            {
                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.DeletingCacheSchedules.Text, entity))
                {
                    TraceSessionId = newModel.TraceSessionId
                });

                _Server.DeleteJobSchedules(newModel.Name, entity);
            }

            catch (Exception ex)
            {
                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.ErrorCreatingCacheSchedules.Text, ex.Message))
                {
                    TraceSessionId = newModel.TraceSessionId,
                    ErrorInfo = new ErrorInfo(ex),
                    Severity = TraceSeverity.Error
                });

                throw;
            }
        }

        /// <summary>
        /// Refills one entity's cache when entity is given, or every cache table of the model when
        /// it is null, and the trace message changes to match. On failure the error is traced,
        /// stored on newModel and rethrown.
        /// </summary>
        private void PopulateCacheTables(VirtualDataModelInfo newModel, TraceWriterImp traceWriter, string entity = null)
        {
            try
            {
                traceWriter.Write(new TraceItem(
                    entity != null
                        ? string.Format(Localizable.Messages.PopulatingCacheTables.Text, entity)
                        : string.Format(Localizable.Messages.PopulatingAllCacheTables.Text, newModel.Name))
                {
                    TraceSessionId = newModel.TraceSessionId
                });

                _Server.RepopulateCache(newModel.Name, newModel.TraceSessionId, entity);
            }

            catch (Exception ex)
            {
                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.ErrorPopulatingCacheTables.Text, ex.Message))
                {
                    TraceSessionId = newModel.TraceSessionId,
                    ErrorInfo = new ErrorInfo(ex),
                    Severity = TraceSeverity.Error
                });

                newModel.ErrorInfo = new ErrorInfo(ex);
                newModel.Status = Localizable.Strings.Error12;

                throw;
            }
        }

        /// <summary>
        /// Rebuilds flows and schedules for one entity. Errors are traced, recorded with Status
        /// "Error" and rethrown.
        /// </summary>
        private void RebuildCacheSchedule(VirtualDataModelInfo newModel, TraceWriterImp traceWriter, string entity)
        {
            try
            {
                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.RebuildingCacheSchedules.Text, entity))
                {
                    TraceSessionId = newModel.TraceSessionId
                });

                RebuildCacheFlowsAndSchedules(newModel.Name, newModel.TraceSessionId, entity);
            }

            catch (Exception ex)
            {
                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.ErrorRebuildingCacheSchedules.Text, entity))
                {
                    TraceSessionId = newModel.TraceSessionId,
                    ErrorInfo = new ErrorInfo(ex),
                    Severity = TraceSeverity.Error
                });

                newModel.ErrorInfo = new ErrorInfo(ex);
                newModel.Status = "Error";

                throw;
            }

        }

        /// <summary>
        /// Only virtual models have cache schedules, so other models return without doing anything.
        /// The cast to DataModelDocumentVirtual follows from the IsVirtualModel check.
        /// </summary>
        private void RebuildCacheFlowsAndSchedules(string databaseName, long traceSessionId, string entity = null)
        {
            var dataModel = _Server.DataModels[databaseName];

            if (!dataModel.IsVirtualModel) return;

            var scheduleBuilder = new VirtualDataModelEntityCacheScheduleBuilder(Host, dataModel.DeployedInfo,
                    (DataModelDocumentVirtual)dataModel.ModelDocument);

            scheduleBuilder.RebuildCacheFlowsAndSchedules(false, traceSessionId, entity);
        }

        /// <summary>
        /// Builds only when an entity name is given; with a null entity the builder is created and
        /// nothing else happens.
        /// </summary>
        private void RebuildCacheFlows(string databaseName, string entity = null)
        {
            var dataModel = _Server.DataModels[databaseName];

            if (!dataModel.IsVirtualModel) return;

            var scheduleBuilder = new VirtualDataModelEntityCacheScheduleBuilder(Host, dataModel.DeployedInfo,
                    (DataModelDocumentVirtual)dataModel.ModelDocument);

            if (entity != null) scheduleBuilder.Build(entity);
        }

        /// <summary>
        /// Creates all cache tables of the model through the server. Errors are traced, recorded on
        /// newModel and rethrown.
        /// </summary>
        private void BuildCacheTables(VirtualDataModelInfo newModel, TraceWriterImp traceWriter)
        {
            try
            {
                _Server.CreateCacheTables(newModel.Name, traceWriter, newModel.TraceSessionId);
            }

            catch (Exception ex)
            {
                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.ErrorCreatingCacheTables.Text, ex.Message))
                {
                    TraceSessionId = newModel.TraceSessionId,
                    ErrorInfo = new ErrorInfo(ex),
                    Severity = TraceSeverity.Error
                });

                newModel.ErrorInfo = new ErrorInfo(ex);
                newModel.Status = Localizable.Strings.Error;

                throw;
            }
        }

        /// <summary>
        /// Asks the server to sync table schemas only when at least one entity already has a cache
        /// table. Unlike the other helpers, it records an error without tracing it.
        /// </summary>
        private void SyncCacheTableSchemas(VirtualDataModelInfo newModel, long traceSessionId, TraceWriterImp traceWriter)
        {
            try
            {
                var cacheInfos = _Server.GetCacheInfos(newModel.Name);

                if (cacheInfos.Any(o => o.CacheTableInfo != null))
                    _Server.SyncCacheTables(newModel.Name, traceWriter, traceSessionId);
            }

            catch (Exception ex)
            {
                newModel.ErrorInfo = new ErrorInfo(ex);
                newModel.Status = "Error";

                throw;
            }
        }

        /// <summary>
        /// Applies an updated deployment of an already cached model, but only on the server named
        /// in the deployment; other servers return without touching the cache or the status row.
        /// The steps are: load schedules, build the diff, re-register, sync schemas, apply the
        /// diff, then repair entities that lack jobs or are in cache error. The first failure stops
        /// the remaining steps, is written through UpdateModelStatus and is rethrown.
        /// </summary>
        private void ProcessExistingModel(VirtualDataModelInfo newModel, VirtualDataModelInfo currentModel)
        {
            if (newModel.ServerName != Host.Name)
            {
                return;
            }

            Exception exception = null;
            var traceWriter = new TraceWriterImp(Host);

            try
            {
                // Schedules are loaded and the diff is built while the current deployment is still
                // registered. SetDataModel below then replaces the entry for this id, after which
                // the old model is no longer found here by id.
                LoadSchedules(currentModel);
                var diff = BuildModelDiff(newModel, currentModel);

                SetDataModel(newModel);

                SyncCacheTableSchemas(newModel, newModel.TraceSessionId, traceWriter);
                SyncSchedulesAndFillData(diff, newModel, traceWriter);

                UpdateEntitiesWithMissingScheduledTasks(newModel, traceWriter);
                UpdateEntitiesWithCachingErrors(newModel, traceWriter);

                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.DeploymentUpdateProcessedAtServer.Text, newModel.Name))
                {
                    TraceSessionId = newModel.TraceSessionId,
                    Severity = TraceSeverity.Verbose
                });

                // Clears any ErrorInfo left by earlier steps, so that UpdateModelStatus treats the
                // update as successful.
                SetStatusRunning(newModel);
            }

            catch (Exception ex)
            {
                newModel.ErrorInfo = new ErrorInfo(ex);
                newModel.Status = VirtualDbStatus.Error.ToString();

                exception = ex;
            }

            UpdateModelStatus(newModel);

            if (exception != null)
            {
                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.ErrorUpdatingVirtualModel.Text + " : " + exception.Message, newModel.Name))
                {
                    TraceSessionId = newModel.TraceSessionId,
                    ErrorInfo = new ErrorInfo(exception),
                    Severity = TraceSeverity.Error
                });

                throw exception;
            }
        }

        /// <summary>
        /// Loads a schedule only for active cache actions that have a schedule file path, using the
        /// document's archive cast to LorlaviaArchive. Non-virtual documents are skipped.
        /// </summary>
        private void LoadSchedules(VirtualDataModelInfo currentModel)
        {
            var dataModel = _Server.DataModels[currentModel.Name];

            if (!(dataModel.ModelDocument is DataModelDocumentVirtual doc))
                return;

            foreach (var cacheInfo in doc.CacheInfo.Actions.Where(cacheInfo =>
            {
                return cacheInfo.IsActive && !string.IsNullOrEmpty(cacheInfo.TransferScheduleFilePath.UncPath);
            }))
            {
                cacheInfo.LoadScheduleAtServer((LorlaviaArchive)doc.Archive);
            }
        }

        /// <summary>
        /// For each action of the new document whose cache is active, looks up the scheduled job.
        /// When none is found, that entity's cache is repopulated.
        /// </summary>
        private void UpdateEntitiesWithMissingScheduledTasks(
            VirtualDataModelInfo newModel,
            TraceWriterImp traceWriter)
        {
            var dataModel = _Server.DataModels[newModel.Name];

            if (!(dataModel.ModelDocument is DataModelDocumentVirtual modelDoc))
                return;

            foreach (var cacheInfo in modelDoc.Actions.Select(action =>
            {
                return modelDoc.GetCacheInfo(action.Name);
            }).Where(cacheInfo =>
            {
                return cacheInfo.IsActive;
            }))
            {
                if (DoesScheduledTaskExist(newModel.Id, cacheInfo.Name))
                    continue;

                PopulateCacheTables(newModel, traceWriter, cacheInfo.Name);
            }
        }

        private void UpdateEntitiesWithCachingErrors(VirtualDataModelInfo newModel, TraceWriterImp traceWriter)
        {
            var cacheInfos = _Server.GetCacheInfos(newModel.Name);

            foreach (var cacheInfo in cacheInfos)
            {
                // Only entities whose cache is in Error are refilled. Each refill failure is
                // rethrown, which stops the remaining entities.
                if (cacheInfo.SystemStatus != CacheSystemStatus.Error) continue;

                PopulateCacheTables(newModel, traceWriter, cacheInfo.Name);
            }
        }

        /// <summary>
        /// Walks the entity diffs and applies cache work per entity. New entities are filled when
        /// their cache is active in the new document, and deleted ones lose their schedule when the
        /// diff carries after-cache info. Changed entities are handled by rename and by the cache
        /// change flags. For example, an entity whose flags include Schedule and CacheFieldsAdded,
        /// with its after cache active, gets its schedule rebuilt and then its table repopulated.
        /// </summary>
        private void SyncSchedulesAndFillData(VirtualModelDiff diff, VirtualDataModelInfo newModel, TraceWriterImp traceWriter)
        {
            try
            {
                var writeMessage = true;

                foreach (VirtualModelEntityDiff entityDiff in diff.Entities)
                {
                    // The update message is written once, at the first entity whose cache is
                    // active after the change.
                    if (entityDiff.CacheDiff?.After?.IsActive is true && writeMessage)
                    {
                        traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.UpdatingCacheSchedules.Text, newModel.Name))
                        {
                            TraceSessionId = newModel.TraceSessionId
                        });

                        writeMessage = false;
                    }

                    switch (entityDiff.DiffType)
                    {
                        case VirtualModelDiffType.New:

                            if (diff.After.GetCacheInfo(entityDiff.Name).IsActive)
                            {
                                PopulateCacheTables(newModel, traceWriter, entityDiff.Name);
                            }                           

                            break;

                        case VirtualModelDiffType.Deleted:

                            // The lifted comparison is true whenever both CacheDiff and After
                            // exist, whether After is active or not.
                            if (entityDiff.CacheDiff?.After?.IsActive != null)
                                DeleteCacheSchedule(newModel, traceWriter, entityDiff.Name);

                            break;

                        default:
                            // This uses equality, not HasFlag, so only a change type of exactly
                            // EntityRename takes this branch.
                            if (entityDiff.ChangeTypes == VirtualModelEntityChangeTypes.EntityRename)
                            {
                                //If the entity name change then delete the previous file name
                                DeleteCacheSchedule(newModel, traceWriter, entityDiff.Before.Name);

                                //If the cache is active, recreate the schedule with the new name

                                if (entityDiff.CacheDiff?.After?.IsActive ?? true)
                                {
                                    // Reached when After is active or when there is no after-cache
                                    // info, because null coalesces to true. Flows are rebuilt
                                    // before the schedule under the new name.
                                    RebuildCacheFlows(newModel.Name, entityDiff.Name);
                                    RebuildCacheSchedule(newModel, traceWriter, entityDiff.Name);
                                }
                            }

                            // The cache change flags can combine, and each matching block below
                            // runs for the same entity in this order.
                            if (entityDiff.CacheDiff.DiffType != VirtualModelEntityCacheChangeTypes.None)
                            {
                                if (entityDiff.CacheDiff.DiffType.HasFlag(VirtualModelEntityCacheChangeTypes.Schedule)
                                    && (entityDiff.CacheDiff?.After?.IsActive ?? true))
                                {
                                    RebuildCacheSchedule(newModel, traceWriter, entityDiff.Name);
                                }

                                //Create a new flow if the directory or fields changed
                                if (entityDiff.CacheDiff.DiffType.HasFlag(VirtualModelEntityCacheChangeTypes.IncrementalScheduleDirectory)
                                    || entityDiff.CacheDiff.DiffType.HasFlag(VirtualModelEntityCacheChangeTypes.IncrementalScheduleField)
                                    || entityDiff.CacheDiff.DiffType.HasFlag(VirtualModelEntityCacheChangeTypes.IncrementalScheduleFlagChanged))
                                {
                                    RebuildCacheFlows(newModel.Name, entityDiff.Name);
                                }

                                //If a field was added or a table was renamed then recreate the table as well and populate
                                if (entityDiff.CacheDiff.DiffType.HasFlag(VirtualModelEntityCacheChangeTypes.CacheCreated)
                                    || entityDiff.CacheDiff.DiffType.HasFlag(VirtualModelEntityCacheChangeTypes.CacheFieldsAdded)
                                    || entityDiff.CacheDiff.DiffType.HasFlag(VirtualModelEntityCacheChangeTypes.CacheTableRenamed))
                                {
                                    PopulateCacheTables(newModel, traceWriter, entityDiff.Name);
                                }

                                if (entityDiff.CacheDiff.DiffType.HasFlag(VirtualModelEntityCacheChangeTypes.CacheDropped))
                                {
                                    DeleteCacheSchedule(newModel, traceWriter, entityDiff.Name);
                                }
                            }

                            break;
                    }
                }
            }

            catch (Exception ex)
            {
                traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.ErrorUpdatingCacheSchedules.Text))
                    {
                        TraceSessionId = newModel.TraceSessionId,
                        ErrorInfo = new ErrorInfo(ex),
                        Severity = TraceSeverity.Error
                    });

                newModel.ErrorInfo = new ErrorInfo(ex);
                newModel.Status = "Error";

                throw;
            }
        }

        /// <summary>
        /// A CPException from the persister counts as no job, which makes the caller repopulate
        /// that entity; other exceptions propagate.
        /// </summary>
        private bool DoesScheduledTaskExist(long modelId, string entityName)
        {
            try
            {
                var persister = new ScheduledJobTransferPersister(Host);
                var job = persister.LoadForVirtualModelEntity(modelId, entityName);

                return job != null;
            }

            catch (CPException)
            {
                return false;
            }
        }

        /// <summary>
        /// Compares the deployed model's document with a freshly loaded copy of the new one.
        /// LoadModel has side effects here: it marks newModel Running and writes its status row. On
        /// a load failure it yields a null document instead of throwing.
        /// </summary>
        private VirtualModelDiff BuildModelDiff(VirtualDataModelInfo newModel, VirtualDataModelInfo currentModel)
        {
            var dataModel = _Server.DataModels[currentModel.Name];
            var currentDocument = dataModel.ModelDocument as DataModelDocumentVirtual;
            var newDocument = LoadModel(newModel).ModelDocument as DataModelDocumentVirtual;

            var diffBuilder = new VirtualModelDiffBuilder(currentDocument, newDocument,
                currentModel, newModel);

            var diff = diffBuilder.Build();
            return diff;
        }

        /// <summary>
        /// string.Format is applied only when arguments are supplied, so a message without args is
        /// used literally. The event goes to both the host and the global event manager.
        /// </summary>
        private void RaiseInfoEvent(string message, params object[] args)
        {
            message = args.Length == 0? message : string.Format(message, args);
            var e = new ServerEvent
            {
                Message = message,
                Severity = ServerEventSeverity.Info
            };

            Host.RaiseServerEvent(e);
            JaldaLinContext.EventManager.RaiseEvent(e);
        }

        /// <summary>
        /// Removes a model whose row is gone: all its job schedules (null entity), its cache flow
        /// files and cache directory, its cache entries, and finally its archive and config files.
        /// It works from the cached entry for the id rather than the argument's paths, and does
        /// nothing for an unknown id.
        /// </summary>
        protected void ProcessDeletedModel(VirtualDataModelInfo deleted)
        {
            if (_IdHash.TryGetValue(deleted.Id, out var current))
            {
                _Server.DeleteJobSchedules(current.Name, null);

                DeleteCacheDataflowsForModel(current);

                RemoveDataModel(current.Name);
                PerformDelete(current.DeployedInfo);
            }
        }

        /// <summary>
        /// Flow files live in the cdc and Flows folders under the base directory derived from the
        /// model file name, and only files starting with the model name plus "_Cache" are deleted.
        /// The per-entity cache directory is derived from the model name instead, and is emptied
        /// and removed when present.
        /// </summary>
        private void DeleteCacheDataflowsForModel(DataModelInfo currentModel)
        {
            var fileName = currentModel.DeployedInfo.VirtualDataModelName.GetFileNameWithoutExtension();
            var path = Path.Combine(VirtualDataModelEntityCacheScheduleBuilder.GetBaseDirectory(fileName), "cdc");
            var path2 = Path.Combine(VirtualDataModelEntityCacheScheduleBuilder.GetBaseDirectory(fileName), "Flows");

            DeleteFiles(path, currentModel.Name);
            DeleteFiles(path2, currentModel.Name);

            var entityCacheDirectory = VirtualDataModelEntityCacheScheduleBuilder.GetBaseDirectory(currentModel.Name);

            if (Directory.Exists(entityCacheDirectory))
            {
                entityCacheDirectory.DeleteDirectoryContents(true);
                entityCacheDirectory.DeleteDirectory(true);
            }
        }

        /// <summary>
        /// With dbName "Sales", "Sales_Cache_Orders.xml" is deleted while "Sales_Orders.xml" and
        /// "SalesX_Cache.xml" stay. StartsWith is called without a comparison argument, so the
        /// prefix test is case-sensitive.
        /// </summary>
        private void DeleteFiles(string path, string dbName)
        {
            if (!path.DirectoryExists())
            {
                return;
            }

            foreach (var file in path.GetFiles())
            {
                if (file.GetFileNameWithoutExtension().StartsWith(dbName + "_Cache") && file.FileExists())
                {
                    file.DeleteFile();
                }
            }
        }

        /// <summary>
        /// Two rows count as unchanged when their UpdateDtTm values match, or when both are
        /// inactive whatever their timestamps. An inactive model that was edited is therefore still
        /// skipped, but one that was activated or deactivated is processed.
        /// </summary>
        private bool AreIdentical(VirtualDataModelInfo modelInfo, VirtualDataModelInfo currentModel)
        {
            if (modelInfo.UpdateDtTm == currentModel.UpdateDtTm) return true;

            return !modelInfo.IsActive && !currentModel.IsActive;
        }

        /// <summary>
        /// Reads the deployment matching the model's Name and DeploymentConfigId. If several rows
        /// come back the last one wins; with none, a new Deployment with default values is
        /// returned.
        /// </summary>
        public Deployment GetDeploymentByModel(VirtualDataModelInfo info)
        {
            var query = BuildDeploymentByModelQuery(info);

            var provider = Host.Provider;
            var item = new Deployment();

            // Connection, command and reader are disposed at the end of the method, in reverse
            // order.
            using var connection = Host.CreateAndOpenConnection();
            using var command = provider.CreateCommand(query, connection);
            using var reader = provider.ExecuteReader(command);

            while (reader.Read())
            {
                item.Id = reader.GetInt64(0);
                item.ClusterArchiveFilePath = reader.GetStringSafe(1);
                item.ClusterConfigFilePath = reader.GetStringSafe(2);
            }

            return item;
        }

        private string BuildDeploymentByModelQuery(VirtualDataModelInfo info)
        {
            var query = new SqlQuery();
            query.Select.AddColumn("Id", "Deployment", "DeploymentId");
            query.Select.AddColumn("ClusterArchiveFilePath", "Deployment");
            query.Select.AddColumn("ClusterConfigFilePath", "Deployment");

            query.From = new SqlFrom("VirtualDataModelInfo", "VirtualDataModelInfo");

            query.Where.AddBinaryExpression("Name", info.Name, SqlBinaryOperatorType.Equal, "VirtualDataModelInfo");
            query.Where.AddBinaryExpression("DeploymentConfigId", info.DeploymentConfigId, SqlBinaryOperatorType.Equal, "VirtualDataModelInfo");

            return Host.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
        }

        /// <summary>
        /// Reads the model file from the deployment archive and parses it with the virtual or the
        /// plain persister, chosen by IsVirtualModel. Load errors are not thrown. The failure is
        /// stored on info, the error status is written and traced, and an entry with Error status
        /// and no document is returned.
        /// </summary>
        private DataModelInfo LoadModel(VirtualDataModelInfo info, IFileContext context = null)
        {
            DataModelInfo dataModel = null;

            try
            {
                var archive = _Server.GetArchive(info);

                using var fileStream = archive.CreateArchiveItemReadStream(info.VirtualDataModelName, context);

                var document = info.IsVirtualModel
                    ? (DataModelDocumentBase)new DataModelDocumentVirtualPersister(info.Archive as IProjectContext, true)
                        .LoadXmlFromStream(info.VirtualDataModelName, fileStream)
                    : new DataModelDocumentPersister(null, false)
                        .LoadXmlFromStream(info.VirtualDataModelName, fileStream);

                SetDocumentProperties(info, document);

                dataModel = new DataModelInfo(Host)
                {
                    ModelDocument = document,
                    Name = info.Name,
                    Status = VirtualDbStatus.Running,
                    DeployedInfo = info
                };

                // Clears any earlier error so the check below takes the success return; if the
                // status write fails, control jumps to the catch instead.
                SetStatusRunning(info);

                UpdateModelStatus(info, false);
            }

            catch (Exception ex)
            {
                info.ErrorInfo = new ErrorInfo(ex);
                info.Status = VirtualDbStatus.Error.ToString();

                dataModel = new DataModelInfo(Host)
                {
                    ModelDocument = null,
                    Name = info.Name,
                    Status = VirtualDbStatus.Error,
                    ErrorInfo = new ErrorInfo(ex),
                    DeployedInfo = info
                };
            }

            if (info.ErrorInfo == null)
            {
                return dataModel;
            }

            UpdateModelStatus(info, false);

            var traceWriter = new TraceWriterImp(Host);
            traceWriter.Write(new TraceItem(string.Format(Localizable.Messages.ErrorProcessingNewVirtualModel.Text
                + " : " + info.ErrorInfo.Message, info.Name))
            {
                TraceSessionId = info.TraceSessionId,
                ErrorInfo = info.ErrorInfo,
                Severity = TraceSeverity.Error
            });

            return dataModel;
        }

        /// <summary>
        /// Fills Archive and ArchivePath only when the document lacks them. Annotation actions are
        /// removed before layouts are built, so only the remaining actions get a layout.
        /// </summary>
        private static void SetDocumentProperties(VirtualDataModelInfo info, DataModelDocumentBase document)
        {
            document.Archive ??= info.Archive as IProjectContext;
            document.ArchivePath ??= info.ArchiveFilePath.UncPath;

            document.Actions.RemoveAll(action => action.ItemData is IFlowItemDataAnnotation);
            document.Actions.ForEach(action => document.BuildADMLayout(document.CacheInfo, action.Name));
        }

        /// <summary>
        /// Both fields change together, because UpdateModelStatus re-registers a model only when
        /// ErrorInfo is null.
        /// </summary>
        private void SetStatusRunning(VirtualDataModelInfo info)
        {
            info.Status = VirtualDbStatus.Running.ToString();
            info.ErrorInfo = null;
        }
    }

}
