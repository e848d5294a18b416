/*
 * Reports whether output is ordered and the sort keys that define that order.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IOutputsOrderedRecords
    {
        SortKey[] OrderElements { get; }
        bool IsOrdered { get; }
    }
}
