/*
 * Deployment configuration listing scheduled jobs, each keyed by its flow file path. Adding a path
 * reads that file as a ScheduledJobTransfer and copies its name, type, file, detail and active
 * flag into a new ScheduleConfigInfo.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.DataContracts
{
    public class DeploymentConfigSchedules : DeploymentConfigBase
    {
        public List<ScheduleConfigInfo> Schedules { get; set; } = new List<ScheduleConfigInfo>();

        public override DeploymentConfigType ConfigType => DeploymentConfigType.Schedule;

        public bool AddScheduleWithFlowPath(string flowPath)
        {
            // The file is read before the duplicate check. A path that is already listed is
            // therefore still loaded, and any failure from reading the file surfaces here.
            var scheduleTransfer = (ScheduledJobTransfer)XmlConverter.XmlFileToClassObject(flowPath, typeof(ScheduledJobTransfer));

            if (Schedules.Any(e => e.FlowPath.Path == flowPath))
                return false;

            Schedules.Add(new ScheduleConfigInfo
            {
                Name = scheduleTransfer.Name,
                FlowPath = new FilePath
                {
                    Path = flowPath,
                    RelativePath = FilePath.GetRelativePath(flowPath, JaldaLinContext.ProjectController.CurrentProjectPath),
                },
                ScheduleType = scheduleTransfer.ScheduleType,
                ScheduleFileName = scheduleTransfer.FilePath,
                ScheduleDetail = scheduleTransfer.Schedule.Detail,
                Active = scheduleTransfer.IsActive
            });
            return true;
        }

        public override DeploymentConfigDisplayObjectBase CreateDisplayObject()
        {
            return new DeploymentConfigSchedulesDisplayObject
            {
                DeploymentId = DeploymentId,
                Name = Name,
                Schedules = this.Schedules.ToList()
            };
        }

        public void RemoveSchedule(string flowPath)
        {
            this.Schedules.RemoveAll(e => e.FlowPath.Path == flowPath);
        }
    }
}
