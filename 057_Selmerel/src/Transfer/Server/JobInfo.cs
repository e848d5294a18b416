using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server;

public class JobInfoPersisterWithParams(DatabaseInfo dbInfo, bool createUpdateCommand = false) : DbPersisterWithParams<JobInfo>(dbInfo, createUpdateCommand, false, false)
{
}

internal class PreviewJobInfoPersister(DatabaseInfo dbInfo, bool createUpdateCommand = false) : DbPersisterWithParams<PreviewJobInfo>(dbInfo, createUpdateCommand, false, false)
{
}


internal class JobStatusDTO
{
    public long Id { get; set; }
    public string Status { get; set; }
}

public class JobInfoPurge
{
    private int DeleteChunkSize { get; }
    private int TimeoutInSeconds { get; }
    private DatabaseInfo DbInfo { get; }
    private IDbProvider Provider => DbInfo.GetProvider();
    private Action<ServerEventSeverity, string> RaiseEvent { get; }

    public JobInfoPurge(DatabaseInfo dbInfo, int deleteChunkSize = 1000, int timeoutInSeconds = 60, Action<ServerEventSeverity, string> raiseEvent = null)
    {
        DbInfo = dbInfo;
        // Values below 1000 are raised to 1000, so every DELETE removes at most this many rows and
        // never fewer than 1000 per chunk.
        DeleteChunkSize = Math.Max(1000, deleteChunkSize);
        RaiseEvent = raiseEvent;
        TimeoutInSeconds = timeoutInSeconds;
    }

    ///<summary>
    /// Deletes job infos older than the given number of days.
    /// Retries the operation up to 3 times in case of errors.
    ///</summary>
    ///<param name="numberOfDays">Number of days beyond which job infos should be deleted.</param>
    ///<returns>Total number of job infos deleted.</returns>
    public int DeleteJobsOlderThanDays(int numberOfDays)
    {
        // Purges are limited to the Done group. Rows queued before now minus numberOfDays
        // match; a value of 30 at noon gives a cutoff 30 days earlier at noon.
        var jobListFilter = new JobListFilter 
        { 
            MaxQueuedTime = DateTime.UtcNow.AddDays(-numberOfDays),
            JobStatus = JobStatusGroups.Done
        };
        
        const int maxRetries = 3;
        // Makes three attempts in total. The last failure is rethrown, and each earlier failure
        // waits 500 ms before the next attempt, blocking the calling thread.
        for (int i = 0; i < maxRetries; i++)
        {
            try
            {
                var result = DeleteJobInfos(jobListFilter);
                return result;
            }
            catch (Exception)
            {
                if (i == maxRetries - 1)
                    throw;
                
                // Wait before retry
                System.Threading.Tasks.Task.Delay(500).Wait();
            }
        }
        
        // Reached only when maxRetries is zero, because every attempt either returns or rethrows.
        return 0;
    }

    #region Helper Methods

    private string GenerateSql(SqlBase sql)
    { 
        var gen = DbInfo.CreateSqlCodeGenerator(sql);
        return gen.GenerateSql();
    }

    private string BuildDeleteSubqueryForDependent(string tableName, string fieldName)
    {
        var delete = BuildDeleteStatement(tableName);
        
        var selectQuery = new SqlQuery("JobQueue");
        // READPAST skips locked JobQueue rows, so the NOT IN list leaves out ids that are locked
        // at that moment.
        selectQuery.From.AddHints("READPAST");
        selectQuery.Select.AddColumn("Id", "JobQueue");
        
        var subquery = new SqlSubquery { SubQuery = selectQuery };
        delete.Where.AddExpression(new SqlBinaryOperator(new SqlColumn(fieldName), subquery, SqlBinaryOperatorType.NotIn), SqlBinaryOperatorType.And);

        return GenerateSql(delete);
    }

    private SqlDelete BuildDeleteStatement(string tableName)
    {
        // TOP n bounds each statement to DeleteChunkSize rows. Callers must loop until zero rows
        // are affected to remove all matches.
        var delete = new SqlDelete { Table = new SqlTable { Name = tableName }, Topn = new SqlTopn { Count = DeleteChunkSize } };
        return delete;
    }

    private string BuildDeleteWithSubquery(string tableName, string fieldName, SqlQuery subquery)
    {
        var delete = BuildDeleteStatement(tableName);
        delete.Where.AddBinaryExpression(new SqlColumn(fieldName), new SqlSubquery { SubQuery = subquery }, SqlBinaryOperatorType.In);
        return GenerateSql(delete);
    }

    #endregion

    public int DeleteJobInfos(JobListFilter filter)
    {
        return DeleteJobInfos(filter, null);
    }

