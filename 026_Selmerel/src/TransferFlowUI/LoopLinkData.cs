/*
 * Flow link data that only sets its Category string to its own type name.
 */
using Northwoods.GoXam.Model;

namespace Selmerel.TransferFlowUI
{
	public class LoopLinkData : FlowLinkData
	{
		public LoopLinkData()
		{
            Category = "LoopLinkData";
        }
	}
}
