/*
 * Command that moves the verification view to the next item. It is visible while
 * IsVerificationMode holds, and enabled when a field is current, the WPF viewer has lines, and the
 * viewer finds a layout range for that field.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportFieldVerificationCommandNextField : TextReportFieldVerificationCommandBase
	{
		public TextReportFieldVerificationCommandNextField()
		{
			Descriptor = Localizable.Commands.TextReportCommandMoveFieldInstanceNext;

            var image = IconManager.GetImage(Localizable.Images.FV_Next16);

            ToolbarImage = image;
            MenuImage = image;
        }

		public override bool Enabled
		{
			get
			{
			    if (CurrentField != null)
				{
					var layoutViewer = UdLayoutViewer as ReportLayoutViewerWPF;
				    if (layoutViewer != null && layoutViewer.Lines != null)
					{
						// Here enablement depends only on the current field, the lines and a found
						// range. The base CheckForEnableFieldVerification rule is not consulted.
						return layoutViewer.GetCurrentFieldLayoutRange(CurrentField) != null;
					}
				}
				return false;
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
		/// Does nothing if the viewer is not a ReportLayoutViewerWPF.
		/// </summary>
		protected override void Perform()
		{
            (UdLayoutViewer as ReportLayoutViewerWPF)?.MoveToNextItem();
		}
	}
}
