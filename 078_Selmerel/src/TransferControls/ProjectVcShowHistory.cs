/*
 * Opens the history of the selected project explorer item through the controller. The entry
 * appears only when version control is present and the item's action is neither None nor flagged
 * Ignored.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectVcShowHistory : ProjectVcCommandBase
	{
		public ProjectVcShowHistory()
		{
			Descriptor = Localizable.Commands.ProjectVcShowHistory;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.ViewHistory16);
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
			Controller.ShowHistory(CurrentItem);
		}
		
	}
}
