/*
 * Checks out the selected project explorer item through the controller.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcCheckOut : ProjectVcCommandBase
	{
		public ProjectVcCheckOut()
		{
			Descriptor = Localizable.Commands.ProjectVcCheckOut;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.Checkout16);
		}

		public override bool PopupEnabled
		{
			get
			{
				// The item's action must not be None and must not carry the Ignored flag, and the
				// item itself must not already be checked out.
				return base.PopupEnabled && CurrentItem.VcAction != VcActionType.None
					&& !CurrentItem.VcAction.HasFlag(VcActionType.Ignored)
					&& !CurrentItem.IsCheckedOut;
			}
		}

		protected override void Perform()
		{
			Controller.CheckOut(CurrentItem);
		}
	
	}
}
