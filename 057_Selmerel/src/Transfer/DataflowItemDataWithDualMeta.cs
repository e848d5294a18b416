using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// The metas of an item with separate inbound and outbound records: each kind of item says
    /// which meta its incoming records have, which its outgoing records have, and which the
    /// designer shows.
    /// </summary>
    public abstract partial class DataflowItemDataWithDualMeta
    {
        public abstract IMetaObject InboundMeta { get; }

        public abstract IMetaObject OutboundMeta { get; }

        public abstract IMetaObject DisplayMeta { get; }
    }
}
