/*
 * Field-verification command that adjusts the fields of the current data region. It is shown and
 * enabled exactly when IsVerificationMode holds, which replaces the base class's viewer-based
 * enable rule.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportFieldVerificationCommandAdjustFields : TextReportFieldVerificationCommandBase
	{
		public TextReportFieldVerificationCommandAdjustFields()
		{
            Descriptor = Localizable.Commands.TextReportCommandAdjustField;

            var image =Selmerel.WindowsControls.IconManager.GetImage(
                Localizable.Images.AdjustAllFields
            );

            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled
		{
			get
			{
				// Reading this can switch verification mode off as a side effect, through
				// IsVerificationMode.
				return IsVerificationMode();
			}
		}

		public override bool Visible
		{
			get
			{
				return IsVerificationMode();
			}
		}

		/// <summary>
		/// Does nothing when the viewer is not a ReportLayoutViewerWPF.
		/// </summary>
		protected override void Perform()
		{
            (UdLayoutViewer as ReportLayoutViewerWPF)?.AdjustCurrentDataRegionFields();
		}
	}
}
