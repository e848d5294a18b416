/*
 * Registers subflow input and output steps for pushdown by name. Both take all their behaviour
 * from the passthrough base and only forward their constructor arguments.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[PushdownProcessor("SubflowInput")]
	internal class PushdownProcessorSubflowInput : PushdownProcessorPassthruBase
	{
		public PushdownProcessorSubflowInput(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context)
		{
		}
	}

	[PushdownProcessor("SubflowOutput")]
	internal class PushdownProcessorSubflowOutput : PushdownProcessorPassthruBase
	{
		public PushdownProcessorSubflowOutput(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context)
		{
		}
	}
}
