/*
 * Gets a specific version of the selected project explorer item through the controller,
 * identifying the item by its path in the current project.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcGetSpecificVersion : ProjectVcCommandBase
	{
		public ProjectVcGetSpecificVersion()
		{
			Descriptor = Localizable.Commands.ProjectVcGetSpecificVersion;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.GetSpecific16);
		}

		public override bool PopupEnabled
		{
			get
			{
				return base.PopupEnabled && CurrentItem.VcAction != VcActionType.None
					&& !CurrentItem.VcAction.HasFlag(VcActionType.Ignored);
			}
		}

		protected override void Perform()
		{
			// The path comes from the project singleton, not from this command's controller, and
			// is wrapped in a one-element array.
			Controller.GetSpecific(new string[] { ProjectController.Instance.Project.GetPath(CurrentItem) });
		}	
	}
}
