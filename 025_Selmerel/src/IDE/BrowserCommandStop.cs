/*
 * Command that halts loading in the browser window; it is enabled only while the window reports
 * that a load can be stopped.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
	public class BrowserCommandStop : BrowserCommandBase
	{
		public BrowserCommandStop() 
		{
			this.Descriptor = Localizable.Commands.BrowserCommandStop;
			this.MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Stop16);
		}

		/// <summary>
		/// CanStop is read only after base.Enabled has confirmed a window exists.
		/// </summary>
		public override bool Enabled => base.Enabled && DocumentWindowBrowserBase.CanStop;

        protected override void Perform()
		{
			this.DocumentWindowBrowserBase.StopRefreshPage();
		}
	}
}
