/*
 * Command that runs automatic table creation on a WPF report layout viewer, then posts a success
 * message to the IDE output window. It is enabled, in popups too, whenever any layout viewer is
 * present.
 */
using System.Windows;
using Selmerel.IDE;
using Selmerel.Localization;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAutoCreateTable : ReportMiningCommandBase
	{
		public TextReportCommandAutoCreateTable()
		{
			Descriptor = Localizable.Commands.TextReportCommandAutoCreateTable;

            var image = Selmerel.WindowsControls.IconManager.GetImage(
                Localizable.Images.AutoCreateTable
            );

            ToolbarImage = image;
            MenuImage = image;
        }

		public override bool Enabled
		{
			get { return UdLayoutViewer != null; }
		}

		public override bool PopupEnabled
		{
			get { return Enabled; }
		}

		protected override void Perform()
		{
            var viewer = UdLayoutViewer as ReportLayoutViewerWPF;

            // A viewer of another type passes Enabled but stops here, so no table is created and
            // no message is posted.
            if (viewer == null) return;

            viewer.RunAutoCreateTable();

            // The message is posted only after RunAutoCreateTable returns. If no output window
            // exists, the message is dropped.
            IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.Info,
                Localizable.Messages.AutoCreateTableSuccessMessage.Text);
        }
	}
}
