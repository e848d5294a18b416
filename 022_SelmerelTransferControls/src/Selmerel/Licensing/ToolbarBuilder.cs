/*
 * Fills a license toolbar with links to five license commands and attaches a new BarManager.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;

namespace Selmerel.Licensing
{
	public class ToolbarBuilder : ToolBarBuilderBase
	{
		public void BuildToolbar(ToolBar toolBar)
		{	
			// The manager is assigned to the toolbar only after all links are added; only the
			// activate link passes true to AddLink.
			BarManager barManager = new BarManager();
			AddLink(toolBar.CommandLinks, typeof(UnlockLicense));
			AddLink(toolBar.CommandLinks, typeof(ExtendLicense));
			AddLink(toolBar.CommandLinks, typeof(ActivateLicense), true);
			AddLink(toolBar.CommandLinks, typeof(DeactivateLicense));
			AddLink(toolBar.CommandLinks, typeof(ChangeLicense));

			toolBar.BarManager = barManager;
		}
	}
}
