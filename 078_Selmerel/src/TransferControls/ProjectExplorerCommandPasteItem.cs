/*
 * Pastes into the selected item. The popup entry is enabled only when the controller can paste
 * onto the current item and it is not a catalog node. PerformAsync awaits EditPaste with the item
 * cast to a folder, so a non-folder becomes null.
 */
using System.Threading.Tasks;

using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

using Selmerel.WindowsControls;
using Selmerel.Versioning;


namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandPasteItem : ProjectExplorerCommandBase
	{
		public override bool PopupEnabled
		{
			get
			{
				return Controller.CanPaste(CurrentItem) && !IsCatalogNode();
			}
		}

		protected async override Task PerformAsync()
		{
			await Controller.EditPaste(CurrentItem as ProjectItemFolder);
		}

		public ProjectExplorerCommandPasteItem()
		{
			Descriptor = Commands.ProjectExplorerCommandPasteItem;
			var image = IconManager.GetImage(Images.Paste16);
			MenuImage = image;
			ToolbarImage = image;
			IsAsync = true;
		}
	}
}
