/*
 * Command that deletes the selected region after the user confirms that the region and all its
 * descendants will be removed. The popup entry needs the base popup check to pass and a current
 * layout that has a parent. A layout without a parent is therefore never offered for deletion from
 * the popup.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Windows.Media;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandRegionDelete : TextReportCommandRegionBase
	{
		public TextReportCommandRegionDelete()
		{
			Descriptor = Localizable.Commands.TextReportCommandRegionDelete;
			ImageSource image = IconManager.GetImage(Localizable.Images.Remove);
			ToolbarImage = image;
			MenuImage = image;
		}

		public override bool PopupEnabled
		{
			get
			{
				if (base.PopupEnabled)
				{
					ReportLayout currentLayout = CurrentLayout;
					return currentLayout != null && currentLayout.Parent != null;
				}
				return false;
			}
		}

		protected override void Perform()
		{
			if (IsConfirmed(Form,
				Localizable.Messages.ThisWillDeleteTheSelectedRegionAndAllItsDescendents_DoYouWantToContinue.Text))
			{
				DeleteRegion();
			}
		}

		private void DeleteRegion()
		{
			UdLayoutViewer.DeleteRegion();
		}
	}
}
