// Stand-in for the GemBox.Spreadsheet library (which no registry serves): the workbook type, handing
// the xlsx reading and writing to ClosedXML; CSV is read and written as plain text.
using System;
using System.IO;
using ClosedXML.Excel;

namespace GemBox.Spreadsheet
{
    /// <summary>A workbook: its worksheets, loaded from and saved to xlsx or CSV.</summary>
    public sealed class ExcelFile
    {
        internal XLWorkbook Workbook { get; }

        // ClosedXML re-reads the stream a workbook was loaded from when it saves; the file keeps its own copy.
        private readonly MemoryStream _source;

        public ExcelFile()
            : this(new XLWorkbook(), null)
        {
        }

        private ExcelFile(XLWorkbook workbook, MemoryStream source)
        {
            Workbook = workbook;
            _source = source;
            Worksheets = new ExcelWorksheetCollection(this);
        }

        public ExcelWorksheetCollection Worksheets { get; }

        public static ExcelFile Load(string path)
        {
            return Load(path, LoadOptionsForPath(path));
        }

        public static ExcelFile Load(string path, LoadOptions options)
        {
            using var stream = File.OpenRead(path);
            return Load(stream, options);
        }

        /// <summary>Loads a workbook whose format is told by its first bytes (zip: xlsx, OLE: xls, else CSV).</summary>
        public static ExcelFile Load(Stream stream)
        {
            return Load(stream, null);
        }

        public static ExcelFile Load(Stream stream, LoadOptions options)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;

            var format = Sniff(copy);
            if (options is CsvLoadOptions csv || (options == null && format == Format.Text))
                return LoadCsv(copy, options as CsvLoadOptions ?? LoadOptions.CsvDefault);

            // Files of the "xls" option that are in fact xlsx (zip) packages load as xlsx.
            if (format == Format.Ole)
                throw new NotSupportedException(
                    "The binary Excel 97-2003 (.xls) format is not supported by this GemBox.Spreadsheet stand-in; save the workbook as .xlsx.");
            if (format != Format.Zip)
                throw new InvalidDataException("The stream does not hold an xlsx workbook.");

            return new ExcelFile(new XLWorkbook(copy), copy);
        }

        public void Save(string path)
        {
            Save(path, SaveOptionsForPath(path));
        }

        public void Save(string path, SaveOptions options)
        {
            using var stream = File.Create(path);
            Save(stream, options);
        }

        public void Save(Stream stream, SaveOptions options)
        {
            switch (options)
            {
                case CsvSaveOptions csv:
                    CsvText.Write(Worksheets.ActiveWorksheet, stream, csv);
                    break;
                case XlsxSaveOptions:
                    Workbook.SaveAs(stream);
                    break;
                default:
                    throw new NotSupportedException(
                        "The binary Excel 97-2003 (.xls) format is not supported by this GemBox.Spreadsheet stand-in; save the workbook as .xlsx.");
            }
        }

        private static ExcelFile LoadCsv(Stream stream, CsvLoadOptions options)
        {
            var file = new ExcelFile();
            var sheet = file.Worksheets.Add("Sheet1");
            CsvText.Read(stream, options, sheet);
            return file;
        }

        private static LoadOptions LoadOptionsForPath(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".csv":
                case ".txt":
                case ".prn":
                    return LoadOptions.CsvDefault;
                case ".xls":
                    return LoadOptions.XlsDefault;
                default:
                    return LoadOptions.XlsxDefault;
            }
        }

        private static SaveOptions SaveOptionsForPath(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".csv":
                case ".txt":
                case ".prn":
                    return SaveOptions.CsvDefault;
                case ".xls":
                    return SaveOptions.XlsDefault;
                default:
                    return SaveOptions.XlsxDefault;
            }
        }

        private enum Format { Zip, Ole, Text }

        private static Format Sniff(MemoryStream stream)
        {
            var bytes = stream.GetBuffer();
            var length = stream.Length;
            if (length >= 4 && bytes[0] == 0x50 && bytes[1] == 0x4B && bytes[2] == 0x03 && bytes[3] == 0x04)
                return Format.Zip;
            if (length >= 8 && bytes[0] == 0xD0 && bytes[1] == 0xCF && bytes[2] == 0x11 && bytes[3] == 0xE0
                && bytes[4] == 0xA1 && bytes[5] == 0xB1 && bytes[6] == 0x1A && bytes[7] == 0xE1)
                return Format.Ole;
            return Format.Text;
        }
    }

    /// <summary>Licensing of the outside spreadsheet library; the stand-in needs no key.</summary>
    public static class SpreadsheetInfo
    {
        public static void SetLicense(string serialKey)
        {
        }
    }
}
