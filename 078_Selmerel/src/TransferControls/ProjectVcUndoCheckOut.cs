/*
 * Undoes the check-out of the selected project explorer item through the controller.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcUndoCheckOut : ProjectVcCommandBase
	{
		public ProjectVcUndoCheckOut()
		{
			Descriptor = Localizable.Commands.ProjectVcUndoCheckOut;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.Undo16_Image);
		}

		public override bool PopupEnabled
		{
			get
			{
				// Shown whenever this item or any descendant is checked out, so a folder with one
				// checked-out file below it qualifies.
				return CurrentItem.IsThisOrDescendentCheckedOut;
			}
		}

		protected override void Perform()
		{
			Controller.UndoCheckOut(CurrentItem);
		}
	}
}
