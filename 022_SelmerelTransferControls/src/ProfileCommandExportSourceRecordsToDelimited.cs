/*
 * A command that writes the opened profile's source records to a CSV file, narrowed by the
 * viewer's current log filter.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandExportSourceRecordsToDelimited:ProfileCommandBase
    {
        public ProfileCommandExportSourceRecordsToDelimited()
        {
            Descriptor = Localizable.Commands.ProfileCommandExportSourceRecordsToDelimited;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ExportToExcel16);
        }

        public override bool Enabled
        {
            get
            {
                // Available only in the record-detail view, and only when the viewer reports that
                // the profile has exportable source records.
                return (Viewer.ViewType == ViewType.RecordDetail &&
                    Viewer.EligibleForExportingSourceRecords);
            }
        }

        protected override void Perform()
        {
            string fileName = GetFileToWrite(Localizable.Strings.ExportSourceRecordsToCSVFile,
                Core.FileType.Csv, Localizable.Strings.ProfileExportCsv);
            // A null or empty name means no file was chosen, so nothing is exported.
            if (string.IsNullOrEmpty(fileName)) return;

            try
            {
                // The export runs synchronously on the calling thread; any failure is shown in an
                // error box instead of propagating.
                var exporter = new Selmerel.Transfer.UiSupport.ProfileExporter(Viewer.FilePath);
                exporter.ExportSourceRecordsToDelimited(fileName, Viewer.LogFilter);
            }
            catch (System.Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }
    }
}
