/*
 * Describes an item's inbound and outbound data by CLR Type rather than by metadata object, along
 * with path usage reporting.
 */
using System;

namespace Selmerel.Transfer
{
    public interface IFlowItemDataWithTypes : IFlowItemDataWithAnyMeta
    {
        Type InboundType { get; }
        Type OutboundType { get; }
    }
}
