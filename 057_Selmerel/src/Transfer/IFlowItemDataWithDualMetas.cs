/*
 * Flow item data with separate inbound, outbound and display metadata that also reports path
 * usage, creates a processor and states whether it supports a tree layout.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IFlowItemDataWithDualMetas : IFlowItemDataWithAnyMeta, ICreatesProcessor
    {
        IMetaObject InboundMeta { get; }
        IMetaObject OutboundMeta { get; }
        IMetaObject DisplayMeta { get; }
        bool SupportsTreeLayout { get; }
    }
}
