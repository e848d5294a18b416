using Selmerel.Localization;
using System.Text;
using Selmerel.DataContracts;

namespace Selmerel.Core;

/// <summary>
/// Product facts (name, company, version) and the naming and path rules shared across the product.
/// </summary>
public static class Common
{
    private const string CompanyName = "Selmerel Software";

    /// <summary>
    /// Names are cut to this length by MakeValidName unless the caller gives another limit.
    /// </summary>
    public const int MaxNameLength = 256;

    /// <summary>
    /// The key handed to the Rebex components at start-up; none ships with this source, so it stays
    /// unset unless the host sets it.
    /// </summary>
    public static string RebexLicenseKey { get; set; }

    /// <summary>
    /// The version of the product's core assembly, e.g. "11.2.0.0"; it parses with new Version(...).
    /// </summary>
    public static string GetVersion()
    {
        return typeof(Common).Assembly.GetName().Version?.ToString() ?? CoreConstants.LorlaviaMajorVersionNumber;
    }

    /// <summary>
    /// A file name or path cut to at most maxLength characters for a label: its start and end around
    /// "..."; a shorter one comes back as it is.
    /// </summary>
    public static string GetShortDisplayFileName(string fileName, int maxLength)
    {
        const string ellipsis = "...";
        if (string.IsNullOrEmpty(fileName) || fileName.Length <= maxLength)
            return fileName;
        var keep = Math.Max(maxLength - ellipsis.Length, 0);
        var head = keep / 2;
        return fileName[..head] + ellipsis + fileName[^(keep - head)..];
    }

    public static string GetProductName()
    {
        return CoreConstants.ProductName;
    }

    public static string GetCompanyName()
    {
        return CompanyName;
    }

    /// <summary>
    /// An identifier of the product that is safe as a name of a system object (e.g. a mutex).
    /// </summary>
    public static string GetProductId()
    {
        return $"{GetCompanyName()}_{GetProductName()}".Replace(' ', '_');
    }

    /// <summary>
    /// The current user's folder for the product's files: &lt;application data&gt;/&lt;company&gt;/&lt;product&gt;.
    /// The folder is created when it does not exist.
    /// </summary>
    public static string GetInitDirectory()
    {
        return GetDirectory(Environment.SpecialFolder.ApplicationData);
    }

    /// <summary>
    /// The folder for the product's files shared by all users (services use it):
    /// &lt;common application data&gt;/&lt;company&gt;/&lt;product&gt;. The folder is created when it does not exist.
    /// </summary>
    public static string GetCommonInitDirectory()
    {
        return GetDirectory(Environment.SpecialFolder.CommonApplicationData);
    }

    private static string GetDirectory(Environment.SpecialFolder folder)
    {
        var root = Environment.GetFolderPath(folder, Environment.SpecialFolderOption.Create);
        if (string.IsNullOrEmpty(root))
            root = Path.GetTempPath();

        var directory = Path.Combine(root, GetCompanyName(), GetProductName());
        Directory.CreateDirectory(directory);
        return directory;
    }

    /// <summary>
    /// True when the text has the form of a file or directory path; whether it exists is not checked.
    /// </summary>
    public static bool IsFilePathValid(string path)
    {
        if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            return false;

        try
        {
            return !string.IsNullOrEmpty(Path.GetFullPath(path));
        }
        catch (Exception ex) when (ex is ArgumentException or NotSupportedException or PathTooLongException or System.Security.SecurityException)
        {
            return false;
        }
    }

    /// <summary>
    /// A name starts with a letter, '_' or a currency symbol, and goes on with letters, digits, '_' or
    /// currency symbols (see CoreCommon.IsValidName); allowSpaces also lets it hold spaces after the first
    /// character.
    /// </summary>
    public static bool IsValidName(string name, bool allowSpaces = false)
    {
        if (string.IsNullOrEmpty(name))
            return false;

        return CoreCommon.IsValidName(allowSpaces ? name[0] + name.Substring(1).Replace(' ', '_') : name);
    }

    /// <summary>
    /// Turns the text into a valid name: each character a name cannot hold becomes '_', a name that
    /// cannot start with its first character gets a leading '_', and the result is cut to maxLength.
    /// Null stays null.
    /// </summary>
    public static string MakeValidName(string name, int maxLength = MaxNameLength)
    {
        if (name == null)
            return null;

        var result = new StringBuilder(name.Length + 1);
        foreach (var c in name.Trim())
            result.Append(CoreCommon.IsValidName("_" + c) ? c : '_');

        if (result.Length == 0 || !CoreCommon.IsValidName(result[0].ToString()))
            result.Insert(0, '_');

        if (maxLength > 0 && result.Length > maxLength)
            result.Length = maxLength;

        return result.ToString();
    }

