/*
 * Exports the grid to an Excel workbook at a path the user picks. The last chosen path is
 * remembered under _DefaultPathTag, and only its directory is reused to open the next dialog.
 * Headers go in row 0 and data starts at row 1 of a single sheet. With an ItemsSource, every
 * column, hidden ones included, is written by index, reading each value by reflection on the
 * binding path or from a BaseField expression. Without one, only visible columns are written,
 * packed left, using each cell's displayed text.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Transfer;
using GemBox.Spreadsheet;
using static Selmerel.WindowsControls.IconManager;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public class SelmerelDataGridWpfCommandExportToExcel : SelmerelDataGridWpfCommandsBase
	{
		private const string _DefaultPathTag = "_LastGridExportFilePath";

		public SelmerelDataGridWpfCommandExportToExcel()
		{
			Name = "SelmerelDataGridWpfCommandExportToExcel";
			Descriptor = Commands.SelmerelDataGridViewCommandExportToExcel;
			MenuImage = ToolbarImage = GetImage(Images.Excel16);
		}

		public override bool Enabled
		{
			get
			{
				return Grid != null && Grid.Columns.Count > 0 && Grid.Items.Count > 0;
			}
		}

		#region XLS Export
		/// <summary>
		/// Gets the file path to export the excel file to.
		/// </summary>
		/// <returns>The output file path.</returns>
		private string GetFilePath()
		{
			var formFileSelection = new FileSelectionDialogWPF(new[] { FileType.Excel }, FileUsage.Write, string.Empty);
			string filePath = DefaultManager.GetDefault(_DefaultPathTag);
			if (!string.IsNullOrEmpty(filePath) && Core.Common.IsFilePathValid(filePath))
			{
				formFileSelection.InitialDirectory = FilePath.GetDirectoryName(filePath);
			}

			// The path is remembered only after OK with a non-empty path; cancelling returns null
			// and Perform stops.
			if (formFileSelection.Show() == System.Windows.MessageBoxResult.OK && !string.IsNullOrEmpty(formFileSelection.FilePath))
			{
				DefaultManager.SetDefault(_DefaultPathTag, formFileSelection.FilePath);
				return formFileSelection.FilePath;
			}

			return null;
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

		/// <summary>
		/// Exports the grid to an excel file
		/// </summary>
		private void ExportToExcel(string filePath)
		{
			try
			{
				var workbook = new ExcelFile();
				int maxColumns = filePath.GetFileType() != FileType.Excel
					? SaveOptions.XlsDefault.Limitations.MaxColumns
					: SaveOptions.XlsxDefault.Limitations.MaxColumns;

				int maxRows = filePath.GetFileType() != FileType.Excel
					? SaveOptions.XlsDefault.Limitations.MaxRows
					: SaveOptions.XlsxDefault.Limitations.MaxRows;

				// Header, then data, then save; any failure along the way is shown in an error box
				// and nothing is saved.
				ExcelWorksheet worksheet = WriteHeader(workbook);
				WriteDataFromGrid(worksheet);
				SaveFile(filePath, workbook);
			}
			catch (Exception exc)
			{
				InfoBoxInvoker.ShowError(Form, exc);
			}
		}

		/// <summary>
		/// Writes the Header to the excel file
		/// </summary>
		/// <param name="workbook">The excel file to add the header to</param>
		/// <returns>The excel sheet with the headers added</returns>
		private ExcelWorksheet WriteHeader(ExcelFile workbook)
		{
			var worksheet = workbook.Worksheets.Add(Strings.Sheet1);
			int col = 0;

			for (int i = 0; i < Grid.Columns.Count; i++)
			{
				if (Grid.Columns[i].Visibility == System.Windows.Visibility.Visible)
				{
					// Hidden columns are skipped; an empty header leaves its cell blank, so header
					// cells line up with the data columns.
					string header = Grid.Columns[i].Header?.ToString();
					if (!string.IsNullOrEmpty(header))
					{
						worksheet.Cells[0, col].Value = header;
					}
					col++;
				}
			}

			return worksheet;
		}
		/// <summary>
		/// A null ItemsSource selects the displayed-items path.
		/// </summary>
		private void WriteDataFromGrid(ExcelWorksheet worksheet)
		{
			if (Grid.ItemsSource != null)
			{
				WriteHeadersFromColumns(worksheet);
				WriteDataFromItemsSource(worksheet);
			}
			else
			{
				WriteDataFromItems(worksheet);
			}
		}

		/// <summary>
		/// Overwrites WriteHeader's row 0 with every column, hidden ones included. Example: with
		/// columns A, hidden B and C, WriteHeader puts A and C in cells 0 and 1, and this then
		/// writes A, B and C in cells 0, 1 and 2.
		/// </summary>
		private void WriteHeadersFromColumns(ExcelWorksheet worksheet)
		{
			for (int i = 0; i < Grid.Columns.Count; i++)
			{
				worksheet.Cells[0, i].Value = Grid.Columns[i].Header?.ToString();
			}
		}

		private void WriteDataFromItemsSource(ExcelWorksheet worksheet)
		{
			// Rows follow ItemsSource enumeration order, and the whole source is read into a list
			// first.
			var itemsList = Grid.ItemsSource.OfType<object>().ToList();

			for (int row = 0; row < itemsList.Count; row++)
			{
				var dataItem = itemsList[row];
				for (int col = 0; col < Grid.Columns.Count; col++)
				{
					// Columns that are not DataGridBoundColumn, or whose binding is not a Binding,
					// are written through the BaseField expression instead.
					var binding = (Grid.Columns[col] as DataGridBoundColumn)?.Binding as Binding;
					if (binding != null)
					{
						WriteBoundProperty(worksheet, dataItem, binding, row, col);
					}
					else
					{
						WriteExpressionField(worksheet, dataItem, row, col);
					}
				}
			}
		}

		private void WriteBoundProperty(ExcelWorksheet worksheet, object dataItem, Binding binding, int row, int column)
		{
			// Only a single public property name resolves. A path such as "A.B" finds no property,
			// and the cell receives null.
			string propertyName = binding.Path.Path;
			var propertyInfo = dataItem.GetType().GetProperty(propertyName);
			var value = propertyInfo?.GetValue(dataItem, null);
			
			// The offset of one keeps row 0 for the headers.
			worksheet.Cells[row+1, column].Value = value?.ToString();
		}

		private void WriteExpressionField(ExcelWorksheet worksheet, object dataItem, int row, int column)
		{
			// Items that are not BaseField leave the cell empty.
			if (dataItem is BaseField baseField)
			{
				worksheet.Cells[row+1, column].Value = baseField?.Expression?.ToString();
			}
		}

		private void WriteDataFromItems(ExcelWorksheet worksheet)
		{
			// The separate col counter packs the visible columns into adjacent cells without gaps.
			for (int row = 0; row < Grid.Items.Count; row++)
			{
				var dataItem = Grid.Items[row];
				int col = 0;
				for (int i = 0; i < Grid.Columns.Count; i++)
				{
					if (Grid.Columns[i].Visibility == System.Windows.Visibility.Visible)
					{
						string cellValue = SelmerelDataGridWpfCopyHandler.GetTextFromContent(Grid.Columns[i].GetCellContent(dataItem));
						worksheet.Cells[row + 1, col].Value = cellValue;
						col++;
					}
				}
			}
		}

		/// <summary>
		/// Saves the Excel file
		/// </summary>
		private void SaveFile(string filePath, ExcelFile workbook)
		{
			// GemBox chooses the file format from the extension of filePath.
			workbook.Save(filePath);
		}
		#endregion
	}
}
