/*
 * Verification toggle with its own start text and icon. It is visible only while Checked is false,
 * meaning verification mode is off, and performing it flips the mode just as the toggle does.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportFieldVerificationCommandStart : TextReportFieldVerificationCommandToggle 
	{
		public TextReportFieldVerificationCommandStart()
		{
			Descriptor = Localizable.Commands.TextReportCommandStartFieldVerificationMode;

            var image = GetImage(Localizable.Images.StartFieldVerification);

            ToolbarImage = image;
            MenuImage = image;
        }

		public override bool Visible
		{
			get
			{
				return !Checked;
			}
		}
	}
}
