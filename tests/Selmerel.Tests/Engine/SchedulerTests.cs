using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Scheduler.SqlBuilders;
using Selmerel.Transfer;
using Selmerel.DataContracts;

namespace Selmerel.Tests.Engine;

[TestClass]
public class SchedulerTests
{
    /// <summary>
    /// The temporal scheduler's poll (ServerComponentTemporalScheduler.ManageSchedules: its context, select and
    /// persister) on a server that is not a cloud deployment, against a tenant repository built by the product's
    /// script in a fresh schema of SELMEREL_TEST_POSTGRES, with schedules saved as the schedule API saves them.
    /// </summary>
    [TestMethod]
    public void APollOnAServerThatIsNotACloudDeploymentTakesOnlyTheDueActiveScheduleOfItsType()
    {
        JaldaLinContext.DbProvidersFreeToUse ??= new DbProviderManagerFreeToUse();
        var settings = (Environment.GetEnvironmentVariable("SELMEREL_TEST_POSTGRES") ?? "127.0.0.1;5432;selmerel_test;selmerel;selmerel").Split(';');
        var schema = "schedules_" + Guid.NewGuid().ToString("N")[..8];
        var dbInfo = new DatabaseInfo
        {
            DataProvider = DataProviderType.PostgreSql, Server = settings[0], Port = int.Parse(settings[1]), Database = settings[2],
            User = settings[3], Password = settings[4], Schema = schema, TableSchema = schema, HostName = "default"
        };
        var wasCloud = JaldaLinContext.IsCloudDeployment;
        JaldaLinContext.IsCloudDeployment = false;
        try
        {
            Repository.BuildTenantRepository(new TenantInfo { ServerDbInfo = dbInfo }, null, false);
            long Save(bool isActive, Schedule schedule)
            {
                var job = new ScheduledJobTransfer { FilePathResolved = new FilePath("/tmp/flow.df"), IsActive = isActive, Schedule = schedule };
                new Selmerel.Transfer.Server.ScheduledJobTransferPersisterWithParams(dbInfo).InsertWithParameters(job, true);
                return job.Id;
            }
            var due = Save(true, new RunOnceSchedule { StartTime = DateTimeOffset.UtcNow.AddMinutes(-1) });
            Save(false, new RunOnceSchedule { StartTime = DateTimeOffset.UtcNow.AddMinutes(-1) });
            Save(true, new RunOnceSchedule { StartTime = DateTimeOffset.UtcNow.AddHours(1) });
            Save(true, new RunContinuouslySchedule());

            using var poll = new SchedulerQueryExecutionContextMultiDb<TemporalSchedulesSqlBuilder, ScheduledJobTransfer>(new[] { dbInfo });
            var query = poll.SqlBuilder.BuildSelectQuery(poll.SqlBuilder.GetWhereCondition());
            var tenantColumn = query.Select.SelectItems.OfType<SqlSelectItemColumn>().Single(column => column.Column.Name == "TenantSubdomain");
            var taken = poll.Persister.RunSqlQuery(query, poll.Connection, poll.Transaction, tenantColumn).Select(job => job.Id).ToList();

            CollectionAssert.AreEqual(new[] { due }, taken, string.Join(", ", taken));
        }
        finally
        {
            JaldaLinContext.IsCloudDeployment = wasCloud;
            using var connection = dbInfo.CreateAndOpenConnection();
            dbInfo.GetProvider().ExecuteNonQuery($"DROP SCHEMA IF EXISTS \"{schema}\" CASCADE", connection, dbInfo);
        }
    }
}
