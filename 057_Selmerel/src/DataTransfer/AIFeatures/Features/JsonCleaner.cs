using System;
using System.Text.RegularExpressions;

namespace Selmerel.DataTransfer.AIFeatures.Features;

/// <summary>
/// Strips fences, non-ASCII and whitespace around JSON punctuation from model output; it does not
/// parse or validate the result.
/// </summary>
public class JsonCleaner
{
    public static string CleanAndCorrectJson(string json)
    {
        // Remove Markdown code blocks
        var trimmedJson = Regex.Replace(json, @"```(json)?", "", RegexOptions.IgnoreCase);
        // Remove invalid Unicode escape sequences and non-printable characters
        trimmedJson = Regex.Replace(trimmedJson, @"[^\x20-\x7E]+", "");
        // Remove unnecessary whitespaces
        trimmedJson = Regex.Replace(trimmedJson, @"\s+", " ");
        // Remove spaces after '{' and before '}'
        trimmedJson = Regex.Replace(trimmedJson, @"\s*\{\s*", "{");
        trimmedJson = Regex.Replace(trimmedJson, @"\s*\}\s*", "}");
        // Remove spaces after '[' and before ']'
        trimmedJson = Regex.Replace(trimmedJson, @"\s*\[\s*", "[");
        trimmedJson = Regex.Replace(trimmedJson, @"\s*\]\s*", "]");
        // Remove spaces after colons and commas
        trimmedJson = Regex.Replace(trimmedJson, @":\s*", ":");
        // Also hits colons and commas inside string values, so "a, b" becomes "a,b".
        trimmedJson = Regex.Replace(trimmedJson, @",\s*", ",");
        // Trim any leading or trailing whitespaces
        trimmedJson = trimmedJson.Trim();

        return trimmedJson;
    }
}
