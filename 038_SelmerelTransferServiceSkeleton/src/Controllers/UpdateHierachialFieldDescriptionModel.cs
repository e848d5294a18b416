using System.Collections.Generic;
using Selmerel.DataTransfer;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    /// <summary>
    /// Body of UpdateHierarchicalFieldDescription: the fields whose descriptions change and the
    /// catalog artifact that holds them.
    /// </summary>
    public class UpdateHierachialFieldDescriptionModel
    {
        public List<HierachialLayoutField> fields { get; set; }
        public long artifactId { get; set; }
    }
}
