/*
 * Command that moves the browser window back in its history.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
	public class BrowserCommandPrevious : BrowserCommandBase
	{
		public BrowserCommandPrevious()
		{
			this.Descriptor = Localizable.Commands.BrowserCommandPrevious;
			this.MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Previous16);
		}

        /// <summary>
        /// The null-window check in base.Enabled runs first and short-circuits, so CanMovePrevious
        /// is only read on an existing window.
        /// </summary>
        public override bool Enabled => base.Enabled && DocumentWindowBrowserBase.CanMovePrevious;

        protected override void Perform()
		{
			this.DocumentWindowBrowserBase.NavigateToPrevious();
		}
	}
}
