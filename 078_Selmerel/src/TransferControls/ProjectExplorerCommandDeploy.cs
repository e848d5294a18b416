/*
 * Deploys the project explorer item under the cursor through the controller. A file goes to the
 * file overload, and anything else goes to the folder overload.
 */
using Selmerel.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls 
{

	internal class ProjectExplorerCommandDeploy : ProjectExplorerFolderCommandBase 
	{
		public ProjectExplorerCommandDeploy()
		{
			Descriptor = Localizable.Commands.ProjectExplorerCommandDeploy;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Deployment);
		}

		/// <summary>
		/// Always shown in the popup, whatever the item.
		/// </summary>
		public override bool PopupEnabled
		{
			get
			{
				return true;
			}
		}

		protected override void Perform()
		{
			if (CurrentItem is ProjectItemFile) 
			{
				Controller.Deploy(CurrentItem as ProjectItemFile);
			}
			else 
			{
				Controller.Deploy(CurrentItem as ProjectItemFolder);
			}
		}
	}
}
