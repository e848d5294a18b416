/*
 * Excludes the selected item from the project through the controller. The popup entry is enabled
 * for any item except catalog and project nodes.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Versioning;

using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandRemoveFromProject : ProjectExplorerCommandBase
	{
		public override bool PopupEnabled
		{
			get
			{
				return !IsCatalogNode() && !IsProjectNode();
			}
		}
		protected override void Perform()
		{
			Controller.ExcludeFromProject(CurrentItem);
		}

		public ProjectExplorerCommandRemoveFromProject()
		{
			Descriptor = Commands.ProjectExplorerCommandRemoveFromProject;
			var image = IconManager.GetImage(Images.TransferDelete16_Image);
			MenuImage = image;
			ToolbarImage = image;
		}
	}
}
