/*
 * Command that moves the verification view back to the previous field error. It is visible while
 * IsVerificationMode holds, and enabled when a field is current, the WPF viewer has lines, and the
 * viewer says it can move back.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportFieldVerificationCommandPreviousField : TextReportFieldVerificationCommandBase
	{
		public TextReportFieldVerificationCommandPreviousField()
		{
			Descriptor = Localizable.Commands.TextReportCommandMoveFieldInstancePrevious;

            var image = IconManager.GetImage(Localizable.Images.FV_Previous16);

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
						// Unlike the next-field command, which looks for a layout range, this asks
						// CanMoveToPreviousError. The base enable rule is not used.
						return layoutViewer.CanMoveToPreviousError();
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
		/// Skipped silently for viewers that are not ReportLayoutViewerWPF.
		/// </summary>
		protected override void Perform()
		{
            (UdLayoutViewer as ReportLayoutViewerWPF)?.MoveToPreviousFieldError();
		}
	}
}
