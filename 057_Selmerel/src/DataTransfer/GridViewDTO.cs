/*
 * One row of the impact grid. CreateGridRow fills Deployment, Schedules and ParentAsset with ",
 * "-joined lists; ImpactedItem starts as an empty list.
 */
using System.Collections.Generic;

namespace Selmerel.DataTransfer;

public class GridViewDTO
{
    public string ImpactedDataAsset { get; set; }
    public string Deployment { get; set; }
    public string Schedules { get; set; }
    public string ParentAsset { get; set; }
    public List<string> ImpactedItem { get; set; } = new();
}
