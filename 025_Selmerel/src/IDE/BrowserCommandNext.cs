/*
 * Command that moves the browser window forward in its history.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
	public class BrowserCommandNext : BrowserCommandBase
	{
		public BrowserCommandNext() 
		{
			this.Descriptor = Localizable.Commands.BrowserCommandNext;
			this.MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Next16);
		}

        /// <summary>
        /// base.Enabled is false when no window is found, and &amp;&amp; short-circuits, so
        /// CanMoveNext is never read on a null window.
        /// </summary>
        public override bool Enabled => base.Enabled && DocumentWindowBrowserBase.CanMoveNext;

        protected override void Perform()
		{
			this.DocumentWindowBrowserBase.NavigateToNext();
		}
	}
}
