/*
 * Checks in the selected project explorer item through the controller. The entry shows only when
 * the version-control controller exists and the item or something beneath it is checked out.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcCheckIn : ProjectVcCommandBase
	{
		public ProjectVcCheckIn()
		{
			Descriptor = Localizable.Commands.ProjectVcCheckIn;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.Checkin16);
		}

		public override bool PopupEnabled
		{
			get
			{
				return base.PopupEnabled && CurrentItem.IsThisOrDescendentCheckedOut;
			}
		}

		protected override void Perform()
		{
			Controller.CheckIn(CurrentItem);
		}
		
	}
}