    /// <summary>
    /// Splits a camel-case name into words, e.g. "NotFound" gives "Not Found" and "HTTPVersion" gives
    /// "HTTP Version"; with replaceUnderscores each '_' also becomes a space.
    /// </summary>
    public static string BuildDescriptionFromCamelCase(string name, bool replaceUnderscores)
    {
        if (string.IsNullOrEmpty(name))
            return name;

        if (replaceUnderscores)
            name = name.Replace('_', ' ');

        var result = new StringBuilder(name.Length + 8);
        for (var i = 0; i < name.Length; i++)
        {
            var c = name[i];
            if (i > 0 && char.IsUpper(c) && result[result.Length - 1] != ' ')
            {
                var previous = name[i - 1];
                var nextIsLower = i + 1 < name.Length && char.IsLower(name[i + 1]);
                if (char.IsLower(previous) || char.IsDigit(previous) || (char.IsUpper(previous) && nextIsLower))
                    result.Append(' ');
            }

            result.Append(c);
        }

        return result.ToString().Trim();
    }

    /// <summary>
    /// The file that keeps the current user's application settings, in GetInitDirectory.
    /// </summary>
    public static string GetApplicationInitFilePath()
    {
        return Path.Combine(GetInitDirectory(), "AppInit.xml");
    }

    /// <summary>
    /// The SQLite file that keeps the AI agent sessions run from the designer, in GetInitDirectory.
    /// </summary>
    public static string GetAiAgentSessionFilePath()
    {
        return Path.Combine(GetInitDirectory(), AI.AiConstants.AiAgentSessionFileName + FileType.Sqlite.GetExtention());
    }

    /// <summary>
    /// The SQLite file that keeps the helper agents, in GetInitDirectory.
    /// </summary>
    public static string GetHelperAgentsFilePath()
    {
        return Path.Combine(GetInitDirectory(), AI.AiConstants.HelperAgentFileName + FileType.Sqlite.GetExtention());
    }

    /// <summary>
    /// A catalog artifact name follows the rules of IsValidName.
    /// </summary>
    public static bool IsValidCatalogName(string name)
    {
        return IsValidName(name);
    }

    /// <summary>
    /// A catalog namespace is one or more valid names joined by '.', e.g. "Sales.Orders".
    /// </summary>
    public static bool IsValidCatalogNamespace(string nameSpace)
    {
        if (string.IsNullOrEmpty(nameSpace))
            return false;

        return nameSpace.Split(ResourceCatalogConstants.NamespaceSeparator[0]).All(part => IsValidName(part));
    }

    /// <summary>
    /// As MakeValidName, cut to maxLength; null stays null.
    /// </summary>
    public static string MakeValidCatalogName(string name, int maxLength)
    {
        return MakeValidName(name, maxLength);
    }

    /// <summary>
    /// Turns a relative path into a catalog namespace: each folder becomes a valid name and the
    /// folders are joined by '.', e.g. "My Project/Sub Folder" gives "My_Project.Sub_Folder".
    /// </summary>
    public static string MakeValidNamespace(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
            return path;

        var parts = path.Split(new[] { '/', '\\', ResourceCatalogConstants.NamespaceSeparator[0] }, StringSplitOptions.RemoveEmptyEntries)
            .Select(part => MakeValidName(part));

        return string.Join(ResourceCatalogConstants.NamespaceSeparator, parts);
    }

    /// <summary>
    /// Writes a value as a literal for query text: null gives null, text is put in single quotes
    /// with its own single quotes doubled (O'Brien gives 'O''Brien'), a date is quoted as
    /// '2024-01-31 00:00:00.000' (the providers' default date-time literal), and any other value
    /// is written as its ToString.
    /// </summary>
    public static string GetDatabaseString(object val)
    {
        switch (val)
        {
            case null:
                return "null";
            case string text:
                return "'" + text.Replace("'", "''") + "'";
            case DateTime dateTime:
                return "'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "'";
            default:
                return val.ToString();
        }
    }
    /// <summary>
    /// The culture in which values read as text (numbers, dates) are parsed: the current culture.
    /// </summary>
    public static System.Globalization.CultureInfo CultureInfo => System.Globalization.CultureInfo.CurrentCulture;

