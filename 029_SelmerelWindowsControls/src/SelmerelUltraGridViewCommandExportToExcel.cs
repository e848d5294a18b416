/*
 * Exports the grid's DataSet to an Excel file. The user picks a path in a dialog that opens in the
 * folder of the last export, and a chosen path is saved as the new default. Each DataTable becomes
 * its own sheet, with captions in row 0 and data from row 1. Hidden columns, byte arrays and
 * dynamic images are skipped, rows and columns are cut to the format's limits, and any exception
 * is shown in an error box.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.Core;
using Selmerel.BaseControls.Common;
using Selmerel.UserInterface.WrapperContainers.BarControls;

namespace Selmerel.WindowsControls
{
	public class SelmerelUltraGridViewCommandExportToExcel : SelmerelUltraGridViewCommandsBase
	{
	    /// <summary>
	    /// Key used to store and read the last export path through DefaultManager.
	    /// </summary>
	    private const string _DefaultPathTag = "_LastGridExportFilePath";

        public SelmerelUltraGridViewCommandExportToExcel()
		{
			this.Descriptor = Localizable.Commands.SelmerelUltraGridViewCommandExportToExcel;
			var excelImage = IconManager.GetImage(Localizable.Images.Excel16);
            MenuImage = excelImage;
		    var excelImage2 = excelImage;
		    ToolbarImage = excelImage2;
		}
        bool AllowLocalFiles => JaldaLinContext.Client.Servers.Current.ClusterSettings.AllowLocalFiles;
        /// <summary>
        /// Needs a grid with items plus either the grid's own override or a cluster setting that
        /// allows local files.
        /// </summary>
        public override bool PopupEnabled => Grid != null && Grid.Items.Count > 0 && (Grid.OverrideLocalRestriction || AllowLocalFiles);

		private string GetFilePath()
		{
			FileSelectionDialogWPF dialog = new FileSelectionDialogWPF(new FileType[] { FileType.Excel }, FileUsage.Write, string.Empty);
		    // The saved path only seeds the starting folder, and only when it is non-empty and
		    // valid.
		    var lastPath = BaseControls.Common.DefaultManager.GetDefault(_DefaultPathTag);
		    if (!string.IsNullOrEmpty(lastPath) && Core.Common.IsFilePathValid(lastPath))
		    {
		        dialog.InitialDirectory = FilePath.GetDirectoryName(lastPath);
		    }
			// A cancelled dialog or an empty path returns null, which Perform treats as "do
			// nothing".
			if (dialog.Show() != MessageBoxResult.OK || String.IsNullOrEmpty(dialog.FilePath))
			{
				return null;
			}

			BaseControls.Common.DefaultManager.SetDefault(_DefaultPathTag, dialog.FilePath);
			return dialog.FilePath;
		}

		protected override void Perform()
		{
			string filePath = this.GetFilePath();
			if (String.IsNullOrEmpty(filePath))
			{
				return;
			}
			this.ExportToExcel(filePath);
		}

		private void ExportToExcel(string filePath)
		{
			try
			{
				GemBox.Spreadsheet.ExcelFile FileWorkbook = new GemBox.Spreadsheet.ExcelFile();
				var tableNumber = 1;

				// Expects a DataViewManager as DataContext; anything else makes this line throw,
				// and the catch below shows the error.
				foreach (DataTable dataTable in (Grid.DataContext as DataViewManager).DataSet.Tables)
				{
					// Only an Xlsx target uses the xlsx limits; every other file type gets the xls
					// limits.
					int max_col_count = (filePath.GetFileType() == FileType.Xlsx) ? GemBox.Spreadsheet.SaveOptions.XlsxDefault.Limitations.MaxColumns : GemBox.Spreadsheet.SaveOptions.XlsDefault.Limitations.MaxColumns;
					int max_row_count = (filePath.GetFileType() == FileType.Xlsx) ? GemBox.Spreadsheet.SaveOptions.XlsxDefault.Limitations.MaxRows : GemBox.Spreadsheet.SaveOptions.XlsDefault.Limitations.MaxRows;

					// Sheets are named by the localized "Sheet" word plus a counter, e.g. "Sheet
					// 1", "Sheet 2" for two tables.
					var currentSheet = FileWorkbook.Worksheets.Add(Localizable.Strings.Sheet + " " + tableNumber.ToString());
					for (int index = 0; index < dataTable.Columns.Count; index++)
					{
						// Hidden columns leave their sheet column empty instead of shifting later
						// columns left; if column 1 is hidden, column 2 still lands in sheet
						// column 2.
						if (dataTable.Columns[index].ColumnMapping != System.Data.MappingType.Hidden)
						{
							currentSheet.Cells[0, index].Value = dataTable.Columns[index].Caption;
						}
					}

					// Row 0 holds captions, so data row 0 is written to sheet row 1; rows past the
					// limit are dropped.
					for (var rowIndex = 0; rowIndex < dataTable.Rows.Count && rowIndex < max_row_count; rowIndex++)
					{
						for (var columnIndex = 0; columnIndex < dataTable.Columns.Count && columnIndex < max_col_count; columnIndex++)
						{
							if (dataTable.Columns[columnIndex].ColumnMapping != System.Data.MappingType.Hidden)
							{
								// Binary and image values cannot be written as cell values, so
								// those cells stay empty.
								if (dataTable.Rows[rowIndex][columnIndex] is byte[])
								{
									continue;
								}

								if (dataTable.Rows[rowIndex][columnIndex] is SelmerelDynamicImage)
								{
									continue;
								}

								if (dataTable.Rows[rowIndex][columnIndex] != null)
								{
									currentSheet.Cells[rowIndex + 1, columnIndex].Value = dataTable.Rows[rowIndex][columnIndex];
								}
							}

						}
					}

					tableNumber++;
				}

                SaveFile(filePath, FileWorkbook);
			}
			catch (System.Exception exception)
			{
				// Errors from building or saving the workbook are shown with the command's Form as
				// owner, and the export stops.
				InfoBoxInvoker.ShowError(this.Form, exception);
			}
		}

        private static void SaveFile(string filePath, GemBox.Spreadsheet.ExcelFile workbook) => workbook.Save(filePath);    
    }
}
