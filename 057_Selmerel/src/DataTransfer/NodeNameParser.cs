/*
 * Pulls short names out of lineage paths. ParseHandleName drops the first "||" segment of a
 * consolidated name, and RemoveConsolidateName keeps only its second segment. ParseName returns
 * the bracketed table name, or the last part of a backslash path.
 */
using System.Text.RegularExpressions;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public class NodeNameParser
{
    public static string ParseHandleName(string name)
    {
        if (name.Contains("Consolidated"))
        {
            // Example: "Consolidated Data Source||src||Col" gives "src||Col" here and "src" from
            // RemoveConsolidateName. A consolidated name with no "||" yields an empty string here
            // but makes String.Join throw ArgumentOutOfRangeException in RemoveConsolidateName.
            var tokens = name.Split("||");
            var handleName = String.Join("||", tokens, 1, tokens.Length - 1);
            return handleName;
        }

        return name;
    }

    public static string? ParseName(string path, bool includeTableSourceOnly = false)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        // "Table" is checked first, so a backslash path containing that word is still read as a
        // table. For example, "Table [Orders]" gives "Orders", and no brackets gives null.
        if (path.Contains("Table"))
        {
            return ParseTableName(path);
        }

        if (path.Contains("\\") && !includeTableSourceOnly)
        {
            return ParseFileName(path);
        }
      
        return null;
    }

    private static string? ParseFileName(string path)
    {
        string? returnVal =  path.Split('\\').LastOrDefault();
        if (returnVal is not null && returnVal.Contains("||"))
        {
            // Example: "C:\data\in.csv||Sheet1" gives "Sheet1".
            returnVal = returnVal.Split("||").LastOrDefault();
        }

        return returnVal;
    }

    private static string? ParseTableName(string path)
    {
        string pattern = @"\[([^\]]+)\]";
        Match match = Regex.Match(path, pattern);
        if (match.Success)
        {
            return match.Groups[1].Value;
        }

        return null;
    }

    public static string RemoveConsolidateName(string name)
    {
        if (name != null && name.Contains("Consolidated"))
        {
            var tokens = name.Split("||");
            var handleName = String.Join("||", tokens, 1, 1);
            return handleName;
        }

        return name;
    }
}
