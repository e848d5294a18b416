/*
 * A command that exports the profile's filtered source records to an Excel file without blocking
 * the caller.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandExportSourceRecordsToExcel : ProfileCommandBase
    {
        public ProfileCommandExportSourceRecordsToExcel()
        {
            Descriptor = Localizable.Commands.ProfileCommandExportSourceRecordsToExcel;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ExportToExcel16);
        }

        public override bool Enabled
        {
            get
            {
                // Same conditions as the CSV export, with data flow profiles excluded as well.
                return (Viewer.ViewType == ViewType.RecordDetail && 
                    Viewer.EligibleForExportingSourceRecords && 
                    Viewer.ProfileMode != ProfileMode.DataFlowProfile);
            }
        }

        /// <summary>
        /// Because this is async void, Perform returns to its caller at the first await, so errors
        /// from the awaited export are caught here and shown in an error box.
        /// </summary>
        protected override async void Perform()
        {
            string fileName = GetFileToWrite(Localizable.Strings.ExportSourceRecordsToExcel,
                Core.FileType.Unspecified, Localizable.Strings.ProfileExportExcel);
            // Nothing is exported when no file name comes back.
            if (string.IsNullOrEmpty(fileName)) return;

            try
            {
                var exporter = new Selmerel.Transfer.UiSupport.ProfileExporter(Viewer.FilePath);
                await exporter.ExportSourceRecordsToExcelAsync(fileName, Viewer.LogFilter);
            }
            catch (System.Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }
    }
}
