/*
 * Turns a transfer log file into export files: a multi-sheet Excel summary, or the logged source
 * records as a delimited text file or an Excel sheet. Each export opens a fresh TransferLogReader
 * on the path given to the constructor, pulls the profile, run info or log items from it, and
 * writes them through small helpers that return the next row index. The helpers share one percent
 * cell style and a header style that always colours row 0. Any failure is rethrown as a
 * TransferException carrying the original message and exception.
 */
using GemBox.Spreadsheet;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.UiSupport
{
    public class ProfileExporter
	{
		/// <summary>
		/// One style instance shared by every percentage cell across all sheets of an export.
		/// </summary>
		readonly CellStyle percentStyle = new CellStyle();
        private readonly string _LogFilePath;

		public ProfileExporter(string logFilePath)
		{
            _LogFilePath = logFilePath;
        }

		/// <summary>
		/// Sheets are added in a fixed order: source fields, destination fields when present,
		/// source rules and destination rules when present, then transfer info. The file is saved
		/// inside the using block, while the reader is still open.
		/// </summary>
		public void ExportSummaryToExcel(string outputFilePath)
		{
			var file = new ExcelFile();
			try
			{
				using(var reader = CreateReader())
				{
					var profile = reader.Profile;
					AddFieldSummary(file, profile);
					AddDataQuality(file, profile);
					AddTransferInfo(file, reader);

					file.Save(outputFilePath);
				}
			}
			catch(Exception ex)
			{
                // Wraps every failure, including I/O errors from saving, so callers only need to
                // handle TransferException.
                throw new TransferException(ex.Message, ex);
			}
		}

        public void ExportSourceRecordsToDelimited(string outputFilePath)
        {
            ExportSourceRecordsToDelimited(outputFilePath, null);
        }

        public void ExportSourceRecordsToDelimited(string outputFilePath, LogFilter filter)
        {
            try
            {
                using(var reader = CreateReader())
                {
                    using(var stream = CPFileStream.CreateWrite(outputFilePath))
                    {
                        using(var writer = new StreamWriter(stream))
                        {
                            var lineBuilder = new StringBuilder();
                            // The header line is the first layout's element names joined by commas
                            // with no quoting, e.g. Id,Name,City.
                            for(int i = 0; i < reader.Layouts[0].Elements.Count; i++)
                            {
                                if(i > 0)
                                {
                                    lineBuilder.Append(",");
                                }
                                lineBuilder.Append(reader.Layouts[0].Elements[i].Name);
                            }
                            writer.WriteLine(lineBuilder.ToString());

                            // The filter is passed through unchanged (null when none is given), and
                            // every matching item is read.
                            foreach(TransferLogItem item in reader.GetItems(filter, 0, int.MaxValue))
                            {
                                // Record lines are written as their raw RecordText, not re-split
                                // into the header's columns.
                                WriteSourceRecords(writer, item);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                throw new TransferException(ex.Message, ex);
            }
        }

        public async Task ExportSourceRecordsToExcelAsync(string outputFilePath)
        {
            await ExportSourceRecordsToExcelAsync(outputFilePath, null);
        }

        /// <summary>
        /// With a filter, row 0 holds its description and the column header moves to row 1; records
        /// start on the row after the header.
        /// </summary>
        public async Task ExportSourceRecordsToExcelAsync(string outputFilePath, LogFilter filter)
        {
            try
            {
                using (var reader = CreateReader())
                {
                    var file = new ExcelFile();
                    var worksheet = file.Worksheets.Add(Strings.SourceRecords);

                    // Returns without saving any file when there is no first layout.
                    if (reader.Layouts[0] == null)
                    {
                        return;
                    }

                    // Write filter description on first row if specified
                    if (filter != null)
                    {
                        worksheet.Rows[0].Cells[0].Value = string.Format(Strings.FilterP0, filter);
                    }

                    AddHeaderStyle(worksheet);  // first row is header row, or the filter line when there is a filter

                    // write header

                    int row = filter != null ? 1 : 0;
                    // Example with no filter: header at row 0 and records at rows 1, 2, 3 and so
                    // on, since WriteSourceRecords pre-increments the row.
                    WriteSourceHeader(worksheet, reader.Layouts[0], row);

                    // write records

                    foreach (TransferLogItem item in reader.GetItems(filter, 0, int.MaxValue))
                    {
                        // The returned index is the last row written, so the next item continues
                        // directly below it.
                        row = WriteSourceRecords(worksheet, item, row);
                    }

                    await ExcelLayout.SaveExcelFileAsync(file, outputFilePath);
                }
            }
            catch(Exception ex)
            {
                throw new TransferException(ex.Message, ex);
            }
        }

        private TransferLogReader CreateReader()
        {
            return new TransferLogReader(_LogFilePath);
        }

		/// <summary>
		/// Layout with three properties: title at row 0, column header at row 2, values at rows 4,
		/// 6, 8; then summary title at row 10, its header at 12 and its values from 14.
		/// </summary>
		void AddTransferInfo(ExcelFile file, TransferLogReader reader)
		{
			var values = reader.GetTransferInfo();
			var row = 0;
			var worksheet = file.Worksheets.Add(Strings.TransferInfo);

			worksheet.Rows[row].Cells[0].Value = Strings.TransferProperties;
			AddHeaderStyle(worksheet);
			row = WriteNameValue(values, row, worksheet);

			worksheet.Rows[row += 2].Cells[0].Value = Strings.TransferSummary;
			values = reader.GetTransferRunInfo();
			// The returned row is not needed because nothing is written after the summary.
			WriteNameValue(values, row, worksheet);
		}

		static void AddHeaderStyle(ExcelWorksheet worksheet)
		{
			//A faint blue background for headers
			CellStyle headerStyle = new CellStyle();

			headerStyle.FillPattern.SetPattern(FillPatternStyle.Gray6, SpreadsheetColor.FromName(ColorName.PaleBlue), SpreadsheetColor.FromName(ColorName.White));
			// This styles the whole of row 0, which holds the header unless a filter line is
			// written above it.
			worksheet.Rows[0].Style = headerStyle;
		}

		/// <summary>
		/// Leaves a blank row before the header and between every value, since each step adds 2; it
		/// returns the row of the last value, or of the header when the array is empty.
		/// </summary>
		static int WriteNameValue(LogNameValue[] values, int row, ExcelWorksheet worksheet)
		{
			worksheet.Rows[row += 2].Cells[0].Value = Strings.Description;
			worksheet.Rows[row].Cells[1].Value = Strings.Value1;

			for (var i = 0; i < values.Length; i++)
			{
				var item = values[i];
				worksheet.Rows[row += 2].Cells[0].Value = item.Description;
				worksheet.Rows[row].Cells[1].Value = item.Value;
			}

			return row;
		}

        private void AddDataQuality(ExcelFile file, DataProfile profile)
        {
            // A rules sheet is added only when that side has rule statistics, so summaries without
            // rules have no such sheets.
            if (profile.SourceRuleStats.Count > 0)
            {
                AddDataQuality(file, profile.SourceRuleStats, Strings.SourceRules);
            }

            if (profile.DestinationRuleStats.Count > 0)
            {
                AddDataQuality(file, profile.DestinationRuleStats, Strings.DestinationRules);
            }
        }

        private void AddDataQuality(ExcelFile file, System.Collections.Generic.List<ValidationRuleStats> list, string worksheetName)
        {
            var worksheet = file.Worksheets.Add(worksheetName);

            // The header goes on row 0 and rule n on row n; an empty list would leave a blank
            // sheet, which the caller prevents.
            for (int i = 0; i < list.Count; i++)
            {
                if (i == 0)
                {
                    WriteRuleHeader(worksheet);
                }

                WriteRule(worksheet, list[i], i + 1);
            }
        }

		/// <summary>
		/// Columns 4 and 6 hold percentages and get the shared percent style; columns 3 and 5 are
		/// plain counts.
		/// </summary>
		void WriteRule(ExcelWorksheet worksheet, ValidationRuleStats ruleStats, int index)
		{
			worksheet.Rows[index].Cells[0].Value = ruleStats.Description;
			worksheet.Rows[index].Cells[1].Value = ruleStats.IsWarning;
			worksheet.Rows[index].Cells[2].Value = ruleStats.FieldName;
			worksheet.Rows[index].Cells[3].Value = ruleStats.Statistics.Passed;
			worksheet.Rows[index].Cells[4].Value = ruleStats.Statistics.PercentPassed;
			worksheet.Rows[index].Cells[5].Value = ruleStats.Statistics.Failed;
			worksheet.Rows[index].Cells[6].Value = ruleStats.Statistics.PercentFailed;
			worksheet.Rows[index].Cells[4].Style = percentStyle;
			worksheet.Rows[index].Cells[6].Style = percentStyle;
		}

		void WriteRuleHeader(ExcelWorksheet worksheet)
		{
			worksheet.Rows[0].Cells[0].Value = Strings.RuleDescription;
			worksheet.Rows[0].Cells[1].Value = Strings.Warning;
			worksheet.Rows[0].Cells[2].Value = Strings.AttachedToField;
			worksheet.Rows[0].Cells[3].Value = Strings.TotalPassed;
			worksheet.Rows[0].Cells[4].Value = Strings.Passed1;
			worksheet.Rows[0].Cells[5].Value = Strings.TotalFailed;
			worksheet.Rows[0].Cells[6].Value = Strings.Failed1;

			AddHeaderStyle(worksheet);
		}

		/// <summary>
		/// The source sheet is always added, even if empty; the destination sheet only when it has
		/// elements or members.
		/// </summary>
		void AddFieldSummary(ExcelFile file, DataProfile profile)
		{
			var destination = profile.DisplayDestination;
			WriteFieldStats(file, profile.DisplaySource, Strings.SourceFields);
			if(destination.Elements.Count > 0 || destination.Members.Count > 0)
			{
				WriteFieldStats(file, destination, Strings.DestinationFields);
			}
		}

		void WriteFieldStats(ExcelFile file, DisplayProfile profile, string worksheetName)
		{
			var worksheet = file.Worksheets.Add(worksheetName);
			// The header comes from the first element's name/value list, and element i goes on row
			// i + 1; with no elements the sheet stays empty.
			for(int i = 0; i < profile.Elements.Count; i++)
			{
				var stats = profile.Elements[i];
				if(i == 0)
				{
					WriteHeader(worksheet, stats);
				}

				WriteLine(worksheet, stats, i + 1);
			}
		}

		/// <summary>
		/// Column i matches entry i of the element's name/value list; null values leave the cell
		/// empty, and any entry whose description contains % gets the percent style.
		/// </summary>
		void WriteLine(ExcelWorksheet worksheet, FieldStats stats, int row)
		{
			var statsRow = stats.GetNameValueList(true);
			for(int i = 0; i < statsRow.Length; i++)
			{
				var logNameValue = statsRow[i];
				if(logNameValue.Value != null)
				{
					worksheet.Rows[row].Cells[i].Value = logNameValue.Value;
					if(logNameValue.Description.Contains("%"))
					{
						worksheet.Rows[row].Cells[i].Style = percentStyle;
					}
				}
			}
		}

		void WriteHeader(ExcelWorksheet worksheet, FieldStats stats)
		{
			// Uses the same GetNameValueList(true) call as WriteLine, so header descriptions line
			// up with the value columns.
			var statsRow = stats.GetNameValueList(true);
			for(int i = 0; i < statsRow.Length; i++)
			{
				var logNameValue = statsRow[i];
				worksheet.Rows[0].Cells[i].Value = logNameValue.Description;
			}

			AddHeaderStyle(worksheet);
		}

        /// <summary>
        /// Source records grouped under destination records are written first, then the item's own
        /// source records; an item may contribute lines from both.
        /// </summary>
        private void WriteSourceRecords(StreamWriter writer, TransferLogItem item)
        {
            if (item.DestinationRecords.Count != 0)
            {
                foreach(var destinationRecord in item.DestinationRecords)
                {
                    foreach (var sourceRecord in destinationRecord.SourceRecords)
                    {
                        writer.WriteLine(sourceRecord.RecordText);
                    }
                }
            }
            if (item.SourceRecords.Count != 0)
            {
                foreach (var sourceRecord in item.SourceRecords)
                {
                    writer.WriteLine(sourceRecord.RecordText);
                }
            }
        }

        /// <summary>
        /// Same ordering as the delimited overload; it pre-increments before each write and returns
        /// the last row used, or the unchanged row when the item has no records.
        /// </summary>
        private int WriteSourceRecords(ExcelWorksheet worksheet, TransferLogItem item, int row)
        {
            if (item.DestinationRecords.Count != 0)
            {
                foreach (var destinationRecord in item.DestinationRecords)
                {
                    foreach (var sourceRecord in destinationRecord.SourceRecords)
                    {
                        WriteSourceRecord(worksheet, sourceRecord, ++row);
                    }
                }
            }
            if (item.SourceRecords.Count != 0)
            {
                foreach (var sourceRecord in item.SourceRecords)
                {
                    WriteSourceRecord(worksheet, sourceRecord, ++row);
                }
            }

            return row;
        }

        void WriteSourceRecord(ExcelWorksheet worksheet, LogItemRecord source, int row)
        {
            // One cell per element of the record's own layout, filled by position through the
            // record's indexer.
            for(int i = 0; i < source.Layout.Elements.Count; i++)
            {
                worksheet.Rows[row].Cells[i].Value = source[i];
            }
        }

        void WriteSourceHeader(ExcelWorksheet worksheet, MetaObject layout, int row)
        {
            // Column order follows the layout's element order, so each header lines up with the
            // record cells written by position.
            for (int i = 0; i < layout.Elements.Count; i++)
            {
                worksheet.Rows[row].Cells[i].Value = layout.Elements[i].Name;
            }
        }
    }
}
