/*
 * A Find command for the grid's context menu with a localized name and find icon; it always
 * reports itself disabled and Perform does nothing.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    public class SelmerelUltraGridViewCommandFind: SelmerelUltraGridViewCommandsBase
    {
		public  SelmerelUltraGridViewCommandFind()
        {
			this.Descriptor = Localizable.Commands.SelmerelUltraGridViewCommandFind;
			var findImage = IconManager.GetImage(Localizable.Images.Find16_Image);
			MenuImage = findImage;
			ToolbarImage = findImage;
		}

		/// <summary>
		/// Fixed false, so the entry never shows as enabled in the popup.
		/// </summary>
		public override bool PopupEnabled => false;

		protected override void Perform()
		{
		}
    }
}
