/*
 * Command that reloads the current page of its browser window; it is enabled whenever a browser
 * window is available.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
	public class BrowserCommandRefresh : BrowserCommandBase
	{	
		public BrowserCommandRefresh()
		{
			this.Descriptor=Localizable.Commands.BrowserCommandRefresh;
			this.MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
		}


		protected override void Perform()
		{
			DocumentWindowBrowserBase.RefreshPage();
		}
	}
}
