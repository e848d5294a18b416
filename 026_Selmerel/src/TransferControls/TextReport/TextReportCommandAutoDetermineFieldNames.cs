/*
 * Command that asks the layout viewer to determine field names for the selected layout. The popup
 * entry also needs a current layout.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAutoDetermineFieldNames : TextReportCommandRegionBase 
	{
		public TextReportCommandAutoDetermineFieldNames()
		{
			Descriptor = Localizable.Commands.TextReportCommandAutoDetermineFieldNames;
			ToolbarImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.AutoDetermine);
		}

		public override bool PopupEnabled
		{
			get { return base.PopupEnabled && CurrentLayout != null; }
		}

		protected override void Perform()
		{
			// The region base's file-path check must pass first; otherwise no names are
			// determined.
			if (ValidateFilePath())
			{
				UdLayoutViewer.AutoDetermineFieldNames(SelectedLayout);
			}
		}
	}
}
