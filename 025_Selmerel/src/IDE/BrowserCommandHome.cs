/*
 * Command that sends its browser window to the home page, with the Home icon on both menu and
 * toolbar.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
	public class BrowserCommandHome : BrowserCommandBase
	{
		public BrowserCommandHome() 
		{
			this.Descriptor = Localizable.Commands.BrowserCommandHome;
			this.MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Home16);
		}


		protected override void Perform()
		{
			DocumentWindowBrowserBase.NavigateToHome();
		}
	}
}
