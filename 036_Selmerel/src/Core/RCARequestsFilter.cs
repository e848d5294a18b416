/*
 * Filter fields for querying access requests. Most match their column by equality. RequestDate
 * combines equality with the four ordering comparisons, so it can express date ranges.
 */
using System;

namespace Selmerel.Core
{
    public class RCARequestsFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long RequestedArtifactId;

        /// <summary>
        /// Marked as a NotNull plain column rather than as a filter column, unlike the other fields
        /// here.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string RequestedArtifactOwnerName;

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long RequestInitiatorId;

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Status;

        [PersistableFilterColumn(Operator = FilterOperator.Equal | FilterOperator.LessThan |
            FilterOperator.GreaterThan | FilterOperator.GreaterThanEqual | FilterOperator.LessThanEqual)]
        public DateTime RequestDate;
    }
}
