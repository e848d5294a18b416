/*
 * Profiles a Boolean column held as strings, with the data type label fixed to Boolean and every
 * statistic computed once in the constructor. SetParameters stores the most frequent value and its
 * count, the duplicate and distinct counts and the missing count. GetProfileTableCode and
 * GetParametersString only format these stored fields. Missing values are those that are null or
 * empty, and both kinds are merged into one empty key when finding the most frequent entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Localization;

namespace Selmerel.TransferControls;

internal class BooleanProfileTable : FieldProfileTable
{
    private int distinctEntries;
    private int duplicateEntries;
    private int maxOccurrence;
    private string maxOccurrenceString;
    private readonly string[] values;

    public BooleanProfileTable(string[] values)
    {
        this.values = values;
        dataType = "Boolean";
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
        // Joins the six labelled values with a newline, tab and space, so every line after the
        // first is indented.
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
        // Besides returning the winning value, this call stores its count in maxOccurrence.
        maxOccurrenceString = GetMaxOccurence();
        duplicateEntries = GetDuplicateEntries();
        distinctEntries = GetDistinctEntries();
        missingValuesCount = GetMissingValuesCount();
    }

    private int GetMissingValuesCount()
    {
        var missingValues = 0;
        for (var i = 0; i < values.Length; i++)
        {
            // For true, empty, false, null the count is 2, since both the empty and the null entry
            // match.
            if (string.IsNullOrEmpty(values[i]))
            {
                ++missingValues;
            }
        }

        return missingValues;
    }

    private int GetDistinctEntries()
    {
        // Distinct compares strings exactly, so True and true count as two values and null stays
        // apart from empty.
        return values.Distinct().Count();
    }

    private int GetDuplicateEntries()
    {
        return values.Length - values.Distinct().Count();
    }

    private string GetMaxOccurence()
    {
        var maxCount = 0;
        var maxValue = string.Empty;
        var counts = new Dictionary<string, int>();
        for (var i = 0; i < values.Length; i++)
        {
            // Using a null value as a dictionary key throws, so null entries in values are
            // counted as empty ones.
            var key = values[i] ?? string.Empty;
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
            // Only a strictly larger count replaces the current best, so for true 2 and false 2
            // the first key enumerated is kept.
            if (counts.ElementAt(i).Value > maxCount)
            {
                maxCount = counts.ElementAt(i).Value;
                maxValue = counts.ElementAt(i).Key;
            }
        }

        maxOccurrence = maxCount;
        // Unlike the abnormal-data table, the label here carries no quote marks. An empty array
        // also ends here, with maxOccurrence 0.
        if(string.IsNullOrEmpty(maxValue)) maxValue = "NULL";
        return maxValue;
    }
}
