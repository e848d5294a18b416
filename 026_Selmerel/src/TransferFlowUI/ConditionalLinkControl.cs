/*
 * Empty subclass of FlowLinkControl that adds no behaviour of its own.
 */
using Northwoods.GoXam;

namespace Selmerel.TransferFlowUI
{
	public class ConditionalLinkControl : FlowLinkControl
	{
		public ConditionalLinkControl()
		{
		}
	}
}
