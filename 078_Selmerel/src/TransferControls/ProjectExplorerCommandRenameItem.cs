/*
 * Renames the selected item by starting an edit on the project tree. The popup entry is enabled
 * when the base allows it and the item is not a catalog node.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandRenameItem : ProjectExplorerCommandBase
	{
		public override bool PopupEnabled
		{
			get
			{
				return base.PopupEnabled && !IsCatalogNode();
			}
		}

		protected override void Perform()
		{
			ProjectTree.BeginEdit();
		}

		public ProjectExplorerCommandRenameItem()
		{
			Descriptor = Commands.ProjectExplorerCommandRenameItem;
			var image = IconManager.GetImage(Images.Rename16);
			MenuImage = image;
			ToolbarImage = image;
		}
	}
}
