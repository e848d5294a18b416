/*
 * Checkable command that flips the report's verification mode, then asks the WPF viewer to clean
 * the verification fields and update its verification button. Its checked state is
 * IsVerificationMode, and it is disabled while OCR conversion is running. The start and stop
 * commands derive from it and differ only in text, icon and visibility.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportFieldVerificationCommandToggle : TextReportFieldVerificationCommandBase
	{
		public TextReportFieldVerificationCommandToggle()
		{
			Descriptor = Localizable.Commands.TextReportCommandStartFieldVerificationMode;

            var image = IconManager.GetImage(Localizable.Images.StartFieldVerification);

            ToolbarImage = image;
            MenuImage = image;

            IsCheckable = true;
        }

		public override bool Checked
		{
			get
			{
				return IsVerificationMode();
			}
		}

        /// <summary>
        /// Adds the OCR check to the base rule. Report is read here without a null check.
        /// </summary>
        public override bool Enabled => base.Enabled && !Report.Options.PdfOptions.ConvertingOCR;

        protected override void Perform()
		{

            // Without viewer lines, verification is forced off rather than flipped, and the viewer
            // calls below are skipped.
            if ((UdLayoutViewer as ReportLayoutViewerWPF)?.Lines == null)
            {
                Report.IsVerificationMode = false;
                return;
            }

			// The flag changes first, and the viewer clean-up and button update follow in that
			// order.
			Report.IsVerificationMode = !Report.IsVerificationMode;

            (UdLayoutViewer as ReportLayoutViewerWPF)?.CleanVerificationFields();
			(UdLayoutViewer as ReportLayoutViewerWPF)?.CheckFieldVerificationButton();
		}
	}
}
