/*
 * Single-metadata counterpart of the dual-meta contract: one Meta object plus path usage reporting
 * and processor creation.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IFlowItemDataWithSingleMeta : IFlowItemDataWithAnyMeta, ICreatesProcessor
    {
        IMetaObject Meta { get; }
    }
}
