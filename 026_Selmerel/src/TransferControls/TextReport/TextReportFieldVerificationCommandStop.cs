/*
 * Verification toggle with its own stop text and icon. It is visible only while Checked is true,
 * meaning verification mode is on, and it shares the toggle's Perform.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportFieldVerificationCommandStop : TextReportFieldVerificationCommandToggle 
	{
		public TextReportFieldVerificationCommandStop()
		{
			Descriptor = Localizable.Commands.TextReportCommandStopFieldVerificationMode;

            var image = GetImage(Localizable.Images.StopFieldVerification);

            ToolbarImage = image;
            MenuImage = image;
        }

		public override bool Visible
		{
			get
			{
				return Checked;
			}
		}
	}
}
