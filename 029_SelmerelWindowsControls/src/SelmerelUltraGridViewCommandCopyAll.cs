/*
 * Copy-all command for the grid reached through SelmerelUltraGridViewCommandsBase, shown in popups
 * only when that grid has items.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using SharpCifs.Util.Sharpen;
using static Selmerel.WindowsControls.IconManager;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public class SelmerelUltraGridViewCommandCopyAll : SelmerelUltraGridViewCommandsBase
	{
		public SelmerelUltraGridViewCommandCopyAll()
		{
			Name = "SelmerelUltraGridViewCommandCopyAll";
			Descriptor = Commands.SelmerelUltraGridViewCommandCopyAll;
			MenuImage = ToolbarImage = GetImage(Images.Copy16_Image);
		}

		public override bool PopupEnabled
		{
			get
			{
				// A null Grid or a null Items collection gives false, just as zero items does.
				return Grid?.Items != null && Grid.Items.Count > 0;
			}
		}
		protected override void Perform()
		{

		}
	}
}
