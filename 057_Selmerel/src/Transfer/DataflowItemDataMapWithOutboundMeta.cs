/*
 * Map base with only outbound metadata: inbound meta is null and the display meta is the outbound
 * one.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public abstract class DataflowItemDataMapWithOutboundMeta : DataflowItemDataMapBase
{
	public override IMetaObject InboundMeta => null;

	protected override MetaUsage SingleMetaUsage => MetaUsage.Outbound;

	public override IMetaObject DisplayMeta => OutboundMeta;
}
