/*
 * Command that resumes checking the current field's right boundary during verification. It is
 * visible only when the base conditions hold and that boundary is currently ignored. It therefore
 * appears exactly when the ignore-right command is hidden, within those base conditions.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportFieldVerificationCommandVerifyRight : TextReportCommandField
    {
        public TextReportFieldVerificationCommandVerifyRight()
        {
            Descriptor = Localizable.Commands.TextReportCommandVerifyFieldRight;

            var image = IconManager.GetImage(
                Localizable.Images.VerifyFieldRightBoundary
            );

            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Visible
        {
            get
            {
                return base.Visible &&
                       CurrentField.IgnoreFieldVerificationRight;
            }
        }

        protected override void Perform()
        {
            // Selects the right side with false and verify with false. The ignore-right command
            // uses (false, true), and nothing is done if LayoutViewer is null.
            LayoutViewer?.CallIgnoreCurrentFieldBoundaryError(false, false);
        }
    }
}
