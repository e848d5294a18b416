/*
 * Computes summary statistics over a column of string values and renders them either as table rows
 * or as one tab-indented text block. The constructor stores the values and calls SetParameters,
 * which computes every statistic once. The two output methods only read the stored fields, so
 * later changes to the array are not reflected. For the most frequent value, null is merged into
 * empty. The distinct and duplicate counts use Distinct, which keeps null and empty apart.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Localization;

namespace Selmerel.TransferControls;

internal class AbnormalDataProfileTable : FieldProfileTable
{
    private int distinctEntries;

    private int duplicateEntries;
    private int maxOccurrence;
    private string maxOccurrenceString;

    private readonly string[] values;

    /// <summary>
    /// The array is held by reference. The inherited dataType field is written before the
    /// statistics are computed.
    /// </summary>
    public AbnormalDataProfileTable(string[] values, string dataType)
    {
        this.values = values;
        this.dataType = dataType;
        SetParameters();
    }

    public override string GetProfileTableCode()
    {
        var sb = new StringBuilder();
        sb = InitializeTableElement(sb);
        sb = AddTableRow(Localizable.Strings.MaxOccurrenceData, maxOccurrenceString, sb);
        sb = AddTableRow(Localizable.Strings.MaxOccurrence, maxOccurrence.ToString(), sb);
        sb = AddTableRow(Localizable.Strings.MissingValuesCount, missingValuesCount.ToString(), sb);
        sb = AddTableRow(Localizable.Strings.DuplicateEntries, duplicateEntries.ToString(), sb);
        sb = AddTableRow(Localizable.Strings.DistinctEntries, distinctEntries.ToString(), sb);
        sb = AddTableRow(Localizable.Strings.DataType, dataType, sb);

        sb = EndTableElement(sb);
        return sb.ToString();
    }

    public override string GetParametersString()
    {
        // Lists the same values as the table, but with the most frequent value last rather than
        // first.
        return string.Join("\n\t ",
        [
            $"{Localizable.Strings.MaxOccurrence}: {maxOccurrence}",
            $"{Localizable.Strings.MissingValuesCount}: {missingValuesCount}",
            $"{Localizable.Strings.DuplicateEntries}: {duplicateEntries}",
            $"{Localizable.Strings.DistinctEntries}: {distinctEntries}",
            $"{Localizable.Strings.DataType}: {dataType}",
            $"{Localizable.Strings.MaxOccurrenceData}: {maxOccurrenceString}"
        ]);
    }
        
    private void SetParameters()
    {
        // GetMaxOccurence also assigns maxOccurrence as a side effect, so it must run before
        // either output method reads that field.
        maxOccurrenceString = GetMaxOccurence();
        missingValuesCount = GetMissingValuesCount();
        duplicateEntries = GetDuplicateEntries();
        distinctEntries = GetDistinctEntries();
    }

    private int GetMissingValuesCount()
    {
        var missingValues = 0;
        for (var i = 0; i < values.Length; i++)
        {
            if (string.IsNullOrEmpty(values[i]))
            {
                ++missingValues;
            }
        }

        return missingValues;
    }

    private string GetMaxOccurence()
    {
        var maxCount = 0;
        var maxValue = string.Empty;
        var counts = new Dictionary<string, int>();
        for (var i = 0; i < values.Length; i++)
        {
            // Using a null value as a dictionary key throws, so null entries are counted as empty.
            var key = values[i] ?? string.Empty;
            // For values a, b, a, null the counts end as a 2, b 1 and empty 1.
            if (counts.ContainsKey(key))
            {
                counts[key]++;
            }
            else
            {
                counts.Add(key, 1);
            }
        }

        for (var i = 0; i < counts.Count; i++)
        {
            // The comparison is strict, so on a tie the key met first in enumeration stays the
            // winner.
            if (counts.ElementAt(i).Value > maxCount)
            {
                maxCount = counts.ElementAt(i).Value;
                maxValue = counts.ElementAt(i).Key;
            }
        }

        maxOccurrence = maxCount;
        // An empty array gives an empty winner here with maxOccurrence 0, as does a column whose
        // most frequent entry is null or empty. In both cases the value is shown as NULL in
        // quotes.
        if (string.IsNullOrEmpty(maxValue)) maxValue = "\"NULL\"";
        return maxValue;
    }

    private int GetDuplicateEntries()
    {
        // With a, b, a, null, Distinct yields three values, so duplicates is 4 minus 3, that is 1.
        return values.Length - values.Distinct().Count();
    }

    private int GetDistinctEntries()
    {
        return values.Distinct().Count();
    }
}
