/*
 * Command that auto-creates fields for the selected layout. Its popup entry also needs a current
 * layout, which the region base class supplies.
 */
using Selmerel.Localization;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAutoCreateFields : TextReportCommandRegionBase
	{
		public TextReportCommandAutoCreateFields() 
        {
			Descriptor = Localizable.Commands.TextReportCommandAutoCreateFields;
			ToolbarImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.AutoCreateFields);
		}

		public override bool PopupEnabled
		{
			get { return base.PopupEnabled && CurrentLayout != null; }
		}

		protected override void Perform()
		{
		    // ValidateFilePath comes from the region base class; when it returns false, no fields
		    // are created.
		    if (ValidateFilePath())
			{
				UdLayoutViewer.AutoCreateFields(SelectedLayout);
			}
		}
	}
}
