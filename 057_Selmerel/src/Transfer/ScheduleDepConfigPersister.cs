/*
 * Stores schedule deployment configurations. Save reads each schedule's job definition from its
 * XML flow file and, when the job is not yet recorded, writes a ScheduleDepConfig record. It then
 * stamps the resulting config id onto the configuration, the schedule and the job, and sends the
 * job to the server. After each schedule, a success trace item is added once any job has been
 * read. GenerateExistQuery builds the existence-check SQL, and GetSchedulerDeleteQuery returns
 * delete SQL for a config and its tasks.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Oql;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ScheduleCore = Selmerel.Core.Schedule;
using ScheduledTask = Selmerel.Core.ScheduledJobTransfer;
using ImportDeploymentConfig = Selmerel.Core.ScheduleDepConfig;

namespace Selmerel.Transfer;

public class ScheduleDepConfigPersister : DepConfigPersisterBase<ScheduleDepConfig>
{
    public ScheduleDepConfigPersister() { }

    public ScheduleDepConfigPersister(DeploymentConfigSchedules config)
    {
        CurrentInstance = config;
    }

    /// <summary>
    /// The asynchronous proxy for the client's current server. It is read at each use, not cached.
    /// </summary>
    public static ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers.CurrentAsync;

    private DeploymentConfigSchedules _SchedulerConfig => CurrentInstance as DeploymentConfigSchedules;

    /// <summary>
    /// Stays true for the rest of the loop once any schedule's job file yields a job.
    /// </summary>
    bool isModified = false;
    public override void Save(IDbConnection connection)
    {
        // Without a DeploymentConfigSchedules instance there is nothing to store and no trace is
        // written.
        if (_SchedulerConfig is null) return;

        isModified = false;
        // Stays -1 until a job is read, then holds the configuration's trace session for the
        // success trace.
        long traceId = -1;

        foreach (var schedule in _SchedulerConfig.Schedules)
        {
            var scheduledJobTransfer = GetSchedule();

            // A file that does not deserialize to ScheduledJobTransfer gives null through the as
            // cast, so that schedule is skipped.
            if (scheduledJobTransfer != null)
            {
                traceId = _SchedulerConfig.TraceSessionId;
                UpdateInDatabase(scheduledJobTransfer);
                // Set even when UpdateInDatabase returned early because the job was already
                // recorded.
                isModified = true;
            }

            // Called after every schedule. Because isModified is not reset inside the loop, a
            // trace item is added for each schedule from the first read job onward.
            NotifyProcessComplete();

            // Only ends the iteration; the local functions below are declarations and run only
            // when called above.
            continue;

            ScheduledJobTransfer GetSchedule() =>
                XmlConverter.XmlFileToClassObject(schedule.FlowPath.Path, typeof(ScheduledJobTransfer)) as ScheduledJobTransfer;

            void UpdateInDatabase(ScheduledJobTransfer scheduledJobTransfer)
            {
                var scheduleConfigPersister = new ScheduleDepConfigPersister();

                // Looks the job up by its own name and deployment id, as read from the XML file.
                var filter = new ScheduleDepConfigFilter
                {
                    Name = scheduledJobTransfer.Name,
                    DeploymentId = scheduledJobTransfer.DeploymentId
                };

                // Transactional connection scoped to this call, disposed when the local function
                // returns.
                using var connection = JaldaLinContext.Host.CreateAndOpenConnection(HostConnectionUsage.TransactionalDataAccess);
                var depDetails = GetConfigDetailsByFilter(filter, _SchedulerConfig.DeploymentId, connection);

                // An existing record means no write and no server call for this schedule.
                if (depDetails.Exists)
                {
                    return;
                }
                
                //Insert Dep Record
                var depConfig = new ScheduleDepConfig
                {
                    DeploymentId = _SchedulerConfig.DeploymentId,
                    Name = _SchedulerConfig.Name,
                    IsActive = depDetails.IsActive,
                    Id = _SchedulerConfig.Id
                };

                // A positive Id means the config is already stored and is updated; otherwise a new
                // row is inserted. Name and id come from the configuration, not from the job.
                if (_SchedulerConfig.Id > 0)
                {
                    scheduleConfigPersister.Update(depConfig, connection);
                }
                else
                {
                    scheduleConfigPersister.Save(depConfig, connection);
                }

                // Propagates the stored config id so later schedules in the loop take the Update
                // branch when it is positive, and so the job sent to the server points at this
                // config.
                _SchedulerConfig.Id = schedule.DeploymentConfigId = depConfig.Id;

                _SchedulerConfig.Active = schedule.Active = depDetails.IsActive;

                scheduledJobTransfer.DeploymentConfigId = depConfig.Id;

                // Waits for the server to store the job, so server errors reach this method
                // before the schedule is marked as processed.
                ServerAsync.SaveScheduledJobAsync(scheduledJobTransfer).GetAwaiter().GetResult();
            }
        }

        void NotifyProcessComplete()
        {
            if (!isModified) return;

            AddTrace(new TraceItem
            (
                string.Format(Localizable.Messages.SuccessfullyProcessed.Text, _SchedulerConfig.Name),
                TraceSeverity.Info
            )
            {
                TraceSessionId = traceId
            });
        }
    }

    public override List<ScheduleDepConfig> GetConfigsByDeploymentId(long deploymentId, IDbConnection connection)
    {
        var filter = new ScheduleDepConfigFilter()
        {
            DeploymentId = deploymentId
        };

        return Query(filter, connection).ToList();
    }

    /// <summary>
    /// Joins task rows to their config and deployment, returning deployment, config and task ids.
    /// The filter must be a ScheduleDepConfigFilter, or the cast yields null and the WHERE line
    /// throws.
    /// </summary>
    protected override string GenerateExistQuery(object filter, long depId)
    {
        var query = new SqlQuery();

        var scheduleDepConfigFilter = filter as ScheduleDepConfigFilter;

        query.Select.AddColumn(nameof(Deployment.Id), nameof(Deployment), "DeploymentId");
        query.Select.AddColumn(nameof(ScheduleDepConfig.Id), nameof(ScheduleDepConfig), "DeploymentConfigId");
        query.Select.AddColumn(nameof(ScheduledTask.Id), nameof(ScheduledTask));
        query.From = new SqlFrom(nameof(ScheduledTask), nameof(ScheduledTask));

        var sqlJoin = new SqlJoinSimple
        {
            Table =
            {
                Name = nameof(ScheduledTask)
            },
            JoinTable =
            {
                Name = nameof(ScheduleDepConfig)
            }
        };

        sqlJoin.AddKey(sqlJoin.Table.Name, nameof(ScheduledTask.DeploymentConfigId), sqlJoin.JoinTable.Name,
            nameof(ImportDeploymentConfig.Id));
        query.Joins.Joins.Add(sqlJoin);

        sqlJoin = new SqlJoinSimple
        {
            Table =
            {
                Name = nameof(ScheduleDepConfig)
            },
            JoinTable =
            {
                Name = nameof(Deployment)
            }
        };

        sqlJoin.AddKey(nameof(ScheduleDepConfig), nameof(ScheduleDepConfig.DeploymentId), nameof(Deployment),
            nameof(Deployment.Id));
        query.Joins.Joins.Add(sqlJoin);

        // Existence is decided by matching the job name in the task table.
        query.Where.AddBinaryExpression(nameof(ScheduledJob.Name), scheduleDepConfigFilter.Name, SqlBinaryOperatorType.Equal,
            nameof(ScheduledTask));

        return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
    }

    public string GetSchedulerDeleteQuery(long id)
    {
        return GetDeleteQuery(id, nameof(ScheduleDepConfig), nameof(ScheduledTask));
    }
}
