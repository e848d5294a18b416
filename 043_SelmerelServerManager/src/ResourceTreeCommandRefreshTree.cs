/*
 * Toolbar command that reloads the resource tree through RefreshResourceTree; it starts with the
 * refresh icon and text. Any exception from the reload is shown in an error box instead of being
 * passed on.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class ResourceTreeCommandRefreshTree : CommandBaseWPF
	{		
		private readonly EditRoleResourceControlWPF _CurrentControl;
		private readonly RefreshResourceTree _RefreshManager;

		public ResourceTreeCommandRefreshTree(EditRoleResourceControlWPF editRoleResource)
		{
			_CurrentControl = editRoleResource;
			Descriptor = Localizable.Commands.DeploymentBrowserCommandRefreshTree;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
			_RefreshManager = new RefreshResourceTree(_CurrentControl);
		}

		protected override void Perform()
		{
			try
			{
				_RefreshManager.RefreshTree();
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
