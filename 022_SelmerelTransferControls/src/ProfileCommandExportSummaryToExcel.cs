/*
 * A command that writes the summary of the opened profile file to an Excel file.
 */
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandExportSummaryToExcel : ProfileCommandBase
    {
        public ProfileCommandExportSummaryToExcel()
        {
            Descriptor = Localizable.Commands.ProfileCommandExportSummaryToExcel;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ExportToExcel16);
        }

        public override bool Enabled
        {
            get
            {
                // Needs a profile eligible for record-level details and is not offered for data
                // flow profiles; the current view type does not matter here.
                return Viewer.EligibleForRecordLevelDetails && (Viewer.ProfileMode != ProfileMode.DataFlowProfile);
            }
        }

        protected override void Perform()
        {
            string fileName = GetFileToWrite(Localizable.Strings.ExportProfileToExcel, Core.FileType.Unspecified,
                Localizable.Strings.ProfileExport);
            if (string.IsNullOrEmpty(fileName)) return;

            try
            {
                var exporter = new Selmerel.Transfer.UiSupport.ProfileExporter(Viewer.FilePath);
                // Unlike the source-record exports, the summary export takes no log filter, so the
                // current filter or search does not narrow it.
                exporter.ExportSummaryToExcel(fileName);
            }
            catch (System.Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }
    }
}
