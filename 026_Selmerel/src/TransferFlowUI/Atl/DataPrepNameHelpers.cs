/*
 * Derives unique names for datasets and variables, and a dataset name from the tables in a SQL
 * query. Both unique-name methods split off a trailing number, then count upward from it, checking
 * each candidate in its cleaned form against the taken names. The SQL method gathers table names,
 * cleans their concatenation and hands the result to the dataset method.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl;

public static class DataPrepNameHelpers
{
    /// <summary>
    /// A trailing number is used as the counter start, so "Sales3" with "Sales3" taken gives
    /// "Sales4". Runs of more than five digits start from 0. Each candidate is checked in its
    /// cleaned form, so the cleaned name returned is not already taken.
    /// </summary>
    public static string GetUniqueDatasetName(string DatasetName, AtlDatasetInfoList NamedDatasets)
    {
        // The local function captures counter and the candidate, so its increments continue from
        // the parsed trailing number.
        var counter = 0;
        var uniqueDatasetName = DatasetName;

        string GenerateUniqueDatasetName(string prefix)
        {
            while (NamedDatasets.Contains(CleanUpString(uniqueDatasetName)))
            {
                uniqueDatasetName = $"{prefix}{++counter}";
            }
            uniqueDatasetName = CleanUpString(uniqueDatasetName);
            return uniqueDatasetName;
        }

        // A failed match has Index 0, so prefix is empty and is used only in the matched branch.
        var match = Regex.Match(uniqueDatasetName, @"(\d+)$");
        var prefix = DatasetName.Substring(0, match.Index);

        if (match.Success)
        {
            // With more than five digits counter stays 0, so "Data123456" becomes "Data0" even
            // when the input name is not taken.
            if (match.Value.Length <= 5)
                counter = int.Parse(match.Value);

            // Example: "Sales 3" gives prefix "Sales " and counter 3; if "Sales3" is taken, the
            // loop tries "Sales 4" and returns "Sales4".
            uniqueDatasetName = $"{prefix}{counter}";
            uniqueDatasetName = GenerateUniqueDatasetName(prefix);
            return uniqueDatasetName;
        }

        uniqueDatasetName = GenerateUniqueDatasetName(DatasetName);
       
        return uniqueDatasetName;
    }

    public static string GetUniqueVariableName(string variableName, AtlMetaObject Variables)
    {
        // Without a variable list the input comes back unchanged and uncleaned.
        if (Variables is null)
            return variableName;

        // This is a lazy query, enumerated again on every Contains check in the loop below.
        var variables = Variables.Elements.OfType<IMetaElement>().Select(element => element.Name);

        var counter = 0;
        var uniqueDatasetName = variableName;

        string GenerateUniqueDatasetName(string prefix)
        {
            while (variables.Contains(CleanUpString(uniqueDatasetName)))
            {
                uniqueDatasetName = $"{prefix}{++counter}";
            }
            uniqueDatasetName = CleanUpString(uniqueDatasetName);
            return uniqueDatasetName;
        }

        var match = Regex.Match(uniqueDatasetName, @"(\d+)$");
        var prefix = variableName.Substring(0, match.Index);

        if (match.Success)
        {
            if (match.Value.Length <= 5)
                counter = int.Parse(match.Value);

            uniqueDatasetName = $"{prefix}{counter}";
            uniqueDatasetName = GenerateUniqueDatasetName(prefix);
            return uniqueDatasetName;
        }

        uniqueDatasetName = GenerateUniqueDatasetName(variableName);

        return uniqueDatasetName;
    }

    /// <summary>
    /// Removes whitespace and certain punctuation characters from the string, as well as any leading digits.
    /// </summary>
    /// <param name="datasetName">The string from which special characters needs to be removed.</param>
    /// <returns>A cleaned up string.</returns>
    private static string CleanUpString(string datasetName)
    {
        // Example: "Q.1 (draft)" becomes "Q1draft", and "2nd-pass" becomes "ndpass" once the
        // leading digit is stripped.
        return Regex.Replace(Regex.Replace(datasetName, @"[\s\.\-,'\""()\[\]{}]", ""), @"^\d+", "");
    }

    public static string GetRightDatasetName(string currentReadDatasetName, string txName)
    {
        // Returns the text after the first "txName_", so "Tx1_Orders" with "Tx1" gives "Orders"; a
        // name without that prefix comes back unchanged.
        if (!currentReadDatasetName.Contains(txName))
        {
            return currentReadDatasetName;
        }

        var prefix = txName + "_";
        var startIndex = currentReadDatasetName.IndexOf(prefix);

        if (startIndex < 0)
        {
            return currentReadDatasetName;
        }

        return currentReadDatasetName.Substring(startIndex + prefix.Length);
    }

    public static string GetUniqueDatasetNameFromSqlQuery(string sqlQuery, AtlDatasetInfoList namedDatasets, string fallbackName = "QuerySource")
    {
        // A blank query returns the fallback directly, without the uniqueness check that a query
        // with no recognised tables gets.
        if (string.IsNullOrWhiteSpace(sqlQuery))
            return fallbackName;

        // Captures the name after FROM, JOIN, INTO, UPDATE, DELETE FROM or MERGE INTO, skipping
        // schema parts, so "dbo.Orders" yields "Orders" and "[Sales].[Customers]" yields
        // "[Customers]".
        var tableRegex = new Regex(
            @"\b(?:FROM|JOIN|INTO|UPDATE|DELETE\s+FROM|MERGE\s+INTO)\s+" +
            @"(?:\[?[^\]\s.]+\]\.|[^\s.]+\.)*" +
            @"(?<t>\[?#?[A-Za-z0-9_]+\]?)",
            RegexOptions.IgnoreCase);

        // The case-insensitive set keeps each table once, in first-seen order, so "FROM Orders
        // JOIN orders" contributes only "Orders".
        var seen = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
        var tables = new System.Collections.Generic.List<string>();
        foreach (Match m in tableRegex.Matches(sqlQuery))
        {
            var candidate = m.Groups["t"].Value.Trim('[', ']', '`', '"').Split(' ')[0];
            if (candidate.Length > 0 && seen.Add(candidate))
                tables.Add(candidate);
        }

        var baseName = tables.Count == 0
            ? fallbackName
            : CleanUpString(string.Concat(tables)); // CleanUpString strips spaces/dots -> a valid identifier

        return GetUniqueDatasetName(baseName, namedDatasets);
    }
}
