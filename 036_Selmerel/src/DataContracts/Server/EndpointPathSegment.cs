using Selmerel.Core;

namespace Selmerel.DataContracts.Server
{
    /// <summary>
    /// Represents a segment of API endpoint path instruction
    /// </summary>
    [PersistableTable]
    public class EndpointPathSegment : PersistableTableBase
    {
        /// <summary>
        /// ArtifactId groups the segments of one endpoint; EndpointPathSegmentFilter selects
        /// segments by it.
        /// </summary>
        public long ArtifactId { get; set; }
        
        public string Segment { get; set; }
        
        public int Position { get; set; }
        
        public bool IsParameter { get; set; }
        
        public string Method { get; set; }
    }

    /// <summary>
    /// Filter on <see cref="EndpointPathSegment"/> class
    /// </summary>
    [PersistableTable(TableName = nameof(EndpointPathSegment))]
    public class EndpointPathSegmentFilter : PersistableFilterBase
    {
        /// <summary>
        /// The Equal operator matches only segments with exactly this ArtifactId.
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long? ArtifactId { get; set; }
    }
}
