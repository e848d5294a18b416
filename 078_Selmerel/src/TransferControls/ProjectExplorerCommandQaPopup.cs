/*
 * Folder popup command with a resized standard item icon; PopupEnabled always returns true and
 * Perform has no body.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandQaPopup : ProjectExplorerFolderCommandBase
	{
		public override bool PopupEnabled
		{
			get
			{
				return true;
			}
		}

		public ProjectExplorerCommandQaPopup()
		{
			Descriptor = Commands.ProjectExplorerCommandQaPopup;
			var image = ResizeToStandardPopupIcon(IconManager.GetImage(Images.Item16));
			MenuImage = image;
			ToolbarImage = image;
		}

		protected override void Perform()
		{
		}
	}
}
