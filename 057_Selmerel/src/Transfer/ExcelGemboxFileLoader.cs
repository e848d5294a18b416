/*
 * Loads a spreadsheet stream with GemBox load options chosen by the loader's file type and returns
 * it wrapped as an IExcelFile. The row and column limits come from GemBox's Xlsx save limits for
 * Xlsx and from the Xls limits for every other type, Csv included.
 */
using System.IO;
using Selmerel.Core;
using GemBox.Spreadsheet;

namespace Selmerel.Transfer
{
    internal class ExcelGemboxFileLoader : ExcelFileLoader
    {
        public ExcelGemboxFileLoader(FileType fileType) : base(fileType)
        {
        }

        private bool IsXlsx => fileType == FileType.Xlsx;

        public override int MaxColumns =>
            IsXlsx ? SaveOptions.XlsxDefault.Limitations.MaxColumns : SaveOptions.XlsDefault.Limitations.MaxColumns;

        public override int MaxRows =>
            IsXlsx ? SaveOptions.XlsxDefault.Limitations.MaxRows : SaveOptions.XlsDefault.Limitations.MaxRows;

        public override IExcelFile Load(Stream fileStream)
        {
            switch (fileType)
            {
                case FileType.Csv:
                    return Load(fileStream, LoadOptions.CsvDefault);
                
                case FileType.Xls:
                    // Xls files are loaded with the Xls options, and any other type uses the Xls
                    // options too.
                    return Load(fileStream, LoadOptions.XlsDefault);
                
                case FileType.Xlsx:
                    return Load(fileStream, LoadOptions.XlsxDefault);
            }

            return Load(fileStream, LoadOptions.XlsDefault);
        }

        /// <summary>
        /// Each call loads a new workbook and wraps it in a new GemBoxExcelWrapper; load errors
        /// from GemBox are not caught here.
        /// </summary>
        private IExcelFile Load(Stream fileStream, LoadOptions loadOptions)
        {
            var excelFile = GemBox.Spreadsheet.ExcelFile.Load(fileStream, loadOptions);
            return new GemBoxExcelWrapper(excelFile);
        }
    }
}
