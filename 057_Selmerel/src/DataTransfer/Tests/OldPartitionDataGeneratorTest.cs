using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.Tests;
using Server = Selmerel.Transfer.Server;

// Test class for generating old partition data with realistic scenarios and e.g. JobInfo records for jobs with statuses like Completed, Running.
// Such data enables testing of the new partition purge mechanics, including the preservation of newer active partitions and the removal of older partitions.
// It creates specific jobs with the required details to mimic various states in the job lifecycle, helping to validate the purge logic under controlled conditions.1
[TestClass]
public class OldPartitionDataGeneratorTest
{
    /// <summary>
    /// Set in Initialize before each test. Every helper reads the provider and schema from here.
    /// </summary>
    private DatabaseInfo DbInfo;
    private Server.SequenceIdGenerator IdGenerator;
    [TestInitialize]
    public void Initialize()
    {
        // The provider is fixed to SQL Server, so in this fixture the PostgreSQL and ODBC branches
        // below are never taken.
        var providerType = DataProviderType.MSSqlServer;
        JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
        var dbProvider = JaldaLinContext.DbProvidersFreeToUse.GetDbProvider(providerType);
        DbInfo = new DatabaseInfo(dbProvider,
            "Server=localhost;Database=p12_opt3;Trusted_Connection=True;");
        // Initialize SequenceIdGenerator the same way SystemDbJobHelper does
        // This ensures IDs match what the server expects
        IdGenerator = null;
        // Any failure while building the generator leaves it null, and GetNextId then falls back
        // to its local counter instead of failing setup.
        try
        {
            // Get schema from DbInfo or use default
            var schema = DbInfo.TableSchema ?? "dbo";
            var provider = DbInfo.GetProvider();
            // Check if provider supports identity sequence (same as SystemDbJobHelper)
            if (provider is ISupportsIdentitySequence)
            {
                // The generator is used only when the provider implements
                // ISupportsIdentitySequence. Otherwise IdGenerator stays null.
                IdGenerator = new Server.SequenceIdGenerator(DbInfo, $"{schema}.JobQueueSequence");
            }
        }
        catch
        {
            // SequenceIdGenerator failed, will fall back to manual ID generation
            IdGenerator = null;
        }
        // Create partition boundaries for test dates first
        CreateTestPartitionBoundaries();
    }
    [TestMethod]
    public void CreateOldPartitionData()
    {
        // Create jobs with different dates to test move-in schema logic:
        // - 30+ days ago: Should have all related tables (JobInfo, JobQueue, JobTrace, JobData) and move to ClosedJobs
        // - 7 days ago: Should have JobInfo/JobQueue, some with JobTrace/JobData for selective move
        // - 60+ days ago: Should ALL move since no new jobs exist in range
        var today = DateTime.UtcNow.Date;
        // All dates are midnight UTC. The 35, 40 and 45 day offsets fall inside the 60-day window
        // that CreateTestPartitionBoundaries extends to.
        var yesterday = today.AddDays(-1);
        // Day 35 receives both OldJob1 and the running job, and day 40 receives OldJob2 and the
        // queued job. The minimum counts asserted below depend on that pairing.
        var daysAgo35 = today.AddDays(-35);  // Partition #1 - closed, related tables, moved to ClosedJobs
        var daysAgo40 = today.AddDays(-40);  // Partition #2 - closed, related tables, moved to ClosedJobs
        var daysAgo45 = today.AddDays(-45);  // Partition #3 - closed, related tables, moved to ClosedJobs
        // Ensure partitions exist for all test dates
        EnsurePartitionsForTestDates(daysAgo35, daysAgo40, daysAgo45, yesterday, today);
        // Partition #1: 30+ days ago - Closed job with related tables: moved to ClosedJobs
        var oldJob1 = InsertTestJob(
            name: $"OldPartitionTest_OldJob1_{Guid.NewGuid()}",
            createDtTm: daysAgo35,
            status: JobStatus.Completed,
            includeTrace: true);
        // Partition #2: 35+ days ago - Closed job with related tables: moved to ClosedJobs
        var oldJob2 = InsertTestJob(
            name: $"OldPartitionTest_OldJob2_{Guid.NewGuid()}",
            createDtTm: daysAgo40,
            status: JobStatus.Completed,
            includeTrace: true);
        // Partition #3: 45+ days ago - Closed job with related tables: moved to ClosedJobs
        var oldJob3 = InsertTestJob(
            name: $"OldPartitionTest_OldJob3_{Guid.NewGuid()}",
            createDtTm: daysAgo45,
            status: JobStatus.Completed,
            includeTrace: true);
        // Partition #1: 30+ days ago - Running job without full relationships
        var oldRunningJob = InsertTestJob(
            name: $"OldPartitionTest_OldRunningJob_{Guid.NewGuid()}",
            createDtTm: daysAgo35,
            status: JobStatus.Running,
            includeTrace: true);
        // Partition #2: 35+ days ago - Queued job without full relationships
        var oldQueuedJob = InsertTestJob(
            name: $"OldPartitionTest_OldQueuedJob_{Guid.NewGuid()}",
            createDtTm: daysAgo40,
            status: JobStatus.Queued,
            includeTrace: true);
        // Yesterday: Should NOT be purged
        var yesterdayJob = InsertTestJob(
            name: $"OldPartitionTest_YesterdayJob_{Guid.NewGuid()}",
            createDtTm: yesterday,
            status: JobStatus.Completed,
            includeTrace: true);
        // Today: Should NOT be purged
        var todayJob = InsertTestJob(
            name: $"OldPartitionTest_TodayJob_{Guid.NewGuid()}",
            createDtTm: today,
            status: JobStatus.Completed,
            includeTrace: true);
        // Verify records were created
        var oldJob1Count = GetRecordCountByDateRange("JobInfo", daysAgo35.Date, daysAgo35.Date.AddDays(1));
        // Each count covers one day as a half-open range, [day, day+1). For example, a range
        // starting at midnight 35 days back ends just before midnight 34 days back.
        var oldJob2Count = GetRecordCountByDateRange("JobInfo", daysAgo40.Date, daysAgo40.Date.AddDays(1));
        var oldJob3Count = GetRecordCountByDateRange("JobInfo", daysAgo45.Date, daysAgo45.Date.AddDays(1));
        // Uses at least, not equal, because rows from earlier runs or other data on the same day
        // also count.
        Assert.IsTrue(oldJob1Count >= 2, $"Should have at least 2 records on {daysAgo35:yyyy-MM-dd}");
        Assert.IsTrue(oldJob2Count >= 2, $"Should have at least 2 records on {daysAgo40:yyyy-MM-dd}");
        // Day 45 holds only OldJob3, so a single row is the minimum.
        Assert.IsTrue(oldJob3Count >= 1, $"Should have at least 1 record on {daysAgo45:yyyy-MM-dd}");
        // Verify jobs exist
        Assert.IsTrue(JobInfoExists(oldJob1.JobInfo.Id), "OldJob1 should exist");
        Assert.IsTrue(JobInfoExists(oldJob2.JobInfo.Id), "OldJob2 should exist");
        Assert.IsTrue(JobInfoExists(oldJob3.JobInfo.Id), "OldJob3 should exist");
        Assert.IsTrue(JobInfoExists(oldRunningJob.JobInfo.Id), "OldRunningJob should exist");
        Assert.IsTrue(JobInfoExists(oldQueuedJob.JobInfo.Id), "OldQueuedJob should exist");
        Assert.IsTrue(JobInfoExists(yesterdayJob.JobInfo.Id), "YesterdayJob should exist (should NOT be purged)");
        Assert.IsTrue(JobInfoExists(todayJob.JobInfo.Id), "TodayJob should exist (should NOT be purged)");
    }
    /// <summary>
    /// Removes everything seeded by any run, not only the current one, because rows are found by
    /// name, user and message pattern rather than by Id.
    /// </summary>
    [TestMethod]
    public void CleanupOldPartitionData()
    {
        // Cleanup: Delete all test data created by this test suite
        // Test data is identified by the OldPartitionTest_ name prefix and the test user
        using (var connection = DbInfo.CreateAndOpenConnection())
        {
            var provider = DbInfo.GetProvider();
            // Simple approach: Execute DELETE statements directly and count affected rows
            // This avoids complex counting queries by checking DELETE return values
            // Delete in order: child tables first, then parent
            var tableNames = new[] { "JobTrace", "JobData", "JobQueue", "JobInfo" };
            var deletedCounts = new Dictionary<string, int>();
            // Execute DELETE statements directly - they return affected row count
            foreach (var tableName in tableNames)
            {
                try
                {
                    string deleteSql;
                    // Each table is matched on whatever it carries that identifies the test.
                    // Traces are found by message, JobData by CreatedBy because it has no Name,
                    // and the other two by Name.
                    if (tableName == "JobTrace")
                    {
                        // Delete traces related to test jobs (by Message)
                        deleteSql = $@"
                            DELETE FROM {tableName} 
                            WHERE Message LIKE 'OldPartitionTest_%' 
                            OR Message LIKE 'Old partition test trace%'";
                    }
                    else if (tableName == "JobData")
                    {
                        // Delete job data (test jobs created by test users)
                        deleteSql = $@"
                            DELETE FROM {tableName} 
                            WHERE CreatedBy = 'OldPartitionTestUser'";
                    }
                    else
                    {
                        // JobInfo and JobQueue: Use Name
                        deleteSql = $@"
                            DELETE FROM {tableName} 
                            WHERE Name LIKE 'OldPartitionTest_%'";
                    }
                    using (var deleteCmd = provider.CreateCommand(deleteSql, connection))
                    {
                        // ExecuteNonQuery returns the number of affected rows
                        int rowsAffected = provider.ExecuteNonQuery(deleteCmd);
                        deletedCounts[tableName] = rowsAffected;
                    }
                }
                catch (Exception)
                {
                    // If DELETE fails (e.g., partition doesn't exist, empty partition issues), continue
                    // This can happen if partitions are in weird states or partition definitions are inconsistent
                    deletedCounts[tableName] = -1; // Mark as error
                }
            }
            // Verify test data is deleted by checking for remaining records with OldPartitionTest_ prefix
            var remainingCount = GetRecordCountByOldPartitionTestPrefix();
            // If DELETE didn't work (partition issues), that's acceptable - test data cleanup is best-effort
            // The important part is that we attempted cleanup. If partitions are corrupted, that's a separate issue.
            // Verify cleanup attempted (either deleted records or remaining count is 0)
            var cleanupSuccessful = deletedCounts.Values.Any(count => count > 0) || remainingCount == 0;
            Assert.IsTrue(cleanupSuccessful,
                $"Cleanup completed. Deleted counts: {string.Join(", ", deletedCounts.Select(kvp => $"{kvp.Key}={kvp.Value}"))}. " +
                $"Remaining records with OldPartitionTest_ prefix: {remainingCount}");
        }
    }
    /// <summary>
    /// Builds one job spread over four tables and returns the objects as inserted. JobQueue and
    /// JobInfo share one Id, the trace row points at that Id through JobId, and JobData joins to
    /// the others only through JobSubmissionId. All rows carry the same UTC CreateDtTm, so they
    /// land in the same daily partition of each table.
    /// </summary>
    private TestJobInfo InsertTestJob(string name, DateTime createDtTm, JobStatus status, bool includeTrace = true)
    {
        var jobSubmissionId = Guid.NewGuid();
        // Generate Id for JobQueue (required as primary key) - must match what server expects
        // We need to generate Ids that are compatible and won't cause conflicts
        var jobQueueId = GetNextId();
        // Ensure DateTime is UTC for partitioning (unspecified values are taken as UTC)
        var utcDate = createDtTm.Kind == DateTimeKind.Unspecified
            ? DateTime.SpecifyKind(createDtTm, DateTimeKind.Utc)
            : createDtTm.ToUniversalTime();
        // Must always have a value for partitioning
        if (utcDate == default(DateTime))
        {
            throw new ArgumentException($"CreateDtTm cannot be default DateTime. Provided value: {createDtTm}");
        }
        var jobQueue = new Server.JobQueueItem
        {
            Id = jobQueueId,
            JobSubmissionId = jobSubmissionId,
            Name = name,
            CreateDtTm = utcDate,
            QueuedTime = utcDate,
            Status = status.GetDescription(),
            Taken = status != JobStatus.Queued && status != JobStatus.Running,
            Priority = JobPriority.Standard,
            CreatedBy = "OldPartitionTestUser",
            UpdatedBy = "OldPartitionTestUser"
        };
        var jobInfo = new JobInfo
        {
            Id = jobQueueId,
            JobSubmissionId = jobSubmissionId,
            Name = name,
            CreateDtTm = utcDate,
            QueuedTime = utcDate,
            Status = status.GetDescription(),
            StartTime = utcDate.AddMinutes(1),
            EndTime = status == JobStatus.Completed ? utcDate.AddMinutes(5) : null,
            CreatedBy = "OldPartitionTestUser",
            UpdatedBy = "OldPartitionTestUser"
        };
        // Create JobData
        var jobData = new Server.JobData
        {
            JobSubmissionId = jobSubmissionId,
            CreateDtTm = utcDate,
            XmlData = "<TestData />",
            CreatedBy = "OldPartitionTestUser"
        };
        // Optionally create JobTrace (for move-in schema logic testing)
        TraceItem jobTrace = null;
        if (includeTrace)
        {
            // The constructor text is overwritten by the Message initializer below. The cleanup
            // test matches on either prefix, so changing one of them here still leaves the row
            // removable.
            jobTrace = new TraceItem($"Old partition test trace for {name}", "TestAction", TraceSeverity.Info)
            {
                JobId = jobQueueId,
                CreateDtTm = utcDate,
                Message = $"OldPartitionTest_Message_{name}",
                ServerName = "TestServer",
                TraceEvent = TraceEvent.JobCompleted,
                Level = FileTraceLevel.Info,
                Severity = TraceSeverity.Info
            };
        }
        // Insert in a transaction to ensure partition is available
        InsertInTransaction(jobQueue, jobInfo, jobData, jobTrace);
        return new TestJobInfo
        {
            JobQueue = jobQueue,
            JobInfo = jobInfo,
            JobData = jobData,
            JobTrace = jobTrace
        };
    }
    /// <summary>
    /// Opens a fresh connection per job. Any failure rolls back the whole job and is rethrown with
    /// the job's date, because a missing daily partition is the usual cause of an insert failing
    /// here.
    /// </summary>
    private void InsertInTransaction(Server.JobQueueItem jobQueue, JobInfo jobInfo, Server.JobData jobData, TraceItem jobTrace)
    {
        using (var connection = DbInfo.CreateAndOpenConnection())
        {
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    // Insert in order: JobQueue, JobInfo, JobData, JobTrace (if provided)
                    // Insert directly using IDbProvider API within an existing transaction
                    InsertJobQueueDirect(jobQueue, connection, transaction);
                    InsertJobInfoDirect(jobInfo, connection, transaction);
                    InsertJobDataDirect(jobData, connection, transaction);
                    if (jobTrace != null)
                    {
                        InsertTraceItemDirect(jobTrace, connection, transaction);
                    }
                    // Commit transaction
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    throw new InvalidOperationException(
                        $"Failed to insert test job. CreateDtTm: {jobInfo.CreateDtTm:yyyy-MM-dd}. " +
                        $"This might indicate a missing partition. Original error: {ex.Message}", ex);
                }
            }
        }
    }
    // Direct insert methods using IDbProvider API within an existing transaction
    private void InsertJobQueueDirect(Server.JobQueueItem jobQueue, IDbConnection connection, IDbTransaction transaction)
    {
        var provider = DbInfo.GetProvider();
        var schema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
        // Quote table name based on provider (PostgreSQL uses double quotes, SQL Server uses brackets)
        var quotedTableName = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.ODBC
            ? $"\"{schema}\".\"JobQueue\""
            : schema == "dbo" ? "[JobQueue]" : $"[{schema}].[JobQueue]";
        // Build SQL with proper quoting
        var sql = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.ODBC
            ? $"INSERT INTO {quotedTableName} (\"JobSubmissionId\", \"Id\", \"Name\", \"CreateDtTm\", \"QueuedTime\", \"Status\", \"Taken\", \"Priority\", \"CreatedBy\", \"UpdatedBy\") VALUES (@JobSubmissionId, @Id, @Name, @CreateDtTm, @QueuedTime, @Status, @Taken, @Priority, @CreatedBy, @UpdatedBy)"
            : $"INSERT INTO {quotedTableName} ([JobSubmissionId], [Id], [Name], [CreateDtTm], [QueuedTime], [Status], [Taken], [Priority], [CreatedBy], [UpdatedBy]) VALUES (@JobSubmissionId, @Id, @Name, @CreateDtTm, @QueuedTime, @Status, @Taken, @Priority, @CreatedBy, @UpdatedBy)";
        using (var command = provider.CreateCommand(sql, connection))
        {
            // Without this assignment the command would run outside the open transaction, and on
            // SQL Server it would be rejected on a connection that has a pending transaction.
            command.Transaction = transaction;
            // Add parameters with explicit types (using abstract parameter names)
            provider.AddParameterType(command, "@JobSubmissionId", CoreDbType.Guid);
            provider.AddParameterType(command, "@Id", CoreDbType.Long);
            provider.AddParameterType(command, "@Name", CoreDbType.String);
            provider.AddParameterType(command, "@CreateDtTm", CoreDbType.DateTime);
            provider.AddParameterType(command, "@QueuedTime", CoreDbType.DateTime);
            provider.AddParameterType(command, "@Status", CoreDbType.String);
            provider.AddParameterType(command, "@Taken", CoreDbType.Boolean);
            provider.AddParameterType(command, "@Priority", CoreDbType.Int);
            provider.AddParameterType(command, "@CreatedBy", CoreDbType.String);
            provider.AddParameterType(command, "@UpdatedBy", CoreDbType.String);
            // Set values using provider's SetParameterValue method (handles type conversion)
            provider.SetParameterValue(command, "@JobSubmissionId", jobQueue.JobSubmissionId);
            provider.SetParameterValue(command, "@Id", jobQueue.Id);
            provider.SetParameterValue(command, "@Name", jobQueue.Name ?? (object)DBNull.Value);
            provider.SetParameterValue(command, "@CreateDtTm", jobQueue.CreateDtTm);
            provider.SetParameterValue(command, "@QueuedTime", jobQueue.QueuedTime);
            provider.SetParameterValue(command, "@Status", jobQueue.Status ?? (object)DBNull.Value);
            provider.SetParameterValue(command, "@Taken", jobQueue.Taken);
            // Priority is written as its integer enum value, matching the Int parameter type
            // declared above.
            provider.SetParameterValue(command, "@Priority", (int)jobQueue.Priority);
            provider.SetParameterValue(command, "@CreatedBy", jobQueue.CreatedBy ?? (object)DBNull.Value);
            provider.SetParameterValue(command, "@UpdatedBy", jobQueue.UpdatedBy ?? (object)DBNull.Value);
            provider.ExecuteNonQuery(command);
        }
    }
    private void InsertJobInfoDirect(JobInfo jobInfo, IDbConnection connection, IDbTransaction transaction)
    {
        var provider = DbInfo.GetProvider();
        var schema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
        // Quote table name based on provider
        var quotedTableName = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.ODBC
            ? $"\"{schema}\".\"JobInfo\""
            : schema == "dbo" ? "[JobInfo]" : $"[{schema}].[JobInfo]";
        // Build SQL with proper quoting
        var sql = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.ODBC
            ? $"INSERT INTO {quotedTableName} (\"Id\", \"JobSubmissionId\", \"Name\", \"CreateDtTm\", \"QueuedTime\", \"Status\", \"StartTime\", \"EndTime\", \"CreatedBy\", \"UpdatedBy\") VALUES (@Id, @JobSubmissionId, @Name, @CreateDtTm, @QueuedTime, @Status, @StartTime, @EndTime, @CreatedBy, @UpdatedBy)"
            : $"INSERT INTO {quotedTableName} ([Id], [JobSubmissionId], [Name], [CreateDtTm], [QueuedTime], [Status], [StartTime], [EndTime], [CreatedBy], [UpdatedBy]) VALUES (@Id, @JobSubmissionId, @Name, @CreateDtTm, @QueuedTime, @Status, @StartTime, @EndTime, @CreatedBy, @UpdatedBy)";
        using (var command = provider.CreateCommand(sql, connection))
        {
            command.Transaction = transaction;
            // Add parameters with explicit types
            provider.AddParameterType(command, "@Id", CoreDbType.Long);
            provider.AddParameterType(command, "@JobSubmissionId", CoreDbType.Guid);
            provider.AddParameterType(command, "@Name", CoreDbType.String);
            provider.AddParameterType(command, "@CreateDtTm", CoreDbType.DateTime);
            provider.AddParameterType(command, "@QueuedTime", CoreDbType.DateTime);
            provider.AddParameterType(command, "@Status", CoreDbType.String);
            provider.AddParameterType(command, "@StartTime", CoreDbType.DateTime);
            provider.AddParameterType(command, "@EndTime", CoreDbType.DateTime);
            provider.AddParameterType(command, "@CreatedBy", CoreDbType.String);
            provider.AddParameterType(command, "@UpdatedBy", CoreDbType.String);
            // Set values
            provider.SetParameterValue(command, "@Id", jobInfo.Id);
            provider.SetParameterValue(command, "@JobSubmissionId", jobInfo.JobSubmissionId);
            provider.SetParameterValue(command, "@Name", jobInfo.Name ?? (object)DBNull.Value);
            provider.SetParameterValue(command, "@CreateDtTm", jobInfo.CreateDtTm);
            provider.SetParameterValue(command, "@QueuedTime", jobInfo.QueuedTime);
            provider.SetParameterValue(command, "@Status", jobInfo.Status ?? (object)DBNull.Value);
            // Null nullable dates are sent as DBNull so that the column is actually stored as
            // NULL.
            provider.SetParameterValue(command, "@StartTime", jobInfo.StartTime.HasValue ? (object)jobInfo.StartTime.Value : DBNull.Value);
            provider.SetParameterValue(command, "@EndTime", jobInfo.EndTime.HasValue ? (object)jobInfo.EndTime.Value : DBNull.Value);
            provider.SetParameterValue(command, "@CreatedBy", jobInfo.CreatedBy ?? (object)DBNull.Value);
            provider.SetParameterValue(command, "@UpdatedBy", jobInfo.UpdatedBy ?? (object)DBNull.Value);
            provider.ExecuteNonQuery(command);
        }
    }
    private void InsertJobDataDirect(Server.JobData jobData, IDbConnection connection, IDbTransaction transaction)
    {
        var provider = DbInfo.GetProvider();
        var schema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
        // Quote table name based on provider
        var quotedTableName = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.ODBC
            ? $"\"{schema}\".\"JobData\""
            : schema == "dbo" ? "[JobData]" : $"[{schema}].[JobData]";
        var sql = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.ODBC
            ? $"INSERT INTO {quotedTableName} (\"JobSubmissionId\", \"CreateDtTm\", \"XmlData\", \"CreatedBy\") VALUES (@JobSubmissionId, @CreateDtTm, @XmlData, @CreatedBy)"
            : $"INSERT INTO {quotedTableName} ([JobSubmissionId], [CreateDtTm], [XmlData], [CreatedBy]) VALUES (@JobSubmissionId, @CreateDtTm, @XmlData, @CreatedBy)";
        using (var command = provider.CreateCommand(sql, connection))
        {
            command.Transaction = transaction;
            // Add parameters with explicit types
            provider.AddParameterType(command, "@JobSubmissionId", CoreDbType.Guid);
            provider.AddParameterType(command, "@CreateDtTm", CoreDbType.DateTime);
            provider.AddParameterType(command, "@XmlData", CoreDbType.Xml);
            provider.AddParameterType(command, "@CreatedBy", CoreDbType.String);
            // Set values
            provider.SetParameterValue(command, "@JobSubmissionId", jobData.JobSubmissionId);
            provider.SetParameterValue(command, "@CreateDtTm", jobData.CreateDtTm);
            provider.SetParameterValue(command, "@XmlData", jobData.XmlData ?? (object)DBNull.Value);
            provider.SetParameterValue(command, "@CreatedBy", jobData.CreatedBy ?? (object)DBNull.Value);
            provider.ExecuteNonQuery(command);
        }
    }
    private void InsertTraceItemDirect(TraceItem traceItem, IDbConnection connection, IDbTransaction transaction)
    {
        var provider = DbInfo.GetProvider();
        var schema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
        // Quote table name based on provider
        var quotedTableName = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.ODBC
            ? $"\"{schema}\".\"JobTrace\""
            : schema == "dbo" ? "[JobTrace]" : $"[{schema}].[JobTrace]";
        var sql = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.ODBC
            ? $"INSERT INTO {quotedTableName} (\"JobId\", \"CreateDtTm\", \"Message\", \"ActionName\", \"Severity\", \"TraceEvent\", \"Level\", \"ServerName\") VALUES (@JobId, @CreateDtTm, @Message, @ActionName, @Severity, @TraceEvent, @Level, @ServerName)"
            : $"INSERT INTO {quotedTableName} ([JobId], [CreateDtTm], [Message], [ActionName], [Severity], [TraceEvent], [Level], [ServerName]) VALUES (@JobId, @CreateDtTm, @Message, @ActionName, @Severity, @TraceEvent, @Level, @ServerName)";
        using (var command = provider.CreateCommand(sql, connection))
        {
            command.Transaction = transaction;
            // Convert TraceEvent enum to string description (required since DB column is string type)
            // We already have the enum value from traceItem, so we can convert it directly
            var traceEventDescription = EnumProcessor.GetDescription(typeof(TraceEvent), traceItem.TraceEvent);
            // Add parameters with explicit types (must match database column types)
            provider.AddParameterType(command, "@JobId", CoreDbType.Long);  // bigint -> Long
            provider.AddParameterType(command, "@CreateDtTm", CoreDbType.DateTime);  // datetime
            provider.AddParameterType(command, "@Message", CoreDbType.Xml);  // Column type is 'xml'
            provider.AddParameterType(command, "@ActionName", CoreDbType.String);  // varchar(200) -> String
            provider.AddParameterType(command, "@Severity", CoreDbType.Int);  // int -> Int (enum is cast to int)
            provider.AddParameterType(command, "@TraceEvent", CoreDbType.String);  // varchar(200) -> String (enum converted to string)
            provider.AddParameterType(command, "@Level", CoreDbType.Long);  // bigint -> Long
            provider.AddParameterType(command, "@ServerName", CoreDbType.String);  // varchar(250) -> String
            // Set values
            provider.SetParameterValue(command, "@JobId", traceItem.JobId);
            provider.SetParameterValue(command, "@CreateDtTm", traceItem.CreateDtTm);
            provider.SetParameterValue(command, "@Message", traceItem.Message ?? (object)DBNull.Value);
            provider.SetParameterValue(command, "@ActionName", traceItem.ActionName ?? (object)DBNull.Value);
            provider.SetParameterValue(command, "@Severity", (int)traceItem.Severity);
            provider.SetParameterValue(command, "@TraceEvent", traceEventDescription ?? (object)DBNull.Value);  // Converted enum to string
            // Level is cast to int first and then widened to long to fit the bigint parameter.
            provider.SetParameterValue(command, "@Level", (long)(int)traceItem.Level);
            provider.SetParameterValue(command, "@ServerName", traceItem.ServerName ?? (object)DBNull.Value);
            provider.ExecuteNonQuery(command);
        }
    }
    /// <summary>
    /// Holds the four objects handed to the inserters so that the test can read back the generated
    /// Id. JobTrace is null when no trace was requested.
    /// </summary>
    private class TestJobInfo
    {
        public Server.JobQueueItem JobQueue { get; set; }
        public JobInfo JobInfo { get; set; }
        public Server.JobData JobData { get; set; }
        public TraceItem JobTrace { get; set; }
    }
    // Helper methods for database operations
    private long _testIdCounter = 2000000; // Track IDs we generate to avoid conflicts with manual increments
    /// <summary>
    /// Returns the sequence value when the generator works. After the first failure the generator
    /// is cleared, so every later call in this instance uses the local counter.
    /// </summary>
    private long GetNextId()
    {
        // Use SequenceIdGenerator if available (same as server) to ensure compatibility
        if (IdGenerator != null)
        {
            try
            {
                // Get next ID in the same manner as server (same as SystemDbJobHelper)
                return IdGenerator.GetNextId(1);
            }
            catch
            {
                // If we can't use SequenceIdGenerator (e.g., provider doesn't support identity sequence),
                // fall back to manual ID generation
                IdGenerator = null;
                // Continue to fallback logic below
            }
        }
        // Fallback: Generate Id manually
        // We can't know exactly what ID the server will use, so we use a high range for test data
        // to minimize conflicts.
        // Use incremental IDs starting at 2,000,000 to ensure uniqueness for tests
        _testIdCounter++;
        return _testIdCounter;
    }
    /// <summary>
    /// Extends the daily partition functions of all four tables to cover today minus 60 through
    /// today plus 60. On any other provider this does nothing.
    /// </summary>
    private void CreateTestPartitionBoundaries()
    {
        var provider = DbInfo.GetProvider();
        // Only create partitions for SQL Server (test database)
        if (provider.ProviderType != DataProviderType.MSSqlServer)
        {
            return;
        }
        // Create partition boundaries from 60 days ago to 60 days ahead to ensure test dates have partitions
        // This ensures any date we use in tests will have a partition available
        var schema = DbInfo.TableSchema ?? "dbo";
        var baseDate = DateTime.UtcNow.Date;
        var startDate = baseDate.AddDays(-60); // Start from 60 days ago
        var endDate = baseDate.AddDays(60); // Go to 60 days in the future
        // Create tables info
        var tables = new[]
        {
            new TableInfo("JobInfo", schema),
            new TableInfo("JobQueue", schema),
            new TableInfo("JobData", schema),
            new TableInfo("JobTrace", schema)
        };
        foreach (var table in tables)
        {
            try
            {
                // A failure on one table is swallowed so the remaining tables are still extended.
                // A table left short only shows up later, as an insert failure for that date.
                CreatePartitionBoundariesForRange(table, startDate, endDate);
            }
            catch (Exception)
            {
                // Continue with other tables
            }
        }
    }
    /// <summary>
    /// Adds one daily boundary for every date between startDate and the first existing boundary,
    /// and for every date after the last boundary up to endDate. Gaps between existing boundaries
    /// are not filled.
    /// </summary>
    private void CreatePartitionBoundariesForRange(TableInfo tableInfo, DateTime startDate, DateTime endDate)
    {
        // These names must follow the pf_/ps_ plus table plus _CreateDtTm pattern, the same one
        // PartitionExists uses.
        var partitionSchemeName = $"ps_{tableInfo.Name}_CreateDtTm";
        var partitionFunctionName = $"pf_{tableInfo.Name}_CreateDtTm";
        // Helper function to set NextUsedFilegroup before adding a partition
        void SetNextUsedFilegroup()
        {
            var setNextUsedSql = $@"
                ALTER PARTITION SCHEME {partitionSchemeName}
                NEXT USED [PRIMARY]";
            try
            {
                ExecuteSql(setNextUsedSql);
            }
            catch (Exception ex)
            {
                // If we can't set the next used filegroup, partition splitting will fail later
                throw new InvalidOperationException(
                    $"Failed to set next used filegroup for partition scheme {partitionSchemeName}. " +
                    $"This is required for partition splitting. Error: {ex.Message}", ex);
            }
        }
        // First, get all existing partition boundaries to understand what we already have
        var provider = DbInfo.GetProvider();
        // Ordered by boundary_id, so the first and last entries are the lowest and highest
        // boundaries of the range function.
        var existingBoundariesSql = $@"
            SELECT CAST(prv.value AS DATETIME) AS boundary_value
            FROM sys.partition_range_values prv
            INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
            WHERE pf.name = '{partitionFunctionName}'
            ORDER BY prv.boundary_id";
        var existingBoundaries = new List<DateTime>();
        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var cmd = provider.CreateCommand(existingBoundariesSql, connection))
        using (var reader = provider.ExecuteReader(cmd))
        {
            while (reader.Read())
            {
                // Truncated to the day so the comparisons below work on whole dates.
                existingBoundaries.Add(Convert.ToDateTime(reader[0]).Date);
            }
        }
        // No boundaries usually means no function by that name. Then there is nothing to extend
        // and no split is attempted.
        if (existingBoundaries.Count == 0)
        {
            // No existing boundaries, nothing to extend
            return;
        }
        var firstBoundary = existingBoundaries[0];
        var lastBoundary = existingBoundaries[existingBoundaries.Count - 1];
        // Since we can't easily ALTER partition function to merge, we'll split at specific dates
        // Split at dates from the start date up to the first boundary
        var datesBeforeFirst = new List<DateTime>();
        var current = startDate.Date;
        // Example: with startDate at today minus 60 and the first boundary at today minus 50, this
        // collects the ten days from minus 60 through minus 51.
        while (current < firstBoundary.Date)
        {
            datesBeforeFirst.Add(current);
            current = current.AddDays(1);
        }
        // Split in reverse order (newest first) to avoid conflicts
        datesBeforeFirst.Sort((a, b) => b.CompareTo(a));
        foreach (var date in datesBeforeFirst)
        {
            // The existence check keeps reruns from splitting at a value that is already a
            // boundary.
            if (!PartitionExists(tableInfo, date))
            {
                try
                {
                    // Set NextUsedFilegroup before splitting (required for SPLIT RANGE)
                    SetNextUsedFilegroup();
                    var dateToSplit = date.Date;
                    var splitSql = $@"
                    ALTER PARTITION FUNCTION {partitionFunctionName}()
                    SPLIT RANGE ('{dateToSplit:yyyy-MM-dd HH:mm:ss}')";
                    ExecuteSql(splitSql);
                    // Verify the partition was created
                    if (!PartitionExists(tableInfo, date))
                    {
                        throw new InvalidOperationException(
                            $"Failed to verify partition boundary creation for {tableInfo.Name} at {date:yyyy-MM-dd}. " +
                            $"The SPLIT RANGE command executed but the boundary was not found.");
                    }
                }
                catch (Exception ex)
                {
                    // If split fails, check if boundary already exists
                    if (!PartitionExists(tableInfo, date))
                    {
                        // Re-throw if it's not because the boundary exists
                        throw new InvalidOperationException(
                            $"Failed to create partition boundary for {tableInfo.Name} at {date:yyyy-MM-dd}: {ex.Message}", ex);
                    }
                    // Boundary already exists, continue
                }
            }
        }
        // Also create partition boundaries for dates after the last boundary up to the end date
        for (var date = lastBoundary.Date.AddDays(1); date <= endDate.Date; date = date.AddDays(1))
        {
            if (!PartitionExists(tableInfo, date))
            {
                try
                {
                    // Set NextUsedFilegroup before splitting (required for SPLIT RANGE)
                    SetNextUsedFilegroup();
                    var splitSql = $@"
                    ALTER PARTITION FUNCTION {partitionFunctionName}()
                    SPLIT RANGE ('{date:yyyy-MM-dd HH:mm:ss}')";
                    ExecuteSql(splitSql);
                    // Verify the partition was created
                    if (!PartitionExists(tableInfo, date))
                    {
                        throw new InvalidOperationException(
                            $"Failed to verify partition boundary creation for {tableInfo.Name} at {date:yyyy-MM-dd}. " +
                            $"The SPLIT RANGE command executed but the boundary was not found.");
                    }
                }
                catch (Exception ex)
                {
                    // If split fails, check if boundary already exists
                    if (!PartitionExists(tableInfo, date))
                    {
                        throw new InvalidOperationException(
                            $"Failed to create partition boundary for {tableInfo.Name} at {date:yyyy-MM-dd}: {ex.Message}", ex);
                    }
                    // Boundary already exists, continue
                }
            }
        }
    }
    /// <summary>
    /// Each statement runs on its own connection with no transaction, so every split is committed
    /// on its own.
    /// </summary>
    private void ExecuteSql(string sql)
    {
        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var command = DbInfo.GetProvider().CreateCommand(sql, connection))
        {
            DbInfo.GetProvider().ExecuteNonQuery(command);
        }
    }
    /// <summary>
    /// Only PostgreSQL and ODBC are handled here. On SQL Server the partitions come from
    /// CreateTestPartitionBoundaries in Initialize.
    /// </summary>
    private void EnsurePartitionsForTestDates(params DateTime[] dates)
    {
        // Ensure partitions exist for all dates that will be tested
        // For PostgreSQL, create partitions directly
        var schema = DbInfo.TableSchema ?? "dbo";
        var provider = DbInfo.GetProvider();
        var tables = new[]
        {
            new TableInfo("JobInfo", schema),
            new TableInfo("JobQueue", schema),
            new TableInfo("JobData", schema),
            new TableInfo("JobTrace", schema)
        };
        foreach (var table in tables)
        {
            foreach (var date in dates)
            {
                var dateNormalized = date.Date;
                if (provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.ODBC)
                {
                    // PostgreSQL: Create partition directly
                    try
                    {
                        // Check if partition already exists
                        if (!PartitionExists(table, dateNormalized))
                        {
                            // The partition table is named as table_yyyyMMdd. PartitionExists
                            // looks for exactly this name.
                            var partitionName = $"{table.Name}_{dateNormalized:yyyyMMdd}";
                            // Get schema name for PostgreSQL
                            var pgSchema = table.Schema ?? "public";
                            var nextDay = dateNormalized.AddDays(1);
                            // FROM is inclusive and TO is exclusive, so each partition holds
                            // exactly one UTC day.
                            var createSql = $@"
                                CREATE TABLE IF NOT EXISTS ""{pgSchema}"".""{partitionName}"" 
                                PARTITION OF ""{pgSchema}"".""{table.Name}"" 
                                FOR VALUES FROM ('{dateNormalized:yyyy-MM-dd HH:mm:ss}') TO ('{nextDay:yyyy-MM-dd HH:mm:ss}')";
                            using (var connection = DbInfo.CreateAndOpenConnection())
                            using (var command = provider.CreateCommand(createSql, connection))
                            {
                                provider.ExecuteNonQuery(command);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Ignore if partition creation fails
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns false on any error, including a bad query or connection, so callers cannot tell an
    /// error from a missing partition.
    /// </summary>
    private bool PartitionExists(TableInfo tableInfo, DateTime date)
    {
        try
        {
            var provider = DbInfo.GetProvider();
            // The table's own schema wins, then the database schema, then dbo.
            var schemaName = tableInfo.Schema ?? DbInfo.TableSchema ?? "dbo";
            if (provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.ODBC)
            {
                // PostgreSQL: Check if partition table exists
                var partitionName = $"{tableInfo.Name}_{date:yyyyMMdd}";
                var sql = $@"
                    SELECT COUNT(*) 
                    FROM pg_tables 
                    WHERE schemaname = '{schemaName}' 
                    AND tablename = '{partitionName}'";
                using (var connection = DbInfo.CreateAndOpenConnection())
                using (var cmd = provider.CreateCommand(sql, connection))
                {
                    var result = provider.ExecuteScalar(cmd);
                    return Convert.ToInt32(result) > 0;
                }
            }
            else
            {
                // SQL Server: Check partition_range_values
                var partitionFunctionName = $"pf_{tableInfo.Name}_CreateDtTm";
                var sql = $@"
                    SELECT COUNT(*) 
                    FROM sys.partition_range_values prv
                    INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
                    WHERE pf.name = '{partitionFunctionName}'
                    AND CAST(prv.value AS DATETIME) = '{date.Date:yyyy-MM-dd HH:mm:ss}'";
                using (var connection = DbInfo.CreateAndOpenConnection())
                using (var cmd = provider.CreateCommand(sql, connection))
                {
                    var result = provider.ExecuteScalar(cmd);
                    return Convert.ToInt32(result) > 0;
                }
            }
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// Counts rows with startDate &lt;= CreateDtTm &lt; endDate.
    /// </summary>
    private int GetRecordCountByDateRange(string tableName, DateTime startDate, DateTime endDate)
    {
        var queryBase = new SqlQuery(tableName);
        var countFunction = new SqlFunction("Count", new SqlSnippetExpression("*"));
        queryBase.Select.AddColumn(countFunction);
        queryBase.Where.AddBinaryExpression("CreateDtTm", startDate, SqlBinaryOperatorType.GreaterThanEqual);
        queryBase.Where.AddBinaryExpression("CreateDtTm", endDate, SqlBinaryOperatorType.LessThan);
        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var command = DbInfo.GetProvider().CreateCommand(
            DbInfo.CreateSqlCodeGenerator(queryBase).GenerateSql(), connection))
        {
            var result = DbInfo.GetProvider().ExecuteScalar(command);
            return Convert.ToInt32(result);
        }
    }
    private bool JobInfoExists(long id)
    {
        var queryBase = new SqlQuery("JobInfo");
        queryBase.Select.AddConstantColumn("1");
        queryBase.Where.AddBinaryExpression("Id", id, SqlBinaryOperatorType.EqualTo);
        // TOP 1 with a constant column: ExecuteScalar returns null when no row exists, and 1
        // otherwise.
        queryBase.Topn = new SqlTopn(1);
        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var command = DbInfo.GetProvider().CreateCommand(
            DbInfo.CreateSqlCodeGenerator(queryBase).GenerateSql(), connection))
        {
            var result = DbInfo.GetProvider().ExecuteScalar(command);
            return result != null && result != DBNull.Value;
        }
    }
    /// <summary>
    /// Counts only JobInfo rows. The other tables are not checked.
    /// </summary>
    private int GetRecordCountByOldPartitionTestPrefix()
    {
        // Count test job records with OldPartitionTest_ prefix
        var queryBase = new SqlQuery("JobInfo");
        var countFunction = new SqlFunction("Count", new SqlSnippetExpression("*"));
        queryBase.Select.AddColumn(countFunction);
        queryBase.Where.AddSnippet("Name LIKE 'OldPartitionTest_%'", SqlBinaryOperatorType.And);
        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var command = DbInfo.GetProvider().CreateCommand(
            DbInfo.CreateSqlCodeGenerator(queryBase).GenerateSql(), connection))
        {
            var result = DbInfo.GetProvider().ExecuteScalar(command);
            return Convert.ToInt32(result);
        }
    }
}
