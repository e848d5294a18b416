/*
 * Picks due scheduled tasks from the database and starts their jobs. The constructor builds two
 * SQL strings once. One selects active temporal tasks whose NextRunTimer has passed. The other
 * selects active continuous tasks joined to their latest JobInfo row. Both are limited to rows
 * with no ServerName or this host's name, and both read with update locks. Each pulse runs both
 * queries on background tasks. The temporal path starts each task's job and stores its next run
 * time in one transaction, while the continuous path hands an open reader to an overridable hook
 * that is guarded by a busy flag.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Persistence;
using ScheduledTask = Selmerel.Core.ScheduledJobTransfer;

namespace Selmerel.Scheduler
{
    public partial class ServerComponentScheduler<T> : JobAutomationComponentBase<T> where T: ScheduledJob
    {
        /// <summary>
        /// ScheduleType values matched by the continuous and temporal queries.
        /// </summary>
        public const string STR_Continuous = "Continuous";
        public const string STR_Temporal = "Temporal";
        /// <summary>
        /// Aliases used in the continuous query for the task table, the latest-job derived table
        /// and the renamed Id columns.
        /// </summary>
        public const string STR_ScheduledTask_Alias = "st";
        public const string STR_MaxJobId_Alias = "mji";
        public const string STR_JobId_Alias = "JobId";
        public const string STR_ScheduledTaskId_Alias = "ScheduledTaskId";
        public const string STR_JobInfo = "JobInfo";
        public const string STR_Max_Function = "Max";



        private string TemporalQuery;
        private string ContinuousQuery;
        /// <summary>
        /// Metadata for the ScheduledTask table, used both to build the queries and to load the
        /// locked rows.
        /// </summary>
        private readonly CPMetaObject Meta;
        /// <summary>
        /// Set while a continuous run is in progress, so overlapping pulses skip it instead of
        /// reading the same rows again.
        /// </summary>
        private bool _ProcessingContinuousSchedules;

        public ServerComponentScheduler(IServerComponentHost host, ScheduledJobPersister<T> jobPersister, IScheduleLogPersister logPersister)
            : base(host, jobPersister, logPersister)
        {
            Meta = CPMetaModel.Instance.MetaObjects["ScheduledTask"];
            // The SQL text is generated once here, so the host name and filters stay fixed for
            // this component's lifetime.
            BuildQuery();
            PulseCount = 10;

        }

        void BuildQuery()
        {
            var whereConditionDom = GetTemporalWhereDom();
            var query = BuildQueryDom(whereConditionDom);
            TemporalQuery = JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();


            whereConditionDom = GetContinuousWhereDom();
            var continuousQuery = BuildContinuousQueryDom(whereConditionDom);
            ContinuousQuery = JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(continuousQuery).GenerateSql();
        }

        SqlBinaryOperator GetTemporalWhereDom()
        {
            // NextRunTimer is compared with the provider's current UTC date function, so the
            // database clock decides whether a task is due.
            var expression1 = SqlBinaryOperator.Create(nameof(ScheduledTask.NextRunTimer), new SqlSnippetExpression(Host.Provider.CurrentUtcDateFunction), SqlBinaryOperatorType.LessThanOrEqual);
            var expression2 = SqlBinaryOperator.Create(nameof(ScheduledTask.ScheduleType), STR_Temporal, SqlBinaryOperatorType.Equal);
            var expression3 = new SqlBinaryOperator(new SqlParantheses(new SqlBinaryOperator(expression1, expression2)),
                                                    SqlBinaryOperator.Create(nameof(ScheduledTask.IsActive), true));

            // Tasks with no ServerName or with this host's name qualify; tasks claimed by another
            // server are left out.
            var element = new SqlParantheses(
                            new SqlBinaryOperator(
                                SqlBinaryOperator.Create(nameof(ScheduledTask.ServerName), null, SqlBinaryOperatorType.Is),
                                SqlBinaryOperator.Create(nameof(ScheduledTask.ServerName), Host.Name),
                                SqlBinaryOperatorType.Or));


            // Full filter: (NextRunTimer due AND type Temporal) AND IsActive AND (ServerName IS
            // NULL OR ServerName = this host).
            return new SqlBinaryOperator(expression3, element);
        }

        SqlBinaryOperator GetContinuousWhereDom()
        {
            var expression2 = SqlBinaryOperator.Create(nameof(ScheduledTask.ScheduleType), STR_Continuous, SqlBinaryOperatorType.Equal);
            // Columns are qualified with the "st" alias because the continuous query joins other
            // tables.
            var expression3 = SqlBinaryOperator.Create(STR_ScheduledTask_Alias, nameof(ScheduledTask.IsActive), true);
            var expression4 = new SqlBinaryOperator(expression2, expression3);

            var element = new SqlParantheses(
                new SqlBinaryOperator(
                    SqlBinaryOperator.Create(STR_ScheduledTask_Alias, nameof(ScheduledTask.ServerName), null, SqlBinaryOperatorType.Is),
                    SqlBinaryOperator.Create(STR_ScheduledTask_Alias, nameof(ScheduledTask.ServerName), Host.Name),
                    SqlBinaryOperatorType.Or));


            return new SqlBinaryOperator(expression4, element);
        }

        SqlQuery BuildQueryDom(SqlExpression whereCondition, int topNRecords = 0)
        {
            var sqlQuery = LoadSqlBuilder.GetQueryDomWithUpdateLock(Meta, whereCondition, topNRecords);
            sqlQuery.OrderBy = new SqlOrderBy();
            // Locked rows come back ordered by ServerName.
            sqlQuery.OrderBy.AddColumn("ServerName", nameof(ScheduledTask), true);
            return sqlQuery;
        }

        /// <summary>
        /// Continuous tasks ("st") joined to the latest JobInfo row of each task ("mji"), so each
        /// row carries the task columns plus the JobId and Status of its last run.
        /// </summary>
        SqlQuery BuildContinuousQueryDom(SqlExpression whereCondition)
        {
            var sqlQuery = LoadSqlBuilder.GetQueryDomWithUpdateLock(Meta, whereCondition);
            // The alias is set only when the FROM is a plain table, but the columns below are
            // qualified with "st" in every case.
            if (sqlQuery.From.Table is SqlTable table)
                table.Alias = STR_ScheduledTask_Alias;

            foreach (var selectItem in sqlQuery.Select.SelectItems.OfType<SqlSelectItemColumn>())
            {
                selectItem.Column.TableAlias = STR_ScheduledTask_Alias;
                // Renamed to ScheduledTaskId so it doesn't clash with the JobId column taken from
                // the derived table's Id.
                if (selectItem.Column.Name == nameof(ScheduledTask.Id))
                    selectItem.Alias = STR_ScheduledTaskId_Alias;
            }

            sqlQuery.Select.SelectItems.Add(new SqlSelectItemColumn
            {
                Column = new SqlColumn { TableAlias = STR_MaxJobId_Alias, Name = nameof(ScheduledTask.Id) },
                Alias = STR_JobId_Alias
            });
            sqlQuery.Select.SelectItems.Add(new SqlSelectItemColumn
            {
                Column = new SqlColumn { TableAlias = STR_JobInfo, Name = "Status" },
                Alias = "Status"
            });

            // A left outer join keeps tasks that have never run; their JobId and Status come back
            // null.
            sqlQuery.AddJoin(new SqlJoinEx
            {
                JoinType = SqlJoinType.LeftOuter,
                JoinQuery = new SqlDerivedTable { Alias = STR_MaxJobId_Alias, Sql = GetMaxIdQuery() },
                JoinKeys =
                {
                    new SqlJoinKey(new SqlColumn(nameof(ScheduledTask.Id), STR_ScheduledTask_Alias),
                        new SqlColumn(STR_ScheduledTaskId_Alias, STR_MaxJobId_Alias))
                }
            });
            // Joins JobInfo on the latest job Id to fetch the Status of that run.
            sqlQuery.AddJoin(new SqlJoinSimple(nameof(ScheduledTask.Id), STR_MaxJobId_Alias, nameof(ScheduledTask.Id), STR_JobInfo)
            {
                JoinType = SqlJoinType.LeftOuter
            });

            sqlQuery.OrderBy = new SqlOrderBy();
            sqlQuery.OrderBy.AddColumn("ServerName", STR_ScheduledTask_Alias, true);
            return sqlQuery;
        }

        SqlBase GetMaxIdQuery()
        {
            // Builds SELECT ScheduledTaskId, Max(Id) AS Id FROM JobInfo GROUP BY ScheduledTaskId;
            // for example, rows (Id 5, task 1), (Id 9, task 1) and (Id 7, task 2) give (1, 9) and
            // (2, 7).
            var query = new SqlQuery
            {
                From = new SqlFrom { Table = new SqlTable(STR_JobInfo) }
            };
            query.Select.SelectItems.Add(
                new SqlSelectItemColumn
                {
                    Column = new SqlColumn(STR_ScheduledTaskId_Alias)
                });

            var function = new SqlFunction(STR_Max_Function, new SqlColumn { Name = nameof(ScheduledTask.Id) });
            query.Select.SelectItems.Add(new SqlSelectItemExpression { Expression = function, Alias = nameof(ScheduledTask.Id) });

            query.GroupBy.AddColumn(STR_ScheduledTaskId_Alias, null);

            return query;
        }


        #region Overrides

        protected override ServerComponentTypes ComponentType { get { return ServerComponentTypes.Scheduler; } }

        protected override void Pulse()
        {
            // Both runs are queued without waiting, so Pulse returns at once; the cancellation
            // token stops only a task that has not started yet.
            Task.Run(() =>
            {
                try
                {
                    ProcessItems(TemporalQuery);
                }
                catch (Exception ex)
                {
                    RaiseErrorEvent(ex);
                }

            }
             , JaldaLinContext.MasterCancellationToken.Token);

            Task.Run(() =>
            {
                // No catch is needed here because ProcessContinuousScheduleItems reports its own
                // errors.
                ProcessContinuousScheduleItems(ContinuousQuery);
            }

             , JaldaLinContext.MasterCancellationToken.Token);
        }

        private void ProcessContinuousScheduleItems(string continuousQuery)
        {
            // A pulse that arrives while the previous continuous run is still busy just returns.
            if (_ProcessingContinuousSchedules)
                return;

            try
            {
                _ProcessingContinuousSchedules = true;
                using (var connection = JaldaLinContext.Host.CreateAndOpenConnection())
                {
                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var command = JaldaLinContext.Host.DbInfo.GetProvider().CreateCommand(continuousQuery, connection,
                                                                       transaction, CPMetaModel.Instance.DbInfo))
                        using (var reader = JaldaLinContext.Host.DbInfo.GetProvider().ExecuteReader(command))
                        {
                            // The hook gets the reader before any Read call, along with the
                            // connection and transaction, so its updates share the locks the query
                            // took.
                            ProcessContinuousScheduleItem(reader, connection, transaction);
                        }
                        // Reached only after the reader is closed; an exception skips Commit, and
                        // disposing the uncommitted transaction rolls it back.
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
            finally
            {
                // Cleared in finally so that an error does not block later runs.
                _ProcessingContinuousSchedules = false;
            }
        }

        private void ProcessItems(string query)
        {
            using (var connection = JaldaLinContext.Host.CreateAndOpenConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    // Rows are read with update locks inside the transaction, and all tasks commit
                    // together; an exception in any ProcessItem skips Commit, which rolls back
                    // every timer update of this run, and the exception reaches the catch in
                    // Pulse.
                    var tasks = ItemPersister.LockAndLoadMultiple(Meta, query, connection, transaction);
                    foreach (var task in tasks)
                        ProcessItem(task, connection, transaction);
                    transaction.Commit();
                }
            }
        }

        #endregion

        /// <summary>
        /// Empty by default; a derived class reads the joined rows here.
        /// </summary>
        public virtual void ProcessContinuousScheduleItem(IDataReader reader, IDbConnection connection, IDbTransaction transaction)
        {
        }

        public virtual void ProcessItem(T item, IDbConnection connection, IDbTransaction transaction)
        {
            // Must run first, because RunScheduledTask sets Started and UpdateNextRunTimer uses
            // Started as its base time.
            RunScheduledTask(item);
            UpdateNextRunTimer(item, connection, transaction);
        }

        public long RunScheduledTask(IScheduledJob task)
        {
            try
            {
                // The job is reloaded by Id rather than taken from the row the query read.
                var job = (ScheduledJob)ItemPersister.LoadJob(task.Id);
                // Continuous jobs are always started only if they are not already running.
                if (job.Schedule is RunContinuouslySchedule)
                    job.SkipIfRunning = true;

                var action = job.SkipIfRunning ? JobManagementAction.StartIfNotRunning : JobManagementAction.Start;
                var result = RaiseManageJobEvent(job, action);
                // Started is set only on success; on error -1 is returned and Started keeps its
                // previous value.
                task.Started = DateTime.UtcNow;
                return result;
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
                return -1;
            }
        }

        void UpdateNextRunTimer(T task, IDbConnection connection, IDbTransaction transaction)
        {
            // Continuous tasks have no timer, because they are selected by type alone.
            if (task.Schedule is RunContinuouslySchedule)
                return;

            task.NextRunTimer = task.CalculateNextRunTimerUtc(task.Started);
            ItemPersister.UpdateNextRunTimer(task, connection, transaction);
        }

    }
}
