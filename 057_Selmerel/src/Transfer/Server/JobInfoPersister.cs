using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Scheduler;

namespace Selmerel.Transfer.Server
{
	public class JobInfoPersister : ObjectPersister<JobInfo>, IScheduleLogPersister
	{
		DatabaseInfo dbInfo;

		public JobInfoPersister(DatabaseInfo dbInfo) : base("JobInfo", "JobInfo")
		{
			this.dbInfo = dbInfo;
		}

		public JobInfoPersister(IServerComponentHost host) : this(host.DbInfo)
		{
			// Only the host-based constructor switches off the duplicate check; the DatabaseInfo
			// constructor keeps the base setting.
			ShouldCheckForDuplicate = false;
		}

		public override DatabaseInfo DbInfo => dbInfo;
		
		private SqlQuery GetJobInfoListQuery(bool forVirtualDm = false, bool forMonitoring = false)
		{
			var query = new SqlQuery("JobInfo")
			{
				Select = { DefaultTableAlias = "JobInfo", },
			};

			if (forMonitoring)
			{
				query.From.AddHints(MssqlTableHint.NoLock);
			}

			query.Select.AddColumns(
				"Id",
				"JobSubmissionId",
				"Name",
				"Description",
				"ScheduledTaskId",
				"UserId",
				"StartTime",
				"EndTime",
				"Status",  // Status is description value

				"NotificationStatus",
				"ErrorMessage",

				"ParentId",
				"RecordsRead",

				"ProcessType",
				"Priority",		// int enum: Priority is int value
				"JobGroup",		// string value
				"RecordsWithErrors",  // integer
				"RecordsWithWarnings",  // integer
				"ServerName",
				"QueuedTime",
				"SessionId",
				"WorkerName",
				"MonitoringInfo" // XML blob containing job-type-specific monitoring data
			);
			// These columns come from ScheduledTask, so callers must also add the ScheduledTask
			// join or the SQL will not run.
			if (forVirtualDm)
            {
				query.Select.DefaultTableAlias = "ScheduledTask";
				query.Select.AddColumns("VirtualModelId", "VirtualModelEntity", "VirtualModelCacheType");
			}

			return query;
		}

		/// <summary>
		/// Maps JobInfo object into Cp Top object.
		/// </summary>
		/// <param name="cpo"> CPTop State object.</param>
		/// <param name="obj"> input job information.</param>
		protected override void FillCPObjectElements(CPTopObject cpo, JobInfo obj, IDbConnection connection)
		{
			base.FillCPObjectElements(cpo, obj, connection);

			if (obj.JobSubmissionId != Guid.Empty)
			{
				cpo.SetValue("JobSubmissionId", obj.JobSubmissionId);
			}

			if (obj.StartTime != null)
				cpo.SetValue("StartTime", obj.StartTime);
			if (obj.EndTime != null)
				cpo.SetValue("EndTime", obj.EndTime);

			// The description is mapped to the enum and back to the description, so only a known
			// JobStatus description can be stored.
			cpo.SetValue("Status", EnumProcessor.GetDescription(typeof(JobStatus), EnumProcessor.GetValueForDescription(typeof(JobStatus), obj.Status)));
			cpo.SetValue("UserId", obj.UserInfo.FullUserName);
			cpo.SetValue("RecordsRead", obj.RecordsRead);
			cpo.SetValue("TotalRecordsWritten", obj.TotalRecordsWritten);
			cpo.SetValue("ScheduledTaskId", obj.ScheduleItemId);

			// new entries
			cpo.SetValue("Description", obj.Description);
			cpo.SetValue("NotificationStatus", obj.NotificationStatus);
			cpo.SetValue("ErrorMessage", obj.ErrorMessage);
			cpo.SetValue("ScheduledTaskId", obj.ScheduleItemId);
			cpo.SetValue("ProcessType", obj.ProcessType);
			cpo.SetValue("SessionId", obj.SessionId);
			cpo.SetValue("ParentId", obj.ParentId);
			cpo.SetValue("Priority", obj.Priority);
			cpo.SetValue("RecordsWithErrors", obj.RecordsWithErrors);
			cpo.SetValue("RecordsWithWarnings", obj.RecordsWithWarnings);
			cpo.SetValue("QueuedTime", obj.QueuedTime);
			cpo.SetValue("JobGroup", obj.JobGroup);

			if (obj.ErrorInfo != null)
			{
				cpo.SetValue("ErrorDetail", XmlConverter.GetXml(obj.ErrorInfo));
			}

			if (obj.MonitoringInfo != null)
			{
				cpo.SetValue("MonitoringInfo", XmlConverter.ClassObjectToXml(obj.MonitoringInfo, typeof(JobMonitoringInfoBase)));
			}

			cpo.SetValue("ServerName", obj.ServerName);
		}

