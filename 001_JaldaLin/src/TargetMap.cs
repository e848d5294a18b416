using System.Collections.Generic;

namespace JaldaLin
{
    /// <summary>
    /// A named map of targets over an optional background picture; Modules says which controls
    /// each target shows on the map. Stored as JSON by MapService.
    /// </summary>
    public class TargetMap
    {
        public string Name { get; set; }
        public TargetMapBackground Background { get; set; }
        public List<TargetMapModuleType> Modules { get; set; } = new List<TargetMapModuleType>();
        public List<TargetMapItem> Items { get; set; } = new List<TargetMapItem>();
    }
}
