// Stand-in for the GemBox.Spreadsheet library (which no registry serves): load and save options;
// xlsx work is handed to ClosedXML, CSV is plain text.
using System.Text;

namespace GemBox.Spreadsheet
{
    public abstract class LoadOptions
    {
        public static XlsxLoadOptions XlsxDefault => new XlsxLoadOptions();

        public static XlsLoadOptions XlsDefault => new XlsLoadOptions();

        public static CsvLoadOptions CsvDefault => new CsvLoadOptions();
    }

    public sealed class XlsxLoadOptions : LoadOptions
    {
    }

    public sealed class XlsLoadOptions : LoadOptions
    {
    }

    public sealed class CsvLoadOptions : LoadOptions
    {
        public char Separator { get; set; } = ',';

        public Encoding Encoding { get; set; } = Encoding.UTF8;

        /// <summary>Text that reads as a number is stored as a number.</summary>
        public bool ParseNumbers { get; set; } = true;

        /// <summary>Text that reads as a date is stored as a date.</summary>
        public bool ParseDates { get; set; } = true;
    }

    public abstract class SaveOptions
    {
        public static XlsxSaveOptions XlsxDefault => new XlsxSaveOptions();

        public static XlsSaveOptions XlsDefault => new XlsSaveOptions();

        public static CsvSaveOptions CsvDefault => new CsvSaveOptions();

        /// <summary>The largest worksheet the format holds.</summary>
        public abstract SpreadsheetLimitations Limitations { get; }
    }

    public sealed class XlsxSaveOptions : SaveOptions
    {
        public override SpreadsheetLimitations Limitations { get; } = new SpreadsheetLimitations(1048576, 16384);
    }

    public sealed class XlsSaveOptions : SaveOptions
    {
        public override SpreadsheetLimitations Limitations { get; } = new SpreadsheetLimitations(65536, 256);
    }

    public sealed class CsvSaveOptions : SaveOptions
    {
        public char Separator { get; set; } = ',';

        public Encoding Encoding { get; set; } = new UTF8Encoding(false);

        // A CSV file is read into one worksheet, so the worksheet's size holds.
        public override SpreadsheetLimitations Limitations { get; } = new SpreadsheetLimitations(1048576, 16384);
    }

    public sealed class SpreadsheetLimitations
    {
        internal SpreadsheetLimitations(int maxRows, int maxColumns)
        {
            MaxRows = maxRows;
            MaxColumns = maxColumns;
        }

        public int MaxRows { get; }

        public int MaxColumns { get; }
    }
}
