/*
 * Link data whose constructor sets the pen width to 3 after base initialization has run.
 */
using Northwoods.GoXam.Model;

namespace Selmerel.TransferFlowUI
{
	public class FlowLinkData : BaseLinkData
	{
		public FlowLinkData()
		{
			PenWidth = 3;
		}
	}
}
