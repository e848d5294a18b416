/*
 * One scheduled job within a schedule deployment. ScheduleFileName holds the file named inside the
 * job's transfer data, while FlowPath is the job file itself.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public class ScheduleConfigInfo
    {
        public ScheduleConfigInfo()
        {

        }

        public string ScheduledJobID { get; set; }
        public string ScheduleFileName { get; set; }
        public string ScheduleType { get; set; }
        public string Name { get; set; }
        public FilePath FlowPath { get; set; }
        public string ScheduleDetail { get; set; }
        public long DeploymentConfigId { get; set; }
        public bool Active { get; set; }
    }
}
