/*
 * Reports the schema and cache state of deployed data models as ADO-style DataTables and
 * cache-info objects. Every per-database method uses the explicit database name if given,
 * otherwise the connection's current Database, as the key into the shared model cache. Table,
 * column, foreign-key and data-type listings are built from the model document. Cache status
 * combines the model's cache configuration with per-entity cache info, and the detailed view adds
 * the scheduled task, recent jobs and a row count. Separately, GetCacheStatus reads the latest job
 * for each entity from the host's job tables and maps its status onto a cache system status.
 */
using Selmerel.Core;
using Selmerel.Oql.Ado;
using Selmerel.Parsers.Aql;
using Selmerel.Transfer.Server;
using Adm.Ado.Net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.Transfer.AdmServer
{
    internal class AdmServerMetadataProvider
    {
        protected const string TABLE_NAME = nameof(TABLE_NAME);
        private const string DESCRIPTION = nameof(DESCRIPTION);
        private const string TABLE_SCHEMA = nameof(TABLE_SCHEMA);
        private const string TABLE_TYPE = nameof(TABLE_TYPE);
        private const string ENTITY_TYPE = nameof(ENTITY_TYPE);
        private const string DIMENSION_TYPE = nameof(DIMENSION_TYPE);
        private const string TABLE = nameof(TABLE);

        private const string USERCACHESTATUS = nameof(USERCACHESTATUS);
        private const string SYSTEMCACHESTATUS = nameof(SYSTEMCACHESTATUS);
        private const string CACHEERRORINFO = nameof(CACHEERRORINFO);
        private const string CACHELASTUPDATE = nameof(CACHELASTUPDATE);
        private const string CACHEDISPLAYERROR = nameof(CACHEDISPLAYERROR);

        private readonly IServerComponentHost Host;
        private readonly AdmDataModelCache Models;

        public AdmServerMetadataProvider(IServerComponentHost host, AdmDataModelCache models)
        {

            Models = models;
            Host = host;
        }

        /// <summary>
        /// Builds one row per entity of the model, with an empty DESCRIPTION and TABLE as the type.
        /// The value order in both Rows.Add calls must match the column order added above:
        /// CACHEERRORINFO gets the error message, CACHEDISPLAYERROR gets DisplayInfo, and
        /// CACHELASTUPDATE gets LastUpdated.
        /// </summary>
        public DataTable GetTables(AdmServerConnectionInfo connection, string databaseName)
        {
            DataTable schemaTable = new DataTable("Tables");

            schemaTable.Columns.Add(TABLE_NAME, typeof(string));
            schemaTable.Columns.Add(TABLE_SCHEMA, typeof(string));
            schemaTable.Columns.Add(TABLE_TYPE, typeof(string));
            schemaTable.Columns.Add(DESCRIPTION, typeof(string));
            schemaTable.Columns.Add(USERCACHESTATUS, typeof(string));
            schemaTable.Columns.Add(SYSTEMCACHESTATUS, typeof(string));
            schemaTable.Columns.Add(CACHEERRORINFO, typeof(string));
            schemaTable.Columns.Add(CACHEDISPLAYERROR, typeof(string));
            schemaTable.Columns.Add(CACHELASTUPDATE, typeof(DateTime));
            schemaTable.Columns.Add(ENTITY_TYPE, typeof(string));
            schemaTable.Columns.Add(DIMENSION_TYPE, typeof(string));

            // The explicit database name wins over the connection's current database. For example,
            // (null, connection.Database = "Sales") looks up "Sales".
            var dataModelInfo = Models[databaseName ?? connection.Database];
            DataModelDocumentBase database = dataModelInfo.ModelDocument;
            var cacheInfos = dataModelInfo.EntityCacheInfo;
            var cacheHost = database.CacheInfo;
            // Only actions flagged IsEntity are kept, and their ItemData is cast to
            // DataModelItemDataEntityTable, so an entity action with another ItemData type throws
            // here during the foreach. The query is lazy and runs only when it is enumerated
            // below.
            var tableInfos = database.Actions.Where(action => action.IsEntity).Select(item => new TableInfo(item.Name)
            {
                Schema = ((DataModelItemDataEntityTable)item.ItemData).TableInfo.Schema,
                DataModelEntityType = ((DataModelItemDataEntityTable)item.ItemData).EntityType,
                DimensionType = ((DataModelItemDataEntityTable)item.ItemData).DimensionType
            });
            foreach (var tableInfo in tableInfos)
            {
                // An entity missing from the model's cache configuration is reported as Disabled,
                // the same as one present but not active.
                var virtualDataModelEntityInfo = cacheHost.Actions.GetValueOrDefault(tableInfo.Name);
                var userStatus = virtualDataModelEntityInfo is null || !virtualDataModelEntityInfo.IsActive
                    ? CacheUserStatus.Disabled
                    : CacheUserStatus.Active;
                // Entities that have no runtime cache info still get a row, with null in the four
                // system-cache columns. Only the user status is filled in, from the configuration
                // above.
                if (!cacheInfos.TryGetValue(tableInfo.Name, out var cacheOptInfo))
                {
                    schemaTable.Rows.Add(tableInfo.Name, tableInfo.Schema,
                        TABLE, string.Empty, userStatus.ToString(), null, null, null, null, tableInfo.DataModelEntityType.ToString(), tableInfo.DimensionType.ToString());
                    continue;
                }
                string displayedError = cacheOptInfo.ErrorMessage;
                schemaTable.Rows.Add(tableInfo.Name, tableInfo.Schema,
                    TABLE, string.Empty, userStatus.ToString(), cacheOptInfo.SystemStatus.ToString(), displayedError,
                    cacheOptInfo.DisplayInfo, cacheOptInfo.LastUpdated,tableInfo.DataModelEntityType.ToString(),  tableInfo.DimensionType.ToString());
            }

            return schemaTable;
        }

        /// <summary>
        /// Get Cache info (system,user status) for a table
        /// </summary>
        public EntityCacheInfo GetCacheInfo(AdmServerConnectionInfo connection, string databaseName, string entityName)
        {
            // An unknown entity yields a NotCached, Disabled placeholder rather than null, so
            // callers can read the status without a null check.
            var dataModelInfo = Models[databaseName ?? databaseName ?? connection.Database];

            var cacheInfos = dataModelInfo.EntityCacheInfo;

            if (!cacheInfos.TryGetValue(entityName, out var cacheOptInfo))
            {
                return new EntityCacheInfo()
                {
                    Name = entityName,
                    SystemStatus = CacheSystemStatus.Disabled,
                    UserStatus = CacheUserStatus.Disabled
                };
            }

            return cacheOptInfo;
        }
        /// <summary>
        /// Returns an empty array when the resolved model is not in the cache. It returns null when
        /// the model has no EntityCacheInfo dictionary. Any failure, including from Exists or the
        /// indexer, is rethrown as AdmException with the same message and the original as inner
        /// exception.
        /// </summary>
        public EntityCacheInfo[] GetCacheInfos(AdmServerConnectionInfo connection, string databaseName)
        {

            try
            {
                var model = databaseName ?? databaseName ?? connection.Database;
                if (!Models.Exists(model)) return Array.Empty<EntityCacheInfo>();
                var dataModelInfo = Models[model];
                return dataModelInfo.EntityCacheInfo?.Values.ToArray();
            }
            catch(Exception e)
            {
                throw new AdmException(e.Message, e);
            }
        }
        /// <summary>
        /// It returns information about columns of a given object.
        /// </summary>
        public DataTable GetColumns(AdmServerConnectionInfo connection, string databaseName, string objectName)
        {
            var dataModelInfo = Models[databaseName ?? connection.Database].ModelDocument;

            var dataModelEntity = dataModelInfo.GetTable(objectName);

            // Column schema building is delegated to AdmColumnSchema for the entity resolved by
            // GetTable.
            var columnMetaDataProvider = new AdmColumnSchema();
            return columnMetaDataProvider.GetColumns(dataModelEntity);
        }

        /// <summary>
        /// This method gets relationship/foreign key information for the given object.
        /// </summary>
        public DataTable GetForeignKeys(AdmServerConnectionInfo connection, string databaseName, string childObjectName)
        {

            var dataModelInfo = Models[databaseName ?? connection.Database].ModelDocument;

            // Matching on ChildObjectName uses string ==, so it is ordinal and case-sensitive.
            // Only relationships where the object is the child are returned.
            var result = dataModelInfo.Relationships.Cast<IRelationship>().Where(item => item.ChildObjectName == childObjectName);

            return AdmForeignKeySchema.GetForeignKeys(result);
        }

        /// <summary>
        /// This method returns the information on cached table (also systemStatus, userStatus).
        /// </summary>
        public EntityCacheInfoDetailed GetCacheInfoDetailed(AdmServerConnectionInfo connection, string databaseName, string entityName)
        {
            // Table names are built by the host provider, and the scalar result is cast to int.
            int GetCacheTableRecordCount(TableInfo tableInfo, DatabaseInfo databaseInfo)
            {
                var provider = Host.Provider;
                return (int)provider.ExecuteScalar("SELECT COUNT(*) FROM " + provider.BuildTableName(tableInfo), databaseInfo);
            }
            JobMonitoringInfoBase GetDetailedJobInfo(long jobId)
            {
                var jobInfoPersister = new JobInfoPersister(Host);
                var jobInfo = jobInfoPersister.Load(jobId);
                return jobInfo?.MonitoringInfo;
            }
            ScheduledJobTransfer GetScheduledTask(long modelId)
            {
                var scheduledJobPersister = new Selmerel.Transfer.Server.ScheduledJobTransferPersister();
                return scheduledJobPersister.LoadForVirtualModelEntity(modelId, entityName);
            }
            // Jobs come ordered by Id descending, so index 0 of the result is the most recent job
            // for the scheduled task.
            JobInfo[] GetRecentJobs(long virtualModelId, long scheduledJobid, int count)
            {
                var filter = new JobListFilter { VirtualDataModelId = virtualModelId, Count = count, ScheduledTaskId = scheduledJobid, OrderByColumn = "Id", SortOrder = SortOrder.Descending };
                var jobInfoPersister = new JobInfoPersister(Host);
                return jobInfoPersister.GetJobInfoList(filter);
            }
            try
            {
                // This lookup uses databaseName as given, without falling back to the connection's
                // database. DeployedInfo supplies the model Id that is used to find scheduled
                // tasks and jobs.
                var virtualModelInfo = Models[databaseName].DeployedInfo;
                var virtualModelId = virtualModelInfo.Id;
                var entityCacheInfo = GetCacheInfo(connection, databaseName, entityName);
                var entityCacheInfoDetailed = new EntityCacheInfoDetailed(entityCacheInfo);

                // Disabled entities return early with no scheduled task, jobs or record count
                // filled in.
                if (entityCacheInfoDetailed.UserStatus == Core.CacheUserStatus.Disabled)
                {
                    return entityCacheInfoDetailed;
                }
                // The scheduled task is looked up by model Id and the entity name captured from
                // the outer parameter. When no task is found, JobInfos and LastJobInfoDetail stay
                // unset.
                entityCacheInfoDetailed.ScheduledTask = GetScheduledTask(virtualModelId);

                if (entityCacheInfoDetailed.ScheduledTask != null)
                {
                    // Up to 10 jobs are fetched. Only the newest of them gets its full monitoring
                    // info loaded.
                    entityCacheInfoDetailed.JobInfos = GetRecentJobs(virtualModelId, entityCacheInfoDetailed.ScheduledTask.Id, 10);
                    if (entityCacheInfoDetailed.JobInfos.Length > 0)
                    {
                        entityCacheInfoDetailed.LastJobInfoDetail = GetDetailedJobInfo(entityCacheInfoDetailed.JobInfos[0].Id);
                    }
                }

                var databaseInfo = virtualModelInfo.CacheDbInfo;
                // The record count is queried only when CacheTableInfo is set, and it runs against
                // the model's cache database rather than the host database.
                if (entityCacheInfoDetailed.CacheTableInfo != null)
                {
                    entityCacheInfoDetailed.CacheTableRecordCount = GetCacheTableRecordCount(entityCacheInfoDetailed.CacheTableInfo, virtualModelInfo.CacheDbInfo);
                }

                return entityCacheInfoDetailed;

            }
            catch (Exception e)
            {
                throw new AdmException(e.Message, e);
            }
        }

        /// <summary>
        /// Static, and independent of any model or connection.
        /// </summary>
        public static DataTable GetDataTypes()
        {
            var dataTypeSchema = new AdmDataTypeSchema();
            return dataTypeSchema.GetSchema();
        }

        /// <summary>
        /// The inner query finds the highest JobInfo Id per VirtualModelEntity, joining JobInfo to
        /// ScheduledTask for the given model. The outer query joins JobInfo back on that max Id, so
        /// it yields one row per entity for its latest job. The output columns are, in order, Id,
        /// Entity, Status, EndTime and ErrorMessage. GetCacheStatusImp reads them by those
        /// positions 0 to 4.
        /// </summary>
        private static SqlQuery BuildQuery(long virtualModelId)
        {
            var maxSql = new SqlQuery("JobInfo", "ji");
            maxSql.Select.AddColumn(new SqlFunction("MAX", new SqlColumn("Id", "ji")), "JobId");
            maxSql.Select.AddColumn("VirtualModelEntity", "st", "Entity");
            maxSql.AddJoin("ScheduledTask", "st", "ScheduledTaskId", "Id");
            maxSql.Where.AddBinaryExpression("VirtualModelId", virtualModelId, SqlBinaryOperatorType.Equal);
            maxSql.GroupBy.AddColumn("VirtualModelEntity", "st");

            var sql = new SqlQuery("JobInfo", "ji1");
            sql.Select.DefaultTableAlias = "ji1";
            sql.Select.AddColumn("Id");
            sql.Select.AddColumn("Entity", "st1");
            sql.Select.AddColumns("Status", "EndTime", "ErrorMessage");

            var join = new SqlJoinEx
            {
                JoinQuery = new SqlDerivedTable(maxSql, "st1"),
            };

            join.AddKey("st1", "JobId", "ji1", "Id");

            sql.AddJoin(join);

            return sql;
        }

        private IEnumerable<EntityCacheInfo> GetCacheStatusImp(long virtualModelid)
        {
            var dbInfo = Host.DbInfo;
            var sql = BuildQuery(virtualModelid);
            var commandText = dbInfo.GenerateSql(sql);
            // The connection, command and reader stay open until the caller finishes or disposes
            // the enumeration, because this method is an iterator.
            using var cn = dbInfo.CreateAndOpenConnection(HostConnectionUsage.Automatic);
            using var command = dbInfo.GetProvider().CreateCommand(commandText, cn);
            command.CommandTimeout = dbInfo.CommandTimeOut;
            using var reader = dbInfo.GetProvider().ExecuteReader(command, cn);

            while (reader.Read())
            {
                EntityCacheInfo status = new EntityCacheInfo
                {
                    LastJobId = reader.GetInt64Safe(0),
                    Name = reader.GetString(1),
                };

                string cacheStatus = reader.GetString(2);

                // A job aborted by the user reports DateTime.MinValue as LastUpdated. Any other
                // status uses the job's EndTime.
                status.LastUpdated = cacheStatus == global::Selmerel.Core.JobStatus.AbortedByUser.GetDescription() ? DateTime.MinValue : reader.GetDateTimeSafe(3);
                SetStatus(status, cacheStatus);
                status.ErrorMessage = reader.GetStringSafe(4);
                yield return status;
            }
        }

        /// <summary>
        /// Status strings are compared against each JobStatus description. Cached maps to Current.
        /// Running, Pausing and Paused map to InProgress. Terminating and AbortedByUser map to
        /// Disabled. Any other string, including an unrecognised one, maps to Error.
        /// </summary>
        private static void SetStatus(EntityCacheInfo status, string cacheStatus)
        {
            if (cacheStatus == JobStatus.Cached.GetDescription())
            {
                status.SystemStatus = CacheSystemStatus.Current;
            }
            else if (cacheStatus == JobStatus.Running.GetDescription()
                     || cacheStatus == JobStatus.Pausing.GetDescription()
                     || cacheStatus == JobStatus.Paused.GetDescription())
            {
                status.SystemStatus = CacheSystemStatus.InProgress;
            }
            else if (cacheStatus == JobStatus.Terminating.GetDescription()
                     || cacheStatus == JobStatus.AbortedByUser.GetDescription())
            {
                status.SystemStatus = CacheSystemStatus.Disabled;
            }
            else
            {
                status.SystemStatus = CacheSystemStatus.Error;
            }
        }

        /// <summary>
        /// Gets the system status for a virtual data model cache
        /// </summary>
        public IEnumerable<EntityCacheInfo> GetCacheStatus(long virtualModelId)
        {
            try
            {
                // GetCacheStatusImp is an iterator, so this call only creates the sequence. The
                // query, and any exception it raises, happen later when the caller enumerates the
                // result.
                return GetCacheStatusImp(virtualModelId);
            }
            catch (Exception e)
            {
                throw new DbProviderException(e.Message, e);
            }
        }
    }
}
