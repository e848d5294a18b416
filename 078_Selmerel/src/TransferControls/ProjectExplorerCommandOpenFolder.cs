/*
 * Opens the folder of the selected project item through the IDE manager. The constructor picks the
 * Mac or non-Mac descriptor, and Perform resolves the item's path from the project before handing
 * it over.
 */
using Selmerel.Core;

using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Versioning;

using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandOpenFolder : ProjectExplorerFolderCommandBase
	{
		public override bool PopupEnabled => true;
		public ProjectExplorerCommandOpenFolder()
		{
			Descriptor = JaldaLinContext.IsMac ? Commands.ProjectExplorerCommandOpenFolderMac : Commands.ProjectExplorerCommandOpenFolder;
			var image = IconManager.GetImage(Images.OpenFolder16);
			ToolbarImage = image;
			MenuImage = image;
		}
		protected override void Perform()
		{
			var path = Controller.Project.GetPath(CurrentItem);
			IdeManager.Instance.OpenFolderInExplorer(path);
		}
	}
}
