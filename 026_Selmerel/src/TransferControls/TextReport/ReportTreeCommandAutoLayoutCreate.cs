/*
 * Command that asks the active report-mining document to generate its layout automatically. It is
 * enabled only when the viewer's editor has text, the selected layout is named "Record", and the
 * report is not converting OCR. Performing it checks that a user is logged in and that a sample
 * file path is set, showing a message and stopping at the first failure. It then asks for
 * confirmation before replacing a layout that is not empty.
 */
using Selmerel.IDE;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;
using WpfImage = System.Windows.Media.ImageSource;

namespace Selmerel.TransferControls.TextReport
{
    public class ReportTreeCommandAutoLayoutCreate : ReportMiningCommandBase
    {
        public ReportTreeCommandAutoLayoutCreate()
        {
            Descriptor = Localizable.Commands.ReportTreeCommandAddAutoLayoutRegion;

            var image = IconManager.GetImage(
                Localizable.Images.AutoLayoutGenerator,
                ImageMode.Classic
            );

            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled
        {
            get
            {
                // Requires the viewer to be a ReportLayoutViewerWPF.
                if ((UdLayoutViewer as ReportLayoutViewerWPF).ReportViewer.EditorHasText)
                {
                    // If there is no selected layout, the null-conditional comparison is false and
                    // the property returns false.
                    if (SelectedLayout?.Name == "Record")
                    {
                        return !Report.Options.PdfOptions.ConvertingOCR;
                    }
                }
                return false;
            }
        }

        protected override void Perform()
        {
            if (!JaldaLinContext.IsUserLoggedIn)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);

                return;
            }

            // Checked after login, so a user who is not logged in sees only the login message,
            // even when no sample file is set.
            if (string.IsNullOrEmpty(Report.SampleFilePath.UncPath))
            {
                InfoBoxWPF.Show(Localizable.Messages.SampleFilePathIsNotProvided.Text);
                return;
            }

            // Takes the IDE's selected document rather than the viewer, so generation runs on
            // whichever report-mining window is active.
            var ideDocument = IdeManager.Instance.SelectedDocument as DocumentWindowReportMiningWPF;
            // The prompt appears only when the layout already has content. A Yes answer, or an
            // empty layout, starts generation; any other answer leaves the layout as it is.
            if (ideDocument.TextReport.ReportLayout.IsEmpty() ||
                System.Windows.MessageBoxResult.Yes == InfoBoxWPF.ShowYesNo(Localizable.Strings.AutoLayoutExistingRegionDeletionMessage))
            {
                ideDocument.AutoGenerateLayoutWithAI();
            }
        }
    }
}
