/*
 * Stores job trace items through the shared persister base and supplies database-specific SQL for
 * them. The base adds a row count and a runner for multi-statement scripts. The SQL Server and
 * SQLite subclasses each produce a recursive query that finds a job and all its descendants, and
 * the SQLite one can also create a new trace database file.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Oql;
using Selmerel.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Transfer;

namespace Selmerel.Transfer
{
	public abstract class TracePersisterBase : DbPersister2<TraceItem>
	{
		protected TracePersisterBase(DatabaseInfo dbInfo) : base(dbInfo, true)
		{
		}

		public int GetRowCount(string whereClause = null)
		{
			string sql = "SELECT COUNT(*) FROM JobTrace";
			// whereClause is appended as raw SQL; null or blank counts every row.
			if (!string.IsNullOrWhiteSpace(whereClause))
				sql += "\nWHERE " + whereClause;

			using (var conn = DbInfo.CreateAndOpenConnection(HostConnectionUsage.Operation))
			{
				return Convert.ToInt32(Provider.ExecuteScalar(sql, conn));
			}
		}

		protected void RunScript(IEnumerable<string> script)
		{
			// Blank statements are skipped and each remaining one runs on its own.
			foreach (var sql in script.Where(item => !string.IsNullOrWhiteSpace(item)))
				Provider.ExecuteNonQuery(sql, DbInfo);
		}

		public abstract string GetHierarchyFilter(long parentId);
	}

	public class TracePersisterSqlServer : TracePersisterBase
	{
		public TracePersisterSqlServer(DatabaseInfo dbInfo) : base(dbInfo)
		{
		}

		public override string GetHierarchyFilter(long parentId)
		{
			// Returns a full statement: every job below parentId found by walking ParentJobId
			// links, plus parentId itself; with jobs 1→2→3 and parentId 1 the result holds 1, 2
			// and 3.
			return $@" WITH 
            child_jobs(JobId) AS (
            SELECT JobId FROM JobTrace WHERE ParentJobid = {parentId}
            UNION ALL
                SELECT JobTrace.Jobid 
                FROM JobTrace, child_jobs
                WHERE JobTrace.ParentJobId=child_jobs.JobId
            )
            SELECT child_jobs.JobId from child_jobs
            UNION SELECT {parentId}";
		}
	}

	public class TracePersisterSqlite : TracePersisterBase
	{
		public TracePersisterSqlite(DatabaseInfo dbInfo) : base(dbInfo)
		{
		}

		public void CreateDatabase(string filePath)
		{
			var provider = (SqliteDbProvider)Provider;

			// Check if the database file exists
			if (filePath.FileExists())
			{
				// An existing file is left as it is; WAL mode, table and index are applied only to
				// a newly created file.
				return;
			}

			// Create the new sqlite database
			provider.CreateDatabase(filePath);

			// Set it to WAL mode
			RunScript(new[] { "PRAGMA journal_mode=WAL" });

			// Create schema
			var table = typeof(TraceItem).CreatePersistableTable(provider);
			var script = provider.GetCreateTableScript(table, false);
			RunScript(script);

			// Index on ParentJobId then JobId, matching the recursive child lookup.
			var index = new Selmerel.Core.Index { Name = "Idx1", TableName = table.Name };
			index.AddColumn("ParentJobId");
			index.AddColumn("JobId");
			var createIndex = provider.GetCreateIndexScript(index);
			RunScript([createIndex]);
		}

		public override string GetHierarchyFilter(long parentId)
		{
			// Unlike the SQL Server version, this returns a predicate, JobId IN (...), ready for a
			// WHERE clause.
			var prefix = $@"JobId IN (
            WITH RECURSIVE
            child_jobs(JobId) AS (
            SELECT JobId from JobTrace where ParentJobid is {parentId}
            UNION
                SELECT JobTrace.Jobid 
                FROM JobTrace, child_jobs
                WHERE JobTrace.ParentJobId=child_jobs.JobId
        )
        SELECT child_jobs.JobId from child_jobs
        UNION SELECT {parentId} ) ";
			return prefix;
		}
	}
}
