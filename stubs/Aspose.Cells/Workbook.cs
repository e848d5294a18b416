// Stand-in for the Aspose.Cells library (which no registry serves): the workbook type, handing the
// xlsx reading and writing to ClosedXML. Other formats (xls, xlsb, ods, csv) throw NotSupportedException.
using System;
using System.IO;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    /// <summary>A workbook: its worksheets and the size limits of its format.</summary>
    public class Workbook
    {
        internal XLWorkbook Book { get; }

        // ClosedXML re-reads the stream a workbook was loaded from when it saves; the workbook keeps its own copy.
        private readonly MemoryStream _source;

        /// <summary>A blank workbook of the given format.</summary>
        public Workbook(FileFormatType fileFormatType)
        {
            Book = new XLWorkbook();
            Settings = new WorkbookSettings(fileFormatType);
            Worksheets = new WorksheetCollection(this);
        }

        /// <summary>Loads a workbook whose format is told by its content; only xlsx packages load here.</summary>
        public Workbook(Stream stream)
        {
            _source = new MemoryStream();
            stream.CopyTo(_source);
            _source.Position = 0;

            var format = Sniff(_source);
            if (format != FileFormatType.Xlsx)
                throw new NotSupportedException(
                    $"The {format} format is not supported by this Aspose.Cells stand-in; save the workbook as .xlsx.");

            Book = new XLWorkbook(_source);
            Settings = new WorkbookSettings(format);
            Worksheets = new WorksheetCollection(this);
        }

        public WorkbookSettings Settings { get; }

        public WorksheetCollection Worksheets { get; }

        /// <summary>Saves as xlsx (the only format this stand-in writes).</summary>
        public void Save(Stream stream, SaveFormat saveFormat)
        {
            if (saveFormat != SaveFormat.Auto && saveFormat != SaveFormat.Xlsx)
                throw new NotSupportedException(
                    $"Saving as {saveFormat} is not supported by this Aspose.Cells stand-in; save the workbook as .xlsx.");
            Book.SaveAs(stream);
        }

        /// <summary>Tells the format from the first bytes and, for zip packages, the parts they hold.</summary>
        private static FileFormatType Sniff(MemoryStream stream)
        {
            var bytes = stream.GetBuffer();
            var length = stream.Length;
            if (length >= 8 && bytes[0] == 0xD0 && bytes[1] == 0xCF && bytes[2] == 0x11 && bytes[3] == 0xE0
                && bytes[4] == 0xA1 && bytes[5] == 0xB1 && bytes[6] == 0x1A && bytes[7] == 0xE1)
                return FileFormatType.Excel97To2003;
            if (length < 4 || bytes[0] != 0x50 || bytes[1] != 0x4B || bytes[2] != 0x03 || bytes[3] != 0x04)
                return FileFormatType.Csv;

            try
            {
                using var zip = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read, true);
                if (zip.GetEntry("xl/workbook.xml") != null)
                    return FileFormatType.Xlsx;
                if (zip.GetEntry("xl/workbook.bin") != null)
                    return FileFormatType.Xlsb;
                if (zip.GetEntry("content.xml") != null)
                    return FileFormatType.Ods;
                return FileFormatType.Unknown;
            }
            catch (InvalidDataException)
            {
                return FileFormatType.Unknown;
            }
            finally
            {
                stream.Position = 0;
            }
        }
    }

    /// <summary>The size limits of a workbook's format; MaxRow and MaxColumn are zero-based indexes.</summary>
    public class WorkbookSettings
    {
        internal WorkbookSettings(FileFormatType format)
        {
            if (format == FileFormatType.Excel97To2003)
            {
                MaxRow = 65535;
                MaxColumn = 255;
            }
            else
            {
                MaxRow = XLHelper.MaxRowNumber - 1;
                MaxColumn = XLHelper.MaxColumnNumber - 1;
            }
        }

        public int MaxRow { get; }

        public int MaxColumn { get; }
    }

    /// <summary>Licensing of the outside spreadsheet library; the stand-in needs no key.</summary>
    public class License
    {
        public void SetLicense(string licenseName)
        {
        }
    }

    public enum FileFormatType
    {
        Unknown,
        Csv,
        Excel97To2003,
        Xlsx,
        Xlsb,
        Ods,
    }

    public enum SaveFormat
    {
        Auto,
        Xlsx,
        Excel97To2003,
        Xlsb,
    }

    /// <summary>Thrown where a cell's value cannot be read in the asked form.</summary>
    public class CellsException : Exception
    {
        public CellsException(string message)
            : base(message)
        {
        }
    }
}
