/*
 * Exposes a GemBox workbook through IExcelFile. Each worksheet lookup builds a new
 * GemboxExcelWorksheet over the sheet GemBox returns, and saving writes Xlsx only for
 * FileType.Xlsx and Xls for every other type.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using GemBox.Spreadsheet;

namespace Selmerel.Transfer
{
    public class GemBoxExcelWrapper : IExcelFile
    {
        private readonly ExcelFile _ExcelFile;

        public GemBoxExcelWrapper(ExcelFile file)
        {
            _ExcelFile = file;
        }

        public bool DoesWorkSheetExist(string worksheetName)
        {
            // Names are compared with string ==, so the match is ordinal and case-sensitive.
            return _ExcelFile.Worksheets.Any(worksheet => worksheet.Name == worksheetName);
        }

        public IExcelWorksheet GetWorksheet(string name)
        {
            var sheet = _ExcelFile.Worksheets[name];
            return new GemboxExcelWorksheet(sheet);
        }

        public IExcelWorksheet GetWorksheet(int index)
        {
            var sheet = _ExcelFile.Worksheets[index];
            return new GemboxExcelWorksheet(sheet);
        }

        public List<string> GetWorkSheetNames()
        {
            return _ExcelFile.Worksheets.Select(worksheet => worksheet.Name).ToList();
        }

        public void Save(Stream stream, FileType fileType)
        {
            if (fileType == FileType.Xlsx)
                _ExcelFile.Save(stream, SaveOptions.XlsxDefault);
            else
                _ExcelFile.Save(stream, SaveOptions.XlsDefault);
        }

        public DateTime ConvertExcelNumberToDateTime(double value)
        {
            // The false argument selects the 1900 date system rather than 1904.
            return ExcelCell.ConvertExcelNumberToDateTime(value, false);
        }
    }
}
