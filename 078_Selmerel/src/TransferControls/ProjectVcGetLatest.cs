/*
 * Gets the latest version of the selected project explorer item. It passes the item's project path
 * to the controller as a one-element array.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcGetLatest : ProjectVcCommandBase
	{
		public ProjectVcGetLatest()
		{
			Descriptor = Localizable.Commands.ProjectVcGetLatest;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.GetLatest16);
		}

		public override bool Enabled
		{
			get
			{
				// Enabled follows PopupEnabled, which adds the item checks to the base rule.
				return PopupEnabled;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				// Items whose action is None, or carries the Ignored flag, are excluded.
				return base.PopupEnabled && CurrentItem.VcAction != VcActionType.None
					&& !CurrentItem.VcAction.HasFlag(VcActionType.Ignored);
			}
		}

		protected override void Perform()
		{
			Controller.GetLatest(new string[] { ProjectController.Instance.Project.GetPath(CurrentItem) });
		}	
	}
}