    public int DeleteJobInfos(JobListFilter filter, PartitionPurgePerformanceTracker performanceTracker)
    {
        performanceTracker?.RecordEvent("Starting DeleteJobInfos - checking if partition purge can be used");
        
        // Check if we can use the partition purge approach
        // Partition purge is used when we're purging based on MaxQueuedTime and either:
        // - Purging all jobs (JobStatus = All)
        // - Purging finished jobs (JobStatus = Done) 
        var canUsePartitionPurge = filter.MaxQueuedTime != DateTime.MinValue &&
                                   (filter.JobStatus == JobStatusGroups.All ||
                                    filter.JobStatus == JobStatusGroups.Done ||
                                    filter.JobStatus == JobStatusGroups.All);

        // Check for running jobs in the date range - fall back to row-based deletion to preserve them
        if (canUsePartitionPurge)
        {
            performanceTracker?.RecordEvent("Checking for running jobs in purge range");
            var overlapCheckStart = DateTime.UtcNow;
            // Dropping a partition removes every row in it regardless of status, so any running
            // job older than the cutoff rules out partition purge.
            var hasRunningJobs = HasRunningJobsInPurgeRange(filter.MaxQueuedTime);
            var overlapCheckElapsed = (DateTime.UtcNow - overlapCheckStart).TotalMilliseconds;
            performanceTracker?.RecordEvent($"Running jobs check completed in {overlapCheckElapsed:F2}ms (found: {hasRunningJobs})");
            
            if (hasRunningJobs)
            {
                RaiseEvent?.Invoke(ServerEventSeverity.Info, "Found running jobs in purge date range. Falling back to row-based deletion to preserve them.");
                canUsePartitionPurge = false;
            }
        }

        if (canUsePartitionPurge)
        {
            // Returns the number of partitions dropped, not rows, so callers get a different unit
            // depending on the path taken.
            return DeleteJobInfosByPartition(filter, performanceTracker);
        }
        else
        {
            return DeleteJobInfosByStatus(filter, performanceTracker);
        }
    }

    /// <summary>
    /// Deletes stale/completed jobs by dropping expired partitions of the job tables.
    /// </summary>
    private int DeleteJobInfosByPartition(JobListFilter filter, PartitionPurgePerformanceTracker performanceTracker)
    {
        RaiseEvent?.Invoke(ServerEventSeverity.Info, "Starting stale job purge using partition-based approach.");
        performanceTracker?.RecordEvent("Starting partition-based purge");

        try
        {
            // Create partition manager
            performanceTracker?.RecordEvent("Creating TablePartitionManager");
            var partitionManager = new Selmerel.Core.Database.TablePartitionManager(DbInfo);

            // Get schema from DbInfo
            var schema = DbInfo.TableSchema ?? string.Empty;

            // The MaxQueuedTime is typically "X days ago" - partitions older than this date should be dropped
            var cutoffDate = filter.MaxQueuedTime.Date;
            performanceTracker?.RecordEvent($"Cutoff date: {cutoffDate:yyyy-MM-dd}, Schema: {schema}");

            // Drop expired partitions for all job-related tables
            var totalPartitionsDropped = DropExpiredPartitions(partitionManager, schema, cutoffDate, performanceTracker);

            performanceTracker?.RecordEvent($"Partition purge completed: {totalPartitionsDropped} partitions dropped");
            return totalPartitionsDropped;
        }
        catch (Exception ex)
        {
            performanceTracker?.RecordEvent($"Partition purge error: {ex.Message}");
            RaiseEvent?.Invoke(ServerEventSeverity.Error, "Server stale job purge error: " + ex.Message);
            // The failure is reported through RaiseEvent and the tracker before being wrapped, so
            // callers see a TransferException and never the provider exception.
            throw new TransferException(ex);
        }
    }

    /// <summary>
    /// Deletes jobs by status using row-based DELETE statements.
    /// This approach is used when partition-based purging is not possible.
    /// </summary>
    private int DeleteJobInfosByStatus(JobListFilter filter, PartitionPurgePerformanceTracker performanceTracker)
    {
        RaiseEvent?.Invoke(ServerEventSeverity.Info, "Starting job deletion using DELETE statements.");
        performanceTracker?.RecordEvent("Starting row-based deletion");

        try
        {
            // Build the subquery to get jobs to delete
            performanceTracker?.RecordEvent("Building job info subquery");
            var jobInfoSubquery = BuildJobInfoSubquery(filter);

            // Execute deletion in chunks
            performanceTracker?.RecordEvent("Starting chunked deletion");
            var totalDeleted = DeleteJobsInChunks(jobInfoSubquery);
            performanceTracker?.RecordEvent($"Row-based deletion completed: {totalDeleted} jobs deleted");

            RaiseEvent?.Invoke(ServerEventSeverity.Info, $"Job deletion completed. Total {totalDeleted} jobs deleted.");
            return totalDeleted;
        }
        catch (Exception ex)
        {
            performanceTracker?.RecordEvent($"Row-based deletion error: {ex.Message}");
            RaiseEvent?.Invoke(ServerEventSeverity.Error, "Job deletion error: " + ex.Message);
            throw new TransferException(ex);
        }
    }

