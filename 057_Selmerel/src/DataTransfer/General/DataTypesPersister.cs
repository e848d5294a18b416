/*
 * Moves per-provider database type definitions between an Excel workbook and each provider's type
 * processor. Loading opens the workbook with a header row and, for each provider, switches to the
 * sheet named after its provider type. It reads each row into a DbProviderDataType by column
 * position and passes the list to that provider's DbTypeProcessor. Writing deletes any existing
 * file and writes one sheet per provider, sorted by provider name. Each sheet has a header row
 * followed by the types sorted by Name. Column order in GetHeaders and GetValues matches the
 * indexes 0 to 12 read back, plus a trailing DisplayName column that loading ignores.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Linq;

namespace Selmerel.DataTransfer.General;

public class DataTypesPersister
{
    /// <summary>
    /// Opens the workbook once and loads every provider returned by GetProviders(false), so the
    /// workbook needs a sheet for each of those providers.
    /// </summary>
    public static void LoadTypes(string filePath)
    {
        var options = new ExcelReaderOptions { FirstRowContainsHeaders = true };

        using (var reader = new ExcelReader(filePath, options))
        {
            reader.Initialize();

            foreach (var providerType in JaldaLinContext.Client.DbProviders.GetProviders(false))
            {
                LoadTypes(reader, providerType);
            }
        }
    }

    /// <summary>
    /// Does nothing when no workbook path is configured; any failure while loading, such as a bad
    /// cell value, is rethrown wrapped in RecordableException.
    /// </summary>
    public static void OnDbProviderCreated(IDbProvider provider)
    {
        try
        {
            if (!string.IsNullOrWhiteSpace(JaldaLinContext.DatabaseTypeExcelFilePath))
            {
                LoadTypes(JaldaLinContext.DatabaseTypeExcelFilePath, provider.ProviderType);
            }
        }
        catch (Exception ex)
        {
            throw new RecordableException(ex);
        }
    }

    /// <summary>
    /// Loads a single provider's sheet, opening and disposing its own reader.
    /// </summary>
    public static void LoadTypes(string filePath, DataProviderType providerType)
    {
        var options = new ExcelReaderOptions { FirstRowContainsHeaders = true };

        using (var reader = new ExcelReader(filePath, options))
        {
            reader.Initialize();
            LoadTypes(reader, providerType);
        }
    }

    private static void LoadTypes(ExcelReader reader, DataProviderType providerType)
    {
        var provider = JaldaLinContext.Client.DbProviders.GetDbProvider(providerType);
        // The sheet is looked up by providerType.ToString(), which is also the name Write gives
        // each sheet.
        reader.ChangeSheet(providerType.ToString());

        var typeProcessor = provider.DbTypeProcessor;
        var dataTypes = LoadDataTypesFromExcel(reader);
        typeProcessor.LoadTypes(dataTypes);
    }

    /// <summary>
    /// Reads rows until Read returns null. Columns 0 (Name) and 1 (CoreDbType) are always read. Any
    /// other column whose cell is null leaves that property at its default.
    /// </summary>
    private static IEnumerable<IDbProviderDataType> LoadDataTypesFromExcel(ExcelReader reader)
    {
        var dataTypes = new List<IDbProviderDataType>();

        while (true)
        {
            var record = (Record)reader.Read();
            if (record is null)
            {
                break;
            }

            var values = record.RecordValues;
            var dataType = new DbProviderDataType();

            dataType.Name = (string)values[0];
            // Enum.Parse without ignoreCase is case-sensitive, so the cell must match a CoreDbType
            // member name exactly or the row throws.
            dataType.CoreDbType = (CoreDbType)Enum.Parse(typeof(CoreDbType), (string)values[1]);

            if (values[2] != null)
            {
                // Boolean columns are cast directly, so the cell must hold a real boolean value;
                // text such as "TRUE" fails the cast.
                dataType.CanConvertTo = (bool)values[2];
            }

            if (values[3] != null)
            {
                dataType.ProviderEnumName = (string)values[3];
            }

            if (values[4] != null)
            {
                // Convert accepts any numeric cell type, so a cell read as the double 255.0
                // becomes 255.
                dataType.LengthOrPrecision = Convert.ToInt64(values[4]);
            }

            if (values[5] != null)
            {
                dataType.MaxLengthOrPrecision = Convert.ToInt64(values[5]);
            }

            if (values[6] != null)
            {
                dataType.IsLengthOrPrecisionRequired = (bool)values[6];
            }

            if (values[7] != null)
            {
                dataType.IsLengthOrPrecisionSupported = (bool)values[7];
            }

            if (values[8] != null)
            {
                dataType.Scale = Convert.ToInt32(values[8]);
            }

            if (values[9] != null)
            {
                dataType.MaxScale = Convert.ToInt32(values[9]);
            }

            if (values[10] != null)
            {
                dataType.IsScaleRequired = (bool)values[10];
            }

            if (values[11] != null)
            {
                dataType.IsScaleSupported = (bool)values[11];
            }

            if (values[12] != null)
            {
                dataType.DisplayNameFormat = (string)values[12];
            }

            dataTypes.Add(dataType);
        }

        return dataTypes;
    }

    /// <summary>
    /// Deleting the old file first means the writer always starts from a new workbook. Ordering
    /// providers by name keeps the sheet order the same on every run.
    /// </summary>
    public static void Write(string filePath)
    {
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        var options = new ExcelWriterOptions { FirstRowContainsHeaders = false };

        using (var writer = new ExcelWriter(options, filePath))
        {
            writer.Initialize();

            foreach (var providerType in JaldaLinContext.Client.DbProviders.GetProviders(false).OrderBy(item => item.ToString()))
            {
                Write(writer, providerType);
            }
        }
    }

    private static void Write(ExcelWriter writer, DataProviderType providerType)
    {
        var provider = JaldaLinContext.Client.DbProviders.GetDbProvider(providerType);
        writer.AddOrSetSheet(providerType.ToString());
        writer.WriteHeader(GetHeaders().ToArray());

        // Rows are sorted by type Name so repeated exports produce the same row order.
        foreach (var values in provider.DbTypeProcessor.GetProviderDataTypes().OrderBy(item => item.Name).Select(GetValues))
        {
            writer.Write(values);
        }

        // Removes the sheet named Worksheet1, leaving only the provider-named sheets that
        // LoadTypes looks up.
        writer.DeleteWorksheet("Worksheet1");
    }

    /// <summary>
    /// Value positions must match GetHeaders and the indexes used in LoadDataTypesFromExcel; the
    /// last value, DisplayName, is written for reference only and is never read back.
    /// </summary>
    private static object[] GetValues(IDbProviderDataType type)
    {
        return new object[]
        {
            type.Name,
            type.CoreDbType.ToString(),
            type.CanConvertTo,
            type.ProviderEnumName,
            type.LengthOrPrecision,
            type.MaxLengthOrPrecision,
            type.IsLengthOrPrecisionRequired,
            type.IsLengthOrPrecisionSupported,
            type.Scale,
            type.MaxScale,
            type.IsScaleRequired,
            type.IsScaleSupported,
            type.DisplayNameFormat,
            type.DisplayName
        };
    }

    /// <summary>
    /// Labels mirror the property names, but loading maps columns by position, so reordering these
    /// without changing GetValues and the reader breaks round-tripping.
    /// </summary>
    private static string[] GetHeaders()
    {
        return new[]
        {
            "Name",
            "CoreDbType",
            "CanConvertTo",
            "ProviderEnumName",
            "LengthOrPrecision",
            "MaxLengthOrPrecision",
            "IsLengthOrPrecisionRequired",
            "IsLengthOrPrecisionSupported",
            "Scale",
            "MaxScale",
            "IsScaleRequired",
            "IsScaleSupported",
            "DisplayNameFormat",
            "DisplayName"
        };
    }
}
