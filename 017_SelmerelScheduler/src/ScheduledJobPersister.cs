/*
 * Stores scheduled jobs of type T in the ScheduledTask table and reads them back, building on the
 * generic ObjectPersister save, load and delete machinery. When a job is written,
 * FillCPObjectElements serializes the whole job to XML and copies selected fields into their own
 * columns, recomputing the next run time. CreateObject rebuilds a job from that XML, and
 * FillObjectElements copies column values onto it. GetItems takes a separate path: it queries the
 * columns directly, builds each job with ReadItem, takes only the schedule-related parts from the
 * XML, and leaves out rows whose XML could not be deserialized. SaveJob and DeleteJob raise
 * ItemModified, and database failures are mostly rethrown as SchedulerException or CPException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Localization;

namespace Selmerel.Scheduler
{
    /// <summary>
    /// Abstract because CreateNewObject must supply a concrete blank job; the second base
    /// constructor argument matches the table name used by every hand-built query below.
    /// </summary>
    public abstract class ScheduledJobPersister<T> : ObjectPersister<T>, IScheduleItemPersister<T> where T : ScheduledJob
    {
        protected ScheduledJobPersister() : base("Scheduled Task", "ScheduledTask")
        {
            // Turns off the base persister's duplicate check for every job saved through this
            // class.
            ShouldCheckForDuplicate = false;
        }

        /// <summary>
        /// Returns jobs for all users with no extra filter, through the main GetItems overload.
        /// </summary>
        public List<T> GetItems()
        {
            return GetItems(null);
        }

        public T LoadJob(long id)
        {
            try
            {
                // A CPException from the base Load is rewrapped, so the caller sees a
                // SchedulerException with the same message and the original as its inner
                // exception.
                return Load(id);
            }
            catch (CPException ex)
            {
                throw new SchedulerException(ex.Message, ex);
            }
        }

        public T SaveJob(T job)
        {
            // Validation runs before anything is written; when any message exists only the first
            // one goes into the exception text, and neither Save nor the ItemModified event
            // happens.
            var context = new VerificationContext();
            job.Verify(context);
            if (context.Messages.Count > 0)
                throw new SchedulerException(string.Format(Localizable.Messages.CannotSaveTheScheduledTask_P0.Text, context.Messages[0].Message));
            Save(job);
            // The event fires only after Save returns without throwing.
            RaiseItemsModifiedEvent(job);
            return job;
        }

        /// <summary>
        /// Runs inside the caller's connection and transaction, and the event is raised before the
        /// caller commits that transaction.
        /// </summary>
        public void DeleteJob(T job, IDbConnection connection, IDbTransaction transaction)
        {
            Delete(job.Id, connection, transaction);
            RaiseItemsModifiedEvent(job);
        }

        /// <summary>
        /// Raised with the affected job by SaveJob and by each DeleteJob call; Activate, Deactivate
        /// and the column update in UpdateNextRunTimer do not raise it.
        /// </summary>
        public event EventHandler<ScheduleItemEventArgs<T>> ItemModified;

        public void DeleteJob(T job)
        {
            // Opens its own connection and transaction and commits only after the delete and the
            // event both return; on an exception the transaction is disposed without a commit.
            using (IDbConnection connection = JaldaLinContext.Host.CreateAndOpenConnection())
            using (IDbTransaction transaction = connection.BeginTransaction())
            {
                DeleteJob(job, connection, transaction);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Records a run of the job: a disposable one-time job that has started is deleted instead,
        /// otherwise LastStarted, IsActive and NextRunTimer are written by a direct UPDATE in the
        /// caller's transaction.
        /// </summary>
        public void UpdateNextRunTimer(T job, IDbConnection connection, IDbTransaction transaction)
        {
            try
            {
                // An Id of 0 is treated here, as in GetNextRunTimer, as a job not yet stored, and
                // Started equal to DateTime.MinValue as a job that has never run.
                if (job.Id != 0 && job.Schedule is RunOnceSchedule && job.Started != DateTime.MinValue && job.IsDisposable)
                {
                    try
                    {
                        // A persistence failure during this delete is swallowed and the method
                        // returns without the update below, so the row stays as it was.
                        DeleteJob(job, connection, transaction);
                        return;
                    }
                    catch (CPObjectPersistenceException)
                    {
                        // ignore
                        return;
                    }
                }

                var provider = JaldaLinContext.Host.DbInfo.GetProvider();

                var update = new SqlUpdate("ScheduledTask");
                // Unlike FillCPObjectElements, which leaves LastStarted unset when Started equals
                // DateTime.MinValue, this writes the value unconditionally.
                update.AddSet("LastStarted", new SqlConstant(job.Started, DataType.Date));
                // A run-once schedule is marked inactive after its run and any other schedule
                // stays active; for example, a RunOnceSchedule that is not disposable keeps its
                // row with IsActive false.
                update.AddSet("IsActive", !(job.Schedule is RunOnceSchedule));
                // NextRunTimer is taken as already computed on the job; nothing here recalculates
                // it, unlike FillCPObjectElements.
                update.AddSet("NextRunTimer", job.NextRunTimer);
                update.Where.AddBinaryExpression("Id", job.Id);

                // The SQL is generated for the persister's DbInfo but executed by the host
                // provider on the caller's connection and transaction.
                string sql = DbInfo.CreateSqlCodeGenerator(update).GenerateSql();
                using (var cmd = provider.CreateCommand(sql, connection, transaction))
                    provider.ExecuteNonQuery(cmd);
            }
            catch (DbProviderException ex)
            {
                // Provider and driver errors alike become SchedulerException with the localized
                // saving-error message wrapping the original text.
                throw new SchedulerException(string.Format(Localizable.Messages.ErrorSavingTask_P0.Text, ex.Message), ex);
            }
            catch (DbException ex)
            {
                throw new SchedulerException(string.Format(Localizable.Messages.ErrorSavingTask_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Maps a job onto the row before saving: the whole object as XML plus copies of the fields
        /// that GetItems and UpdateNextRunTimer read directly.
        /// </summary>
        protected override void FillCPObjectElements(CPTopObject cpo, T obj, IDbConnection connection)
        {
            base.FillCPObjectElements(cpo, obj, connection);
            //serailaize job into xml 
            if (string.IsNullOrEmpty(obj.Name))
            {
                // A job without a name takes the file name from its resolved UNC path, cut to 80
                // characters; a 95-character file name keeps characters 0 to 79. This changes the
                // job object itself, not only the row.
                obj.Name = FilePath.GetFileName(obj.FilePathResolved.UncPath);
                if (obj.Name != null && obj.Name.Length > 80)
                {
                    obj.Name = obj.Name.Substring(0, 80);
                }
            }

            // The XML is produced after the default name is set, so that name is part of the
            // serialized job as well.
            string xml = XmlConverter.ClassObjectToXml(obj);
            cpo.SetValue(XmlDataFieldName, xml);
            cpo.SetValue("FilePath", obj.FilePathResolved.Path);
            cpo.SetValue("UncFilePath", obj.FilePathResolved.UncPath);
            cpo.SetValue("Name", obj.Name);
            if (obj.Started != DateTime.MinValue)
            {
                cpo.SetValue("LastStarted", obj.Started);
            }

            cpo.SetValue("Description", obj.Schedule.Detail);
            cpo.SetValue("UserId", obj.UserInfo.FullUserName);

            // The next run time is recomputed on every save and written back to the job;
            // DateTime.MaxValue is stored as NULL, which ReadItem in turn reads as 100 years from
            // now.
            DateTime nextRunTime = GetNextRunTimer(obj);
            obj.NextRunTimer = nextRunTime;
            cpo.SetValue("NextRunTimer", nextRunTime == DateTime.MaxValue ? null : nextRunTime);

            cpo.SetValue("IsActive", obj.IsActive);
            cpo.SetValue("TraceFilePath", obj.TraceFilePath.Path);
            cpo.SetValue("TraceUncFilePath", obj.TraceFilePath.UncPath);
            // Stored as the enum name, which FillObjectElements and ReadItem parse back.
            cpo.SetValue("TraceLevel", obj.TraceLevel.ToString());
            cpo.SetValue("ScheduleType", obj.ScheduleType);
            cpo.SetValue("IsFile", obj.IsFile);
            cpo.SetValue("DeploymentId", obj.DeploymentId);
            cpo.SetValue("VirtualModelId", obj.VirtualModelId);
            cpo.SetValue("VirtualModelEntity", obj.VirtualModelEntity);
            cpo.SetValue("VirtualModelCacheType", obj.VirtualModelCacheType);
        }


        /// <summary>
        /// Copies column values onto the job; for fields also held in the XML, the column value
        /// replaces whatever the job held before this call.
        /// </summary>
        protected override void FillObjectElements(CPTopObject cpo, T obj, IDbConnection connection)
        {
            base.FillObjectElements(cpo, obj, connection);

            obj.FilePathResolved.Path = (string)cpo.GetValue("FilePath");
            obj.FilePathResolved.UncPath = (string)cpo.GetValue("UncFilePath");
            obj.UserInfo.FullUserName = (string)cpo.GetValue("UserId");

            object nextRun = cpo.GetValue("NextRunTimer");
            // NULL or DBNull leaves NextRunTimer unchanged; the unboxing cast requires the stored
            // value to be exactly a DateTimeOffset.
            if (nextRun != null && nextRun != DBNull.Value)
            {
                obj.NextRunTimer = (DateTimeOffset)nextRun;
            }

            object lastStarted = cpo.GetValue("LastStarted");
            if (lastStarted != null && lastStarted != DBNull.Value)
            {
                obj.Started = (DateTimeOffset)lastStarted;
            }

            // IsActive is cast without a null check, so the column must hold a boolean.
            obj.IsActive = (bool)cpo.GetValue("IsActive");
            obj.TraceFilePath.Path = (string)cpo.GetValue("TraceFilePath");
            obj.TraceFilePath.UncPath = (string)cpo.GetValue("TraceUncFilePath");

            var traceLevel = cpo.GetValue("TraceLevel");
            // A missing trace level becomes Job, and None is also raised to Job, so a loaded
            // job never has tracing off.
            obj.TraceLevel = traceLevel != null ? (FileTraceLevel)Enum.Parse(typeof(FileTraceLevel), traceLevel.ToString()) : FileTraceLevel.Job;
            obj.TraceLevel = obj.TraceLevel == FileTraceLevel.None
                ? obj.TraceLevel = FileTraceLevel.Job
                : obj.TraceLevel;

            // The traceLevel variable is reused for the IsFile value; a missing value reads as
            // false.
            traceLevel = cpo.GetValue("IsFile");
            obj.IsFile = traceLevel != null && (bool)traceLevel;

            traceLevel = cpo.GetValue("DeploymentId");
            // A missing DeploymentId becomes 0.
            obj.DeploymentId = traceLevel != null ? Convert.ToInt64(traceLevel) : 0;

            // Convert.ToInt64 maps a null reference to 0.
            obj.VirtualModelId = Convert.ToInt64(cpo.GetValue("VirtualModelId"));
            obj.VirtualModelEntity = (string)cpo.GetValue("VirtualModelEntity");
            obj.VirtualModelCacheType = (string)cpo.GetValue("VirtualModelCacheType");
        }

        /// <summary>
        /// Deserializes the job from the XML column, or asks the subclass for a blank job when that
        /// column is null or empty.
        /// </summary>
        protected override T CreateObject(CPTopObject cpo)
        {
            string xmlData = (string)cpo.GetValue(XmlDataFieldName);
            if (string.IsNullOrEmpty(xmlData))
                return CreateNewObject();
            return (T)XmlConverter.XmlToClassObject(xmlData, typeof(T));
        }

        /// <summary>
        /// Subclasses supply a blank job of their concrete type; CreateObject and ReadItem both
        /// depend on it.
        /// </summary>
        protected abstract T CreateNewObject();

        /// <summary>
        /// Selects every column ReadItem reads by name, ordered by Id, so GetItems returns jobs in
        /// ascending Id order.
        /// </summary>
        private SqlQuery BuildAllItemQuery()
        {
            var query = new SqlQuery("ScheduledTask");
            query.Select.AddColumns(
                "Id",
                "Name",
                "Description",
                "IsActive",
                "XmlData",
                "CreateDtTm",
                "CreatedBy",
                "UpdateDtTm",
                "UpdatedBy",
                "LastStarted",
                "NextRunTimer",
                "FilePath",
                "UncFilePath",
                "UserId",
                "TraceFilePath",
                "TraceUncFilePath",
                "TraceLevel",
                "IsFile",
                "DeploymentId",
                nameof(ScheduledJob.VirtualModelId),
                nameof(ScheduledJob.VirtualModelEntity),
                nameof(ScheduledJob.VirtualModelCacheType)
            );

            query.OrderBy.AddColumn("Id");

            return query;
        }

        /// <summary>
        /// Deletes all jobs for a virtual model, or, when an entity is given, narrows the delete to
        /// jobs whose VirtualModelEntity also matches.
        /// </summary>
        private SqlDelete BuildDeleteVirtualModelQuery(long modelId, string entity = null)
        {
            var query = new SqlDelete("ScheduledTask");

            query.Where.AddBinaryExpression("VirtualModelId", modelId);

            if (entity != null)
            {
                query.Where.AddBinaryExpression("VirtualModelEntity", entity);
            }

            return query;
        }

        public T LoadForVirtualModelEntity(long modelId, string entityName)
        {
            try
            {
                // Single quotes in the entity name are doubled before it goes into the SQL text;
                // when no row matches, null is returned, and any failure, including one in Load,
                // is rewrapped as CPException.
                var id = JaldaLinContext.Host.Provider.ExecuteScalar($"SELECT Id FROM ScheduledTask WHERE {nameof(ScheduledJob.VirtualModelId)} = {modelId} AND {nameof(ScheduledJob.VirtualModelEntity)} = '{entityName?.Replace("'", "''")}'", JaldaLinContext.Host.DbInfo);

                return id == null ? null : Load((long)id);
            }
            catch (Exception ex)
            {
                throw new CPException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Removes every job tied to the model inside the caller's transaction and returns the
        /// affected row count; no ItemModified event is raised.
        /// </summary>
        public int DeleteAllForVirtualModel(long modelId, IDbConnection connection, IDbTransaction transaction)
        {
            try
            {
                var query = BuildDeleteVirtualModelQuery(modelId);
                var sql = query.Generate(DbInfo);

                return Provider.ExecuteNonQuery(sql, connection, transaction);
            }
            catch (Exception ex)
            {
                throw new CPException(ex);
            }
        }

        /// <summary>
        /// A null entity widens this to the whole model, the same as DeleteAllForVirtualModel.
        /// </summary>
        public int DeleteEntityJobScheduleForVirtualModel(long modelId, string entity, IDbConnection connection, IDbTransaction transaction)
        {
            try
            {
                var query = BuildDeleteVirtualModelQuery(modelId, entity);
                var sql = query.Generate(DbInfo);

                return Provider.ExecuteNonQuery(sql, connection, transaction);
            }
            catch (Exception ex)
            {
                throw new CPException(ex);
            }
        }

        /// <summary>
        /// Sets IsActive and saves; none of the Activate or Deactivate overloads raise
        /// ItemModified.
        /// </summary>
        public void Activate(T obj)
        {
            using (IDbConnection connection = OpenConnection())
            {
                Activate(obj, connection);
            }
        }

        public void Activate(T obj, IDbConnection connection)
        {
            ChangeActiveStatus(obj, true);
        }

        public void Activate(long id)
        {
            // The job is loaded first, so a failing Load stops the call before anything is
            // changed.
            var job = Load(id);
            Activate(job);
        }

        public void Deactivate(T obj)
        {
            using (IDbConnection connection = OpenConnection())
            {
                Deactivate(obj, connection);
            }
        }

        public void Deactivate(T obj, IDbConnection connection)
        {
            ChangeActiveStatus(obj, false, connection);
        }

        public void Deactivate(long id)
        {
            var job = Load(id);
            Deactivate(job);
        }

        /// <summary>
        /// Makes GetItems calls on one persister instance run one at a time.
        /// </summary>
        private readonly object _Locker = new object();

        private void ChangeActiveStatus(T obj, bool active)
        {
            // The flag is set before saving, so if Save throws the in-memory job still shows the
            // new value.
            obj.IsActive = active;
            Save(obj);
        }

        private void ChangeActiveStatus(T obj, bool active, IDbConnection connection)
        {
            obj.IsActive = active;
            Save(obj, connection);
        }

        /// <summary>
        /// With no schedule the current local time is returned; otherwise a stored job's next run
        /// is computed from its last start and a new job (Id 0) from DateTime.MinValue, with the
        /// result taken as a UTC DateTime.
        /// </summary>
        private DateTime GetNextRunTimer(T obj)
        {
            if (obj.Schedule == null)
                return Schedule.GetCurrentTimeLocal().LocalDateTime;
            return obj.CalculateNextRunTimerUtc(obj.Id == 0 ? DateTime.MinValue : obj.Started).UtcDateTime;
        }

        /// <summary>
        /// Filters by the user's FullUserName when one is given and ANDs any extra where clause
        /// onto the query.
        /// </summary>
        public List<T> GetItems(UserInfo userInfo, SqlExpression whereClause = null)
        {
            var items = new List<T>();
            lock (_Locker)
                try
                {
                    SqlQuery sql = BuildAllItemQuery();
                    if (userInfo != null)
                    {
                        sql.Where.AddBinaryExpression("UserId", userInfo.FullUserName);
                    }
                    if (whereClause != null)
                    {
                        sql.Where.AddExpression(whereClause, SqlBinaryOperatorType.And);
                    }
                    string strSql = DbInfo.CreateSqlCodeGenerator(sql).GenerateSql();
                    // Reads on a read-only host connection of its own, outside any caller
                    // transaction.
                    using (IDbConnection connection = JaldaLinContext.Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly))
                    using (IDbCommand cmd = JaldaLinContext.Host.DbInfo.GetProvider().CreateCommand(strSql, connection, CPMetaModel.Instance.DbInfo))
                    using (IDataReader reader = JaldaLinContext.Host.DbInfo.GetProvider().ExecuteReader(cmd))
                    {
                        while (reader.Read())
                        {
                            ReadAndProcessItem(items, reader);
                        }
                    }
                }
                catch (DbProviderException ex)
                {
                    // Provider errors get the localized retrieval message, while a CPException
                    // keeps its own message.
                    throw new SchedulerException(string.Format(Localizable.Messages.ErrorRetrievingScheduledJobs_P0.Text, ex.Message), ex);
                }
                catch (CPException ex)
                {
                    throw new SchedulerException(ex.Message, ex);
                }

            return items;
        }


        /// <summary>
        /// A row whose XML failed to deserialize is skipped; any other job is kept even when it
        /// fails verification, with the first message stored in ErrorMessage.
        /// </summary>
        private void ReadAndProcessItem(List<T> items, IDataReader reader)
        {
            T task = ReadItem(reader);
            if (!string.IsNullOrEmpty(task.ErrorMessage))
            {
                return;
            }

            VerifyItem(task);
            items.Add(task);
        }

        /// <summary>
        /// Clears ServerName on this server's FileDrop jobs inside the caller's transaction and
        /// returns the row count, choosing the rows by Id through a subquery.
        /// </summary>
        public int UnassignFileDropTasks(string serverName, IDbConnection connection, IDbTransaction transaction)
        {
            const string tableName = "ScheduledTask";
            var upd = new SqlUpdate(tableName);
            upd.AddSet("ServerName", new SqlNull());

            var sq = new SqlQuery(tableName);
            sq.Select.AddColumn("Id");
            // The SQL Server READPAST hint makes the subquery skip rows locked by other
            // transactions, so those jobs keep their ServerName.
            sq.From.AddHints("READPAST");
            sq.Where.AddBinaryExpression("ScheduleType", "FileDrop");
            sq.Where.AddBinaryExpression("ServerName", serverName);
            upd.Where.AddExpression(new SqlBinaryOperator
            {
                Left = new SqlColumn("Id"),
                Operator = SqlBinaryOperatorType.In,
                Right = new SqlSubquery { SubQuery = sq }
            });

            string sql = DbInfo.CreateSqlCodeGenerator(upd).GenerateSql();
            try
            {
                return Provider.ExecuteNonQuery(sql, connection, transaction);
            }
            catch (Exception ex)
            {
                throw new CPException(ex.Message, ex);
            }
        }

        private void VerifyItem(T task)
        {
            VerificationContext context = new VerificationContext();
            task.Verify(context);
            if (context.Messages.Count > 0)
            {
                task.ErrorMessage = context.Messages[0].Message;
            }
            else
            {
                // Reset to empty on success so an earlier message never carries over.
                task.ErrorMessage = string.Empty;
            }
        }

        private T ReadItem(IDataReader reader)
        {
            // Builds the job from plain columns, and from the XML takes only the schedule, archive
            // start item, notification email, disposable flag, job parameters and options.
            T task = CreateNewObject();
            task.Id = Convert.ToInt64(reader["Id"]);
            task.Name = Convert.ToString(reader["Name"]);
            task.Description = Convert.ToString(reader["Description"]);
            task.IsActive = Convert.ToBoolean(reader["IsActive"]);

            task.CreateDtTm = Convert.ToDateTime(reader["CreateDtTm"]);
            task.CreatedBy = Convert.ToString(reader["CreatedBy"]);
            task.UpdateDtTm = Convert.ToDateTime(reader["UpdateDtTm"]);
            task.UpdatedBy = Convert.ToString(reader["UpdatedBy"]);


            T t1 = default(T);
            try
            {
                t1 = (T)XmlConverter.XmlToClassObject((string)reader["XmlData"], typeof(T));
            }
            catch (Exception ex)
            {
                // A deserialization failure is recorded instead of thrown, which
                // ReadAndProcessItem then uses to skip the row.
                task.ErrorMessage = ex.Message;
            }
            // When the XML fails, t1 stays default and these fields keep whatever CreateNewObject
            // gave them.
            if (t1 != null)
            {
                task.Schedule = t1.Schedule;
                task.ArchiveStartItem = t1.ArchiveStartItem;
                task.NotificationEmail = t1.NotificationEmail;
                task.IsDisposable = t1.IsDisposable;
                task.JobParametersXml = t1.JobParametersXml;
                task.JobOptions = t1.JobOptions;
            }

            object obj = reader["LastStarted"];
            // A NULL LastStarted becomes DateTime.MinValue, the never-started marker checked in
            // UpdateNextRunTimer and FillCPObjectElements.
            task.Started = obj is DBNull ? DateTime.MinValue : Convert.ToDateTime(obj);
            task.Started = task.Started;

            obj = reader["NextRunTimer"];
            // A NULL NextRunTimer, as FillCPObjectElements writes for DateTime.MaxValue, becomes
            // 100 years after the current UTC time.
            task.NextRunTimer = obj is DBNull ? DateTime.UtcNow.AddYears(100) : Convert.ToDateTime(reader["NextRunTimer"]);
            task.NextRunTimer = task.NextRunTimer;

            task.FilePathResolved.Path = Convert.ToString(reader["FilePath"]);
            task.FilePathResolved.UncPath = Convert.ToString(reader["UncFilePath"]);
            task.UserInfo.FullUserName = Convert.ToString(reader["UserId"]);
            task.TraceFilePath.Path = Convert.ToString(reader["TraceFilePath"]);
            task.TraceFilePath.UncPath = Convert.ToString(reader["TraceUncFilePath"]);
            obj = reader["TraceLevel"];
            // Parsing ignores case here, unlike in FillObjectElements; NULL and None both end up
            // as Job.
            task.TraceLevel = (obj is DBNull) ? FileTraceLevel.Job : (FileTraceLevel)Enum.Parse(typeof(FileTraceLevel), obj.ToString(), true);
            task.TraceLevel = task.TraceLevel == FileTraceLevel.None ? FileTraceLevel.Job : task.TraceLevel;

            obj = reader["IsFile"];
            task.IsFile = !(obj is DBNull) && Convert.ToBoolean(obj);

            obj = reader["DeploymentId"];
            task.DeploymentId = (obj is DBNull) ? 0 : Convert.ToInt64(obj);

            // These helpers map DBNull to 0 and to null, so rows with no virtual model still load.
            task.VirtualModelId = ReadInteger(reader, nameof(ScheduledJob.VirtualModelId));
            task.VirtualModelEntity = ReadString(reader, nameof(ScheduledJob.VirtualModelEntity));
            task.VirtualModelCacheType = ReadString(reader, nameof(ScheduledJob.VirtualModelCacheType));

            return task;
        }

        private long ReadInteger(IDataReader reader, string name)
        {
            var id = reader[name];

            return id is DBNull ? 0 : Convert.ToInt64(id);
        }
        
        private string ReadString(IDataReader reader, string name)
        {
            return reader[name] is DBNull ? null : Convert.ToString(reader[name]);
        }

        private void RaiseItemsModifiedEvent(T job)
        {
            // With no handler attached, the null-conditional call raises nothing and throws
            // nothing.
            ItemModified?.Invoke(this, new ScheduleItemEventArgs<T>(job));
        }
    }
}