    /// <summary>
    /// Drops partitions for all job-related tables that are older than the cutoff date.
    /// </summary>
    private int DropExpiredPartitions(
        Selmerel.Core.Database.TablePartitionManager partitionManager,
        string schema,
        DateTime cutoffDate,
        PartitionPurgePerformanceTracker performanceTracker)
    {
        performanceTracker?.RecordEvent("Creating TableInfo objects for all tables");
        var aggregateLogAction = performanceTracker != null
            ? (Action<string>)(msg => performanceTracker.RecordEvent(msg))
            : null;

        // Dependent tables are listed before JobInfo so child partitions are dropped before their
        // parent rows.
        var jobTables = new[] { "JobTrace", "JobData", "JobQueue", "JobInfo" };
        var partitionDropCounts = new Dictionary<string, int>();
        var partitionDropTimings = new Dictionary<string, double>();

        int totalPartitionsDropped = 0;

        foreach (var tableName in jobTables)
        {
            performanceTracker?.RecordEvent($"Dropping expired partitions for {tableName}");
            var dropPartitionsStart = DateTime.UtcNow;

            var tableInfo = new TableInfo(tableName, schema);

            // Drop partitions
            var partitionsDropped = partitionManager.DropExpiredPartitions(
                tableInfo,
                cutoffDate,
                aggregateLogAction);

            var dropPartitionsElapsed = (DateTime.UtcNow - dropPartitionsStart).TotalMilliseconds;

            partitionDropCounts[tableName] = partitionsDropped;
            partitionDropTimings[tableName] = dropPartitionsElapsed;
            totalPartitionsDropped += partitionsDropped;

            performanceTracker?.RecordEvent(
                $"Completed partition drop for {tableName}: {partitionsDropped} partitions dropped in {dropPartitionsElapsed:F2}ms");

            RaiseEvent?.Invoke(
                ServerEventSeverity.Info,
                $"Server stale job purge completed for {tableName}. Total {partitionsDropped} partitions dropped.");
        }

        var partitionCountSummary = string.Join(", ", partitionDropCounts.Select(r => $"{r.Key}: {r.Value}"));
        var partitionTimingSummary = string.Join(", ", partitionDropTimings.Select(t => $"{t.Key}: {t.Value:F2}ms"));

        performanceTracker?.RecordEvent(
            $"All partition drops completed. Total: {totalPartitionsDropped} partitions ({partitionCountSummary}). Timings: {partitionTimingSummary}");

        return totalPartitionsDropped;
    }

    private int DeleteJobsInChunks(SqlQuery jobInfoSubquery)
    {
        int totalDeleted = 0;
        int deletedItems;
    
        // Each pass clears all dependent rows of the matching jobs, chunk by chunk, and then one
        // chunk from JobInfo. The loop stops only when a JobInfo delete affects no rows.
        do
        {
            // Delete from dependent tables first
            DeleteJobTrace(jobInfoSubquery);
            DeleteJobData(jobInfoSubquery);
            DeleteJobQueue(jobInfoSubquery);
            
            // Finally delete from main table
            deletedItems = DeleteJobInfo(jobInfoSubquery);
            
            totalDeleted += deletedItems;

        } while (deletedItems > 0);

        return totalDeleted;
    }

    private void DeleteJobTrace(SqlQuery jobInfoSubquery)
    {
        var sqlQuery = new SqlQuery("JobTrace");
        sqlQuery.Select.AddColumn("JobId");
        sqlQuery.Where.AddBinaryExpression("JobId", new SqlSubquery { SubQuery = jobInfoSubquery },
            SqlBinaryOperatorType.In);
        
        var deleteSql = BuildDeleteWithSubquery("JobTrace", "JobId", sqlQuery);
        while (ExecuteDeleteChunk(deleteSql) > 0) { }
    }

    private void DeleteJobData(SqlQuery jobInfoSubquery)
    {
        var sqlQuery = new SqlQuery("JobData");
        sqlQuery.Select.AddColumn("JobSubmissionId");

        // Build a job info subquery selecting JobSubmissionId with the same where clause
        var jobTableSubquery = BuildJobInfoSubquery(new JobListFilter { JobStatus = JobStatusGroups.Done });
        jobTableSubquery.Select.SelectItems.Clear();
        jobTableSubquery.Select.AddColumn("JobSubmissionId");
        // Shares the caller's WHERE object instead of copying it, so both queries select the same
        // job set.
        jobTableSubquery.Where = jobInfoSubquery.Where;
        
        sqlQuery.Where.AddBinaryExpression("JobSubmissionId", new SqlSubquery { SubQuery = jobTableSubquery }, SqlBinaryOperatorType.In);
        
        var deleteSql = BuildDeleteWithSubquery("JobData", "JobSubmissionId", sqlQuery);
        while (ExecuteDeleteChunk(deleteSql) > 0) { }
    }

