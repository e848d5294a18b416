/*
 * Resets relative paths for the selected folder through the controller, and shows any exception
 * from that call in an error box.
 */
using System;

using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandResetRelativePaths : ProjectExplorerFolderCommandBase
	{
		public ProjectExplorerCommandResetRelativePaths()
		{
			Descriptor = Commands.ProjectExplorerCommandResetRelativePaths;
            var image = IconManager.GetImage(Images.Linked16);
            MenuImage = image;
            ToolbarImage = image;
		}

		protected override void Perform()
		{
			try
			{
				Controller.ResetRelativePaths(SelectedFolder);
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
