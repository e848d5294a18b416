/*
 * A dataflow input item with a RecordLayout that only supplies data: it has outbound meta but no
 * inbound meta, accepts no added elements, and treats every path as Outbound.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("RDataflowInput")]
	public class DataflowItemDataRDataflowInput : DataflowItemDataWithLayout, ICanAddElement

	{
		public DataflowItemDataRDataflowInput()
		{
			Layout = new RecordLayout();
		}

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.RDataflowInput;

		protected override MetaUsage SingleMetaUsage => MetaUsage.Outbound;

		public override IMetaObject InboundMeta => null;

		public override bool CanAddElement(string objectPath)
		{
			return false;
		}

		public override MetaUsage GetPathUsage(ObjectPath path)
		{
			return MetaUsage.Outbound;
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			// The runtime side is a NullSetProcessor under the item's name, built fresh on each
			// call.
			return new NullSetProcessor(Name);
		}
	}
}