    private void DeleteJobQueue(SqlQuery jobInfoSubquery)
    {
        var sqlQuery = new SqlQuery("JobQueue");
        sqlQuery.Select.AddColumn("Id");

        sqlQuery.Where.AddBinaryExpression("Id", new SqlSubquery { SubQuery = jobInfoSubquery }, SqlBinaryOperatorType.In);

        var deleteSql = BuildDeleteWithSubquery("JobQueue", "Id", sqlQuery);
        while (ExecuteDeleteChunk(deleteSql) > 0) { }
    }

    private int DeleteJobInfo(SqlQuery jobInfoSubquery)
    {
        var jobDeleteSql = BuildDeleteWithSubquery("JobInfo", "Id", jobInfoSubquery);
        return ExecuteDeleteChunk(jobDeleteSql);
    }

    private int ExecuteDeleteChunk(string deleteSql)
    {
        // Every chunk opens its own connection, so chunks are not wrapped in a shared transaction.
        using (var con = DbInfo.CreateAndOpenConnection(HostConnectionUsage.SaveJobInfo))
        {
            using (var cmd = Provider.CreateCommand(deleteSql, con))
            {
                cmd.CommandTimeout = TimeoutInSeconds;
                return Provider.ExecuteNonQuery(cmd);
            }
        }
    }

    /// <summary>
    /// Checks if there are any running jobs queued before the cutoff date.
    /// If so, we should fall back to row-based deletion.
    /// </summary>
    private bool HasRunningJobsInPurgeRange(DateTime cutoffDate)
    {
        try
        {
            // Query for running jobs specifically
            var sqlQuery = new SqlQuery("JobInfo");
            sqlQuery.Select.AddConstantColumn("1");
            
            // Filter for jobs queued before cutoff date
            sqlQuery.Where.AddBinaryExpression("CreateDtTm", cutoffDate, SqlBinaryOperatorType.LessThan);
            
            // Check for running job status conditions
            sqlQuery.Where.AddExpression(JobInfoPersister.RunningJobFilter(), SqlBinaryOperatorType.And);
            
            sqlQuery.Topn = new SqlTopn(1); // Only need to know if one exists
            
            var sql = GenerateSql(sqlQuery);
            
            using (var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.ManageTransferJobs))
            using (var command = Provider.CreateCommand(sql, connection))
            {
                command.CommandTimeout = TimeoutInSeconds;
                var result = Provider.ExecuteScalar(command);
                // TOP 1 of a constant column returns null or DBNull when no row exists, and 1 when
                // at least one running job matches.
                return result != null && result != DBNull.Value;
            }
        }
        catch (Exception ex)
        {
            RaiseEvent?.Invoke(ServerEventSeverity.Warning, $"Failed to check for running jobs in purge range: {ex.Message}. Falling back to row-based deletion.");
            // If we can't check for running jobs, err on the side of safety and don't use partition purge
            return true;
        }
    }

    /// <summary>
    /// Builds the base query to select job IDs that qualify for deletion.
    /// </summary>
    private SqlQuery BuildJobInfoSubquery(JobListFilter filter, string alias = null)
    {
        // Changes the caller's filter: the alias, DbInfo and, below, JobStatus are written back
        // onto the passed object.
        filter.JobInfoAlias = alias;

        // Validate job status for runtime
        if (filter.JobIds.Count == 0 && 
            (filter.JobStatus == JobStatusGroups.All || 
             filter.JobStatus == JobStatusGroups.Running || 
             filter.JobStatus == JobStatusGroups.WithoutError))
        {
            throw new TransferException(Selmerel.Localization.Localizable.Messages.CannotDeleteJobInformationForJobsThatAreRunning.Text);
        }

        // Default to Done for delete operations (excluding Running)
        if (filter.JobStatus != JobStatusGroups.Running)
        {
            filter.JobStatus = JobStatusGroups.Done;
        }

        var sqlQuery = new SqlQuery("JobInfo");
        
        filter.DbInfo = DbInfo;
        filter.GetWhereClause(sqlQuery);

        if (filter.JobStatus == JobStatusGroups.Running)
        {
            // For Running, only top-level jobs (ParentId IS NULL) are selected.
            sqlQuery.Where.AddBinaryExpression("ParentId", new SqlNull(), SqlBinaryOperatorType.Equal);
        }

        sqlQuery.From.AddHints("READPAST");

        sqlQuery.Select.AddColumn("Id");

        return sqlQuery;
    }
}
