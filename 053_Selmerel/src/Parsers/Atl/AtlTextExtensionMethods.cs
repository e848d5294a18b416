using System.Globalization;
using System.Text.RegularExpressions;

namespace Selmerel.Parsers.Atl;

/// <summary>
/// String helpers of the ATL command descriptions and checks.
/// </summary>
public static class AtlTextExtensionMethods
{
    private static readonly Regex ExcelStartAddressRegex = new Regex(@"^\$?[A-Za-z]{1,3}\$?[1-9][0-9]*$");

    public static string SurroundWithDoubleQuotes(this string text)
    {
        return "\"" + text + "\"";
    }

    public static string SurroundWithSpace(this string text)
    {
        return " " + text + " ";
    }

    /// <summary>
    /// The text followed by one space, e.g. "Parameter" gives "Parameter ".
    /// </summary>
    public static string AddSpace(this string text)
    {
        return text + " ";
    }

    /// <summary>
    /// The text between the braces of an interpolation, e.g. "Name" gives "{Name}".
    /// </summary>
    public static string WrapInBraces(this string text)
    {
        return "{" + text + "}";
    }

    /// <summary>
    /// A verbatim string such as @"C:\Data\a.csv" gives the text inside its quotes, C:\Data\a.csv;
    /// any other text comes back as it is.
    /// </summary>
    public static string IfVerbatimRemoveDoubleQuotes(this string text)
    {
        if (text != null && text.Length >= 3 && text.StartsWith("@\"") && text.EndsWith("\""))
            return text.Substring(2, text.Length - 3);

        return text;
    }

    /// <summary>
    /// The text as a verbatim string, e.g. C:\Data\a.csv gives @"C:\Data\a.csv"; the reverse of
    /// IfVerbatimRemoveDoubleQuotes.
    /// </summary>
    public static string TurnIntoVerbatimString(this string text)
    {
        return "@" + text.SurroundWithDoubleQuotes();
    }

    /// <summary>
    /// Words separated by spaces or underscores joined in camel case: "CHARACTERS" gives
    /// "characters", "START_ADDRESS" gives "startAddress".
    /// </summary>
    public static string ToCamelCase(this string text, CultureInfo culture)
    {
        var words = text.Split(new[] { ' ', '_' }, StringSplitOptions.RemoveEmptyEntries);
        var pascal = string.Concat(words.Select(word => char.ToUpper(word[0], culture) + word.Substring(1).ToLower(culture)));

        return pascal.Length == 0 ? pascal : char.ToLower(pascal[0], culture) + pascal.Substring(1);
    }

    /// <summary>
    /// An Excel cell address: column letters then row number, each optionally absolute, e.g. A1,
    /// $B$12 or AA7.
    /// </summary>
    public static bool IsValidExcelStartAddress(this string address)
    {
        return address != null && ExcelStartAddressRegex.IsMatch(address);
    }
}
