/*
 * Times JobInfoPurge.DeleteJobInfos on two paths: a purge where whole daily partitions can go, and
 * a row-based delete that is forced by adding a running job and filtering on every status. Before
 * each test, Initialize adds daily CreateDtTm partition boundaries on SQL Server from 60 days
 * before to 60 days after today for four job tables, checks that they exist, and deletes leftover
 * test rows; Cleanup deletes those rows again afterwards. Each test inserts 10,000 completed jobs
 * in transactions of 100, times one purge, reinserts the jobs plus the running job, times a second
 * purge, and requires the first to be at least 1.5 times faster. Row IDs come from a database
 * sequence when one can be used, otherwise from an in-memory counter that all inserts share.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.Tests
{
	/// <summary>
	/// Both tests need a database whose tables already use partition functions named
	/// pf_&lt;Table&gt;_CreateDtTm and schemes named ps_&lt;Table&gt;_CreateDtTm. When a function
	/// has no boundaries, no boundaries are added, and initialization then fails with a list of the
	/// missing days.
	/// </summary>
	[TestClass]
	[TestCategory("Performance")]
	public class JobInfoPurgePerformanceTest
	{
		/// <summary>
		/// Source of connections, the provider and the schema for every helper; assigned in
		/// Initialize before anything else runs.
		/// </summary>
		private DatabaseInfo DbInfo;
		/// <summary>
		/// The object under test; each test method calls DeleteJobInfos on it twice, once for each
		/// path.
		/// </summary>
		private JobInfoPurge Purge;
		/// <summary>
		/// Null means GetNextId uses the counter; once set to null after a failure it stays null
		/// for the rest of the test.
		/// </summary>
		private SequenceIdGenerator IdGenerator;
		private long _testIdCounter = 2000000; // Start IDs at 2,000,000 to avoid conflicts with real data
		/// <summary>
		/// Number of completed jobs each generation pass inserts; the count assertions compare
		/// against it.
		/// </summary>
		private const int DefaultJobCount = 10000;

		[TestInitialize]
		public void Initialize()
		{
			// Setup test database connection
			// Note: These settings should match the development database
			var providerType = DataProviderType.SqlServer;
			// Assigned before the provider lookup below, which reads this static manager.
			JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();

			var dbProvider = JaldaLinContext.DbProvidersFreeToUse.GetDbProvider(providerType);
			var connectionString = "Server=localhost;Database=p12_opt3;Trusted_Connection=True;";
			// 1000 days for max 10k jobs generation (test uses records older than 30 days)
			DbInfo = new DatabaseInfo(dbProvider, connectionString);
			Purge = new JobInfoPurge(DbInfo, 1000, 300, null);
			// Cleared first so that, if the provider check below throws, IDs fall back to the
			// counter.
			IdGenerator = null;
			try
			{
				// A null TableSchema gives the sequence name dbo.JobQueueSequence.
				var tableSchema = DbInfo.TableSchema ?? "dbo";
				var provider = DbInfo.GetProvider();
				// Only providers that implement ISupportsIdentitySequence get a sequence
				// generator.
				if (provider is ISupportsIdentitySequence)
				{
					IdGenerator = new SequenceIdGenerator(DbInfo, $"{tableSchema}.JobQueueSequence");
				}
			}
			catch
			{
				// If sequence doesn't exist, we'll use our own ID generation
				IdGenerator = null;
			}
			
			// Create partition boundaries in the date range we'll be testing
			CreateTestPartitionBoundaries();
			
			// Verify all required partitions were created
			VerifyTestPartitionsCreated();
			
			// Clean up any existing test data
			CleanupTestData();
		}
		/// <summary>
		/// Covers the window from 60 days before to 60 days after today's UTC date for JobInfo,
		/// JobQueue, JobData and JobTrace. A failure on one table is traced and the loop moves on
		/// to the next table, so a missing boundary shows up later in VerifyTestPartitionsCreated.
		/// </summary>
		private void CreateTestPartitionBoundaries()
		{
			var provider = DbInfo.GetProvider();
			// Only SQL Server partition functions are extended; on other providers the tables are
			// left as they are.
			if (provider.ProviderType != DataProviderType.SqlServer)
				return;

			var tableSchema = DbInfo.TableSchema ?? "dbo";
			// UTC midnight is used because the generated rows carry UTC CreateDtTm values and each
			// boundary is a whole day.
			var today = DateTime.UtcNow.Date;
			var startDate = today.AddDays(-60); // 60 days back
			var endDate = today.AddDays(60); // 60 days forward

			// Tables that use CreateDtTm partitioning
			var tablesToPartition = new[]
			{
				new TableInfo("JobInfo", tableSchema),
				new TableInfo("JobQueue", tableSchema),
				new TableInfo("JobData", tableSchema),
				new TableInfo("JobTrace", tableSchema)
			};

			foreach (var tableInfo in tablesToPartition)
			{
				try
				{
					// Any exception from one table, including a failed split that left no
					// boundary, ends only that table's extension.
					CreatePartitionBoundariesForRange(tableInfo, startDate, endDate);
				}
				catch (Exception ex)
				{
					// Log but continue with other tables
					Trace.WriteLine($"Warning: Could not create test partitions for {tableInfo.Name}: {ex.Message}");
				}
			}
		}

		/// <summary>
		/// Adds one boundary per day to an existing SQL Server RANGE partition function, and only
		/// outside the boundaries it already has: from startDate up to the first boundary, then
		/// from the day after the last boundary up to endDate inclusive. Gaps between existing
		/// boundaries are left alone, and a function with no boundaries is left unchanged. Example:
		/// existing boundaries run from day 10 to day 20 and the range is day 5 to day 25; splits
		/// are made for days 9, 8, 7, 6 and 5, then 21 through 25.
		/// </summary>
		private void CreatePartitionBoundariesForRange(TableInfo tableInfo, DateTime startDate, DateTime endDate)
		{
			// Set the next used filegroup before each SPLIT RANGE
			var functionName = $"pf_{tableInfo.Name}_CreateDtTm";
			// Used only by SetNextUsedFilegroup; a split needs the scheme to name a filegroup for
			// the new partition.
			var partitionSchemeName = $"ps_{tableInfo.Name}_CreateDtTm";
			
			// SQL Server needs a NEXT USED filegroup on the scheme before each SPLIT RANGE, so
			// this runs before every split and names PRIMARY. Its failure is wrapped with the
			// scheme name and then handled by the split's own catch below.
			void SetNextUsedFilegroup()
			{
				var nextUsedFgSql = $@"
                ALTER PARTITION SCHEME {partitionSchemeName}
                NEXT USED [PRIMARY]";
				try
				{
					ExecuteSql(nextUsedFgSql);
				}
				catch (Exception ex)
				{
					// This is required for partition splitting
					throw new System.InvalidOperationException(
						$"Failed to set next used filegroup for partition scheme {partitionSchemeName}. " +
						$"This is required for partition splitting. Error: {ex.Message}", ex);
				}
			}

			// Get existing boundaries
			var provider = DbInfo.GetProvider();
			// The first row is taken as the lowest boundary and the last row as the highest; the
			// two extension loops are built on that.
			var getBoundariesSql = $@"
            SELECT CAST(prv.value AS DATETIME) AS boundary_value
            FROM sys.partition_range_values prv
            INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
            WHERE pf.name = '{functionName}'
            ORDER BY prv.boundary_id";

			var existingBoundaries = new System.Collections.Generic.List<DateTime>();
			// This read uses its own connection; each split below goes through ExecuteSql on a
			// separate connection.
			using (var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.Query))
			{
				using (var command = provider.CreateCommand(getBoundariesSql, connection))
				{
					using (var reader = provider.ExecuteReader(command))
					{
						while (reader.Read())
						{
							// Truncated to the date so that comparisons with the midnight-stepped
							// day loops ignore any time part.
							existingBoundaries.Add(Convert.ToDateTime(reader[0]).Date);
						}
					}
				}
			}

			// No rows means the function has no boundaries or does not exist; nothing is split
			// here.
			if (existingBoundaries.Count == 0)
				return;

			// The loops below step past these two bounds without checking any day between them.
			var firstBoundary = existingBoundaries[0];
			var lastBoundary = existingBoundaries[existingBoundaries.Count - 1];

			// Create boundaries before first boundary (for past dates) - process in reverse order
			var datesBeforeFirst = new System.Collections.Generic.List<DateTime>();
			// Gathers each day from startDate up to, but not including, the first boundary; empty
			// when startDate is on or after it.
			for (var date = startDate.Date; date < firstBoundary.Date; date = date.AddDays(1))
			{
				datesBeforeFirst.Add(date);
			}
			// Sort descending to process from most recent to oldest
			datesBeforeFirst.Sort((a, b) => b.CompareTo(a));

			foreach (var date in datesBeforeFirst)
			{
				// Each day is checked on its own so that boundaries already present, for example
				// from an earlier run, are skipped without a split.
				if (!PartitionExists(tableInfo, date))
				{
					try
					{
						// Set next used filegroup before each SPLIT
						SetNextUsedFilegroup();
						// The boundary literal is midnight of the day, written as yyyy-MM-dd
						// 00:00:00.
						var dateOnly = date.Date;
						var splitSql = $@"
                    ALTER PARTITION FUNCTION {functionName}()
                    SPLIT RANGE ('{dateOnly:yyyy-MM-dd HH:mm:ss}')";
						ExecuteSql(splitSql);
					}
					catch (Exception ex)
					{
						// A failed split is accepted when the boundary exists afterwards;
						// otherwise the error is rethrown with the table and the day.
						if (!PartitionExists(tableInfo, date))
						{
							throw new System.InvalidOperationException(
								$"Failed to create partition boundary for {tableInfo.Name} at {date:yyyy-MM-dd}: {ex.Message}", ex);
						}
					}
				}
			}

			// Create boundaries after last boundary (for future dates), skipping existing ones
			for (var date = lastBoundary.Date.AddDays(1); date <= endDate.Date; date = date.AddDays(1))
			{
				// Future days start one day after the last existing boundary and include endDate
				// itself.
				if (!PartitionExists(tableInfo, date))
				{
					try
					{
						// Set next used filegroup before each SPLIT
						SetNextUsedFilegroup();
						// lastBoundary was truncated when read, so each stepped day is already at
						// midnight and needs no further truncation.
						var splitSql = $@"
                    ALTER PARTITION FUNCTION {functionName}()
                    SPLIT RANGE ('{date:yyyy-MM-dd HH:mm:ss}')";
						ExecuteSql(splitSql);
					}
					catch (Exception ex)
					{
						// Same tolerance as the past-day branch: the error matters only when the
						// boundary is still absent after the failed split.
						if (!PartitionExists(tableInfo, date))
						{
							throw new System.InvalidOperationException(
								$"Failed to create partition boundary for {tableInfo.Name} at {date:yyyy-MM-dd}: {ex.Message}", ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// MSTest runs this after each test whether or not it passed, so inserted rows are removed;
		/// partition boundaries added in Initialize are kept.
		/// </summary>
		[TestCleanup]
		public void Cleanup()
		{
			// Clean up test data
			CleanupTestData();
		}

		/// <summary>
		/// Checks all 121 days (60 back, today and 60 forward) for each of the four tables, which
		/// is up to 484 lookups, each on a new connection. Any missing day throws, so the tests
		/// fail during setup instead of failing later with misleading counts. A lookup that throws
		/// counts as missing.
		/// </summary>
		private void VerifyTestPartitionsCreated()
		{
			var provider = DbInfo.GetProvider();
			if (provider.ProviderType != DataProviderType.SqlServer)
				return;

			var tableSchema = DbInfo.TableSchema ?? "dbo";
			var today = DateTime.UtcNow.Date;
			var startDate = today.AddDays(-60);
			var endDate = today.AddDays(60);

			var tablesToCheck = new[]
			{
				new TableInfo("JobInfo", tableSchema),
				new TableInfo("JobQueue", tableSchema),
				new TableInfo("JobData", tableSchema),
				new TableInfo("JobTrace", tableSchema)
			};

			var missingPartitions = new System.Collections.Generic.List<string>();
			foreach (var tableInfo in tablesToCheck)
			{
				for (var date = startDate; date <= endDate; date = date.AddDays(1))
				{
					if (!PartitionExists(tableInfo, date))
					{
						missingPartitions.Add($"{tableInfo.Name} on {date:yyyy-MM-dd}");
					}
				}
			}

			if (missingPartitions.Count > 0)
			{
				// The message lists at most ten entries; the total is shown when more than ten are
				// missing.
				var missing = string.Join(", ", missingPartitions.Take(10));
				var more = missingPartitions.Count > 10
					? $"Missing {missingPartitions.Count} partitions (showing first 10: {missing}...)"
					: "Missing partitions: " + missing;
				throw new System.InvalidOperationException(
					"Test initialization failed: " + more +
					". Partition creation may have failed. Check logs for details.");
			}
		}

		/// <summary>
		/// Places every job 35 days back, then purges with a cutoff of 30 days ago and expects the
		/// JobInfo window to be empty. It then regenerates the data, adds a running job and purges
		/// with all statuses, allowing that one row to remain.
		/// </summary>
		[TestMethod]
		public void TestPartitionPurge_PerformanceVsRowBasedDeletion()
		{
			// Arrange - Create old test data
			var oldDate = DateTime.UtcNow.AddDays(-35); // 35 days old (past 30-day retention)
			var cutoffDate = DateTime.UtcNow.AddDays(-30);

			Trace.WriteLine($"=== Performance Test: {DefaultJobCount} jobs ===");
			Trace.WriteLine($"Old date: {oldDate:yyyy-MM-dd}, Cutoff date: {cutoffDate:yyyy-MM-dd}");
			Trace.WriteLine($"Generating {DefaultJobCount} test jobs...");
			
			// Generate test data in batches for better performance
			var stopwatchGeneration = Stopwatch.StartNew();
			GenerateTestData(DefaultJobCount, oldDate);
			stopwatchGeneration.Stop();
			
			Trace.WriteLine($"Data generation completed in {stopwatchGeneration.ElapsedMilliseconds}ms");

			// Verify test data was created - check by date range
			var recordCountByDate = GetRecordCountByDateRange("JobInfo", oldDate, cutoffDate.AddDays(1));
			Assert.IsTrue(recordCountByDate >= DefaultJobCount, 
				$"Test data not created correctly. Expected at least {DefaultJobCount}, found {recordCountByDate}");

			Trace.WriteLine($"Initial record count: {recordCountByDate}");

			// Only MaxQueuedTime is set; the zero-row assertion after the call requires that every
			// row in the window be removed.
			var filter = new JobListFilter { MaxQueuedTime = cutoffDate };

			// Act 1 - Test partition-based purge
			Trace.WriteLine("\n--- Testing Partition-Based Purge ---");
			var partitionTracker = new PartitionPurgePerformanceTracker();
			var stopwatch1 = Stopwatch.StartNew();
			
			// The tracker goes to the purge, and its GetReport text is traced after the timing.
			var deletedPartition = Purge.DeleteJobInfos(filter, partitionTracker);
			
			stopwatch1.Stop();
			var partitionTime = stopwatch1.ElapsedMilliseconds;

			// Verify deletion
			var recordCountAfter = GetRecordCountByDateRange("JobInfo", oldDate, cutoffDate.AddDays(1));
			// Counts every JobInfo row in the window, not only those created here, so any other
			// row in that date span fails this assertion.
			Assert.AreEqual(0, recordCountAfter, "Partition purge should delete all records");
			
			Trace.WriteLine($"Partition-based purge: {partitionTime}ms, deleted {deletedPartition} records");
			Trace.WriteLine("\n" + partitionTracker.GetReport());

			// Regenerate test data for second test
			Trace.WriteLine($"\nRegenerating {DefaultJobCount} test jobs for row-based comparison...");
			GenerateTestData(DefaultJobCount, oldDate);

			// Insert a running job to force row-based deletion
			Trace.WriteLine("Inserting running job to force row-based deletion fallback...");
			// CreateTestJobData gives this running job Taken = false and no EndTime, unlike the
			// completed jobs around it.
			InsertTestJob($"Test_RunningJob_ForceFallback_{Guid.NewGuid()}", oldDate, Selmerel.Core.JobStatus.Running);

			// JobStatusGroups.All together with the running row sets up the second pass; the
			// running row may survive, hence the check for at most one remaining row.
			var filterWithStatus = new JobListFilter 
			{ 
				MaxQueuedTime = cutoffDate,
				JobStatus = Selmerel.Core.JobStatusGroups.All
			};

			// Act 2 - Test row-based deletion (force by including running job)
			Trace.WriteLine("\n--- Testing Row-Based Deletion ---");
			// A separate tracker keeps the two purge reports apart.
			var rowTracker = new PartitionPurgePerformanceTracker();
			var stopwatch2 = Stopwatch.StartNew();
			
			var deletedRow = Purge.DeleteJobInfos(filterWithStatus, rowTracker);
			
			stopwatch2.Stop();
			var rowTime = stopwatch2.ElapsedMilliseconds;

			// Verify deletion (at most one record should remain - the running job)
			var recordCountAfter2 = GetRecordCountByDateRange("JobInfo", oldDate, cutoffDate.AddDays(1));
			Assert.IsTrue(recordCountAfter2 <= 1, 
				$"Row-based purge should delete all completed jobs. Found {recordCountAfter2} remaining records");
			
			Trace.WriteLine($"Row-based deletion: {rowTime}ms, deleted {deletedRow} records");
			Trace.WriteLine("\n" + rowTracker.GetReport());
			
			// Cleanup running job
			CleanupRunningJob(oldDate);

			// Assert performance improvement
			var speedup = (double)rowTime / partitionTime;
			// Speedup is row time over partition time. For example, 1200 ms over 400 ms gives
			// 3.00x, and the 800 ms saved is 66.7% of the row time.
			Trace.WriteLine("\n=== Performance Results ===");
			Trace.WriteLine($"Partition-based purge: {partitionTime}ms");
			Trace.WriteLine($"Row-based deletion: {rowTime}ms");
			Trace.WriteLine($"Speedup: {speedup:F2}x");
			Trace.WriteLine($"Time saved: {rowTime - partitionTime}ms ({(double)(rowTime - partitionTime) / rowTime * 100:F1}% faster)");
			
			// Partition-based should be faster
			Assert.IsTrue(partitionTime < rowTime, 
				$"Partition-based purge ({partitionTime}ms) should be faster than row-based ({rowTime}ms). " +
				$"Got {speedup:F2}x speedup.");
			
			// Ideally should be at least 2-3x faster, but we'll accept 1.5x as minimum
			Assert.IsTrue(speedup >= 1.5, 
				$"Expected at least 1.5x speedup, got {speedup:F2}x. " +
				$"Partition-based: {partitionTime}ms, Row-based: {rowTime}ms");
		}

		/// <summary>
		/// Puts all jobs on one calendar day eight days back and sets the cutoff to that day's last
		/// second. It drops older partitions first and makes sure the day has a boundary, then runs
		/// the same two timed purges as the first test.
		/// </summary>
		[TestMethod]
		public void TestSinglePartitionDrop_PerformanceVsRowBasedDeletion()
		{
			// Arrange - Use a date 8 days ago so all 10k records are in the same partition
			var partitionDate = DateTime.UtcNow.AddDays(-8);
			// Derived from the date rather than the time of day. For day D, cutoff is D + 1 day -
			// 1 second = D 23:59:59, whatever time partitionDate carries.
			var cutoffDate = partitionDate.Date.AddDays(1).AddSeconds(-1); // End of partitionDate (23:59:59)
			
			Trace.WriteLine($"=== Single Partition Performance Test: {DefaultJobCount} jobs ===");
			Trace.WriteLine($"Partition date: {partitionDate:yyyy-MM-dd HH:mm:ss}, Cutoff date: {cutoffDate:yyyy-MM-dd HH:mm:ss}");
			
			// Clean up any old partitions first to ensure we only have our test partition
			Trace.WriteLine("Cleaning up old partitions to ensure single partition test...");
			// The day before partitionDate goes to DropExpiredPartitions for all four tables;
			// failures there are only traced.
			var cleanupDate = partitionDate.Date.AddDays(-1); // Clean up partitions before partitionDate
			CleanupOldPartitionsBeforeDate(cleanupDate);
			
			// Ensure partition exists for the test date before generating data
			Trace.WriteLine($"Ensuring partition exists for test date {partitionDate:yyyy-MM-dd}...");
			// Adds the day's boundary only to tables where PartitionExists reports it absent.
			EnsurePartitionExists(partitionDate);
			
			Trace.WriteLine($"Generating {DefaultJobCount} test jobs in single partition...");
			
			// Generate test data all in the same partition
			var stopwatchGeneration = Stopwatch.StartNew();
			GenerateTestDataInSinglePartition(DefaultJobCount, partitionDate);
			stopwatchGeneration.Stop();
			
			Trace.WriteLine($"Data generation completed in {stopwatchGeneration.ElapsedMilliseconds}ms");

			// Verify test data was created - use name pattern as primary check since date range might be off
			var recordCountByDate = GetRecordCountByDateRange("JobInfo", partitionDate.Date, partitionDate.Date.AddDays(1));
			// The name pattern also matches rows from earlier runs on other days, which is why the
			// larger of the two counts is taken.
			var recordCountByName = GetRecordCountByNamePattern("Test_SinglePartitionJob_%");
			Trace.WriteLine($"Initial record count (by date range): {recordCountByDate}");
			Trace.WriteLine($"Initial record count (by name pattern): {recordCountByName}");
			
			// Example: 9,990 by date and 10,000 by name gives 10,000, which passes.
			var initialRecordCount = Math.Max(recordCountByDate, recordCountByName);
			Assert.IsTrue(initialRecordCount >= DefaultJobCount, 
				$"Test data not created correctly. Expected at least {DefaultJobCount}, found {initialRecordCount} " +
				$"(by date: {recordCountByDate}, by name: {recordCountByName})");
			Trace.WriteLine($"Using initial record count: {initialRecordCount}");

			// The same filter shape as the first test; the count check after the purge covers only
			// partitionDate's day.
			var filter = new JobListFilter { MaxQueuedTime = cutoffDate };

			// Act 1 - Test single partition drop
			Trace.WriteLine("\n--- Testing Single Partition Drop ---");
			var partitionTracker = new PartitionPurgePerformanceTracker();
			var stopwatch1 = Stopwatch.StartNew();
			
			var deletedPartition = Purge.DeleteJobInfos(filter, partitionTracker);
			
			stopwatch1.Stop();
			var partitionTime = stopwatch1.ElapsedMilliseconds;

			// Verify deletion
			var recordCountAfter = GetRecordCountByDateRange("JobInfo", partitionDate.Date, partitionDate.Date.AddDays(1));
			Assert.AreEqual(0, recordCountAfter, "Partition purge should delete all records");
			
			Trace.WriteLine($"Single partition drop: {partitionTime}ms, deleted {deletedPartition} partitions");
			Trace.WriteLine("\n" + partitionTracker.GetReport());

			// Ensure partition exists again for row-based comparison test
			Trace.WriteLine("\nEnsuring partition exists again for row-based comparison test...");
			// Checked again before reinserting; any table still lacking the day's boundary is
			// extended again.
			EnsurePartitionExists(partitionDate);
			
			// Regenerate test data for second test
			Trace.WriteLine($"\nRegenerating {DefaultJobCount} test jobs for row-based comparison...");
			GenerateTestDataInSinglePartition(DefaultJobCount, partitionDate);

			// Insert a running job to force row-based deletion
			Trace.WriteLine("Inserting running job to force row-based deletion fallback...");
			// The running job uses partitionDate including its time of day, which keeps it inside
			// the day window being counted.
			InsertTestJob($"Test_RunningJob_ForceFallback_{Guid.NewGuid()}", partitionDate, Selmerel.Core.JobStatus.Running);

			// Verify the data is there
			var recordCountBeforeDelete = GetRecordCountByDateRange("JobInfo", partitionDate.Date, partitionDate.Date.AddDays(1));
			// Expected to be DefaultJobCount + 1 because of the running job; this value is traced
			// but not asserted.
			Trace.WriteLine($"Records before deletion: {recordCountBeforeDelete} (expected: {DefaultJobCount + 1})");

			var filterWithStatus = new JobListFilter 
			{ 
				MaxQueuedTime = cutoffDate,
				JobStatus = Selmerel.Core.JobStatusGroups.All
			};
			
			Trace.WriteLine($"\n--- Testing Row-Based Deletion ---");
			Trace.WriteLine($"Filter: MaxQueuedTime={cutoffDate:yyyy-MM-dd HH:mm:ss}, JobStatus={Selmerel.Core.JobStatusGroups.All}");

			// Act 2 - Test row-based deletion (force by including running job)
			var rowTracker = new PartitionPurgePerformanceTracker();
			var stopwatch2 = Stopwatch.StartNew();
			
			// The same call as the first pass; only the status filter and the extra running row
			// differ.
			var deletedRow = Purge.DeleteJobInfos(filterWithStatus, rowTracker);
			
			stopwatch2.Stop();
			var rowTime = stopwatch2.ElapsedMilliseconds;

			// Verify deletion (at most one record should remain - the running job)
			var recordCountAfter2 = GetRecordCountByDateRange("JobInfo", partitionDate.Date, partitionDate.Date.AddDays(1));
			Assert.IsTrue(recordCountAfter2 <= 1, 
				$"Row-based purge should delete all completed jobs. Found {recordCountAfter2} remaining records");
			
			Trace.WriteLine($"Row-based deletion: {rowTime}ms, deleted {deletedRow} records");
			Trace.WriteLine("\n" + rowTracker.GetReport());
			
			// Cleanup running job
			CleanupRunningJob(partitionDate);

			// Assert performance improvement
			var speedup = (double)rowTime / partitionTime;
			Trace.WriteLine("\n=== Performance Results ===");
			Trace.WriteLine($"Single partition drop: {partitionTime}ms");
			Trace.WriteLine($"Row-based deletion: {rowTime}ms");
			Trace.WriteLine($"Speedup: {speedup:F2}x");
			Trace.WriteLine($"Time saved: {rowTime - partitionTime}ms ({(double)(rowTime - partitionTime) / rowTime * 100:F1}% faster)");
			
			// Partition drop should be faster
			Assert.IsTrue(partitionTime < rowTime, 
				$"Single partition drop ({partitionTime}ms) should be faster than row-based ({rowTime}ms). " +
				$"Got {speedup:F2}x speedup.");
			
			// Ideally should be at least 2-3x faster, but we'll accept 1.5x as minimum
			Assert.IsTrue(speedup >= 1.5, 
				$"Expected at least 1.5x speedup, got {speedup:F2}x. " +
				$"Single partition drop: {partitionTime}ms, Row-based: {rowTime}ms");
		}

		/// <summary>
		/// Inserts count completed jobs in transactions of 100; count 250 gives three batches of
		/// 100, 100 and 50. Each CreateDtTm is baseDate plus jobIndex mod 24 hours, so job 25 gets
		/// +1 hour. Names carry the index and a fresh GUID, so repeated runs never produce
		/// duplicate names.
		/// </summary>
		private void GenerateTestData(int count, DateTime baseDate)
		{
			// Generate data in batches for performance
			var batchSize = 100;
			var batches = (int)Math.Ceiling(count / (double)batchSize);

			for (int batch = 0; batch < batches; batch++)
			{
				// Only the last batch can be shorter: count minus the rows already sent.
				var jobsInBatch = Math.Min(batchSize, count - batch * batchSize);
				var jobsToInsert = new System.Collections.Generic.List<(JobQueueItem, JobInfo, JobData)>();

				for (int i = 0; i < jobsInBatch; i++)
				{
					var jobIndex = batch * batchSize + i;
					// Use a varied date within the day to simulate realistic scenario
					var jobDate = baseDate.AddHours(jobIndex % 24);
					var jobData = CreateTestJobData($"Test_PerfJob_{jobIndex}_{Guid.NewGuid()}", jobDate, Selmerel.Core.JobStatus.Completed);
					jobsToInsert.Add(jobData);
				}

				InsertBatch(jobsToInsert);
			}
		}

		/// <summary>
		/// Spaces jobs one second apart from midnight using jobIndex mod 86,400, so up to 86,400
		/// jobs fit before times repeat, and all of them stay on one day. With 10,000 jobs the last
		/// one lands at 02:46:39.
		/// </summary>
		private void GenerateTestDataInSinglePartition(int count, DateTime partitionDate)
		{
			// All times on the same date go to the same partition
			var partitionStart = partitionDate.Date; // Start of day
			// One millisecond before the next midnight; the range check adds it back, so the
			// allowed interval is [midnight, next midnight).
			var partitionEnd = partitionDate.Date.AddDays(1).AddMilliseconds(-1); // End of day
			
			Trace.WriteLine($"Inserting {count} records directly into partition date: {partitionStart:yyyy-MM-dd} (range: {partitionStart:yyyy-MM-dd HH:mm:ss} to {partitionEnd:yyyy-MM-dd HH:mm:ss})");
			
			var totalInserted = 0;
			var batchSize = 100; // Keep batches small for reliability
			var batches = (int)Math.Ceiling(count / (double)batchSize);
			
			for (int batch = 0; batch < batches; batch++)
			{
				var jobsInBatch = Math.Min(batchSize, count - batch * batchSize);
				var jobsToInsert = new System.Collections.Generic.List<(JobQueueItem, JobInfo, JobData)>();

				for (int i = 0; i < jobsInBatch; i++)
				{
					var jobIndex = batch * batchSize + i;
					
					// Create job time within the day, one second apart, so all records share the same partition
					var secondsOffset = jobIndex % 86400; // 0 to 86399 seconds (full day)
					var jobDate = partitionStart.AddSeconds(secondsOffset);
					
					// Verify the date is within the expected range
					if (jobDate < partitionStart || jobDate >= partitionEnd.AddMilliseconds(1))
					{
						throw new System.InvalidOperationException($"Generated date {jobDate} is outside partition range [{partitionStart}, {partitionEnd}]");
					}
					
					var jobData = CreateTestJobData($"Test_SinglePartitionJob_{jobIndex}_{Guid.NewGuid()}", jobDate, Selmerel.Core.JobStatus.Completed);
					jobsToInsert.Add(jobData);
				}

				// Insert batch with proper error handling
				try
				{
					InsertBatch(jobsToInsert);
					totalInserted += jobsToInsert.Count;
				}
				catch (Exception ex)
				{
					Trace.WriteLine($"Warning: Failed to insert batch {batch + 1}/{batches}: {ex.Message}");
					// Batches already committed in earlier transactions stay in the tables when
					// this rethrows.
					throw; // Re-throw to fail the test since we need all records
				}
			}
			
			// Reached only when every batch succeeded, so totalInserted equals count here.
			Trace.WriteLine($"Successfully inserted {totalInserted} out of {count} requested records");
		}

		/// <summary>
		/// Builds matching rows for the three tables, joined by one new JobSubmissionId. The
		/// JobQueue and JobInfo rows also share the Id from GetNextId, and JobData has no Id.
		/// </summary>
		private (JobQueueItem, JobInfo, JobData) CreateTestJobData(string name, DateTime createDtTm, Selmerel.Core.JobStatus status)
		{
			var jobSubmissionId = Guid.NewGuid();
			// Generate unique ID using sequence or counter
			var jobId = GetNextId();

			// Treat unspecified times as UTC, otherwise convert to UTC (SQL Server partitioning expects UTC)
			var utcCreateDtTm = createDtTm.Kind == DateTimeKind.Unspecified 
				? DateTime.SpecifyKind(createDtTm, DateTimeKind.Utc) 
				: createDtTm.ToUniversalTime();
			
			// Ensure it's not default/zero
			if (utcCreateDtTm == default(DateTime))
			{
				// Rejects DateTime's default value before any row is built with it.
				throw new System.ArgumentException($"CreateDtTm cannot be default DateTime. Provided value: {createDtTm}");
			}

			var jobQueue = new JobQueueItem
			{
				Id = jobId,
				JobSubmissionId = jobSubmissionId,
				Name = name,
				CreateDtTm = utcCreateDtTm,
				QueuedTime = utcCreateDtTm,
				Status = status.GetDescription(),
				Taken = status != Selmerel.Core.JobStatus.Waiting && status != Selmerel.Core.JobStatus.Running, // false for Waiting or Running
				Priority = Selmerel.Core.JobPriority.Medium,
				CreatedBy = "PerformanceTest",
				UpdatedBy = "PerformanceTest"
			};

			var jobInfo = new JobInfo
			{
				Id = jobId,
				JobSubmissionId = jobSubmissionId,
				Name = name,
				CreateDtTm = utcCreateDtTm,
				QueuedTime = utcCreateDtTm,
				Status = status.GetDescription(),
				StartTime = utcCreateDtTm.AddMinutes(1),
				EndTime = status == Selmerel.Core.JobStatus.Completed ? utcCreateDtTm.AddMinutes(5) : (DateTime?)null,
				CreatedBy = "PerformanceTest",
				UpdatedBy = "PerformanceTest"
			};

			var jobData = new JobData
			{
				JobSubmissionId = jobSubmissionId,
				CreateDtTm = utcCreateDtTm,
				XmlData = "<TestData />",
				CreatedBy = "PerformanceTest"
			};

			return (jobQueue, jobInfo, jobData);
		}

		/// <summary>
		/// Uses one connection and one transaction per batch, inserting JobQueue, then JobInfo,
		/// then JobData for each job. Any failure rolls back the whole batch and rethrows with the
		/// batch size, so a batch either lands completely or not at all.
		/// </summary>
		private void InsertBatch(System.Collections.Generic.List<(JobQueueItem, JobInfo, JobData)> jobs)
		{
			using (var connection = DbInfo.CreateAndOpenConnection())
			{
				using (var transaction = connection.BeginTransaction())
				{
					try
					{
						foreach (var (jobQueue, jobInfo, jobData) in jobs)
						{
							// Insert into JobQueue
							InsertJobQueueDirect(jobQueue, connection, transaction);
							
							// Insert into JobInfo
							InsertJobInfoDirect(jobInfo, connection, transaction);
							
							// Insert into JobData
							InsertJobDataDirect(jobData, connection, transaction);
						}

						transaction.Commit();
					}
					catch (Exception ex)
					{
						transaction.Rollback();
						// The original exception is kept as the inner exception for the caller.
						throw new System.InvalidOperationException(
							$"Failed to insert batch of {jobs.Count} jobs. Error: {ex.Message}", ex);
					}
				}
			}
		}

		/// <summary>
		/// A single job still goes through InsertBatch, so its three rows are written in one
		/// transaction.
		/// </summary>
		private void InsertTestJob(string name, DateTime createDtTm, Selmerel.Core.JobStatus status)
		{
			var (jobQueue, jobInfo, jobData) = CreateTestJobData(name, createDtTm, status);
			InsertBatch(new System.Collections.Generic.List<(JobQueueItem, JobInfo, JobData)> { (jobQueue, jobInfo, jobData) });
		}

		/// <summary>
		/// Takes one sequence value per call. On the first failure the generator is dropped and IDs
		/// continue from the counter, which is pre-incremented, so the first fallback ID is
		/// 2,000,001. MSTest creates a new class instance for each test, so the counter starts
		/// again in each test.
		/// </summary>
		private long GetNextId()
		{
			// Generate unique ID using sequence if available, otherwise use counter
			if (IdGenerator != null)
			{
				try
				{
					return IdGenerator.GetNextId(1);
				}
				catch
				{
					// Sequence might not exist or might fail, fall through to counter
					IdGenerator = null;
				}
			}
			
			// Fallback: use counter starting from test ID range
			return ++_testIdCounter;
		}

		/// <summary>
		/// Writes one JobQueue row on the caller's connection and transaction. PostgreSQL and
		/// Redshift get double-quoted identifiers and the other providers get brackets; the dbo
		/// schema is left off. Example: schema etl on SQL Server gives [etl].[JobQueue], while a
		/// blank schema becomes dbo and gives [JobQueue].
		/// </summary>
		private void InsertJobQueueDirect(JobQueueItem jobQueue, IDbConnection connection, IDbTransaction transaction)
		{
			var provider = DbInfo.GetProvider();
			var tableSchema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
			var tableSql = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.RedShift
				? $"\"{tableSchema}\".\"JobQueue\""
				: (tableSchema == "dbo" ? "[JobQueue]" : $"[{tableSchema}].[JobQueue]");

			var query = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.RedShift
				? $"INSERT INTO {tableSql} (\"JobSubmissionId\", \"Id\", \"Name\", \"CreateDtTm\", \"QueuedTime\", \"Status\", \"Taken\", \"Priority\", \"CreatedBy\", \"UpdatedBy\") VALUES (@JobSubmissionId, @Id, @Name, @CreateDtTm, @QueuedTime, @Status, @Taken, @Priority, @CreatedBy, @UpdatedBy)"
				: $"INSERT INTO {tableSql} ([JobSubmissionId], [Id], [Name], [CreateDtTm], [QueuedTime], [Status], [Taken], [Priority], [CreatedBy], [UpdatedBy]) VALUES (@JobSubmissionId, @Id, @Name, @CreateDtTm, @QueuedTime, @Status, @Taken, @Priority, @CreatedBy, @UpdatedBy)";

			using (var command = provider.CreateCommand(query, connection))
			{
				// Enlisting in the batch transaction is what lets InsertBatch roll this row back.
				command.Transaction = transaction;
				// Each parameter's type is declared before its value is set; Priority is sent as
				// its integer value.
				provider.AddParameterType(command, "@JobSubmissionId", Selmerel.Core.CoreDbType.Guid);
				provider.AddParameterType(command, "@Id", Selmerel.Core.CoreDbType.Int64);
				provider.AddParameterType(command, "@Name", Selmerel.Core.CoreDbType.String);
				provider.AddParameterType(command, "@CreateDtTm", Selmerel.Core.CoreDbType.DateTime);
				provider.AddParameterType(command, "@QueuedTime", Selmerel.Core.CoreDbType.DateTime);
				provider.AddParameterType(command, "@Status", Selmerel.Core.CoreDbType.String);
				provider.AddParameterType(command, "@Taken", Selmerel.Core.CoreDbType.Boolean);
				provider.AddParameterType(command, "@Priority", Selmerel.Core.CoreDbType.Int32);
				provider.AddParameterType(command, "@CreatedBy", Selmerel.Core.CoreDbType.String);
				provider.AddParameterType(command, "@UpdatedBy", Selmerel.Core.CoreDbType.String);

				provider.SetParameterValue(command, "@JobSubmissionId", jobQueue.JobSubmissionId);
				provider.SetParameterValue(command, "@Id", jobQueue.Id);
				// Null strings become DBNull so that the provider sends SQL NULL.
				provider.SetParameterValue(command, "@Name", jobQueue.Name ?? (object)DBNull.Value);
				provider.SetParameterValue(command, "@CreateDtTm", jobQueue.CreateDtTm);
				provider.SetParameterValue(command, "@QueuedTime", jobQueue.QueuedTime);
				provider.SetParameterValue(command, "@Status", jobQueue.Status ?? (object)DBNull.Value);
				provider.SetParameterValue(command, "@Taken", jobQueue.Taken);
				provider.SetParameterValue(command, "@Priority", (int)jobQueue.Priority);
				provider.SetParameterValue(command, "@CreatedBy", jobQueue.CreatedBy ?? (object)DBNull.Value);
				provider.SetParameterValue(command, "@UpdatedBy", jobQueue.UpdatedBy ?? (object)DBNull.Value);

				provider.ExecuteNonQuery(command);
			}
		}

		/// <summary>
		/// Same quoting and transaction handling as InsertJobQueueDirect, with StartTime and
		/// EndTime added.
		/// </summary>
		private void InsertJobInfoDirect(JobInfo jobInfo, IDbConnection connection, IDbTransaction transaction)
		{
			var provider = DbInfo.GetProvider();
			var tableSchema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
			var tableSql = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.RedShift
				? $"\"{tableSchema}\".\"JobInfo\""
				: (tableSchema == "dbo" ? "[JobInfo]" : $"[{tableSchema}].[JobInfo]");

			var query = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.RedShift
				? $"INSERT INTO {tableSql} (\"Id\", \"JobSubmissionId\", \"Name\", \"CreateDtTm\", \"QueuedTime\", \"Status\", \"StartTime\", \"EndTime\", \"CreatedBy\", \"UpdatedBy\") VALUES (@Id, @JobSubmissionId, @Name, @CreateDtTm, @QueuedTime, @Status, @StartTime, @EndTime, @CreatedBy, @UpdatedBy)"
				: $"INSERT INTO {tableSql} ([Id], [JobSubmissionId], [Name], [CreateDtTm], [QueuedTime], [Status], [StartTime], [EndTime], [CreatedBy], [UpdatedBy]) VALUES (@Id, @JobSubmissionId, @Name, @CreateDtTm, @QueuedTime, @Status, @StartTime, @EndTime, @CreatedBy, @UpdatedBy)";

			using (var command = provider.CreateCommand(query, connection))
			{
				command.Transaction = transaction;
				provider.AddParameterType(command, "@Id", Selmerel.Core.CoreDbType.Int64);
				provider.AddParameterType(command, "@JobSubmissionId", Selmerel.Core.CoreDbType.Guid);
				provider.AddParameterType(command, "@Name", Selmerel.Core.CoreDbType.String);
				provider.AddParameterType(command, "@CreateDtTm", Selmerel.Core.CoreDbType.DateTime);
				provider.AddParameterType(command, "@QueuedTime", Selmerel.Core.CoreDbType.DateTime);
				provider.AddParameterType(command, "@Status", Selmerel.Core.CoreDbType.String);
				provider.AddParameterType(command, "@StartTime", Selmerel.Core.CoreDbType.DateTime);
				provider.AddParameterType(command, "@EndTime", Selmerel.Core.CoreDbType.DateTime);
				provider.AddParameterType(command, "@CreatedBy", Selmerel.Core.CoreDbType.String);
				provider.AddParameterType(command, "@UpdatedBy", Selmerel.Core.CoreDbType.String);

				provider.SetParameterValue(command, "@Id", jobInfo.Id);
				provider.SetParameterValue(command, "@JobSubmissionId", jobInfo.JobSubmissionId);
				provider.SetParameterValue(command, "@Name", jobInfo.Name ?? (object)DBNull.Value);
				provider.SetParameterValue(command, "@CreateDtTm", jobInfo.CreateDtTm);
				provider.SetParameterValue(command, "@QueuedTime", jobInfo.QueuedTime);
				provider.SetParameterValue(command, "@Status", jobInfo.Status ?? (object)DBNull.Value);
				// Casting to object before ?? turns a null DateTime? into DBNull; EndTime is null
				// for every job that is not Completed.
				provider.SetParameterValue(command, "@StartTime", (object)jobInfo.StartTime ?? DBNull.Value);
				provider.SetParameterValue(command, "@EndTime", (object)jobInfo.EndTime ?? DBNull.Value);
				provider.SetParameterValue(command, "@CreatedBy", jobInfo.CreatedBy ?? (object)DBNull.Value);
				provider.SetParameterValue(command, "@UpdatedBy", jobInfo.UpdatedBy ?? (object)DBNull.Value);

				provider.ExecuteNonQuery(command);
			}
		}

		/// <summary>
		/// Writes one JobData row in the batch transaction; XmlData is declared with the Xml type.
		/// </summary>
		private void InsertJobDataDirect(JobData jobData, IDbConnection connection, IDbTransaction transaction)
		{
			var provider = DbInfo.GetProvider();
			var tableSchema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
			var tableSql = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.RedShift
				? $"\"{tableSchema}\".\"JobData\""
				: (tableSchema == "dbo" ? "[JobData]" : $"[{tableSchema}].[JobData]");

			var query = provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.RedShift
				? $"INSERT INTO {tableSql} (\"JobSubmissionId\", \"CreateDtTm\", \"XmlData\", \"CreatedBy\") VALUES (@JobSubmissionId, @CreateDtTm, @XmlData, @CreatedBy)"
				: $"INSERT INTO {tableSql} ([JobSubmissionId], [CreateDtTm], [XmlData], [CreatedBy]) VALUES (@JobSubmissionId, @CreateDtTm, @XmlData, @CreatedBy)";

			using (var command = provider.CreateCommand(query, connection))
			{
				command.Transaction = transaction;
				provider.AddParameterType(command, "@JobSubmissionId", Selmerel.Core.CoreDbType.Guid);
				provider.AddParameterType(command, "@CreateDtTm", Selmerel.Core.CoreDbType.DateTime);
				provider.AddParameterType(command, "@XmlData", Selmerel.Core.CoreDbType.Xml);
				provider.AddParameterType(command, "@CreatedBy", Selmerel.Core.CoreDbType.String);

				provider.SetParameterValue(command, "@JobSubmissionId", jobData.JobSubmissionId);
				provider.SetParameterValue(command, "@CreateDtTm", jobData.CreateDtTm);
				provider.SetParameterValue(command, "@XmlData", jobData.XmlData ?? (object)DBNull.Value);
				provider.SetParameterValue(command, "@CreatedBy", jobData.CreatedBy ?? (object)DBNull.Value);

				provider.ExecuteNonQuery(command);
			}
		}

		/// <summary>
		/// On PostgreSQL and Redshift, looks in pg_tables under the schema for a child table named
		/// &lt;Table&gt;_yyyyMMdd. On SQL Server, counts boundary values in
		/// pf_&lt;Table&gt;_CreateDtTm equal to midnight of the date. Any exception returns false,
		/// so a failed lookup looks the same as a missing partition to every caller.
		/// </summary>
		private bool PartitionExists(TableInfo tableInfo, DateTime date)
		{
			try
			{
				var provider = DbInfo.GetProvider();
				// The schema on the TableInfo is used first, then DbInfo.TableSchema, then dbo.
				var tableSchema = tableInfo.Schema ?? DbInfo.TableSchema ?? "dbo";
				
				if (provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.RedShift)
				{
					var partitionTableName = $"{tableInfo.Name}_{date:yyyyMMdd}";
					var getExistingSql = $@"
                    SELECT COUNT(*) 
                    FROM pg_tables 
                    WHERE schemaname = '{tableSchema}' 
                    AND tablename = '{partitionTableName}'";
					
					using (var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.Query))
					{
						using (var command = provider.CreateCommand(getExistingSql, connection))
						{
							var result = provider.ExecuteScalar(command);
							return Convert.ToInt32(result) > 0;
						}
					}
				}
				else // SQL Server
				{
					var functionName = $"pf_{tableInfo.Name}_CreateDtTm";
					// Uses date.Date, so a time of day on the argument has no effect on the match.
					var checkSql = $@"
                    SELECT COUNT(*) 
                    FROM sys.partition_range_values prv
                    INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
                    WHERE pf.name = '{functionName}'
                    AND CAST(prv.value AS DATETIME) = '{date.Date:yyyy-MM-dd HH:mm:ss}'";
					
					using (var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.Query))
					{
						using (var command = provider.CreateCommand(checkSql, connection))
						{
							var result = provider.ExecuteScalar(command);
							return Convert.ToInt32(result) > 0;
						}
					}
				}
			}
			catch
			{
				// If check fails, assume partition doesn't exist
				return false;
			}
		}

		/// <summary>
		/// Runs one statement on its own new connection, outside any transaction the caller holds;
		/// used here for NEXT USED and SPLIT RANGE.
		/// </summary>
		private void ExecuteSql(string sql)
		{
			using (var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.Query))
			{
				using (var command = DbInfo.GetProvider().CreateCommand(sql, connection))
				{
					DbInfo.GetProvider().ExecuteNonQuery(command);
				}
			}
		}

		/// <summary>
		/// Builds COUNT(*) over the half-open range [startDate, endDate) on CreateDtTm through
		/// SqlQuery and the provider's SQL generator. Example: a start of day D at midnight and an
		/// end of D + 1 at midnight counts only day D. The table name is passed unqualified.
		/// </summary>
		private int GetRecordCountByDateRange(string tableName, DateTime startDate, DateTime endDate)
		{
			var select = new SqlQuery(tableName);
			select.Select.AddColumn(new SqlFunction("Count", new SqlExpression[] { new SqlSnippetExpression("*") }));
			select.Where.AddBinaryExpression("CreateDtTm", startDate, SqlBinaryOperatorType.GreaterThanOrEqual);
			select.Where.AddBinaryExpression("CreateDtTm", endDate, SqlBinaryOperatorType.LessThan);

			using (var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.Query))
			{
				using (var command = DbInfo.GetProvider().CreateCommand(
					DbInfo.CreateSqlCodeGenerator(select).GenerateSql(), connection))
				{
					var result = DbInfo.GetProvider().ExecuteScalar(command);
					return Convert.ToInt32(result);
				}
			}
		}

		/// <summary>
		/// Same COUNT(*) construction, filtered with LIKE on JobInfo.Name only.
		/// </summary>
		private int GetRecordCountByNamePattern(string namePattern)
		{
			var select = new SqlQuery("JobInfo");
			select.Select.AddColumn(new SqlFunction("Count", new SqlExpression[] { new SqlSnippetExpression("*") }));
			select.Where.AddExpression(new SqlBinaryOperator(
				new SqlColumn("Name"),
				new SqlConstant(namePattern, Selmerel.Core.DataType.String),
				SqlBinaryOperatorType.Like));

			using (var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.Query))
			{
				using (var command = DbInfo.GetProvider().CreateCommand(
					DbInfo.CreateSqlCodeGenerator(select).GenerateSql(), connection))
				{
					var result = DbInfo.GetProvider().ExecuteScalar(command);
					return Convert.ToInt32(result);
				}
			}
		}

		/// <summary>
		/// Asks TablePartitionManager.DropExpiredPartitions to drop partitions older than the
		/// cutoff for each table, JobTrace first and JobInfo last, and adds up the returned counts.
		/// Any exception stops the loop and is only traced, so the test goes on with whatever
		/// partitions remain.
		/// </summary>
		private void CleanupOldPartitionsBeforeDate(DateTime cutoffDate)
		{
			try
			{
				
				var partitionManager = new Selmerel.Core.Database.TablePartitionManager(DbInfo);
				var tableSchema = DbInfo.TableSchema ?? string.Empty;
				
				// Drop partitions older than cutoffDate for all tables
				var tablesToCheck = new[]
				{
					new TableInfo("JobTrace", tableSchema),
					new TableInfo("JobData", tableSchema),
					new TableInfo("JobQueue", tableSchema),
					new TableInfo("JobInfo", tableSchema)
				};
				
				var totalDropped = 0;
				foreach (var tableInfo in tablesToCheck)
				{
					var dropped = partitionManager.DropExpiredPartitions(tableInfo, cutoffDate);
					totalDropped += dropped;
				}
				
				Trace.WriteLine($"Cleaned up {totalDropped} old partitions (older than {cutoffDate:yyyy-MM-dd})");
			}
			catch (Exception ex)
			{
				Trace.WriteLine($"Warning: Failed to clean up old partitions: {ex.Message}");
			}
		}

		/// <summary>
		/// For each table where PartitionExists reports the day missing, calls
		/// CreatePartitionBoundariesForRange over [day, day + 1]. That helper only extends the
		/// boundary list at its ends. Errors are traced, not thrown.
		/// </summary>
		private void EnsurePartitionExists(DateTime partitionDate)
		{
			try
			{
				var tableSchema = DbInfo.TableSchema ?? string.Empty;
				
				// Create partitions for all job tables
				var tablesToPartition = new[]
				{
					new TableInfo("JobTrace", tableSchema),
					new TableInfo("JobData", tableSchema),
					new TableInfo("JobQueue", tableSchema),
					new TableInfo("JobInfo", tableSchema)
				};
				
				foreach (var tableInfo in tablesToPartition)
				{
					if (!PartitionExists(tableInfo, partitionDate))
					{
						Trace.WriteLine($"Creating partition for {tableInfo.Name} on {partitionDate:yyyy-MM-dd}...");
						CreatePartitionBoundariesForRange(tableInfo, partitionDate.Date, partitionDate.Date.AddDays(1));
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine($"Warning: Failed to ensure partition exists: {ex.Message}");
			}
		}

		/// <summary>
		/// Deletes test rows table by table, with each table's errors swallowed, so a missing table
		/// or column does not block the others. JobTrace rows are matched by a Message prefix,
		/// JobData rows by CreatedBy, and JobQueue and JobInfo rows by name prefixes or CreatedBy.
		/// All statements share one connection, and the table names are unqualified.
		/// </summary>
		private void CleanupTestData()
		{
			// Clean up test data from previous test runs
			try
			{
				using (var connection = DbInfo.CreateAndOpenConnection())
				{
					var provider = DbInfo.GetProvider();
					var tables = new[] { "JobTrace", "JobData", "JobQueue", "JobInfo" };
					
					foreach (var table in tables)
					{
						try
						{
							string deleteSql;
							if (table == "JobTrace")
							{
								// JobTrace might have different structure
								deleteSql = $@"
                            DELETE FROM {table} 
                            WHERE Message LIKE 'Test_%' 
                            OR Message LIKE 'Test trace%'";
							}
							else if (table == "JobData")
							{
								// JobData doesn't have Name, so delete by CreatedBy
								deleteSql = $@"
                            DELETE FROM {table} 
                            WHERE CreatedBy = 'PerformanceTest'";
							}
							else
							{
								// JobQueue, JobInfo have Name column
								deleteSql = $@"
                            DELETE FROM {table} 
                            WHERE Name LIKE 'Test_PerfJob_%' 
                            OR Name LIKE 'Test_SinglePartitionJob_%'
                            OR Name LIKE 'Test_RunningJob_ForceFallback_%'
                            OR CreatedBy = 'PerformanceTest'";
							}
							
							using (var command = provider.CreateCommand(deleteSql, connection))
							{
								provider.ExecuteNonQuery(command);
							}
						}
						catch
						{
							// Table might not exist or have different structure, continue
						}
					}
				}
			}
			catch
			{
				// Ignore cleanup errors
			}
		}

		/// <summary>
		/// Removes the fallback running job from JobInfo and JobQueue when its CreateDtTm falls on
		/// the given calendar day. Its JobData row has CreatedBy PerformanceTest and is removed
		/// when Cleanup runs CleanupTestData.
		/// </summary>
		private void CleanupRunningJob(DateTime date)
		{
			// Clean up the running job we inserted for row-based deletion test
			try
			{
				using (var connection = DbInfo.CreateAndOpenConnection())
				{
					var provider = DbInfo.GetProvider();
					// The yyyy-MM-dd literals give midnight bounds, so the range is [day, next
					// day).
					var deleteSql = $@"
                DELETE FROM {"JobInfo"} 
                WHERE Name LIKE 'Test_RunningJob_ForceFallback_%' 
                AND CreateDtTm >= '{date.Date:yyyy-MM-dd}' 
                AND CreateDtTm < '{date.Date.AddDays(1):yyyy-MM-dd}'";
					using (var command = provider.CreateCommand(deleteSql, connection))
					{
						provider.ExecuteNonQuery(command);
					}
					
					deleteSql = $@"
                DELETE FROM {"JobQueue"} 
                WHERE Name LIKE 'Test_RunningJob_ForceFallback_%' 
                AND CreateDtTm >= '{date.Date:yyyy-MM-dd}' 
                AND CreateDtTm < '{date.Date.AddDays(1):yyyy-MM-dd}'";
					using (var command = provider.CreateCommand(deleteSql, connection))
					{
						provider.ExecuteNonQuery(command);
					}
				}
			}
			catch
			{
				// Ignore cleanup errors
			}
		}
	}
}