		/// <inheritdoc/>
		public JobStatus GetJobStatus(long jobId)
		{
			try
			{
				var query = new SqlQuery("JobInfo");
				query.Select.AddColumn("Status");
				// NOLOCK lets a status poll run without waiting on writers, at the cost of
				// possibly reading uncommitted values.
				query.From.AddHints(MssqlTableHint.NoLock);
				query.Where.AddBinaryExpression(new SqlColumn("Id"), new SqlConstant() { DataType = DataType.Integer , Value = jobId }, SqlBinaryOperatorType.Equal);
				using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobManager))
				{
					object result = Provider.ExecuteScalar(GenerateSql(query), conn);
					string val = result?.ToString();

					// A missing row and an empty status both report Unknown, as does any
					// CPException.
					if (string.IsNullOrWhiteSpace(val))
					{
						return JobStatus.Unknown;
					}

					object enumVal = EnumProcessor.GetValueForDescription(typeof(JobStatus), val);

					return (JobStatus)enumVal;
				}
			}
			catch (CPException)
			{
				return JobStatus.Unknown;
			}
		}

		/// <inheritdoc/>
		public string GetJobWorkerName(long jobId)
		{
			try
			{
				var query = new SqlQuery("JobInfo");
				query.Select.AddColumn("WorkerName");
				query.From.AddHints(MssqlTableHint.NoLock);
				query.Where.AddBinaryExpression(new SqlColumn("Id"), new SqlConstant { DataType = DataType.Integer , Value = jobId }, SqlBinaryOperatorType.Equal);
				using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobManager))
				{
					object result = Provider.ExecuteScalar(GenerateSql(query), conn);
					return result?.ToString();
				}
			}
			catch (CPException)
			{
				return null;
			}
		}

		public Dictionary<long, JobStatus> GetJobsStatus(IReadOnlyList<long> jobIds)
		{
			var sqlQuery = new SqlQuery("JobInfo");
			sqlQuery.Select.AddColumn("Id");
			sqlQuery.Select.AddColumn("Status");
			sqlQuery.From.AddHints(MssqlTableHint.NoLock);

			var list = new SqlInList(jobIds.Cast<object>(), DataType.Integer);

			sqlQuery.Where.AddBinaryExpression("Id", list, SqlBinaryOperatorType.In);

			using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobManager))
			using (IDbCommand cmd = Provider.CreateCommand(GenerateSql(sqlQuery), conn))
			{
				var reader = Provider.ExecuteReader(cmd);
				var jobIdToStatus = new Dictionary<long, JobStatus>();

				while (reader.Read())
				{
					var jobId = Convert.ToInt64(reader["Id"]);
					var val = reader["Status"];

					// Rows with a null Status are left out, so callers must handle ids with no
					// entry; ids not found are also absent.
					if (val is not DBNull)
					{
						var status = (JobStatus)EnumProcessor.GetValueForDescription(typeof(JobStatus), Convert.ToString(reader["Status"]));
						jobIdToStatus.Add(jobId, status);
					}
				}

				return jobIdToStatus;
			}
		}


		public ErrorInfo GetJobErrorInfo(long jobId)
		{
			var sqlQuery = new SqlQuery("JobInfo");
			sqlQuery.Select.AddColumn("ErrorDetail");
			sqlQuery.Where.AddBinaryExpression("Id", jobId, SqlBinaryOperatorType.Equal);

			using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobManager))
			{
				var errorDetail = Provider.ExecuteScalar(GenerateSql(sqlQuery), conn);

				// Null covers a missing row, DBNull a row with no stored detail; both return null.
				if(errorDetail == null || errorDetail is DBNull)
					return null;

				var errorXml = errorDetail as string;
				if (errorXml == null || errorXml.Length == 0)
				{
					return null;
				}

				return XmlConverter.XmlToClassObject<ErrorInfo>(errorXml); 
			}
		}

		/// <inheritdoc />
		public JobInfoShort[] GetJobInfosShort(long[] jobIds)
		{
			var query = BuildJobInfoShortQuery();
			var inList = new SqlInList(jobIds.Cast<object>(), DataType.Integer);
			query.Where.AddBinaryExpression(columnName: "Id", inList, oper: SqlBinaryOperatorType.In);

			return RunJobInfoShortQuery(query);
		}

		/// <inheritdoc />
		public JobInfoShort GetJobInfoShort(long jobId)
		{
			var query = BuildJobInfoShortQuery();
			query.Where.AddBinaryExpression(columnName: "Id", right: jobId, oper: SqlBinaryOperatorType.Equal);

			// Ordered by Id, so if several rows match, the lowest id wins.
			return RunJobInfoShortQuery(query).FirstOrDefault();
		}

		/// <summary>
		/// Gets job information for the specified job Id.
		/// </summary>
		/// <param name="jobId"> The job Id.</param>
		/// <returns>The job information.</returns>
		public JobInfo GetJobInfoById(long jobId)
		{
			var query = this.GetJobInfoListQuery();
			query.Where.AddBinaryExpression("Id", jobId, SqlBinaryOperatorType.Equal);

			using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobManager))
			{
				var sql = GenerateSql(query);
				using (var cmd = Provider.CreateCommand(sql, conn))
				using (IDataReader reader = Provider.ExecuteReader(cmd))
				{
					if (reader.Read())
					{
						return FillJobInfo(reader, isVirtualModel: false);
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Loads the specified object.
		/// </summary>
		/// <param name="id">The identifier.</param>
		/// <returns></returns>
		public JobInfo Load(long id)
		{
			return this.GetJobInfoById(id);
		}

        public JobInfo Load(long id, IDbConnection connection)
        {
			return this.GetJobInfoById(id);
        }

        public JobInfo Load(long id, bool throwNotFoundError)
        {
	        var job = this.GetJobInfoById(id);
	        if(job == null && throwNotFoundError)
				throw new CPObjectNotFoundException(string.Format("{0} <{1}> not found.", CPObjectName, id));

	        return job;
        }

		public JobInfo GetJobInfoByJobId(Guid jobId)
		{
			var query = GetJobInfoListQuery();
			query.Where.AddBinaryExpression("JobSubmissionId", jobId, SqlBinaryOperatorType.Equal);

			using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobManager))
			{
				var sql = GenerateSql(query);
				using (var cmd = Provider.CreateCommand(sql, conn))
				using (IDataReader reader = Provider.ExecuteReader(cmd))
				{
					if (reader.Read())
					{
						return FillJobInfo(reader, isVirtualModel: false);
					}
				}

				return null;
			}
		}

		private JobInfo LoadFromReader(IDataReader reader)
		{
			return FillJobInfo(reader, isVirtualModel: false);
		}

		/// <inheritdoc/>
		public JobInfoShort[] GetJobInfoShort(SqlExpression filter)
		{
			var query = BuildJobInfoShortQuery();
			query.From.AddHints(MssqlTableHint.NoLock);
			query.Where = new SqlWhere { Expression = filter };
			return RunJobInfoShortQuery(query);
		}

		private JobInfoShort[] RunJobInfoShortQuery(SqlQuery query)
		{
			try
			{
				var listJobInfoShort = new List<JobInfoShort>();

				using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobManager))
				{
					var sql = GenerateSql(query);
					using (var cmd = Provider.CreateCommand(sql, conn))
					using (IDataReader reader = Provider.ExecuteReader(cmd))
					{
						while (reader.Read())
						{
							var jobInfoShort = CreateJobInfoShort(reader);
							listJobInfoShort.Add(jobInfoShort);
						}

						return listJobInfoShort.ToArray();
					}
				}
			}
			catch (CPException e)
			{
				throw new ServerException(e.Message, e);
			}
		}

		private static SqlQuery BuildJobInfoShortQuery()
		{
			var query = new SqlQuery("JobInfo");

			query.Select.AddColumns("Id", "Name", "Status", "StartTime", "EndTime", "ErrorMessage", "ErrorDetail");
			query.From.AddHints(MssqlTableHint.NoLock);
			query.OrderBy.AddColumn("Id");
			return query;
		}

		private static JobInfoShort CreateJobInfoShort(IDataReader reader)
		{
			var item = new JobInfoShort
			{
				Id = Convert.ToInt64(reader["Id"]),
				Name = Convert.ToString(reader["Name"]),
				Status = (JobStatus)EnumProcessor.GetValueForDescription(typeof(JobStatus), Convert.ToString(reader["Status"]))
			};

			if (reader["StartTime"] is not DBNull)
			{
				item.StartTime = Convert.ToDateTime(reader["StartTime"]);
			}

			if (reader["EndTime"] is not DBNull)
			{
				item.EndTime = Convert.ToDateTime(reader["EndTime"]);
			}

			if (reader["ErrorDetail"] is not DBNull)
			{
				item.ErrorInfo = (ErrorInfo)XmlConverter.GetObjectFromXml(Convert.ToString(reader["ErrorDetail"]), typeof(ErrorInfo));
			}

			return item;
		}

		/// <summary>
		/// Maps CP object into JobInfo object.
		/// </summary>
		/// <param name="cpo">CP object.</param>
		/// <param name="obj">Job information to fill.</param>
		protected override void FillObjectElements(CPTopObject cpo, JobInfo obj, IDbConnection connection)
		{
			base.FillObjectElements(cpo, obj, connection);
			var rawValue = cpo.GetValue("JobSubmissionId");
			if (rawValue != null && rawValue != DBNull.Value)
			{
				if (rawValue is Guid submissionId)
				{
					obj.JobSubmissionId = submissionId;
				}
				else if (rawValue is string submissionIdStr && Guid.TryParse(submissionIdStr, out var parsedSubmissionId))
				{
					obj.JobSubmissionId = parsedSubmissionId;
				}
			}
			else if (obj.JobSubmissionId == Guid.Empty)
			{
				obj.JobSubmissionId = Guid.NewGuid();
			}
			obj.UserInfo.FullUserName = (string)cpo.GetValue("UserId");
			// This cast throws if the column is null; the Convert call further down reads the same
			// column again.
			obj.ScheduleItemId = (long)cpo.GetValue("ScheduledTaskId");

			var value = cpo.GetValue("StartTime");
			if (value != null)
				obj.StartTime = (DateTime)value;

			value = cpo.GetValue("EndTime");
			if (value != null)
				obj.EndTime = (DateTime)value;

			obj.Status = (string)cpo.GetValue("Status");

			// new entries
			obj.ScheduleItemId = Convert.ToInt64(cpo.GetValue("ScheduledTaskId"));
			obj.NotificationStatus = (string)cpo.GetValue("NotificationStatus");
			obj.ErrorMessage = (string)cpo.GetValue("ErrorMessage");
			obj.ProcessType = (string)cpo.GetValue("ProcessType");
			obj.ParentId = (long)cpo.GetValue("ParentId");
			if (cpo.GetValue("RecordsRead") != null)
			{
				obj.RecordsRead = Convert.ToInt32(cpo.GetValue("RecordsRead"));
			}

			obj.ErrorInfo = (ErrorInfo) XmlConverter.GetObjectFromXml((string) cpo.GetValue("ErrorDetail"), typeof(ErrorInfo));

			var priorityInt = Convert.ToInt32(cpo.GetValue("Priority"));
			obj.Priority = (JobPriority)priorityInt;

			object sessionIdObj = cpo.GetValue("SessionId");
			if (sessionIdObj != null)
			{
				obj.SessionId = (long)sessionIdObj;
			}

			obj.JobGroup = (string)cpo.GetValue("JobGroup");
			// A direct cast, so a null QueuedTime throws here, while FillJobInfo maps null to
			// DateTime.MinValue.
			obj.QueuedTime = (DateTime)cpo.GetValue("QueuedTime");

			if (cpo.GetValue("RecordsWithErrors") != null)
			{
				obj.RecordsWithErrors = Convert.ToInt32(cpo.GetValue("RecordsWithErrors"));
			}

			if (cpo.GetValue("RecordsWithWarnings") != null)
			{
				obj.RecordsWithWarnings = Convert.ToInt32(cpo.GetValue("RecordsWithWarnings"));
			}
			
			obj.ServerName = (string)cpo.GetValue("ServerName");

			LoadMonitoringInfo(cpo, obj);
		}

		private void LoadMonitoringInfo(CPTopObject cpo, JobInfo obj)
		{
			var xml = (string) cpo.GetValue("MonitoringInfo");
			obj.MonitoringInfo = (JobMonitoringInfoBase)XmlConverter.GetObjectFromXml(xml, typeof(JobMonitoringInfoBase));
		}

		protected override JobInfo CreateObject(CPTopObject cpo)
		{
			return new JobInfo();
		}

		//Delete not triggered by Schedule
		public int DeleteNonScheduledJobInfoByName(string name)
		{
			using (DbInfo.CreateAndOpenConnection(HostConnectionUsage.Server))
			{
				var delete = new SqlDelete("JobInfo");

				// No operator is set, so the comparison relies on the default operator of
				// SqlBinaryOperator.
				var nameCondition = new SqlBinaryOperator()
				{
					Left = new SqlColumn("Name"),
					Right = new SqlConstant { Value = name }
				};

				var zeroScheduleIdCondition = new SqlBinaryOperator()
				{
					Left = new SqlColumn("ScheduledTaskId"),
					Right = new SqlSnippetExpression("0")
				};

				delete.Where.AddExpression(nameCondition, SqlBinaryOperatorType.And);
				delete.Where.AddExpression(zeroScheduleIdCondition, SqlBinaryOperatorType.And);

				var deleteQuery = GenerateSql(delete);
				return Provider.ExecuteNonQuery(deleteQuery, dbInfo);
			}
		}

		/// <summary>
		/// Executes DML command against job database
		/// </summary>
		/// <returns></returns>
		private int ExecuteDml(string dml)
		{
			try
			{
				using (var conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.ReportingWrite))
				{
					return Provider.ExecuteNonQuery(dml, conn, DbInfo);
				}
			}
			catch (DbProviderException e)
			{
				throw new ServerException(e.Message, e);
			}
		}

		public int ChangeRunningToTerminated()
		{
			// Use POD_NAME env var, fall back to JaldaLinContext service name
			var currentWorkerName = Environment.GetEnvironmentVariable("POD_NAME") ?? JaldaLinContext.ServiceName;
			var dml = BuildChangeRunningToTerminatedSql(currentWorkerName);
			var updated = ExecuteDml(dml);

			// Second pass: force-terminate ALL orphaned children whose parent is already terminated.
			// After pass 1 terminates parent jobs, their children are still in a running status.
			// This iterative pass repeats until no more rows are affected and terminates children top-down.
			updated += TerminateOrphanedChildren();

			return updated;
		}

		/// <summary>
		/// Forces termination of child jobs whose parent job is already terminated.
		/// Runs iteratively to walk down the job hierarchy — terminating all levels of orphaned children.
		/// Safe to call: if no orphans exist, all queries return 0 rows and the method exits immediately.
		/// </summary>
		/// <returns>Total number of orphaned child jobs terminated.</returns>
		private int TerminateOrphanedChildren()
		{
			// Each iteration terminates one level of orphaned children (children whose parent is terminated).
			// Loop until 0 rows affected — handles arbitrary nesting depth.
			int totalTerminated = 0;
			int terminatedThisLevel;
			// Each pass turns one more generation of children to Terminated, which makes their own
			// children match on the next pass. For a chain root, child, grandchild, the passes
			// affect 1 row, then 1 row, then 0 and the loop stops. The loop ends because every
			// affected row leaves the running statuses it was matched on.
			do
			{
				terminatedThisLevel = TerminateOneLevel();
				totalTerminated += terminatedThisLevel;
			}
			while (terminatedThisLevel > 0);

			return totalTerminated;
		}

		/// <summary>
		/// Terminates orphaned child jobs (running status with non-zero ParentId
		/// whose parent is already terminated) for one level.
		/// Does NOT filter by worker — a pod crash means no worker is alive for that child.
		/// </summary>
		/// <returns>Number of rows affected (0 = no orphans at this level).</returns>
		private int TerminateOneLevel()
		{
			// UPDATE JobInfo with ROWLOCK/UPDLOCK/READPAST hints (same as existing method)
			// SET Status = Terminated
			// WHERE Status IN (Running, Requested, Waiting)
			//   AND ParentId IN (SELECT Id FROM JobInfo WHERE Status = Terminated)
			//   AND ParentId <> 0
			var update = new SqlUpdate { Table = new SqlTable { Name = "JobInfo" } };
			// READPAST skips rows locked by other sessions instead of waiting, so a locked orphan
			// is left for a later pass or a later call rather than blocking startup.
			update.AddHints(MssqlTableHint.RowLock, MssqlTableHint.UpdateLock, MssqlTableHint.ReadPast);

			var terminatedStatus = EnumProcessor.GetDescription(typeof(JobStatus), JobStatus.AbortedByUser);
			update.AddSet("Status", new SqlConstant { DataType = DataType.String, Value = terminatedStatus });

			// Subquery: ids of terminated jobs
			var subquery = new SqlQuery("JobInfo");
			subquery.Select.AddColumn("Id");
			subquery.Where.AddBinaryExpression(
				new SqlColumn("Status"),
				new SqlConstant { DataType = DataType.String, Value = terminatedStatus },
				SqlBinaryOperatorType.Equal);

			// Reuse existing running-status filter (Running, Requested, Waiting)
			update.Where.AddExpression(RunningJobFilter(), SqlBinaryOperatorType.And);
			// The subquery re-reads Terminated ids on every call, so rows updated by the previous
			// pass count as parents now.
			update.Where.AddBinaryExpression(new SqlColumn("ParentId"), new SqlSubquery { SubQuery = subquery }, SqlBinaryOperatorType.In);
			// Exclude root jobs — only terminate children (ParentId == 0 is always a root/server start job)
			update.Where.AddBinaryExpression(new SqlColumn("ParentId"), 0L, SqlBinaryOperatorType.NotEqual);

			var sql = GenerateSql(update);
			return ExecuteDml(sql);
		}

		private string BuildChangeRunningToTerminatedSql(string currentWorkerName)
		{
			var dom = BuildChangeRunningToTerminatedSqlCodeDom(currentWorkerName);
			var sql = GenerateSql(dom);
			
			return sql;
		}

		private SqlUpdate BuildChangeRunningToTerminatedSqlCodeDom(string currentWorkerName)
		{
			string terminatedStatus = EnumProcessor.GetDescription(typeof(JobStatus), JobStatus.AbortedByUser);
			SqlUpdate update = new SqlUpdate { Table = new SqlTable { Name = "JobInfo" } };
			update.AddHints(MssqlTableHint.RowLock, MssqlTableHint.UpdateLock, MssqlTableHint.ReadPast);
			update.AddSet("Status", new SqlConstant { DataType = DataType.String, Value = terminatedStatus });
			update.Where = GetShutdownCondition(currentWorkerName);
			return update;
		}

		/// <summary>
		/// Builds a SQL UPDATE statement as an SqlUpdate DOM. The query sets all
		/// Running jobs with Status = Terminted, if the process was owned by one
		/// of the servers that is no longer part of the cluster.
		/// aliveWorkers - list of server names that are currently alive.
		/// </summary>
		/// <returns></returns>
		private string BuildChangeRunningToTerminatedSql(IReadOnlyList<string> aliveWorkers)
		{
			var dom = BuildChangeRunningToTerminatedSqlCodeDom(aliveWorkers);
			var sql = GenerateSql(dom);

			return sql;
		}

		/// <summary>
		/// Builds a SQL UPDATE statement as an SqlUpdate DOM object for the specified servers. The query sets all Running jobs with Status = Terminted, if the process was owned by one of the servers that is no longer part of the cluster.
		/// </summary>
		/// <param name="aliveWorkers">list of server names that are currently alive</param>
		/// <returns></returns>

		public static SqlUpdate BuildChangeRunningToTerminatedSqlCodeDom(IReadOnlyList<string> aliveWorkers)
		{
			string terminatedStatus = EnumProcessor.GetDescription(typeof(JobStatus), JobStatus.AbortedByUser);
			SqlUpdate update = new SqlUpdate { Table = new SqlTable { Name = "JobInfo" } };

			//Apply few locking table-hints , required for this query
			update.AddHints(MssqlTableHint.RowLock, MssqlTableHint.UpdateLock, MssqlTableHint.ReadPast);
			update.AddSet("Status", new SqlConstant { DataType = DataType.String, Value = terminatedStatus });
			update.Where = GetShutdownCondition(aliveWorkers);

			return update;
		}

		/// <summary>
		/// Returns a where statement for the shutdown event.
		/// </summary>
		/// <param name="aliveWorkers">List of aliveWorkers.</param>
		/// <returns></returns>
		private static SqlWhere GetShutdownCondition(IReadOnlyList<string> aliveWorkers)
		{
			var where = new SqlWhere();

			where.AddExpression(RunningJobFilter(), SqlBinaryOperatorType.And);

			string queuedStatus = EnumProcessor.GetDescription(typeof(JobStatus), JobStatus.Queued);
			where.AddBinaryExpression(new SqlColumn("Status"), queuedStatus, SqlBinaryOperatorType.NotEqual);

			var list = new SqlInList();

			foreach (var item in aliveWorkers)
			{
				list.InItems.Add(new SqlConstant(item, DataType.String));
			}

			var column = new SqlColumn("WorkerName");

			// An empty alive list would give an invalid or all-matching NOT IN, so the fallback
			// narrows the update to jobs owned by this service only.
			if (list.InItems.Count > 0)
			{
				where.AddBinaryExpression(column, list, SqlBinaryOperatorType.NotIn);
			}
			else
			{
				//If no worker is listed as alive, terminate the jobs owned by the current service.
				where.AddBinaryExpression(column, new SqlConstant(JaldaLinContext.ServiceName, DataType.String), SqlBinaryOperatorType.Equal);
			}

			return where;
		}

		/// <summary>
		/// Returns a where statement for the shutdown event.
		/// </summary>
		/// <param name="currentWorkerName">THe Current Server.</param>
		/// <returns></returns>
		private static SqlWhere GetShutdownCondition(string currentWorkerName)
		{
			var where = new SqlWhere();

			where.AddExpression(RunningJobFilter(), SqlBinaryOperatorType.And);

			string queuedStatus = EnumProcessor.GetDescription(typeof(JobStatus), JobStatus.Queued);
			where.AddBinaryExpression(left: new SqlColumn("Status"), right: queuedStatus, oper: SqlBinaryOperatorType.NotEqual);

			/*
				1. On-premise deployments match jobs by the ServerName column, against both the current
					worker name and the server name with port.

				2. For Cloud deployments, we only need to use WorkerName to check active child processes; since scheduler will always terminate dead workers.
			*/

			if(!JaldaLinContext.IsCloudDeployment)
			{
				var serverNameExp = new SqlColumn("ServerName");

				var expWithCurrentWorker = new SqlBinaryOperator()
				{
					Left = serverNameExp,
					Operator = SqlBinaryOperatorType.Equal,
					Right = new SqlConstant(currentWorkerName, DataType.String)
				};

				var serveNameExp = new SqlBinaryOperator()
				{
					Left = serverNameExp,
					Operator = SqlBinaryOperatorType.Equal,
					Right = new SqlConstant(ServerNameResolver.ServerNameWithPort, DataType.String)
				};

				where.AddExpression(new SqlBinaryOperator { Left = expWithCurrentWorker, Operator = SqlBinaryOperatorType.Or, Right = serveNameExp }, SqlBinaryOperatorType.And);
			}
			else
			{
				//only need to check worker name to get active child jobs;
				// since scheduler will always terminate those in cloud
				var worker = new SqlColumn("WorkerName");
				where.AddBinaryExpression(worker, new SqlConstant(currentWorkerName, DataType.String), SqlBinaryOperatorType.Equal);
			}

			return where;
		}

		/// <summary>
		/// SQL expression that checks whether the job status is (or, if excluded, is not) one of the given statuses.
		/// </summary>
		private static SqlExpression BuildStatusFilter(bool exclude, params JobStatus[] statuses)
		{
			var statusColumn = new SqlColumn("Status", "JobInfo");
			var list = new SqlInList();

			foreach (var status in statuses.Select(t => t.GetDescription()))
			{
				list.InItems.Add(new SqlConstant(status, DataType.String));
			}

			return new SqlBinaryOperator()
			{
				Left = statusColumn,
				Right = list,
				Operator = exclude ? SqlBinaryOperatorType.NotIn : SqlBinaryOperatorType.In
			};
		}

		public static SqlExpression GetRunningOrQueuedInClause()
		{
			return BuildStatusFilter(exclude: false,
				JobStatus.Running,
				JobStatus.Requested,
				JobStatus.Queued,
				JobStatus.Picked);
		}

		/// <summary>
		/// Generates a "Status in {Running, Requested, Picked}" OR an
		/// "Status NOT IN {Running, Requested, Picked}" clause for a where
		/// clause in a SqlQuery.
		/// </summary>
		/// <param name="exclude"> if true, the inlist is negated, if false the in-list is OR'd.</param>
		/// <returns>SqlExpression</returns>
		public static SqlExpression GetRunningInClause(bool exclude = false)
		{
			return BuildStatusFilter(exclude,
				JobStatus.Running,
				JobStatus.Requested,
				JobStatus.Picked);
		}

		public bool AnyChildrenRunningOrQueued(long parentId)
		{
			var query = new SqlQuery("JobInfo");
			query.Select.AddConstantColumn("x");
			query.Where.AddBinaryExpression(new SqlColumn("ParentId"), parentId, SqlBinaryOperatorType.Equal);
			query.Where.AddExpression(GetRunningOrQueuedInClause(), SqlBinaryOperatorType.And);

			var sql = GenerateSql(query);

			try
			{
				return Provider.ExecuteScalar(sql, DbInfo) != null;
			}
			catch (DbProviderException e)
			{
				throw new TransferException(e.Message, e);
			}
		}

		/// <summary>
		/// Constructs a where expression that checks for all the non-active job statuses.
		/// </summary>
		/// <param name="exclude"> If true, the expression checks for active job statuses.</param>
		/// <returns></returns>
		private static SqlExpression CompletedJobFilter(bool exclude)
		{
			return BuildStatusFilter(exclude,
				JobStatus.Completed, JobStatus.TerminatedDueToError, JobStatus.CompletedWithErrors, JobStatus.AbortedByUser,
				JobStatus.CompletedWithoutData, JobStatus.Draft);
		}

		/// <summary>
		/// Constructs a where expression that checks for the running job statuses.
		/// </summary>
		/// <returns></returns>
		public static SqlExpression RunningJobFilter()
		{
			return BuildStatusFilter(exclude: false,
				JobStatus.Running,
				JobStatus.Requested,
				JobStatus.Waiting);
		}

		/// <summary>
		/// Returns a list of running jobs for a scheduled item, if any.
		/// </summary>
		/// <param name="scheduledItem">Scheduled item to run.</param>
		/// <returns>List of Jobs whose status is active.</returns>
		public JobInfo[] GetRunningJobsForScheduledItem(long scheduledItem)
		{
			var filter = new JobListFilter()
			{
				JobStatus = JobStatusGroups.Active,
				ScheduledTaskId = scheduledItem
			};

			var result = GetJobInfoList(filter);
			return result;
		}
		public JobInfo[] GetJobInfoList(JobListFilter filter)
		{
			var sql = BuildJobInfoListQuery(filter);

			try
			{
				return RunJobInfoListQuery(filter, sql);
			}
			catch (CPObjectPersistenceException)
			{
				return RunJobInfoListQuery(filter, sql); 
			}
		}

		private JobInfo[] RunJobInfoListQuery(JobListFilter filter,
			string sql)
		{
			List<JobInfo> jobInfoRecords = new List<JobInfo>();

			try
			{
				using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.ReportingRead))
				using (IDbCommand cmd = Provider.CreateCommand(sql, conn))
				{
					cmd.CommandTimeout = DbInfo.CommandTimeOut;

					using (IDataReader reader = Provider.ExecuteReader(cmd))
					{
						int i = 0;
						int count = 0;
						while (reader.Read())
						{
							// Paging happens on the client: the first StartAt rows are read and
							// skipped. For StartAt 20 and MaxItems 10, rows 21 to 30 are returned
							// and the reader stops at row 31.
							if ((filter.StartAt > 0) && (i < filter.StartAt))
							{
								i++;
								continue;
							}

							i++;

							// A MaxItems of 0 means no limit.
							if (filter.MaxItems != 0 && count >= filter.MaxItems)
								break;

							count++;

							var jobInfo = FillJobInfo(reader, filter.VirtualDataModelId != default);
							jobInfoRecords.Add(jobInfo);
						}
					}
				}

				return jobInfoRecords.ToArray();
			}
			catch (DbProviderException e)
			{
				throw new CPObjectPersistenceException(e.Message, e);
			}
		}

		/// <summary>
		/// Creates Sql Query statement based on the given filter & returns sql string.
		/// </summary>
		/// <param name="filter">JobListFilter object.</param>
		/// <returns>Sql string.</returns>
		private string BuildJobInfoListQuery(JobListFilter filter)
		{
			var sqlQuery = GetJobInfoListQuery(filter.VirtualDataModelId != default, filter.SkipLockedRows);

			if (filter.VirtualDataModelId != default)
			{
				this.AddScheduledTaskJoin(sqlQuery);
			}

			filter.DbInfo = this.DbInfo;
			filter.GetWhereClause(sqlQuery);
			filter.GetSortClause(sqlQuery);

			// Count caps rows in SQL with TOP, on top of the StartAt and MaxItems paging done
			// while reading, so StartAt counts within the first Count rows.
			if (filter.Count != 0)
			{
				sqlQuery.Topn = new SqlTopn(filter.Count);
			}

			this.AddProcessTypeClause(sqlQuery);

			var sql = this.GenerateSql(sqlQuery);

			return sql;
		}

		private void AddProcessTypeClause(SqlQuery query)
		{
			// Rows of the Job process type are always left out of job lists.
			query.Where.AddBinaryExpression("ProcessType", ServerJobType.Job, SqlBinaryOperatorType.NotEqual, "JobInfo");
		}

		private void AddScheduledTaskJoin(SqlQuery query)
		{
			var join = new SqlJoinSimple { JoinTable = { Schema = DbInfo.Schema, Name = "ScheduledTask" } };
			join.AddKey("ScheduledTask", "Id", "JobInfo", "ScheduledTaskId");
			query.AddJoin(join);
		}

		private static JobInfo FillJobInfo(IDataReader reader, bool isVirtualModel)
		{
			JobInfo jobInfo = new JobInfo
			{
				Id = Convert.ToInt64(reader["Id"]),
				Name = Convert.ToString(reader["Name"]),
				Description = Convert.ToString(reader["Description"]),
				ScheduleItemId = reader["ScheduledTaskId"] is DBNull ? 0 : Convert.ToInt64(reader["ScheduledTaskId"]),
				UserInfo = { FullUserName = Convert.ToString(reader["UserId"]) },
				Status = Convert.ToString(reader["Status"]),

				//new entries
				NotificationStatus = Convert.ToString(reader["NotificationStatus"]),
				ErrorMessage = Convert.ToString(reader["ErrorMessage"]),
				ParentId = reader["ParentId"] is DBNull ? 0 : Convert.ToInt64(reader["ParentId"]),
				ProcessType = Convert.ToString(reader["ProcessType"]),
				JobGroup = Convert.ToString(reader["JobGroup"]),
				
				RecordsRead = reader["RecordsRead"] is DBNull ? 0 : Convert.ToInt32(reader["RecordsRead"]),
				RecordsWithErrors = reader["RecordsWithErrors"] is DBNull ? 0 : Convert.ToInt32(reader["RecordsWithErrors"]),
				RecordsWithWarnings = reader["RecordsWithWarnings"] is DBNull ? 0 : Convert.ToInt32(reader["RecordsWithWarnings"]),
				QueuedTime = reader["QueuedTime"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader["QueuedTime"]),
				ServerName = Convert.ToString(reader["ServerName"]),
				Priority = (JobPriority)((reader["Priority"] is DBNull) ? 0 : Convert.ToInt32(reader["Priority"])),
				SessionId = (reader["SessionId"] is DBNull)? 0 : Convert.ToInt64(reader["SessionId"]),
				WorkerName = Convert.ToString(reader["WorkerName"])
			};

			AssignJobSubmissionId(reader, jobInfo);

			// Load MonitoringInfo XML if column selected (column name is "MonitoringInfo").
			try
			{
				// The catch below swallows every exception, including a failure to parse the XML,
				// so bad monitoring data loads as null.
				var monitoringValue = reader["MonitoringInfo"]; // throws if absent
				if (monitoringValue != null && monitoringValue != DBNull.Value)
				{
					var xml = Convert.ToString(monitoringValue);
					if (!string.IsNullOrEmpty(xml))
					{
						jobInfo.MonitoringInfo = (JobMonitoringInfoBase)XmlConverter.GetObjectFromXml(xml, typeof(JobMonitoringInfoBase));
					}
				}
			}
			catch { /* column may not exist in some queries; ignore */ }


			if (isVirtualModel)
            {
				// These columns exist only when the query joined ScheduledTask, so the flag must
				// match how the query was built.
				jobInfo.VirtualModelEntity = Convert.ToString(reader["VirtualModelEntity"]);
				jobInfo.VirtualModelCacheType = Convert.ToString(reader["VirtualModelCacheType"]);
			}

			if (reader["StartTime"] is not DBNull)
			{
				jobInfo.StartTime = Convert.ToDateTime(reader["StartTime"]);
			}

			if (reader["EndTime"] is not DBNull)
			{
				jobInfo.EndTime = Convert.ToDateTime(reader["EndTime"]);
			}

			return jobInfo;
		}

		/// <summary>
		/// Populates jobInfo.JobSubmissionId from the reader. Handles these database representations:
		/// - System.Guid: native provider value
		/// - string: GUID stored as text
		/// - byte[16]: raw GUID bytes
		/// - DBNull: the existing value is kept
		/// </summary>
		private static void AssignJobSubmissionId(IDataReader reader, JobInfo jobInfo)
		{
			try
			{
				var submissionIdOrdinal = reader.GetOrdinal("JobSubmissionId");
				// Returning here keeps the GUID already on the object, which for a freshly built
				// JobInfo is the default value.
				if (reader.IsDBNull(submissionIdOrdinal)) return; // DBNull: keep existing value

				var rawVal = reader.GetValue(submissionIdOrdinal);
				jobInfo.JobSubmissionId = rawVal switch
				{
					Guid guid => guid,
					string s when Guid.TryParse(s, out var parsed) => parsed,
					byte[] bytes when bytes.Length == 16 => new Guid(bytes),  // raw 16-byte GUID
					_ => Guid.NewGuid() // unrecognized format: assign sentinel
				};
			}
			catch (IndexOutOfRangeException)
			{
				jobInfo.JobSubmissionId = Guid.NewGuid(); // column not present in query
			}
		}

		/// <summary>
		/// Save the Job Info to the database.
		/// </summary>
		/// <param name="process">Process for which to create the info.</param>
		/// <returns>Job information that is saved.</returns>
		public JobInfo Save(IProcess process, bool saveMonitoringInfo = false)
        {
			try
			{
				var jobInfo = new JobInfoBuilder().BuildJobInfo(process, saveMonitoringInfo);

				using (var conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.ReportingWrite))
				{
					base.Save(jobInfo, conn);
					return jobInfo;
				}
			}
			catch (CPObjectPersistenceException e)
			{
				throw new TransferException(string.Format(Localizable.Messages.ErrorWhileSavingTransferJobInformationToDatabase_P0.Text, e.Message), e);
			}
		}


		/// <summary>
		/// Saves the associated instance of Visual Monitor document to JobInfo for desaerialization later.
		/// </summary>
		/// <param name="processId">Job Id.</param>
		/// <param name="info">Info wrapping Visual Monitor document.</param>
		public void SaveVisualMonitorDocumentInfo(long processId, VisualMonitorDocumentInfo info)
		{
			var xml = XmlConverter.GetXml(info);
			SaveTextField(processId, "VisualInfo", xml);
		}

		private void SaveTextField(long processId, string field, string xml)
		{
			try
			{
				var sqlUpdate = new SqlUpdate("JobInfo");
				sqlUpdate.AddSet(field, new SqlConstant(xml, DataType.String));
				sqlUpdate.Where.AddBinaryExpression(new SqlColumn("Id"), processId, SqlBinaryOperatorType.Equal);
				var sql = GenerateSql(sqlUpdate);

				using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.ReportingWrite))
				using (IDbCommand cmd = Provider.CreateCommand(sql, conn))
				{
					cmd.CommandTimeout = DbInfo.CommandTimeOut;
					Provider.ExecuteNonQuery(cmd);
				}
			}
			catch (DbProviderException e)
			{
				throw new CPObjectPersistenceException(e.Message, e);
			}
		}

		/// <summary>
		/// Loads Guid JobSubmissionId for the requested Process Id.
		/// </summary>
		/// <param name="processId">Id of the process (JobInfo.Id)</param>
		/// <returns>The job submission id, or Guid.Empty if none is stored.</returns>
		public Guid GetJobSubmissionId(long processId)
		{
			var value = LoadScalar(processId, "JobSubmissionId");
			if (value == null || value == DBNull.Value)
			{
				return Guid.Empty;
			}

			if (value is Guid guid)
			{
				return guid;
			}

			if (value is string str && Guid.TryParse(str, out var parsed))
			{
				return parsed;
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Loads the saved Visual Monitor document from the Job Id.
		/// </summary>
		/// <param name="processId">Job Id.</param>
		/// <returns>VisualMonitor instance.</returns>
		public VisualMonitorDocumentInfo LoadVisualMonitorDocumentInfo(long processId)
		{
			return (VisualMonitorDocumentInfo)LoadTextField(processId, "VisualInfo", typeof(VisualMonitorDocumentInfo));
		}

		private object LoadTextField(long processId, string field, Type type)
		{
			var res = LoadScalar(processId, field);
			if (res != null)
				return XmlConverter.XmlToClassObject(res as string, type);
			return null;
		}

		/// <summary>
		/// Loads session id of the server that is running the Process.
		/// </summary>
		/// <param name="processId">Process id.</param>
		/// <returns>Session id.</returns>
		public long GetSessionId(long processId)
		{
			// Throws if the row is missing or SessionId is null, because the cast needs a boxed
			// long.
			return (long)LoadScalar(processId, "SessionId", HostConnectionUsage.JobManager);
		}

		//This method returns a scalar since it only wants a single value from the database. This is to avoid
		//the error of data reader encounters multiple columns with same name.
		private object LoadScalar(long processId, string field, HostConnectionUsage usage = HostConnectionUsage.ReportingRead)
		{
			try
			{
				var query = new SqlQuery("JobInfo");
				query.Select.AddColumn(field);
				query.Where.AddBinaryExpression(new SqlColumn("Id"), processId, SqlBinaryOperatorType.Equal);
				var sql = GenerateSql(query);

				using (IDbConnection conn = DbInfo.CreateAndOpenConnection(usage))
				using (IDbCommand cmd = Provider.CreateCommand(sql, conn))
				{
					cmd.CommandTimeout = DbInfo.CommandTimeOut;
					var res = Provider.ExecuteScalar(cmd);
					return res;
				}
			}
			catch (DbProviderException e)
			{
				throw new CPObjectPersistenceException(e.Message, e);
			}
		}

		internal bool ActiveJobsForScheduledItemExist(long scheduledJobId)
		{
			try
			{
				var query = new SqlQuery("JobInfo");
				query.Select.AddConstantColumn("x");
				query.Where.AddBinaryExpression(new SqlColumn("ScheduledTaskId"), scheduledJobId, SqlBinaryOperatorType.Equal);
				// Any status outside the completed set counts as active, including Queued, Picked
				// and Waiting.
				query.Where.AddExpression(CompletedJobFilter(exclude: true), SqlBinaryOperatorType.And);

				var sql = GenerateSql(query);

				using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobManager))
				using (IDbCommand cmd = Provider.CreateCommand(sql, conn))
				{
					cmd.CommandTimeout = DbInfo.CommandTimeOut;
					// One row is enough; the constant column only tests whether a row exists.
					return Provider.ExecuteScalar(cmd) != null;
				}
			}
			catch (DbProviderException e)
			{
				throw new CPObjectPersistenceException(e.Message, e);
			}
		}
		public void UpdateStatus(long id, JobStatus status, string name = null)
		{
			var update = new SqlUpdate("JobInfo");
			
			update.AddSet("Status", status.GetDescription());

			if(status == JobStatus.Running)
			{
				update.AddSet("StartTime", DateTime.UtcNow);
			}
			
			// Only Completed and Failed get an EndTime here; Terminated, Canceled and the other
			// end states keep whatever EndTime was stored before.
			if(status == JobStatus.Completed || status == JobStatus.TerminatedDueToError)
			{
				update.AddSet("EndTime", DateTime.UtcNow);
			}

			if(!string.IsNullOrWhiteSpace(name))
			{
				update.AddSet("Name", name);
			}

			update.Where.AddBinaryExpression("Id", id, SqlBinaryOperatorType.Equal);
			var sql = GenerateSql(update);
			
			Provider.ExecuteNonQuery(sql, DbInfo);
		}

		public void DeleteDayOldAsyncJobInfos(DateTime deleteJobsOlderThan)
		{
			var delete = new SqlDelete("JobInfo");
			
			var subq = new SqlSubquery {SubQuery = GetSubQueryForIdsFromJobQueue(deleteJobsOlderThan)};
			
			// Rows are removed from JobInfo by Id taken from JobQueue, so it only works where the
			// two tables share the same Id for a job.
			delete.Where.AddExpression(new SqlBinaryOperator(new SqlColumn("Id"), subq, SqlBinaryOperatorType.In), SqlBinaryOperatorType.And);
			
			var sql = GenerateSql(delete);
			Provider.ExecuteNonQuery(sql, DbInfo);
		}
		
		private SqlQuery GetSubQueryForIdsFromJobQueue(DateTime deleteJobsOlderThan)
		{
			var query = new SqlQuery();
			query.Select.AddColumn("Id");
			query.From = new SqlFrom(new TableInfo("JobQueue"));
			
			query.Where.AddBinaryExpression(new SqlColumn("ProcessType"), ServerJobType.Job.ToString(), SqlBinaryOperatorType.Equal);
			// The comparison is strict, so a row created exactly at the cutoff is kept.
			query.Where.AddBinaryExpression(new SqlColumn("CreateDtTm"), deleteJobsOlderThan, SqlBinaryOperatorType.LessThan);
			
			return query;
		}

		public JobInfo[] GetJobInfosFromScheduledTaskId(long[] scheduledTaskIds, JobListFilter filters)
		{
			string BuildQuery(JobListFilter filter, long[] ScheduledTaskIds)
			{
				SqlQuery sqlQuery = GetJobInfoListQuery(filter.VirtualDataModelId != default, false);

				if (filter.VirtualDataModelId != default)
				{
					AddScheduledTaskJoin(sqlQuery);
				}

				filter.DbInfo = DbInfo;
				filter.GetWhereClause(sqlQuery);
				filter.GetSortClause(sqlQuery);

				if (filter.Count != 0)
				{
					sqlQuery.Topn = new SqlTopn(filter.Count);
				}

				AddProcessTypeClause(sqlQuery);

				// An empty id list adds no ScheduledTaskId filter, so all scheduled tasks are
				// returned, not none.
				if (ScheduledTaskIds.Length != 0)
				{
					var listIds = new SqlInList(ScheduledTaskIds.Cast<object>(), DataType.Integer);
					sqlQuery.Where.AddBinaryExpression("ScheduledTaskId", listIds, SqlBinaryOperatorType.In);
				}

				sqlQuery.OrderBy.AddColumn("Id", null, true);

				var sql = GenerateSql(sqlQuery);
				return sql;
			}

			var sql = BuildQuery(filters, scheduledTaskIds);
			return RunJobInfoListQuery(filters, sql);
		}

		private static JobStatusDTO FillStatusInfo(IDataReader reader)
		{
			JobStatusDTO info = new JobStatusDTO
			{
				Id = Convert.ToInt64(reader["Id"]),              // Job Id
				Status = Convert.ToString(reader["Status"]),     // Job Status: Queued, Running
			};
			return info;
		}

		/// <summary>
		/// Returns running and queued job count
		/// </summary>
		/// <returns>JobCount</returns>
		public JobCountDTO GetJobCount()
		{
			using (IDbConnection conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.ReportingRead))
			{
				var query = new SqlQuery() { Select = new SqlSelect() };
				query.From = new SqlFrom(new TableInfo("JobInfo"), null);
				query.Select.AddColumn("Id");
				query.Select.AddColumn("Status");

				query.Where.AddBinaryExpression(new SqlColumn("Status"), 
					new SqlInList(new[] { JobStatus.Queued, JobStatus.Running }.Select(t => t.ToString()), DataType.String), 
					SqlBinaryOperatorType.In);

				var sql = GenerateSql(query);

				using (IDbCommand cmd = Provider.CreateCommand(sql, conn))
				{

					cmd.CommandTimeout = DbInfo.CommandTimeOut;
					long runningJobs = 0, queuedJobs = 0;
					using (var reader = Provider.ExecuteReader(cmd))
					{
						while (reader.Read())
						{
							var info = FillStatusInfo(reader);
						
							if (info.Status == JobStatus.Running.ToString())
		                        runningJobs++;
							else if (info.Status == JobStatus.Queued.ToString())
		                        queuedJobs++;
						}
						return new JobCountDTO(){RunningJobs = runningJobs, QueuedJobs = queuedJobs};
					}
				}
			}
		}


		#region IScheduleLogPersister Implementation
		public IScheduleLogItem CreateLogItem()
		{
			return new JobInfo();
		}

		IScheduleLogItem IScheduleLogPersister.Load(long id)
		{
			return Load(id);
		}

		void IScheduleLogPersister.Save(IScheduleLogItem item)
		{
			using (var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.ReportingWrite))
			{
				// A non-JobInfo item becomes null through the as-cast before it is saved.
				base.Save(item as JobInfo, connection);
			}
		}

		public IScheduleLogItem CreateLogItem(IScheduledJob item)
		{
			var jobInfo = new JobInfo();
			
			if(item != null)
			{
				jobInfo.ScheduleItemId = item.Id;
				jobInfo.Name = item.FilePath;
			}
			
			return jobInfo;
		}
		#endregion
	}
}
