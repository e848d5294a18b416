/*
 * Opens the selected project file through the controller. PerformAsync awaits OpenFileAsync on the
 * current item cast with as, so a non-file item is passed as null. IsAsync is set in the
 * constructor and PopupEnabled always returns true.
 */
using System;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

using Selmerel.WindowsControls;
using Selmerel.Versioning;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandOpenFile : ProjectExplorerFolderCommandBase
	{
		public override bool PopupEnabled
		{
			get
			{
				return true;
			}
		}

		public ProjectExplorerCommandOpenFile()
		{
			Descriptor = Commands.ProjectExplorerCommandOpenFile;
			var image = IconManager.GetImage(Images.Edit16);
			MenuImage = image;
			ToolbarImage = image;
			IsAsync = true;
		}

		protected async override Task PerformAsync()
		{
			await Controller.OpenFileAsync(CurrentItem as ProjectItemFile);
		}
	}
}
