/*
 * Builds SQL queries over the JobInfo table for a multi-tenant persister and reads a single job's
 * status. The short query selects a fixed column set under a NOLOCK hint, ordered by Id. It is
 * filtered by an expression that is built once per instance and reused. GetJobStatus runs its own
 * scalar query on a new connection and maps the returned text to a JobStatus.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Oql
{
	public partial class JobInfoShortPersister2 : MultiTenantDbPersisterWithParams<JobInfoShort>
	{
		private SqlBinaryOperator _filterExpression;

		public JobInfoShortPersister2(IReadOnlyList<DatabaseInfo> dbInfos, bool addUpdateDtTmToWhereClause = true) : base(
			dbInfos, addUpdateDtTmToWhereClause)
		{
		}

		/// <summary>
		/// Built on first access and then cached for the lifetime of the persister.
		/// </summary>
		private SqlExpression FilterExpression =>
			_filterExpression ??= (_filterExpression = BuildFilterExpression());

		public SqlQuery BuildJobInfoShortQuery()
		{
			var query = new SqlQuery("JobInfo");
			query.Select.AddColumns("Id", "Name", "Status", "StartTime", "EndTime", "ErrorMessage", "TenantSubdomain");
			query.Where = new() { Expression = FilterExpression };
			query.From.AddHints("NOLOCK");
			query.OrderBy.AddColumn("Id");
			return query;
		}

		public SqlQuery GetJobInfoListQuery(bool forVirtualDm = false)
		{
			var query = new SqlQuery("JobInfo")
			{
				Select =
				{
					DefaultTableAlias = "JobInfo"
				}
			};

			query.Select.AddColumns(
			"Id", 
			"Name", 
			"Description",
			"ScheduledTaskId",
			"UserId",
			"StartTime",
			"EndTime", 
			"Status",
			"NotificationStatus", 
			"ErrorMessage", 
			"ParentId",
			"RecordsRead",
			"ProcessType",
			"Priority", 
			"JobGroup",
			"RecordsWithErrors",
			"RecordsWithWarnings",
			"ServerName",
			"TenantSubdomain",
			"QueuedTime",
			"SessionId"
			);

			if (forVirtualDm)
			{
				// The virtual-model columns are added after the default alias switches to
				// ScheduledTask, while the columns above were added under JobInfo.
				query.Select.DefaultTableAlias = "ScheduledTask";
				query.Select.AddColumns("VirtualModelId", "VirtualModelEntity", "VirtualModelCacheType");
			}

			return query;
		}
		
		public JobStatus GetJobStatus(long jobId)
		{
			try
			{
				var query = new SqlQuery("JobInfo");
				query.Select.AddColumn("Status");
				query.From.AddHints("NOLOCK");
				query.Where.AddBinaryExpression(new SqlColumn("Id"), new SqlConstant
				{
					DataType = DataType.Integer,
					Value = jobId
				});

				using var conn = DbInfo.CreateAndOpenConnection();
				var val = Provider.ExecuteScalar(Provider.CreateSqlCodeGenerator(query, DbInfo).GenerateSql(), conn)?.ToString();

				// An empty or missing Status, or a CPException, yields Unknown; other exceptions
				// propagate to the caller.
				if (string.IsNullOrWhiteSpace(val))
					return JobStatus.Unknown;
				return (JobStatus)EnumProcessor.GetValueForDescription(typeof(JobStatus), val);
			}
			catch (CPException)
			{
				return JobStatus.Unknown;
			}
		}

		private SqlBinaryOperator BuildFilterExpression()
		{
			// Combines as (running-or-queued AND UpdateDtTm at or after the provider's
			// UTC-now-minus-10 expression) OR ParentId = 0. Top-level jobs therefore match in any
			// status, while child jobs match only while active and recently updated.
			var clause = JobInfoPersister.GetRunningOrQueuedInClause();
			var dateClause = new SqlBinaryOperator(new SqlColumn("UpdateDtTm"), new SqlSnippetExpression(Provider.GetUtcNowMinusIntervalScript(10)), SqlBinaryOperatorType.LargerThanOrEqual);
			var statusClause = new SqlParantheses(new SqlBinaryOperator(clause, dateClause, SqlBinaryOperatorType.And));
			var parentIdCheckClause = new SqlBinaryOperator(new SqlColumn("ParentId"), 
				new SqlConstant(0, DataType.Integer), SqlBinaryOperatorType.Equal);
			var finalExpression = new SqlBinaryOperator(statusClause, parentIdCheckClause, SqlBinaryOperatorType.Or);
			return finalExpression;
		}
	}
}
