/*
 * Display form of a schedule deployment, holding a copy of its schedule list.
 */
using System.Collections.Generic;

namespace Selmerel.DataContracts
{
    public class DeploymentConfigSchedulesDisplayObject : DeploymentConfigDisplayObjectBase
    {
        public List<ScheduleConfigInfo> Schedules { get; set; } = new List<ScheduleConfigInfo>();
    }
}
