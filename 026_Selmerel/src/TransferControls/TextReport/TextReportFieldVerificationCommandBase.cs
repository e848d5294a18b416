/*
 * Base for the field-verification commands. It exposes the viewer as a ReportLayoutViewerWPF, and
 * by default enables a command only when that viewer reports that verification can be enabled.
 * IsVerificationMode is the shared test that subclasses use for visibility and checked state. It
 * also turns verification off when the current layout cannot be verified.
 */
using System;
using System.Windows;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using WpfImage = System.Windows.Media.ImageSource;
using Selmerel.Core;

namespace Selmerel.TransferControls.TextReport
{
	public abstract class TextReportFieldVerificationCommandBase : ReportMiningCommandBase
	{
        protected ReportLayoutViewerWPF LayoutViewer
        {
            get
            {
                return UdLayoutViewer as ReportLayoutViewerWPF;
            }
        }

		public TextReportFieldVerificationCommandBase()
		{
			Descriptor = Localizable.Commands.TextReportCommandAddField;
		}

		public override bool Enabled
		{
			get
			{
				// Only a ReportLayoutViewerWPF can enable this; a missing or other IUdLayoutViewer
				// leaves the command disabled.
				return (UdLayoutViewer as ReportLayoutViewerWPF)?.CheckForEnableFieldVerification() ?? false;
			}
		}

		/// <summary>
		/// Turns verification off through the viewer when the current layout is the report's
		/// ReportLayout, has no fields, or has an empty pattern. It then returns
		/// Report.IsVerificationMode as it reads after that call.
		/// </summary>
		protected bool IsVerificationMode()
		{
            // A missing report or current layout gives false and leaves the mode untouched.
            if (Report?.CurrentLayout == null)
            {
                return false;
            }

            if (Report.ReportLayout == Report.CurrentLayout
                || Report.CurrentLayout.Fields.Count <= 0
                || Report.CurrentLayout.Pattern.IsEmpty)
			{
				(UdLayoutViewer as ReportLayoutViewerWPF)?.DisableFieldVerificationMode();
			}
            return Report.IsVerificationMode;
		}
	}
}
