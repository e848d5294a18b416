/*
 * Integration tests for the job purge run against a live database: each test writes job rows with
 * chosen creation times, calls Purge.DeleteJobInfos with a date cutoff, a status group or both,
 * then queries the tables to see which rows survived. Initialize wires up the purge and an id
 * source, extends and checks SQL Server partition boundaries for every day from 60 days before to
 * 60 days after today, and clears leftover test rows; Cleanup clears them again. Test rows are
 * written with raw parameterized INSERTs, one transaction per job, so CreateDtTm lands exactly as
 * given. Cleanup and the orphan counts find test rows by a "Test_" name prefix, the "TestUser"
 * author or a "Test" trace message prefix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.Database;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.Tests
{

[TestClass]
    public class JobInfoPurgePartitionTest
    {
        /// <summary>
        /// Shared connection description; every helper below opens and disposes its own connection
        /// from it rather than holding one open across calls.
        /// </summary>
        private DatabaseInfo DbInfo;

        private JobInfoPersisterWithParams JobInfoPersister;
        private JobQueueItemPersisterWithParams JobQueuePersister;
        private JobDataPersister JobDataPersister;
        /// <summary>
        /// The object under test; all test methods go through its DeleteJobInfos and check the
        /// database afterwards.
        /// </summary>
        private JobInfoPurge Purge;
        /// <summary>
        /// Sequence-backed id source; stays null when the provider has no identity sequence or
        /// setup threw, and is set back to null by GetNextId after its first failure.
        /// </summary>
        private SequenceIdGenerator IdGenerator;
        /// <summary>
        /// Fallback id source used when IdGenerator is null; GetNextId pre-increments it, so the
        /// first fallback id is 1000001.
        /// </summary>
        private long _testIdCounter = 1000000; 

        /// <summary>
        /// Runs before every test method: builds the database objects, picks the id source,
        /// prepares partitions and wipes rows left by earlier runs.
        /// </summary>
        [TestInitialize]
        public void Initialize()
        {
            var providerType = DataProviderType.SqlServer;
            
            // The provider manager is assigned to a static property, so it is shared by everything
            // in the process that reads it, not just this test instance.
            JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
            var provider = JaldaLinContext.DbProvidersFreeToUse.GetDbProvider(providerType);

            DbInfo = new DatabaseInfo(provider, "Server=localhost;Database=p12_opt3;Trusted_Connection=True;");

            JobInfoPersister = new JobInfoPersisterWithParams(DbInfo, false);
            JobQueuePersister = new JobQueueItemPersisterWithParams(DbInfo);
            JobDataPersister = new JobDataPersister(DbInfo);
            // Both numeric arguments are passed to the purge constructor as they stand; the tests
            // do not vary them.
            Purge = new JobInfoPurge(DbInfo, 1000, 60);

            IdGenerator = null;
            // Sequence setup is best effort: any exception leaves IdGenerator null so ids fall
            // back to the local counter instead of failing initialization.
            try
            {
                // A null TableSchema falls back to "dbo", which gives the sequence name
                // "dbo.JobQueueSequence".
                var tableSchema = DbInfo.TableSchema ?? "dbo";
                var dbProvider = DbInfo.GetProvider();
                if (dbProvider is ISupportsIdentitySequence)
                {
                    IdGenerator = new SequenceIdGenerator(DbInfo, $"{tableSchema}.JobQueueSequence");
                }
            }
            catch
            {
                IdGenerator = null;
            }

            // Order matters: boundaries are extended first, then every day in the window is
            // checked (throwing fails every test in the class), and only then are stale test rows
            // deleted so counts start from a clean state.
            CreateTestPartitionBoundaries();
            VerifyTestPartitionsCreated();
            CleanupTestData();
        }

        /// <summary>
        /// Runs after every test method, pass or fail, so rows a test inserted do not leak into the
        /// next test's counts.
        /// </summary>
        [TestCleanup]
        public void Cleanup()
        {
            CleanupTestData();
        }

        /// <summary>
        /// Checks a date-only purge: rows on the older of two consecutive days must all go while
        /// the later day's rows stay.
        /// </summary>
        [TestMethod]
        public void TestPartitionBasedPurge_DeletesOldRecords_KeepsRecentRecords()
        {
            var today = DateTime.UtcNow.Date;
            // Both old rows fall on the same day (06:00 and 12:00) and both recent rows on the
            // next day (12:00 and 18:00), so each day holds two rows.
            var oldDate1 = new DateTime(2025, 12, 28, 12, 0, 0, DateTimeKind.Utc);
            var oldDate2 = new DateTime(2025, 12, 28, 6, 0, 0, DateTimeKind.Utc);
            var recentDate1 = new DateTime(2025, 12, 29, 12, 0, 0, DateTimeKind.Utc);
            var recentDate2 = new DateTime(2025, 12, 29, 18, 0, 0, DateTimeKind.Utc);
            // Date drops the 23:59:59 time, so the cutoff is midnight at the start of the older
            // day; the old rows lie after that instant yet are still expected to be deleted.
            var cutoffDate = new DateTime(2025, 12, 28, 23, 59, 59, DateTimeKind.Utc).Date;

            // On SQL Server this call does nothing, so these rows depend on the boundaries created
            // during Initialize.
            EnsurePartitionsForTestDates(oldDate1, recentDate1);

            var oldJob1 = InsertTestJob($"Test_OldJob1_{Guid.NewGuid()}", oldDate1, JobStatus.Completed);
            var oldJob2 = InsertTestJob($"Test_OldJob2_{Guid.NewGuid()}", oldDate2, JobStatus.Completed);
            var recentJob1 = InsertTestJob($"Test_RecentJob1_{Guid.NewGuid()}", recentDate1, JobStatus.Completed);
            var recentJob2 = InsertTestJob($"Test_RecentJob2_{Guid.NewGuid()}", recentDate2, JobStatus.Completed);

            // Counts cover the half-open range [day, next day) and may include unrelated rows on
            // the same day, hence the at-least-two checks.
            int oldJobCount = GetRecordCountByDateRange("JobInfo", oldDate1.Date, oldDate1.Date.AddDays(1));
            int recentJobCount = GetRecordCountByDateRange("JobInfo", recentDate1.Date, recentDate1.Date.AddDays(1));

            Assert.IsTrue(oldJobCount >= 2, $"Should have at least 2 old records.  Instead found {oldJobCount} old records.");
            Assert.IsTrue(recentJobCount >= 2, $"Should have at least 2 recent records.   Instead found {recentJobCount} recent records.");

            var filter = new JobListFilter
            {
                MaxQueuedTime = cutoffDate,
            };

            // The return value is only checked for being positive, not matched against the four
            // inserted rows.
            int deletedCount = Purge.DeleteJobInfos(filter);

            int oldJobCountAfter = GetRecordCountByDateRange("JobInfo", oldDate1.Date, oldDate1.Date.AddDays(1));
            int recentJobCountAfter = GetRecordCountByDateRange("JobInfo", recentDate1.Date, recentDate1.Date.AddDays(1));

            Assert.AreEqual(0, oldJobCountAfter, "Old records should be deleted");
            Assert.IsTrue(recentJobCountAfter >= 2, "Recent records should remain");
            Assert.IsTrue(deletedCount > 0, "Should have deleted some partitions");
        }

        /// <summary>
        /// Checks a status-only purge: with no date cutoff, every Completed job must be deleted
        /// regardless of age.
        /// </summary>
        [TestMethod]
        public void TestStatusBasedPurge_DeletesAllCompletedJobs()
        {
            var baseDate = DateTime.UtcNow.Date;
            var oldDate1 = baseDate.AddDays(-5);
            var oldDate2 = baseDate.AddDays(-15);
            var oldDate3 = baseDate.AddDays(-25);
            // Ages of 5, 15, 25 and 35 days cover both sides of the usual 30-day cutoff the other
            // tests use, so age cannot be what decides deletion here.
            var oldDate4 = baseDate.AddDays(-35);

            EnsurePartitionsForTestDates(oldDate1, oldDate2, oldDate3, oldDate4);

            var completedJobs = new List<TestJobInfo>();
            foreach (var date in new[] { oldDate1, oldDate2, oldDate3, oldDate4 })
            {
                completedJobs.Add(InsertTestJob($"Test_Job_{date:yyyyMMdd}_{Guid.NewGuid()}", date, JobStatus.Completed));
            }

            // GetCompletedJobCount counts every Completed JobInfo row in the table, not just test
            // rows, so the zero check below needs the purge to remove all of them.
            int beforeCount = GetCompletedJobCount();
            Assert.IsTrue(beforeCount >= completedJobs.Count, $"Should have at least {completedJobs.Count} completed jobs");

            var filter = new JobListFilter
            {
                JobStatus = JobStatusGroups.Completed
            };

            int deletedCount = Purge.DeleteJobInfos(filter);

            int afterCount = GetCompletedJobCount();
            Assert.AreEqual(0, afterCount, "All completed jobs should be deleted");
            Assert.IsTrue(deletedCount > 0, "Should have deleted jobs");
        }

        /// <summary>
        /// Checks how the cutoff date itself is treated when combined with the Completed status
        /// filter.
        /// </summary>
        [TestMethod]
        public void TestBoundaryDateHandling()
        {
            var baseDate = DateTime.UtcNow.Date;
            // The boundary sits 30 days back at midnight, with one row exactly on it and one a day
            // either side.
            var boundaryDate = baseDate.AddDays(-30);
            var dayBefore = boundaryDate.AddDays(-1);
            var dayAfter = boundaryDate.AddDays(1);

            EnsurePartitionsForTestDates(boundaryDate, dayBefore, dayAfter);

            var jobAtBoundary = InsertTestJob($"Test_BoundaryJob_{Guid.NewGuid()}", boundaryDate, JobStatus.Completed);
            var jobBeforeBoundary = InsertTestJob($"Test_BeforeBoundaryJob_{Guid.NewGuid()}", dayBefore, JobStatus.Completed);
            var jobAfterBoundary = InsertTestJob($"Test_AfterBoundaryJob_{Guid.NewGuid()}", dayAfter, JobStatus.Completed);

            var filter = new JobListFilter
            {
                MaxQueuedTime = boundaryDate,
                JobStatus = JobStatusGroups.Completed
            };

            Purge.DeleteJobInfos(filter);

            bool jobAtBoundaryExists = JobInfoExists(jobAtBoundary.JobInfo.Id);
            bool jobBeforeBoundaryExists = JobInfoExists(jobBeforeBoundary.JobInfo.Id);
            bool jobAfterBoundaryExists = JobInfoExists(jobAfterBoundary.JobInfo.Id);

            // A row whose CreateDtTm equals the cutoff is expected to be deleted, so the cutoff is
            // inclusive; only the day after survives.
            Assert.IsFalse(jobAtBoundaryExists, "Boundary date record should be deleted");
            Assert.IsFalse(jobBeforeBoundaryExists, "Before boundary record should be deleted");
            Assert.IsTrue(jobAfterBoundaryExists, "After boundary record should remain");
        }

        /// <summary>
        /// Checks that a JobQueue row with no matching JobInfo row is still removed by a date
        /// purge.
        /// </summary>
        [TestMethod]
        public void TestOrphanedJobQueueRecord()
        {
            // UtcNow keeps the time of day here, so the row is 35 days back at the current time
            // and the cutoff 30 days back at the current time.
            var orphanedDate = DateTime.UtcNow.AddDays(-35);
            EnsurePartitionsForTestDates(orphanedDate);

            var orphanedJobQueue = InsertOrphanedJobQueue(orphanedDate);

            int initialOrphanCount = CountOrphanedJobQueues();
            // Other orphans may already exist, so the test asserts the count went down rather than
            // reaching zero.
            Assert.IsTrue(initialOrphanCount >= 1, "Should have at least 1 orphaned JobQueue");

            var filter = new JobListFilter
            {
                MaxQueuedTime = DateTime.UtcNow.AddDays(-30)
            };

            var deletedCount = Purge.DeleteJobInfos(filter);

            int finalOrphanCount = CountOrphanedJobQueues();
            Assert.IsTrue(finalOrphanCount < initialOrphanCount, "Orphaned JobQueue should be deleted");
        }

        /// <summary>
        /// Mirror of the previous test: a JobInfo row with no matching JobQueue row must be removed
        /// by a date purge.
        /// </summary>
        [TestMethod]
        public void TestOrphanedJobInfoRecord()
        {
            var orphanedDate = DateTime.UtcNow.AddDays(-35);
            EnsurePartitionsForTestDates(orphanedDate);

            var orphanedJobInfo = InsertOrphanedJobInfo(orphanedDate);

            int initialOrphanCount = CountOrphanedJobInfos();
            Assert.IsTrue(initialOrphanCount >= 1, "Should have at least 1 orphaned JobInfo");

            var filter = new JobListFilter
            {
                MaxQueuedTime = DateTime.UtcNow.AddDays(-30)
            };

            Purge.DeleteJobInfos(filter);

            int finalOrphanCount = CountOrphanedJobInfos();
            Assert.IsTrue(finalOrphanCount < initialOrphanCount, "Orphaned JobInfo should be deleted");
        }

        /// <summary>
        /// Checks that a job with queue and info rows but no JobData row is still purged.
        /// </summary>
        [TestMethod]
        public void TestMissingJobData()
        {
            var testDate = DateTime.UtcNow.AddDays(-35);
            EnsurePartitionsForTestDates(testDate);

            var jobWithoutData = InsertTestJobWithoutJobData($"Test_NoJobData_{Guid.NewGuid()}", testDate, JobStatus.Completed);

            bool existsBeforeDelete = JobInfoExists(jobWithoutData.JobInfo.Id);
            Assert.IsTrue(existsBeforeDelete, "JobInfo should exist");

            var filter = new JobListFilter
            {
                MaxQueuedTime = DateTime.UtcNow.AddDays(-30),
                JobStatus = JobStatusGroups.Completed
            };

            Purge.DeleteJobInfos(filter);

            bool existsAfterDelete = JobInfoExists(jobWithoutData.JobInfo.Id);
            Assert.IsFalse(existsAfterDelete, "JobInfo should be deleted");
        }

        /// <summary>
        /// Checks that a job without any JobTrace row is still purged.
        /// </summary>
        [TestMethod]
        public void TestMissingJobTrace()
        {
            var testDate = DateTime.UtcNow.AddDays(-35);
            EnsurePartitionsForTestDates(testDate);

            var jobWithoutTrace = InsertTestJob($"Test_NoJobTrace_{Guid.NewGuid()}", testDate, JobStatus.Completed, includeTrace: false);

            bool existsBeforeDelete = JobInfoExists(jobWithoutTrace.JobInfo.Id);
            Assert.IsTrue(existsBeforeDelete, "JobInfo should exist");

            var filter = new JobListFilter
            {
                MaxQueuedTime = DateTime.UtcNow.AddDays(-30),
                JobStatus = JobStatusGroups.Completed
            };

            Purge.DeleteJobInfos(filter);

            bool existsAfterDelete = JobInfoExists(jobWithoutTrace.JobInfo.Id);
            Assert.IsFalse(existsAfterDelete, "JobInfo should be deleted");
        }

        /// <summary>
        /// Rows 35 and 34 days back lie before the 30-day cutoff; rows 10 and 9 days back lie after
        /// it.
        /// </summary>
        [TestMethod]
        public void TestRecordsAcrossMultiplePartitions()
        {
            var today = DateTime.UtcNow.Date;
            var day1 = today.AddDays(-35);
            var day2 = today.AddDays(-34);
            var day3 = today.AddDays(-10);
            var day4 = today.AddDays(-9);

            EnsurePartitionsForTestDates(day1, day2, day3, day4);

            var jobs = new List<TestJobInfo>
            {
                InsertTestJob($"Test_MultiPartition_{day1:yyyyMMdd}_{Guid.NewGuid()}", day1, JobStatus.Completed),
                InsertTestJob($"Test_MultiPartition_{day2:yyyyMMdd}_{Guid.NewGuid()}", day2, JobStatus.Completed),
                InsertTestJob($"Test_MultiPartition_{day3:yyyyMMdd}_{Guid.NewGuid()}", day3, JobStatus.Completed),
                InsertTestJob($"Test_MultiPartition_{day4:yyyyMMdd}_{Guid.NewGuid()}", day4, JobStatus.Completed)
            };

            var filter = new JobListFilter
            {
                MaxQueuedTime = today.AddDays(-30),
                JobStatus = JobStatusGroups.Completed
            };

            Purge.DeleteJobInfos(filter);

            // Any over the old rows must be false, meaning none survived; CreateDtTm is the value
            // set locally, not read back.
            bool oldPartitionJobsExist = jobs
                .Where(j => j.JobInfo.CreateDtTm < today.AddDays(-30))
                .Any(j => JobInfoExists(j.JobInfo.Id));

            // All over the recent rows must be true, meaning every one survived.
            bool recentPartitionJobsExist = jobs
                .Where(j => j.JobInfo.CreateDtTm >= today.AddDays(-30))
                .All(j => JobInfoExists(j.JobInfo.Id));

            Assert.IsFalse(oldPartitionJobsExist, "Old partition records should be deleted");
            Assert.IsTrue(recentPartitionJobsExist, "Recent partition records should remain");
        }

        /// <summary>
        /// Checks that a job with a JobTrace row referencing it can be purged and that the trace
        /// row goes with it.
        /// </summary>
        [TestMethod]
        public void TestForeignKeyConstraintHandling()
        {
            var testDate = DateTime.UtcNow.AddDays(-35);
            EnsurePartitionsForTestDates(testDate);

            var job = InsertTestJob($"Test_FKJob_{Guid.NewGuid()}", testDate, JobStatus.Completed, includeTrace: true);

            int jobTraceCount = GetJobTraceCount(job.JobInfo.Id);
            Assert.IsTrue(jobTraceCount > 0, "Should have JobTrace records");

            var filter = new JobListFilter
            {
                MaxQueuedTime = DateTime.UtcNow.AddDays(-30),
                JobStatus = JobStatusGroups.Completed
            };

            // Any exception from the purge is turned into an assertion failure carrying its
            // message, so an error shows up as a test failure with that text.
            try
            {
                Purge.DeleteJobInfos(filter);
            }
            catch (Exception ex)
            {
                Assert.Fail($"Foreign key constraint violation: {ex.Message}");
            }

            bool jobTraceExists = GetJobTraceCount(job.JobInfo.Id) > 0;
            bool jobInfoExists = JobInfoExists(job.JobInfo.Id);

            // Both the trace rows and the JobInfo row must be gone after the purge.
            Assert.IsFalse(jobTraceExists, "JobTrace should be deleted");
            Assert.IsFalse(jobInfoExists, "JobInfo should be deleted");
        }

        /// <summary>
        /// Runs two purges in a row with a widening cutoff to check that a second pass removes what
        /// the first one left.
        /// </summary>
        [TestMethod]
        public void TestMultiplePurgeOperations()
        {
            var today = DateTime.UtcNow.Date;
            var veryOldDate = today.AddDays(-40);
            var oldDate = today.AddDays(-35);
            var mediumDate = today.AddDays(-25);
            // Ages are 40, 35, 25 and 10 days: the 30-day pass should remove the first two, the
            // 20-day pass the 25-day row, and the 10-day row should outlive both.
            var recentDate = today.AddDays(-10);

            EnsurePartitionsForTestDates(veryOldDate, oldDate, mediumDate, recentDate);

            var jobs = new List<TestJobInfo>
            {
                InsertTestJob($"Test_MultiPurge_{veryOldDate:yyyyMMdd}_{Guid.NewGuid()}", veryOldDate, JobStatus.Completed),
                InsertTestJob($"Test_MultiPurge_{oldDate:yyyyMMdd}_{Guid.NewGuid()}", oldDate, JobStatus.Completed),
                InsertTestJob($"Test_MultiPurge_{mediumDate:yyyyMMdd}_{Guid.NewGuid()}", mediumDate, JobStatus.Completed),
                InsertTestJob($"Test_MultiPurge_{recentDate:yyyyMMdd}_{Guid.NewGuid()}", recentDate, JobStatus.Completed)
            };

            var filter1 = new JobListFilter
            {
                MaxQueuedTime = today.AddDays(-30),
                JobStatus = JobStatusGroups.Completed
            };
            Purge.DeleteJobInfos(filter1);

            var filter2 = new JobListFilter
            {
                MaxQueuedTime = today.AddDays(-20),
                JobStatus = JobStatusGroups.Completed
            };
            Purge.DeleteJobInfos(filter2);

            bool veryOldJobExists = JobInfoExists(jobs[0].JobInfo.Id);
            bool oldJobExists = JobInfoExists(jobs[1].JobInfo.Id);
            bool mediumJobExists = JobInfoExists(jobs[2].JobInfo.Id);
            bool recentJobExists = JobInfoExists(jobs[3].JobInfo.Id);

            Assert.IsFalse(veryOldJobExists, "Very old record should be deleted");
            Assert.IsFalse(oldJobExists, "Old record should be deleted");
            Assert.IsFalse(mediumJobExists, "Medium record should be deleted");
            Assert.IsTrue(recentJobExists, "Recent record should remain");
        }

        /// <summary>
        /// Checks that the Completed status filter spares a Running job even when both rows share
        /// the same old day.
        /// </summary>
        [TestMethod]
        public void TestKeepsRunningJobs()
        {
            var oldDate = DateTime.UtcNow.Date.AddDays(-35);
            EnsurePartitionsForTestDates(oldDate);

            var completedJob = InsertTestJob($"Test_CompletedJob_{Guid.NewGuid()}", oldDate, JobStatus.Completed);
            // A Running job is inserted with Taken false and no EndTime, as InsertTestJob derives
            // both from the status.
            var runningJob = InsertTestJob($"Test_RunningJob_{Guid.NewGuid()}", oldDate, JobStatus.Running);

            var filter = new JobListFilter
            {
                MaxQueuedTime = DateTime.UtcNow.Date.AddDays(-30),
                JobStatus = JobStatusGroups.Completed
            };

            Purge.DeleteJobInfos(filter);

            bool completedJobExists = JobInfoExists(completedJob.JobInfo.Id);
            bool runningJobExists = JobInfoExists(runningJob.JobInfo.Id);

            Assert.IsFalse(completedJobExists, "Completed job should be deleted");
            Assert.IsTrue(runningJobExists, "Running job should remain");
        }


        /// <summary>
        /// Builds a full job (queue, info, data and optionally trace), writes it in one transaction
        /// and checks the stored creation date matches the requested one.
        /// </summary>
        private TestJobInfo InsertTestJob(string name, DateTime createDtTm, JobStatus status, bool includeTrace = true)
        {
            // The submission id ties the queue, info and data rows together, while jobId is shared
            // by the queue row, the info row and the trace's JobId.
            var jobSubId = Guid.NewGuid();
            long jobId = GetNextId();

            // An Unspecified time is relabelled as UTC without shifting; a Local time is
            // converted. DateTime.UtcNow.Date keeps the Utc kind, so test dates pass through
            // unchanged.
            var createDtTmUtc = createDtTm.Kind == DateTimeKind.Unspecified 
                ? DateTime.SpecifyKind(createDtTm, DateTimeKind.Utc) 
                : createDtTm.ToUniversalTime();

            // Rejects DateTime.MinValue, which would fall outside any prepared partition.
            if (createDtTmUtc == default(DateTime))
            {
                throw new ArgumentException($"CreateDtTm cannot be default DateTime. Provided value: {createDtTm}");
            }

            // Taken is true for any status other than Queued or Running, so a Completed job is
            // marked as already picked up.
            var jobQueue = new JobQueueItem
            {
                Id = jobId,
                JobSubmissionId = jobSubId,
                Name = name,
                CreateDtTm = createDtTmUtc,
                QueuedTime = createDtTmUtc,
                Status = status.GetDescription(),
                Taken = status != JobStatus.Queued && status != JobStatus.Running,
                Priority = JobPriority.Default,
                CreatedBy = "TestUser",
                UpdatedBy = "TestUser"
            };

            // StartTime is one minute after creation; EndTime, five minutes after, is set only for
            // Completed jobs and stays null otherwise.
            var jobInfo = new JobInfo
            {
                Id = jobId,
                JobSubmissionId = jobSubId,
                Name = name,
                CreateDtTm = createDtTmUtc,
                QueuedTime = createDtTmUtc,
                Status = status.GetDescription(),
                StartTime = createDtTmUtc.AddMinutes(1),
                EndTime = status == JobStatus.Completed ? createDtTmUtc.AddMinutes(5) : null,
                CreatedBy = "TestUser",
                UpdatedBy = "TestUser"
            };

            // JobData is keyed by the submission id only; its CreatedBy of "TestUser" is what
            // CleanupTestData matches on.
            var jobData = new JobData
            {
                JobSubmissionId = jobSubId,
                CreateDtTm = createDtTmUtc,
                XmlData = "<TestData />",
                CreatedBy = "TestUser"
            };

            TraceItem jobTrace = null;
            if (includeTrace)
            {
                // The Message set here starts with "Test_", which is one of the patterns
                // CleanupTestData deletes trace rows by.
                jobTrace = new TraceItem($"Test trace for {name}", "TestAction", TraceSeverity.Info)
                {
                    JobId = jobId,
                    CreateDtTm = createDtTmUtc,
                    Message = $"Test_Message_{name}",
                    ServerName = "TestServer",
                    TraceEvent = TraceEvent.JobScheduled,
                    Level = FileTraceLevel.None,
                    Severity = TraceSeverity.Info
                };
            }

            InsertInTransaction(jobQueue, jobInfo, jobData, jobTrace);

            // Reads CreateDtTm back and compares only the date part, so a time-of-day difference
            // is tolerated but a different day throws.
            var actualCreateDtTm = GetActualCreateDtTm(jobInfo.Id);
            // When the read-back fails or finds no row, the check is skipped rather than failing
            // the insert.
            if (actualCreateDtTm.HasValue)
            {
                var expectedDate = createDtTmUtc.Date;
                var actualDate = actualCreateDtTm.Value.Date;
                if (actualDate != expectedDate)
                {
                    throw new InvalidOperationException(
                        $"CreateDtTm mismatch: Expected {expectedDate:yyyy-MM-dd}, but database has {actualDate:yyyy-MM-dd}. " +
                        $"This indicates the persister overrode the CreateDtTm value with CurrentUtcDateFunction.");
                }
            }

            return new TestJobInfo
            {
                JobQueue = jobQueue,
                JobInfo = jobInfo,
                JobData = jobData,
                JobTrace = jobTrace
            };
        }

        /// <summary>
        /// Returns the stored CreateDtTm of one JobInfo row, or null when the row is absent, the
        /// value is NULL or the query throws.
        /// </summary>
        private DateTime? GetActualCreateDtTm(long jobInfoId)
        {
            try
            {
                var query = new SqlQuery("JobInfo");
                query.Select.AddColumn("CreateDtTm");
                query.Where.AddBinaryExpression("Id", jobInfoId, SqlBinaryOperatorType.EqualTo);
                query.Topn = new Selmerel.Core.SqlTopn(1);

                using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
                using var cmd = DbInfo.GetProvider().CreateCommand(DbInfo.CreateSqlCodeGenerator(query).GenerateSql(), connection);
                var result = DbInfo.GetProvider().ExecuteScalar(cmd);
                
                if (result != null && result != DBNull.Value)
                {
                    return Convert.ToDateTime(result);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Writes only the queue and info rows, with no JobData or trace, for the missing-data
        /// test.
        /// </summary>
        private TestJobInfo InsertTestJobWithoutJobData(string name, DateTime createDtTm, JobStatus status)
        {
            var jobSubId = Guid.NewGuid();
            long jobId = GetNextId();

            var createDtTmUtc = createDtTm.Kind == DateTimeKind.Unspecified 
                ? DateTime.SpecifyKind(createDtTm, DateTimeKind.Utc) 
                : createDtTm.ToUniversalTime();

            if (createDtTmUtc == default(DateTime))
            {
                throw new ArgumentException($"CreateDtTm cannot be default DateTime. Provided value: {createDtTm}");
            }

            // Taken is always true here, and UpdatedBy is left unset, so it is written as NULL.
            var jobQueue = new JobQueueItem
            {
                Id = jobId,
                JobSubmissionId = jobSubId,
                Name = name,
                CreateDtTm = createDtTmUtc,
                QueuedTime = createDtTmUtc,
                Status = status.GetDescription(),
                Taken = true,
                Priority = JobPriority.Default,
                CreatedBy = "TestUser"
            };

            // StartTime, EndTime and UpdatedBy are left null and become NULL columns.
            var jobInfo = new JobInfo
            {
                Id = jobId,
                JobSubmissionId = jobSubId,
                Name = name,
                CreateDtTm = createDtTmUtc,
                QueuedTime = createDtTmUtc,
                Status = status.GetDescription(),
                CreatedBy = "TestUser"
            };

            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var transaction = connection.BeginTransaction();
            try
            {
                InsertJobQueueDirect(jobQueue, connection, transaction);
                InsertJobInfoDirect(jobInfo, connection, transaction);
                transaction.Commit();
            }
            catch
            {
                // Unlike InsertInTransaction, the original exception is rethrown without being
                // wrapped.
                transaction.Rollback();
                throw;
            }

            return new TestJobInfo
            {
                JobQueue = jobQueue,
                JobInfo = jobInfo,
                JobData = null,
                JobTrace = null
            };
        }

        /// <summary>
        /// Writes a Completed JobQueue row with no JobInfo row sharing its id, which is how
        /// CountOrphanedJobQueues recognises an orphan.
        /// </summary>
        private JobQueueItem InsertOrphanedJobQueue(DateTime createDtTm)
        {
            var jobSubId = Guid.NewGuid();
            long jobId = GetNextId();

            var createDtTmUtc = createDtTm.Kind == DateTimeKind.Unspecified 
                ? DateTime.SpecifyKind(createDtTm, DateTimeKind.Utc) 
                : createDtTm.ToUniversalTime();

            if (createDtTmUtc == default(DateTime))
            {
                throw new ArgumentException($"CreateDtTm cannot be default DateTime. Provided value: {createDtTm}");
            }

            var jobQueue = new JobQueueItem
            {
                Id = jobId,
                JobSubmissionId = jobSubId,
                Name = $"Test_OrphanedQueue_{Guid.NewGuid()}",
                CreateDtTm = createDtTmUtc,
                QueuedTime = createDtTmUtc,
                Status = JobStatus.Completed.GetDescription(),
                Taken = true,
                Priority = JobPriority.Default,
                CreatedBy = "TestUser"
            };

            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var transaction = connection.BeginTransaction();
            try
            {
                InsertJobQueueDirect(jobQueue, connection, transaction);
                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                throw;
            }

            return jobQueue;
        }

        /// <summary>
        /// Writes a Completed JobInfo row with no JobQueue row sharing its id, the shape
        /// CountOrphanedJobInfos counts.
        /// </summary>
        private JobInfo InsertOrphanedJobInfo(DateTime createDtTm)
        {
            var jobSubId = Guid.NewGuid();
            long jobId = GetNextId();

            var createDtTmUtc = createDtTm.Kind == DateTimeKind.Unspecified 
                ? DateTime.SpecifyKind(createDtTm, DateTimeKind.Utc) 
                : createDtTm.ToUniversalTime();

            if (createDtTmUtc == default(DateTime))
            {
                throw new ArgumentException($"CreateDtTm cannot be default DateTime. Provided value: {createDtTm}");
            }

            var jobInfo = new JobInfo
            {
                Id = jobId,
                JobSubmissionId = jobSubId,
                Name = $"Test_OrphanedInfo_{Guid.NewGuid()}",
                CreateDtTm = createDtTmUtc,
                QueuedTime = createDtTmUtc,
                Status = JobStatus.Completed.GetDescription(),
                CreatedBy = "TestUser"
            };

            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var transaction = connection.BeginTransaction();
            try
            {
                InsertJobInfoDirect(jobInfo, connection, transaction);
                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                throw;
            }

            return jobInfo;
        }

        /// <summary>
        /// Writes queue, info, data and optional trace rows in that order on one connection and one
        /// transaction, so either all of them are stored or none.
        /// </summary>
        private void InsertInTransaction(JobQueueItem jobQueue, JobInfo jobInfo, JobData jobData, TraceItem jobTrace)
        {
            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var transaction = connection.BeginTransaction();
            try
            {
                InsertJobQueueDirect(jobQueue, connection, transaction);
                InsertJobInfoDirect(jobInfo, connection, transaction);
                InsertJobDataDirect(jobData, connection, transaction);

                if (jobTrace != null)
                {
                    InsertTraceItemDirect(jobTrace, connection, transaction);
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back and wraps the failure with the requested date, since an insert into a
                // day without a partition is a likely cause.
                transaction.Rollback();
                throw new InvalidOperationException(
                    $"Failed to insert test job. CreateDtTm: {jobInfo.CreateDtTm:yyyy-MM-dd}. " +
                    $"This might indicate a missing partition. Original error: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Inserts one JobQueue row with an explicit Id and CreateDtTm using a hand-written
        /// statement, so these values are written exactly as set.
        /// </summary>
        private void InsertJobQueueDirect(JobQueueItem jobQueue, IDbConnection connection, IDbTransaction transaction)
        {
            var provider = DbInfo.GetProvider();
            var schema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
            
            // Npgsql and Redshift get double-quoted "schema"."JobQueue"; other providers get
            // brackets, with the dbo schema left off, so "jobs" gives [jobs].[JobQueue] and dbo
            // gives [JobQueue].
            string fullTableName = provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift
                ? $"\"{schema}\".\"JobQueue\""
                : (schema == "dbo" ? "[JobQueue]" : $"[{schema}].[JobQueue]");

            var sql = provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift
                ? $"INSERT INTO {fullTableName} (\"JobSubmissionId\", \"Id\", \"Name\", \"CreateDtTm\", \"QueuedTime\", \"Status\", \"Taken\", \"Priority\", \"CreatedBy\", \"UpdatedBy\") VALUES (@JobSubmissionId, @Id, @Name, @CreateDtTm, @QueuedTime, @Status, @Taken, @Priority, @CreatedBy, @UpdatedBy)"
                : $"INSERT INTO {fullTableName} ([JobSubmissionId], [Id], [Name], [CreateDtTm], [QueuedTime], [Status], [Taken], [Priority], [CreatedBy], [UpdatedBy]) VALUES (@JobSubmissionId, @Id, @Name, @CreateDtTm, @QueuedTime, @Status, @Taken, @Priority, @CreatedBy, @UpdatedBy)";

            using var cmd = provider.CreateCommand(sql, connection);
            // The command must join the caller's transaction, or it would run outside the commit
            // and rollback of the surrounding insert.
            cmd.Transaction = transaction;

            // Parameters are declared with types first and given values afterwards; null strings
            // are sent as DBNull so the column becomes NULL.
            provider.AddParameterType(cmd, "@JobSubmissionId", CoreDbType.Guid);
            provider.AddParameterType(cmd, "@Id", CoreDbType.Int64);
            provider.AddParameterType(cmd, "@Name", CoreDbType.Text);
            provider.AddParameterType(cmd, "@CreateDtTm", CoreDbType.DateTime);
            provider.AddParameterType(cmd, "@QueuedTime", CoreDbType.DateTime);
            provider.AddParameterType(cmd, "@Status", CoreDbType.Text);
            provider.AddParameterType(cmd, "@Taken", CoreDbType.Boolean);
            provider.AddParameterType(cmd, "@Priority", CoreDbType.Int32);
            provider.AddParameterType(cmd, "@CreatedBy", CoreDbType.Text);
            provider.AddParameterType(cmd, "@UpdatedBy", CoreDbType.Text);

            provider.SetParameterValue(cmd, "@JobSubmissionId", jobQueue.JobSubmissionId);
            provider.SetParameterValue(cmd, "@Id", jobQueue.Id);
            provider.SetParameterValue(cmd, "@Name", jobQueue.Name ?? (object)DBNull.Value);
            provider.SetParameterValue(cmd, "@CreateDtTm", jobQueue.CreateDtTm);
            provider.SetParameterValue(cmd, "@QueuedTime", jobQueue.QueuedTime);
            provider.SetParameterValue(cmd, "@Status", jobQueue.Status ?? (object)DBNull.Value);
            provider.SetParameterValue(cmd, "@Taken", jobQueue.Taken);
            // Priority is an enum, so it is cast to int to match the Int32 parameter type.
            provider.SetParameterValue(cmd, "@Priority", (int)jobQueue.Priority);
            provider.SetParameterValue(cmd, "@CreatedBy", jobQueue.CreatedBy ?? (object)DBNull.Value);
            provider.SetParameterValue(cmd, "@UpdatedBy", jobQueue.UpdatedBy ?? (object)DBNull.Value);

            provider.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// Same pattern as InsertJobQueueDirect for the JobInfo table, adding the nullable
        /// StartTime and EndTime columns.
        /// </summary>
        private void InsertJobInfoDirect(JobInfo jobInfo, IDbConnection connection, IDbTransaction transaction)
        {
            var provider = DbInfo.GetProvider();
            var schema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
            
            string fullTableName = provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift
                ? $"\"{schema}\".\"JobInfo\""
                : (schema == "dbo" ? "[JobInfo]" : $"[{schema}].[JobInfo]");

            var sql = provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift
                ? $"INSERT INTO {fullTableName} (\"Id\", \"JobSubmissionId\", \"Name\", \"CreateDtTm\", \"QueuedTime\", \"Status\", \"StartTime\", \"EndTime\", \"CreatedBy\", \"UpdatedBy\") VALUES (@Id, @JobSubmissionId, @Name, @CreateDtTm, @QueuedTime, @Status, @StartTime, @EndTime, @CreatedBy, @UpdatedBy)"
                : $"INSERT INTO {fullTableName} ([Id], [JobSubmissionId], [Name], [CreateDtTm], [QueuedTime], [Status], [StartTime], [EndTime], [CreatedBy], [UpdatedBy]) VALUES (@Id, @JobSubmissionId, @Name, @CreateDtTm, @QueuedTime, @Status, @StartTime, @EndTime, @CreatedBy, @UpdatedBy)";

            using var cmd = provider.CreateCommand(sql, connection);
            cmd.Transaction = transaction;

            provider.AddParameterType(cmd, "@Id", CoreDbType.Int64);
            provider.AddParameterType(cmd, "@JobSubmissionId", CoreDbType.Guid);
            provider.AddParameterType(cmd, "@Name", CoreDbType.Text);
            provider.AddParameterType(cmd, "@CreateDtTm", CoreDbType.DateTime);
            provider.AddParameterType(cmd, "@QueuedTime", CoreDbType.DateTime);
            provider.AddParameterType(cmd, "@Status", CoreDbType.Text);
            provider.AddParameterType(cmd, "@StartTime", CoreDbType.DateTime);
            provider.AddParameterType(cmd, "@EndTime", CoreDbType.DateTime);
            provider.AddParameterType(cmd, "@CreatedBy", CoreDbType.Text);
            provider.AddParameterType(cmd, "@UpdatedBy", CoreDbType.Text);

            provider.SetParameterValue(cmd, "@Id", jobInfo.Id);
            provider.SetParameterValue(cmd, "@JobSubmissionId", jobInfo.JobSubmissionId);
            provider.SetParameterValue(cmd, "@Name", jobInfo.Name ?? (object)DBNull.Value);
            provider.SetParameterValue(cmd, "@CreateDtTm", jobInfo.CreateDtTm);
            provider.SetParameterValue(cmd, "@QueuedTime", jobInfo.QueuedTime);
            provider.SetParameterValue(cmd, "@Status", jobInfo.Status ?? (object)DBNull.Value);
            // Null StartTime or EndTime values are sent as DBNull, which is the case for every job
            // that is not Completed.
            provider.SetParameterValue(cmd, "@StartTime", jobInfo.StartTime ?? (object)DBNull.Value);
            provider.SetParameterValue(cmd, "@EndTime", jobInfo.EndTime ?? (object)DBNull.Value);
            provider.SetParameterValue(cmd, "@CreatedBy", jobInfo.CreatedBy ?? (object)DBNull.Value);
            provider.SetParameterValue(cmd, "@UpdatedBy", jobInfo.UpdatedBy ?? (object)DBNull.Value);

            provider.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// Inserts one JobData row keyed by submission id and creation time, with the XML body sent
        /// as a long text parameter.
        /// </summary>
        private void InsertJobDataDirect(JobData jobData, IDbConnection connection, IDbTransaction transaction)
        {
            var provider = DbInfo.GetProvider();
            var schema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
            
            string fullTableName = provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift
                ? $"\"{schema}\".\"JobData\""
                : (schema == "dbo" ? "[JobData]" : $"[{schema}].[JobData]");

            var sql = provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift
                ? $"INSERT INTO {fullTableName} (\"JobSubmissionId\", \"CreateDtTm\", \"XmlData\", \"CreatedBy\") VALUES (@JobSubmissionId, @CreateDtTm, @XmlData, @CreatedBy)"
                : $"INSERT INTO {fullTableName} ([JobSubmissionId], [CreateDtTm], [XmlData], [CreatedBy]) VALUES (@JobSubmissionId, @CreateDtTm, @XmlData, @CreatedBy)";

            using var cmd = provider.CreateCommand(sql, connection);
            cmd.Transaction = transaction;

            provider.AddParameterType(cmd, "@JobSubmissionId", CoreDbType.Guid);
            provider.AddParameterType(cmd, "@CreateDtTm", CoreDbType.DateTime);
            provider.AddParameterType(cmd, "@XmlData", CoreDbType.LongText);
            provider.AddParameterType(cmd, "@CreatedBy", CoreDbType.Text);

            provider.SetParameterValue(cmd, "@JobSubmissionId", jobData.JobSubmissionId);
            provider.SetParameterValue(cmd, "@CreateDtTm", jobData.CreateDtTm);
            provider.SetParameterValue(cmd, "@XmlData", jobData.XmlData ?? (object)DBNull.Value);
            provider.SetParameterValue(cmd, "@CreatedBy", jobData.CreatedBy ?? (object)DBNull.Value);

            provider.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// Inserts one JobTrace row for a job id, converting the enum fields to the column types
        /// the statement declares.
        /// </summary>
        private void InsertTraceItemDirect(TraceItem traceItem, IDbConnection connection, IDbTransaction transaction)
        {
            var provider = DbInfo.GetProvider();
            var schema = string.IsNullOrWhiteSpace(DbInfo.TableSchema) ? "dbo" : DbInfo.TableSchema;
            
            string fullTableName = provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift
                ? $"\"{schema}\".\"JobTrace\""
                : (schema == "dbo" ? "[JobTrace]" : $"[{schema}].[JobTrace]");

            var sql = provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift
                ? $"INSERT INTO {fullTableName} (\"JobId\", \"CreateDtTm\", \"Message\", \"ActionName\", \"Severity\", \"TraceEvent\", \"Level\", \"ServerName\") VALUES (@JobId, @CreateDtTm, @Message, @ActionName, @Severity, @TraceEvent, @Level, @ServerName)"
                : $"INSERT INTO {fullTableName} ([JobId], [CreateDtTm], [Message], [ActionName], [Severity], [TraceEvent], [Level], [ServerName]) VALUES (@JobId, @CreateDtTm, @Message, @ActionName, @Severity, @TraceEvent, @Level, @ServerName)";

            using var cmd = provider.CreateCommand(sql, connection);
            cmd.Transaction = transaction;

            // TraceEvent is stored as its description text, not its numeric value.
            var traceEventText = EnumProcessor.GetDescription(typeof(TraceEvent), traceItem.TraceEvent);
            
            provider.AddParameterType(cmd, "@JobId", CoreDbType.Int64);
            provider.AddParameterType(cmd, "@CreateDtTm", CoreDbType.DateTime);
            provider.AddParameterType(cmd, "@Message", CoreDbType.LongText);
            provider.AddParameterType(cmd, "@ActionName", CoreDbType.Text);
            provider.AddParameterType(cmd, "@Severity", CoreDbType.Int32);
            provider.AddParameterType(cmd, "@TraceEvent", CoreDbType.Text);
            provider.AddParameterType(cmd, "@Level", CoreDbType.Int64);
            provider.AddParameterType(cmd, "@ServerName", CoreDbType.Text);

            provider.SetParameterValue(cmd, "@JobId", traceItem.JobId);
            provider.SetParameterValue(cmd, "@CreateDtTm", traceItem.CreateDtTm);
            provider.SetParameterValue(cmd, "@Message", traceItem.Message ?? (object)DBNull.Value);
            provider.SetParameterValue(cmd, "@ActionName", traceItem.ActionName ?? (object)DBNull.Value);
            provider.SetParameterValue(cmd, "@Severity", (int)traceItem.Severity);
            provider.SetParameterValue(cmd, "@TraceEvent", traceEventText ?? (object)DBNull.Value);
            // Level goes through int first and then widens to long to match the Int64 parameter
            // type.
            provider.SetParameterValue(cmd, "@Level", (long)(int)traceItem.Level);
            provider.SetParameterValue(cmd, "@ServerName", traceItem.ServerName ?? (object)DBNull.Value);

            provider.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// Returns the next id from the database sequence when one is set up; after its first
        /// failure the sequence is dropped for the rest of this instance and the local counter is
        /// used.
        /// </summary>
        private long GetNextId()
        {
            if (IdGenerator != null)
            {
                try
                {
                    return IdGenerator.GetNextId();
                }
                catch
                {
                    IdGenerator = null;
                }
            }

            return ++_testIdCounter;
        }

        /// <summary>
        /// Extends the daily boundaries of the four job tables' partition functions to cover today
        /// minus 60 through today plus 60, on SQL Server only.
        /// </summary>
        private void CreateTestPartitionBoundaries()
        {
            var provider = DbInfo.GetProvider();
            
            if (provider.ProviderType != DataProviderType.SqlServer)
            {
                return;
            }

            var tableSchema = DbInfo.TableSchema ?? "dbo";
            var today = DateTime.UtcNow.Date;
            
            var startDate = today.AddDays(-60);
            var endDate = today.AddDays(60);

            var tables = new[]
            {
                new TableInfo("JobInfo", tableSchema),
                new TableInfo("JobQueue", tableSchema),
                new TableInfo("JobData", tableSchema),
                new TableInfo("JobTrace", tableSchema)
            };

            // A failure on one table is swallowed so the others are still attempted;
            // VerifyTestPartitionsCreated then reports any day that is still missing.
            foreach (var table in tables)
            {
                try
                {
                    CreatePartitionBoundariesForRange(table, startDate, endDate);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Adds daily SPLIT RANGE boundaries to a table's partition function below its lowest and
        /// above its highest existing boundary, so the window is covered day by day.
        /// </summary>
        private void CreatePartitionBoundariesForRange(TableInfo tableInfo, DateTime startDate, DateTime endDate)
        {
            // Function and scheme names follow the pf_Table_CreateDtTm and ps_Table_CreateDtTm
            // pattern, for example pf_JobInfo_CreateDtTm.
            var functionName = $"pf_{tableInfo.Name}_CreateDtTm";
            var partitionSchemeName = $"ps_{tableInfo.Name}_CreateDtTm";

            // SQL Server needs a NEXT USED filegroup on the scheme before each split, so this runs
            // before every SPLIT RANGE, pointing at PRIMARY.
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
                    throw new InvalidOperationException(
                        $"Failed to set next used filegroup for partition scheme {partitionSchemeName}. " +
                        $"This is required for partition splitting. Error: {ex.Message}", ex);
                }
            }

            var provider = DbInfo.GetProvider();
            // Reads the function's existing boundary values in boundary order, truncated to the
            // day, to find the lowest and highest.
            var query = $@"
            SELECT CAST(prv.value AS DATETIME) AS boundary_value
            FROM sys.partition_range_values prv
            INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
            WHERE pf.name = '{functionName}'
            ORDER BY prv.boundary_id";

            var existingBoundaries = new List<DateTime>();
            using (var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution))
            using (var cmd = provider.CreateCommand(query, connection))
            using (var reader = provider.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    existingBoundaries.Add(Convert.ToDateTime(reader[0]).Date);
                }
            }

            // No boundaries means there is no such partition function (or it has no range) and
            // nothing to extend from, so the table is left alone.
            if (existingBoundaries.Count == 0)
            {
                return;
            }

            var minBoundary = existingBoundaries[0];
            var maxBoundary = existingBoundaries[existingBoundaries.Count - 1];

            var boundaryDatesToCreate = new List<DateTime>();
            
            // Collects each day from startDate up to the day before the lowest boundary; days
            // between the lowest and highest boundary are not examined.
            for (var date = startDate.Date; date < minBoundary.Date; date = date.AddDays(1))
            {
                boundaryDatesToCreate.Add(date);
            }

            // Sorted newest first, so each split sits right next to the current lowest boundary
            // and the range grows outward; with the lowest at minus 50 and start at minus 60, days
            // minus 51 down to minus 60 are split in turn.
            boundaryDatesToCreate.Sort((a, b) => b.CompareTo(a));
            
            foreach (var date in boundaryDatesToCreate)
            {
                if (!PartitionExists(tableInfo, date))
                {
                    try
                    {
                        SetNextUsedFilegroup();
                        
                        var normalizedDate = date.Date;
                        var sql = $@"
                    ALTER PARTITION FUNCTION {functionName}()
                    SPLIT RANGE ('{normalizedDate:yyyy-MM-dd HH:mm:ss}')";
                        ExecuteSql(sql);
                        
                        if (!PartitionExists(tableInfo, date))
                        {
                            throw new InvalidOperationException(
                                $"Failed to verify partition boundary creation for {tableInfo.Name} at {date:yyyy-MM-dd}. " +
                                $"The SPLIT RANGE command executed but the boundary was not found.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The verification throw above also lands here; a failure is only rethrown
                        // if the boundary is still absent, so a split that raced with another
                        // creator is accepted.
                        if (!PartitionExists(tableInfo, date))
                        {
                            throw new InvalidOperationException(
                                $"Failed to create partition boundary for {tableInfo.Name} at {date:yyyy-MM-dd}: {ex.Message}", ex);
                        }
                    }
                }
            }

            // Walks upward one day at a time from the day after the highest boundary through
            // endDate inclusive, in ascending order.
            for (var date = maxBoundary.Date.AddDays(1); date <= endDate.Date; date = date.AddDays(1))
            {
                if (!PartitionExists(tableInfo, date))
                {
                    try
                    {
                        SetNextUsedFilegroup();
                        
                        var sql = $@"
                    ALTER PARTITION FUNCTION {functionName}()
                    SPLIT RANGE ('{date:yyyy-MM-dd HH:mm:ss}')";
                        ExecuteSql(sql);
                        
                        if (!PartitionExists(tableInfo, date))
                        {
                            throw new InvalidOperationException(
                                $"Failed to verify partition boundary creation for {tableInfo.Name} at {date:yyyy-MM-dd}. " +
                                $"The SPLIT RANGE command executed but the boundary was not found.");
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!PartitionExists(tableInfo, date))
                        {
                            throw new InvalidOperationException(
                                $"Failed to create partition boundary for {tableInfo.Name} at {date:yyyy-MM-dd}: {ex.Message}", ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Confirms a boundary exists for every day of the 121-day window (60 back to 60 ahead,
        /// inclusive) on all four tables, and throws listing at most ten gaps otherwise.
        /// </summary>
        private void VerifyTestPartitionsCreated()
        {
            var provider = DbInfo.GetProvider();
            
            if (provider.ProviderType != DataProviderType.SqlServer)
            {
                return;
            }

            var tableSchema = DbInfo.TableSchema ?? "dbo";
            var today = DateTime.UtcNow.Date;
            var startDate = today.AddDays(-60);
            var endDate = today.AddDays(60);

            var tables = new[]
            {
                new TableInfo("JobInfo", tableSchema),
                new TableInfo("JobQueue", tableSchema),
                new TableInfo("JobData", tableSchema),
                new TableInfo("JobTrace", tableSchema)
            };

            var missingPartitions = new List<string>();
            
            foreach (var table in tables)
            {
                // This issues one query per table per day, 484 in total for the full window.
                for (var testDate = startDate; testDate <= endDate; testDate = testDate.AddDays(1))
                {
                    if (!PartitionExists(table, testDate))
                    {
                        missingPartitions.Add($"{table.Name} on {testDate:yyyy-MM-dd}");
                    }
                }
            }

            if (missingPartitions.Count > 0)
            {
                var sampleMissing = string.Join(", ", missingPartitions.Take(10));
                var moreMissing = missingPartitions.Count > 10 ? $"Missing {missingPartitions.Count} partitions (showing first 10: {sampleMissing}...)" : $"Missing partitions: {sampleMissing}";
                throw new InvalidOperationException(
                    $"Test initialization failed: {moreMissing}. " +
                    $"Partition creation may have failed. Check logs for details.");
            }
        }

        /// <summary>
        /// Runs a statement on its own fresh connection, outside any transaction.
        /// </summary>
        private void ExecuteSql(string sql)
        {
            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var cmd = DbInfo.GetProvider().CreateCommand(sql, connection);
            DbInfo.GetProvider().ExecuteNonQuery(cmd);
        }
        
        /// <summary>
        /// Creates a one-day child partition per table for each given day, but only on Npgsql or
        /// Redshift; on SQL Server it does nothing and the Initialize window must already cover the
        /// date.
        /// </summary>
        private void EnsurePartitionsForTestDates(params DateTime[] dates)
        {
            var partitionManager = new TablePartitionManager(DbInfo);
            var tableSchema = DbInfo.TableSchema ?? "dbo";
            var provider = DbInfo.GetProvider();
            
            var tables = new[]
            {
                new TableInfo("JobInfo", tableSchema),
                new TableInfo("JobQueue", tableSchema),
                new TableInfo("JobData", tableSchema),
                new TableInfo("JobTrace", tableSchema)
            };

            foreach (var table in tables)
            {
                foreach (var date in dates)
                {
                    var normalizedDate = date.Date;
                    
                    if (provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift)
                    {
                        try
                        {
                            if (!PartitionExists(table, normalizedDate))
                            {
                                // Partitions are named Table_yyyyMMdd and cover the half-open
                                // range [day 00:00, next day 00:00), matching the name
                                // PartitionExists looks for.
                                var partitionName = $"{table.Name}_{normalizedDate:yyyyMMdd}";
                                var partitionSchema = table.Schema ?? "public";
                                var startDate = normalizedDate;
                                var endDate = normalizedDate.AddDays(1);
                                var sql = $@"
                                CREATE TABLE IF NOT EXISTS ""{partitionSchema}"".""{partitionName}"" 
                                PARTITION OF ""{partitionSchema}"".""{table.Name}"" 
                                FOR VALUES FROM ('{startDate:yyyy-MM-dd HH:mm:ss}') TO ('{endDate:yyyy-MM-dd HH:mm:ss}')";
                                
                                using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
                                using var cmd = provider.CreateCommand(sql, connection);
                                provider.ExecuteNonQuery(cmd);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether a day is covered for one table: on Npgsql or Redshift by finding the
        /// Table_yyyyMMdd child table, elsewhere by finding a boundary equal to that day's
        /// midnight.
        /// </summary>
        private bool PartitionExists(TableInfo tableInfo, DateTime date)
        {
            try
            {
                var provider = DbInfo.GetProvider();
                var schema = tableInfo.Schema ?? DbInfo.TableSchema ?? "dbo";
                
                if (provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift)
                {
                    var partitionName = $"{tableInfo.Name}_{date:yyyyMMdd}";
                    var query = $@"
                    SELECT COUNT(*) 
                    FROM pg_tables 
                    WHERE schemaname = '{schema}' 
                    AND tablename = '{partitionName}'";
                    
                    using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
                    using var cmd = provider.CreateCommand(query, connection);
                    var result = provider.ExecuteScalar(cmd);
                    return Convert.ToInt32(result) > 0;
                }
                else
                {
                    var functionName = $"pf_{tableInfo.Name}_CreateDtTm";
                    
                    var normalizedDate = date.Date;
                    
                    {
                        var query = $@"
                    SELECT COUNT(*) 
                    FROM sys.partition_range_values prv
                    INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
                    WHERE pf.name = '{functionName}'
                    AND CAST(prv.value AS DATETIME) = '{normalizedDate:yyyy-MM-dd HH:mm:ss}'";
                    
                        using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
                        using var cmd = provider.CreateCommand(query, connection);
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
        /// Counts rows in the table with CreateDtTm in the half-open range [startDate, endDate),
        /// through the query builder and the provider's SQL generator.
        /// </summary>
        private int GetRecordCountByDateRange(string tableName, DateTime startDate, DateTime endDate)
        {
            var query = new SqlQuery(tableName);
            var countFunc = new SqlFunction("Count", new SqlSnippetExpression("*"));
            query.Select.AddColumn(countFunc);
            query.Where.AddBinaryExpression("CreateDtTm", startDate, SqlBinaryOperatorType.GreaterThanOrEqual);
            query.Where.AddBinaryExpression("CreateDtTm", endDate, SqlBinaryOperatorType.LessThan);

            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var cmd = DbInfo.GetProvider().CreateCommand(DbInfo.CreateSqlCodeGenerator(query).GenerateSql(), connection);
            var result = DbInfo.GetProvider().ExecuteScalar(cmd);
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// Counts JobInfo rows whose Status equals the Completed description, across the whole
        /// table.
        /// </summary>
        private int GetCompletedJobCount()
        {
            var query = new SqlQuery("JobInfo");
            var countFunc = new SqlFunction("Count", new SqlSnippetExpression("*"));
            query.Select.AddColumn(countFunc);
            query.Where.AddBinaryExpression("Status", JobStatus.Completed.GetDescription(), SqlBinaryOperatorType.EqualTo);

            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var cmd = DbInfo.GetProvider().CreateCommand(DbInfo.CreateSqlCodeGenerator(query).GenerateSql(), connection);
            var result = DbInfo.GetProvider().ExecuteScalar(cmd);
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// Selects a constant 1 for the id, limited to one row; no row gives a null scalar, which
        /// means false.
        /// </summary>
        private bool JobInfoExists(long id)
        {
            var query = new SqlQuery("JobInfo");
            query.Select.AddConstantColumn("1");
            query.Where.AddBinaryExpression("Id", id, SqlBinaryOperatorType.EqualTo);
            query.Topn = new Selmerel.Core.SqlTopn(1);

            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var cmd = DbInfo.GetProvider().CreateCommand(DbInfo.CreateSqlCodeGenerator(query).GenerateSql(), connection);
            var result = DbInfo.GetProvider().ExecuteScalar(cmd);
            return result != null && result != DBNull.Value;
        }

        /// <summary>
        /// Counts JobTrace rows pointing at one job id, used to confirm trace rows exist before a
        /// purge and are gone after it.
        /// </summary>
        private int GetJobTraceCount(long jobId)
        {
            var query = new SqlQuery("JobTrace");
            var countFunc = new SqlFunction("Count", new SqlSnippetExpression("*"));
            query.Select.AddColumn(countFunc);
            query.Where.AddBinaryExpression("JobId", jobId, SqlBinaryOperatorType.EqualTo);

            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var cmd = DbInfo.GetProvider().CreateCommand(DbInfo.CreateSqlCodeGenerator(query).GenerateSql(), connection);
            var result = DbInfo.GetProvider().ExecuteScalar(cmd);
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// Counts JobQueue test rows with no JobInfo row of the same id; table names are
        /// unqualified, so they resolve in the connection's default schema.
        /// </summary>
        private int CountOrphanedJobQueues()
        {
            var sql = @"
            SELECT COUNT(*) 
            FROM JobQueue jq
            LEFT JOIN JobInfo ji ON jq.Id = ji.Id
            WHERE ji.Id IS NULL
            AND jq.Name LIKE 'Test_%'";

            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var cmd = DbInfo.GetProvider().CreateCommand(sql, connection);
            var result = DbInfo.GetProvider().ExecuteScalar(cmd);
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// Counts JobInfo test rows with no JobQueue row of the same id, the reverse of
        /// CountOrphanedJobQueues.
        /// </summary>
        private int CountOrphanedJobInfos()
        {
            var sql = @"
            SELECT COUNT(*) 
            FROM JobInfo ji
            LEFT JOIN JobQueue jq ON ji.Id = jq.Id
            WHERE jq.Id IS NULL
            AND ji.Name LIKE 'Test_%'";

            using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
            using var cmd = DbInfo.GetProvider().CreateCommand(sql, connection);
            var result = DbInfo.GetProvider().ExecuteScalar(cmd);
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// String-name variant of the check above; the schema defaults to public on Npgsql or
        /// Redshift and dbo elsewhere, and query errors propagate instead of returning false.
        /// </summary>
        private bool PartitionExists(string tableName, DateTime date)
        {
            var tableInfo = new TableInfo(tableName, DbInfo.TableSchema ?? string.Empty);
            var partitionManager = new TablePartitionManager(DbInfo);
            var provider = DbInfo.GetProvider();
            var schema = DbInfo.TableSchema ?? (provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift ? "public" : "dbo");
            
            if (provider.ProviderType == DataProviderType.Npgsql || provider.ProviderType == DataProviderType.Redshift)
            {
                var partitionName = $"{tableName}_{date:yyyyMMdd}";
                var query = $@"
                SELECT COUNT(*) 
                FROM pg_tables 
                WHERE schemaname = '{schema}' 
                AND tablename = '{partitionName}'";
                
                using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
                using var cmd = provider.CreateCommand(query, connection);
                var result = provider.ExecuteScalar(cmd);
                return Convert.ToInt32(result) > 0;
            }
            else
            {
                var functionName = $"pf_{tableName}_CreateDtTm";
                var normalizedDate = date.Date;
                
                var query = $@"
                SELECT COUNT(*) 
                FROM sys.partition_range_values prv
                INNER JOIN sys.partition_functions pf ON prv.function_id = pf.function_id
                WHERE pf.name = '{functionName}'
                AND CAST(prv.value AS DATETIME) = '{normalizedDate:yyyy-MM-dd HH:mm:ss}'";
                
                using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
                using var cmd = provider.CreateCommand(query, connection);
                var result = provider.ExecuteScalar(cmd);
                return Convert.ToInt32(result) > 0;
            }
        }

        /// <summary>
        /// Deletes test rows from trace, data, queue and info, in that order, on one connection;
        /// each statement's failure is ignored so the rest still run, and a connection failure is
        /// ignored too.
        /// </summary>
        private void CleanupTestData()
        {
            try
            {
                using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.JobExecution);
                var provider = DbInfo.GetProvider();

                var cleanupQueries = new[]
                {
                    "DELETE FROM JobTrace WHERE Message LIKE 'Test_%' OR Message LIKE 'Test trace%'",
                    "DELETE FROM JobData WHERE CreatedBy = 'TestUser'",
                    "DELETE FROM JobQueue WHERE Name LIKE 'Test_%'",
                    "DELETE FROM JobInfo WHERE Name LIKE 'Test_%'"
                };

                foreach (var sql in cleanupQueries)
                {
                    try
                    {
                        using var cmd = provider.CreateCommand(sql, connection);
                        provider.ExecuteNonQuery(cmd);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Bundle of the entities written for one test job, so tests can read the shared id and
        /// CreateDtTm; JobData and JobTrace are null when they were not inserted.
        /// </summary>
        private class TestJobInfo
        {
            public JobQueueItem JobQueue { get; set; }
            public JobInfo JobInfo { get; set; }
            public JobData JobData { get; set; }
            public TraceItem JobTrace { get; set; }
        }
    }
}
