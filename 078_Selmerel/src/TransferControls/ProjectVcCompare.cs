/*
 * Compares the selected project explorer item against source control through the controller.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcCompare : ProjectVcCommandBase
	{
		public ProjectVcCompare()
		{
			Descriptor = Localizable.Commands.ProjectVcCompare;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.Diff16);
		}

		public override bool PopupEnabled
		{
			get
			{
				// Allowed only when version control is present and the item's action is neither
				// None nor flagged Ignored.
				return base.PopupEnabled && CurrentItem.VcAction != VcActionType.None
					&& !CurrentItem.VcAction.HasFlag(VcActionType.Ignored);
			}
		}

		protected override void Perform()
		{
			Controller.Compare(CurrentItem);
		}
	}
}
