/*
 * Toolbar command that expands or collapses the whole resource tree through ExpandResourceTree.
 * ResetIconDescriptionOnDemand sets the icon and text from the tree's current state: the collapse
 * icon and text when every node is expanded, the expand ones otherwise. Any error from the toggle
 * is shown in an error box instead of being thrown.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class ResourceTreeCommandExpandTree : CommandBaseWPF
	{
		private readonly EditRoleResourceControlWPF _CurrentControl;
		private readonly ExpandResourceTree _ExpandingManager;    

		public ResourceTreeCommandExpandTree(EditRoleResourceControlWPF editRoleResource)
		{
			_CurrentControl = editRoleResource;			
			Descriptor = Localizable.Commands.DeploymentBrowserCommandExpandTree;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ExpandNode);
			_ExpandingManager = new ExpandResourceTree(_CurrentControl);
		}

		public override bool Enabled => base.Enabled;		

		public override void ResetIconDescriptionOnDemand()
		{
			ToolbarImage = IconManager.GetImage(GetExpandCollapseImageKey());
			Descriptor = GetExpandCollapseDescription();
		}

		private string GetExpandCollapseImageKey()
		{
			// The icon key and the description each call IsTreeExpanded separately, so each
			// reflects the tree at the moment of its own call.
			return _ExpandingManager.IsTreeExpanded() ? Localizable.Images.CollapseNode : Localizable.Images.ExpandNode;
		}

		private LocalizableCommand GetExpandCollapseDescription()
		{
			return _ExpandingManager.IsTreeExpanded()
				? Localizable.Commands.DeploymentBrowserCommandCollapseTree
				: Localizable.Commands.DeploymentBrowserCommandExpandTree;
		}

		protected override void Perform()
		{
			try
			{
				_ExpandingManager.ExpandTree();
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