    /// <summary>
    /// The name shown for a field delimiter ("&lt;Comma&gt;", "&lt;Tab&gt;", ...); null when the delimiter has
    /// no name, so the caller shows the delimiter itself.
    /// </summary>
    public static string GetFieldDelimterStringFromValue(string delimiter)
    {
        var names = Localizable.Delimiters;
        return delimiter switch
        {
            "," => names.CommaDelimiter,
            "\t" => names.TabDelimiter,
            ";" => names.SemicolonDelimiter,
            " " => names.SpaceDelimiter,
            "\r" => names.CrDelimiter,
            "\n" => names.LfDelimiter,
            "\r\n" => names.CrlfDelimiter,
            "" => names.NoneDelimiter,
            _ => null
        };
    }

    /// <summary>
    /// The delimiter that a delimiter name stands for; text that is no delimiter name is the delimiter
    /// itself.
    /// </summary>
    public static string GetFieldDelimterValueFromString(string delimiter)
    {
        var names = Localizable.Delimiters;
        if (delimiter == names.CommaDelimiter) return ",";
        if (delimiter == names.TabDelimiter) return "\t";
        if (delimiter == names.SemicolonDelimiter) return ";";
        if (delimiter == names.SpaceDelimiter) return " ";
        if (delimiter == names.CrDelimiter) return "\r";
        if (delimiter == names.LfDelimiter) return "\n";
        if (delimiter == names.CrlfDelimiter) return "\r\n";
        if (delimiter == names.NoneDelimiter) return string.Empty;
        return delimiter;
    }

    /// <summary>
    /// True when the record text holds the whole delimiter at the index.
    /// </summary>
    public static bool IsDelimiter(string recordText, string delimiter, int index)
    {
        if (string.IsNullOrEmpty(delimiter) || recordText == null || index < 0 || index + delimiter.Length > recordText.Length)
            return false;

        return string.CompareOrdinal(recordText, index, delimiter, 0, delimiter.Length) == 0;
    }

    /// <summary>
    /// True when the data holds the quote character, the field delimiter or the record delimiter, so a
    /// writer must enclose it in quotes.
    /// </summary>
    public static bool HasQuoteOrDelimiter(char quoteChar, string data, string fieldDelimiter, string recordDelimiter)
    {
        if (string.IsNullOrEmpty(data))
            return false;

        return data.IndexOf(quoteChar) >= 0
               || (!string.IsNullOrEmpty(fieldDelimiter) && data.Contains(fieldDelimiter, StringComparison.Ordinal))
               || (!string.IsNullOrEmpty(recordDelimiter) && data.Contains(recordDelimiter, StringComparison.Ordinal));
    }

    /// <summary>
    /// True when the value converts to the type; see ValueConverter.IsValueValidForType.
    /// </summary>
    public static bool IsValueValidForType(object value, Type type)
    {
        return ValueConverter.IsValueValidForType(value, type);
    }

    public static bool IsValueValidForType(object value, DataType dataType)
    {
        return ValueConverter.IsDataValidForType(value, dataType);
    }

    public static bool IsDataValidForType(object value, Type type)
    {
        return ValueConverter.IsValueValidForType(value, type);
    }

    public static bool IsDataValidForType(object value, DataType dataType)
    {
        return ValueConverter.IsDataValidForType(value, dataType);
    }

    /// <summary>
    /// Converts the value to the .NET type of the data type; see ValueConverter.ConvertIncomingData.
    /// </summary>
    public static object ConvertIncomingData(object value, DataType dataType)
    {
        return ValueConverter.ConvertIncomingData(value, dataType.GetSystemType());
    }

    /// <summary>
    /// The providers offered when a database source, lookup or staging table picks its connection:
    /// every provider but the null provider.
    /// </summary>
    public static List<DataProviderType> GetFilterForSupportedProviders()
    {
        return Enum.GetValues<DataProviderType>()
            .Where(p => p != DataProviderType.NullProvider)
            .Distinct()
            .ToList();
    }

    /// <summary>
    /// The providers whose provider object says it supports forward engineering
    /// (creating the data model's tables in the database).
    /// </summary>
    public static List<DataProviderType> GetForwardEngineeringSupportedProviders()
    {
        var providers = JaldaLinContext.Client.DbProviders;
        return providers.GetProviders(false).Where(p => providers.GetDbProvider(p).SupportsForwardEngineering).ToList();
    }

