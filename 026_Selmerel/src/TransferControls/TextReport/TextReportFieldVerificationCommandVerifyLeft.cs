/*
 * Command that resumes checking the current field's left boundary during verification. It is
 * visible only when the base conditions hold and that boundary is currently ignored, which is the
 * opposite of the ignore-left command.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportFieldVerificationCommandVerifyLeft : TextReportCommandField
	{
		public TextReportFieldVerificationCommandVerifyLeft()
		{
			Descriptor = Localizable.Commands.TextReportCommandVerifyFieldLeft;

            var image = IconManager.GetImage(
                Localizable.Images.VerifyFieldLeftBoundary);

            ToolbarImage = image;
            MenuImage = image;
		}

		public override bool Visible
		{
			get
			{
			    return base.Visible &&
			           CurrentField.IgnoreFieldVerificationLeft;
			}
		}

		protected override void Perform()
		{
            // Left side, ignoring turned off. The ignore-left command passes (true, true).
            LayoutViewer?.CallIgnoreCurrentFieldBoundaryError(true, false);
		}
	}
}
