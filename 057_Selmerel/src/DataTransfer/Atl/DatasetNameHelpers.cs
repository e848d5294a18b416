/*
 * Builds and checks names for datasets, variables and columns so that a new name does not clash
 * with existing ones. Both GetUnique methods split off a trailing number as the counter seed, then
 * count upward until the cleaned candidate is absent from the existing names. The Is...Unique
 * checks compare the name exactly as given, without cleaning, and treat a null collection as no
 * clash. IsDatasetNameValid enforces an identifier-like format, and GetRightDatasetName strips a
 * transaction-name prefix.
 */
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.DataTransfer.Atl;

public static class DatasetNameHelpers
{
    /// <summary>
    /// A trailing number is used as the counter seed. For example, with "Sales2" taken, the result
    /// is "Sales3". Numbers with more than five digits restart at 0, and each candidate is checked
    /// in its cleaned form, so the cleaned name returned is not already taken.
    /// </summary>
    public static string GetUniqueDatasetName(string DatasetName, AtlDatasetInfoList NamedDatasets)
    {
        int counter = 0;
        string uniqueDatasetName = DatasetName;

        // Candidates are built from the raw prefix but compared and returned cleaned. For example,
        // with "MySales" taken, "My Sales" cleans to "MySales" and is found, so "My Sales1" is
        // tried next and "MySales1" is returned.
        string GenerateUniqueDatasetName(string prefix)
        {
            while (NamedDatasets.Contains(CleanUpString(uniqueDatasetName)))
            {
                uniqueDatasetName = $"{prefix}{++counter}";
            }
            uniqueDatasetName = CleanUpString(uniqueDatasetName);
            return uniqueDatasetName;
        }

        var match = Regex.Match(uniqueDatasetName, @"(\d+)$");
        // When there is no match, Index is 0 and prefix is empty, but prefix then goes unused
        // because the fallback path passes the whole name as the prefix.
        var prefix = DatasetName.Substring(0, match.Index);
        if (match.Success)
        {
            if (match.Value.Length <= 5)
            {
                counter = int.Parse(match.Value);
            }
            // With more than five digits the counter stays 0. So "T123456" first tries "T0", then
            // "T1", and so on.
            uniqueDatasetName = $"{prefix}{counter}";
            uniqueDatasetName = GenerateUniqueDatasetName(prefix);
            return uniqueDatasetName;
        }

        // With no trailing digits, the name itself is tried first, then "name1", "name2" and so
        // on. For example, if "Sales" is taken, the result is "Sales1".
        uniqueDatasetName = GenerateUniqueDatasetName(DatasetName);
        return uniqueDatasetName;
    }

    public static string GetUniqueVariableName(string variableName, AtlMetaObject Variables)
    {
        // With no variable list there is nothing to clash with, so the name is returned as given
        // and is not cleaned.
        if (Variables == null)
        {
            return variableName;
        }
        // The query is deferred, so the element names are read afresh on each Contains check in
        // the loop below.
        var variables = Variables.Elements.OfType<IMetaElement>
        ().Select(element => element.Name);
        int counter = 0;
        string uniqueDatasetName = variableName;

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
            {
                counter = int.Parse(match.Value);
            }
            uniqueDatasetName = $"{prefix}{counter}";
            uniqueDatasetName = GenerateUniqueDatasetName(prefix);
            return uniqueDatasetName;
        }

        uniqueDatasetName = GenerateUniqueDatasetName(variableName);
        return uniqueDatasetName;
    }

    private static string CleanUpString(string datasetName)
    {
        // Removes whitespace, dots, hyphens, commas, quotes, parentheses, brackets and braces,
        // then any leading digits. For example, "2024 Q1-Sales" becomes "2024Q1Sales" and then
        // "Q1Sales".
        var cleanedName = Regex.Replace(datasetName, @"[\s\.\-,'\""()\[\]{}]", "");
        cleanedName = Regex.Replace(cleanedName, @"^\d+", "");
        return cleanedName;
    }

    public static bool IsDatasetNameUnique(string datasetName, AtlDatasetInfoList NamedDatasets)
    {
        // A null list or an empty name counts as unique, and the name is not cleaned before the
        // lookup.
        if (NamedDatasets == null || string.IsNullOrEmpty(datasetName))
        {
            return true;
        }
        var contains = !NamedDatasets.Contains(datasetName);
        return contains;
    }

    public static bool IsVariableNameUnique(string variable, AtlMetaObject Variables)
    {
        if (Variables == null)
        {
            return true;
        }
        List<string> variables = Variables.Elements.OfType<IMetaElement>()
            .Select(element => element.Name)
            .ToList();

        // List<string>.Contains uses ordinal, case-sensitive comparison, so "Amount" and "amount"
        // count as different names.
        if (variables.Contains(variable))
        {
            return false;
        }
        return true;
    }

    public static bool IsColumnNameUniqueAgainstColumnMeta(string columnName, IMetaObject columnMeta)
    {
        if (columnMeta == null || columnName == null)
        {
            return true;
        }
        List<string> columnNames = columnMeta.Elements.OfType<IMetaElement>()
        .Select(element => element.Name)
        .ToList();

        if (columnNames.Contains(columnName))
        {
            return false;
        }
        return true;
    }

    public static bool IsDatasetNameValid(string datasetName)
    {
        if (string.IsNullOrWhiteSpace(datasetName))
        {
            return false;
        }

        // Accepts only ASCII letters, digits and underscores, and rejects a leading digit. For
        // example, "_tmp1" passes, while "1tmp" and "my-set" fail.
        if (Regex.IsMatch(datasetName, @"^\d") || !Regex.IsMatch(datasetName, @"^[a-zA-Z0-9_]*$"))
        {
            return false;
        }
        return true;
    }

    public static string GetRightDatasetName(string currentReadDatasetName, string txName)
    {
        if (!currentReadDatasetName.Contains(txName))
        {
            return currentReadDatasetName;
        }

        // Only the text after the first "txName_" is kept, so ("Load_Customers", "Load") gives
        // "Customers". A name that contains "Load" without a following underscore is returned
        // unchanged.
        var txNameWithDelimiter = txName + "_";
        var indexOfTxNameWithDelimiter = currentReadDatasetName.IndexOf(txNameWithDelimiter);

        if (indexOfTxNameWithDelimiter < 0)
        {
            return currentReadDatasetName;
        }

        var rightDatasetName = currentReadDatasetName.Substring(indexOfTxNameWithDelimiter + txNameWithDelimiter.Length);
        return rightDatasetName;
    }
}
