/*
 * Command that stops checking the current field's right boundary during verification. It is
 * visible only when the base conditions hold and that boundary is not already ignored, so it
 * alternates with the verify-right command.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportFieldVerificationCommandIgnoreRight : TextReportCommandField
	{
		public TextReportFieldVerificationCommandIgnoreRight()
		{
			Descriptor = Localizable.Commands.TextReportCommandIgnoreFieldRight;

            var image = IconManager.GetImage(Localizable.Images.IgnoreFieldRightBoundary);

            ToolbarImage = image;
            MenuImage = image;
        }

		public override bool Visible
		{
			get
			{
			    return base.Visible &&
			           !CurrentField.IgnoreFieldVerificationRight;
			}
		}

		protected override void Perform()
		{
            // Passes false to select the right side and true to ignore, as opposed to (false,
            // false) for verifying the right side.
            LayoutViewer?.CallIgnoreCurrentFieldBoundaryError(false, true);
		}
	}
}
