using System;
using Newtonsoft.Json;

namespace JaldaLin
{
    /// <summary>
    /// One target placed on a map, at a point in map coordinates. Selection is not stored.
    /// </summary>
    public class TargetMapItem
    {
        public Guid TargetId { get; set; }
        public System.Drawing.PointF Location { get; set; }

        [JsonIgnore]
        public bool IsSelected { get; set; }

        public TargetMapItem()
        {
        }

        public TargetMapItem(ITarget target)
        {
            TargetId = target.UniqueId;
        }
    }
}
