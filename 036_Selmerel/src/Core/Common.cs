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
    /// The version of the product's core assembly, e.g. "11.2.0.0"; it parses with new Version(...).
    /// </summary>
    public static string GetVersion()
    {
        return typeof(Common).Assembly.GetName().Version?.ToString() ?? CoreConstants.LorlaviaMajorVersionNumber;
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
    /// with its own single quotes doubled (O'Brien gives 'O''Brien'), and any other value is
    /// written as its ToString.
    /// </summary>
    public static string GetDatabaseString(object val)
    {
        switch (val)
        {
            case null:
                return "null";
            case string text:
                return "'" + text.Replace("'", "''") + "'";
            default:
                return val.ToString();
        }
    }
}
