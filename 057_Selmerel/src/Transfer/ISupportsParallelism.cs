/*
 * Flow item settings for parallel processing: whether it is on, the degree of parallelism, and
 * whether order is kept.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ISupportsParallelism: IFlowItemData, IEntityNamed, INamed, ICloneable, IHasFilePaths, ISupportsLineage
    {
        bool UseParallelism { get; }
        int DegreeOfParallelism { get; }
        bool PreserveOrder { get; }
    }
}
