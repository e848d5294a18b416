/*
 * Command that stops checking the current field's left boundary during verification. It is visible
 * only when the base conditions hold and that boundary is not already ignored, so it and the
 * verify-left command are never both visible.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportFieldVerificationCommandIgnoreLeft : TextReportCommandField
	{
		public TextReportFieldVerificationCommandIgnoreLeft()
		{
			Descriptor = Localizable.Commands.TextReportCommandIgnoreFieldLeft;

            var image = IconManager.GetImage(Localizable.Images.IgnoreFieldLeftBoundary);

            ToolbarImage = image;
            MenuImage = image;
        }

		public override bool Visible
		{
			get
			{
			    return base.Visible &&
			           !CurrentField.IgnoreFieldVerificationLeft;
			}
		}

		protected override void Perform()
		{
            // The first argument is true for the left-side commands and false for the right-side
            // ones. The second is true for ignore and false for verify.
            LayoutViewer.CallIgnoreCurrentFieldBoundaryError(true, true);
		}
	}
}
