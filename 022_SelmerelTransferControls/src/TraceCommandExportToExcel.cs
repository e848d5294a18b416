/*
 * Exports the trace grid's rows to an Excel workbook file that the user picks. Perform asks
 * GetFilePath for a target; the dialog opens in the folder of the last remembered export path, and
 * a cancel or an empty path ends the command. ExportToExcel writes the column headers into the
 * first sheet row, then copies cell values one row lower. The rows and columns copied are capped
 * by the library's xlsx or xls limits, chosen from the file extension. Any exception while
 * building or saving is shown in an error box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using GemBox.Spreadsheet;

namespace Selmerel.TransferControls
{
    internal class TraceCommandExportToExcel : TraceCommandBase
    {
        /// <summary>
        /// Key under which DefaultManager remembers the last chosen export path, so the next dialog
        /// can start in that folder.
        /// </summary>
        private const string _DefaultPathTag = "_LastGridExportFilePath";

        public TraceCommandExportToExcel()
        {
            Name = "TraceCommandExportToTextFile";
            Descriptor = Localizable.Commands.SelmerelDataGridViewCommandExportToExcel;
        }

        public override bool PopupEnabled => true;
        
        private string GetFilePath()
        {
            var dialog = new FileSelectionDialog(FileTypes.Undefined, FileUsage.Write, string.Empty, false);
            var lastPath = DefaultManager.GetDefault(_DefaultPathTag);
            
            // The stored folder is reused only when the path is non-empty and valid; otherwise the
            // dialog keeps its default start location.
            if (!string.IsNullOrEmpty(lastPath) && Common.IsFilePathValid(lastPath))
            {
                dialog.InitialDirectory = FilePath.GetDirectoryName(lastPath, true);
            }

            if (dialog.Show() != DialogResult.OK || string.IsNullOrEmpty(dialog.FilePath))
            {
                return null;
            }

            // The path is stored only after a confirmed, non-empty choice, so a cancel leaves the
            // previously remembered folder unchanged.
            DefaultManager.SetDefault(_DefaultPathTag, dialog.FilePath);

            return dialog.FilePath;
        }

        protected override void Perform()
        {
            string filePath = GetFilePath();
    
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            ExportToExcel(filePath);
        }

        private void ExportToExcel(string filePath)
        {
            try
            {
                var workbook = new ExcelFile();
                var grid = Grid;
                // Any file that is not xlsx, whatever its extension, gets the xls limits.
                var maxColumns = filePath.GetFileType() == FileTypes.Xlsx ? SaveOptions.XlsxDefault.Limitations.MaxColumns : SaveOptions.XlsDefault.Limitations.MaxColumns;
                var maxRows = filePath.GetFileType() == FileTypes.Xlsx ? SaveOptions.XlsxDefault.Limitations.MaxRows : SaveOptions.XlsDefault.Limitations.MaxRows;
                var excelSheet = workbook.Worksheets.Add(Localizable.Strings.Sheet1);

                for (int i = 0; i < grid.Columns.Count; i++)
                {
                    excelSheet.Cells[0, i].Value = grid.Columns[i].HeaderText;
                }

                // Grid row i goes to sheet row i + 1 because row 0 holds the headers, so grid row
                // 0 lands in sheet row 1.
                for (int i = 0; i < grid.Rows.Count && i < maxRows; i++)
                {
                    for (int j = 0; j < grid.Columns.Count && j < maxColumns; j++)
                    {
                        // Null, byte-array and Bitmap values are skipped and leave their sheet
                        // cells empty.
                        if (grid.Rows[i].Cells[j].Value is byte[] || grid.Rows[i].Cells[j].Value is Bitmap ||
                            grid.Rows[i].Cells[j].Value is null) continue;
                        
                        excelSheet.Cells[i + 1, j].Value = grid.Rows[i].Cells[j].Value;
                    }
                }

                SaveFile(filePath, workbook);
            }
            catch (Exception ex)
            {
                // A failure while building or saving is shown to the user and does not propagate
                // out of Perform.
                InfoBox.ShowError(Form, ex);
            }
        }
        private static void SaveFile(string filePath, ExcelFile workbook)
        {
            workbook.Save(filePath);
        }
    }
}