    /// <summary>
    /// The providers whose provider object says it supports reverse engineering (reading
    /// a data model from the database).
    /// </summary>
    public static List<DataProviderType> GetReverseEngineeringSupportedProviders()
    {
        var providers = JaldaLinContext.Client.DbProviders;
        return providers.GetProviders(false).Where(p => providers.GetDbProvider(p).SupportsReverseEngineering).ToList();
    }

    /// <summary>
    /// The providers that a synchronisation (sync, slowly changing dimension) can write to: the
    /// relational databases that take updates.
    /// </summary>
    public static List<DataProviderType> GetSyncSupportedProviders()
    {
        return
        [
            DataProviderType.SqlServer, DataProviderType.AzureSql, DataProviderType.Oracle,
            DataProviderType.OracleODPNet, DataProviderType.OracleODPNetManaged, DataProviderType.PostgreSql,
            DataProviderType.MySql, DataProviderType.MariaDb, DataProviderType.Sqlite, DataProviderType.DB2,
            DataProviderType.DB2IBM, DataProviderType.Snowflake, DataProviderType.Redshift,
            DataProviderType.AmazonAuroraMySql, DataProviderType.AmazonAuroraPostgreSql
        ];
    }

    /// <summary>
    /// Normalises the data type names in a stored layout's XML: a DataType attribute or element whose
    /// text names a DataType member in another case gets the member's exact name, so the XML
    /// deserialises. Null stays null.
    /// </summary>
    public static string FixDataTypes(string xml)
    {
        if (string.IsNullOrEmpty(xml))
            return xml;

        var names = Enum.GetNames<DataType>();
        string Fix(string value)
        {
            if (Array.IndexOf(names, value) >= 0)
                return value;
            var match = names.FirstOrDefault(n => string.Equals(n, value, StringComparison.OrdinalIgnoreCase));
            return match ?? value;
        }

        xml = System.Text.RegularExpressions.Regex.Replace(xml, "(DataType=\")([^\"]*)(\")",
            m => m.Groups[1].Value + Fix(m.Groups[2].Value) + m.Groups[3].Value);
        return System.Text.RegularExpressions.Regex.Replace(xml, "(<DataType>)([^<]*)(</DataType>)",
            m => m.Groups[1].Value + Fix(m.Groups[2].Value) + m.Groups[3].Value);
    }

    /// <summary>
    /// A SHA-256 hash of the values' text forms, in order; null values count as empty text.
    /// </summary>
    public static byte[] ComputeHash(IEnumerable<object> values)
    {
        var text = new StringBuilder();
        foreach (var value in values)
        {
            text.Append(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)).Append('\u001F');
        }

        return System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(text.ToString()));
    }

    /// <summary>
    /// A SHA-256 hash of the object's XML form, to tell whether it changed; null for a null object.
    /// </summary>
    public static byte[] ComputeHash(object value)
    {
        return value == null ? null : System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(value.GetXml()));
    }

    /// <summary>
    /// True when both hashes hold the same bytes, or both are null.
    /// </summary>
    public static bool AreEqualHash(this byte[] first, byte[] second)
    {
        return first == null ? second == null : second != null && first.AsSpan().SequenceEqual(second);
    }

    /// <summary>
    /// Copies the file to a new file in the temporary folder and gives its path, so the original is not
    /// held open while it is read; null when the copy cannot be made.
    /// </summary>
    public static string GetLocalCopy(this string filePath)
    {
        try
        {
            var directory = Path.Combine(Path.GetTempPath(), GetProductId(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            var copyPath = Path.Combine(directory, Path.GetFileName(filePath));
            File.Copy(filePath, copyPath, true);
            return copyPath;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
        {
            return null;
        }
    }

    /// <summary>
    /// The product's folder for files shared by all users; the same as GetCommonInitDirectory.
    /// </summary>
    public static string GetAppDataDirectory()
    {
        return GetCommonInitDirectory();
    }

    /// <summary>
    /// A column name that analytics accepts: a letter or '_' first, then letters, digits or '_'.
    /// </summary>
    public static bool IsValidNameForAnalytics(string name)
    {
        if (string.IsNullOrEmpty(name) || !(char.IsLetter(name[0]) || name[0] == '_'))
            return false;

        return name.All(c => char.IsLetterOrDigit(c) || c == '_');
    }
}
