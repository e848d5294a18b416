/*
 * Flow link data that only tags itself with its own Category string.
 */
using Northwoods.GoXam.Model;


namespace Selmerel.TransferFlowUI
{
	public class ConditionalLinkData : FlowLinkData
	{
		public ConditionalLinkData()
		{
			Category = "ConditionalLinkData";
		}

	}
}
