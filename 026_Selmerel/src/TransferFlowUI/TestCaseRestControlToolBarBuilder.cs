/*
 * Declares a toolbar builder whose private build method creates a new BarManager.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI
{
	public class TestCaseRestControlToolBarBuilder : ToolBarBuilderBase
	{
		private void build(BarCommandLinkCollection commands, SelmerelToolbar toolBar)
		{
			var barManager = new BarManager();
		}
	}
}
