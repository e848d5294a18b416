/*
 * Profiles a column of dates given as strings, computing every statistic once in the constructor
 * and rendering the stored results either as HTML table rows or as a tab-indented text list. Only
 * strings that DateTime.TryParse accepts feed the minimum and maximum. The missing, duplicate,
 * distinct and most-frequent counts use the raw strings, so unparseable text still counts toward
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

internal class DateProfileTable : FieldProfileTable
{
    private int distinctEntries;
    private int duplicateEntries;
    private string maxDate;
    private int maxOccurrence;
    private string maxOccurrenceString;
    private string minDate;
    /// <summary>
    /// Raw input strings, kept as given, including null and empty entries.
    /// </summary>
    private readonly string[] values;
    /// <summary>
    /// Holds only the parsed dates; text that fails to parse is dropped without error.
    /// </summary>
    private List<DateTime> dateTimes;

    public DateProfileTable(string[] values, string dataType)
    {
        this.values = values;
        this.dataType = dataType;
        dateTimes = new List<DateTime>();
        // StringToDate must run before SetParameters, because the minimum and maximum read
        // dateTimes.
        StringToDate();
        SetParameters();
    }

    private void StringToDate()
    {
        foreach (var value in values)
        {
            // This TryParse overload uses the current culture's date rules, so the same text can
            // parse differently under another culture.
            if (!string.IsNullOrEmpty(value) && DateTime.TryParse(value, out DateTime result))
            {
                dateTimes.Add(result);
            }
        }
    }

    public override string GetProfileTableCode()
    {
        var stringBuilder = new StringBuilder();
        // Each helper appends to and returns the same builder, so rows appear inside the table
        // element in this order.
        stringBuilder = InitializeTableElement(stringBuilder);
        stringBuilder = AddTableRow(Strings.MaxOccurrenceData, maxOccurrenceString, stringBuilder);
        stringBuilder = AddTableRow(Strings.MaxOccurrence, maxOccurrence.ToString(), stringBuilder);
        stringBuilder = AddTableRow(Strings.MissingValuesCount, missingValuesCount.ToString(), stringBuilder);
        stringBuilder = AddTableRow(Strings.MinimumValue, minDate, stringBuilder);
        stringBuilder = AddTableRow(Strings.MaximumValue, maxDate, stringBuilder);
        stringBuilder = AddTableRow(Strings.DuplicateEntries, duplicateEntries.ToString(), stringBuilder);
        stringBuilder = AddTableRow(Strings.DistinctEntries, distinctEntries.ToString(), stringBuilder);
        stringBuilder = AddTableRow(Strings.DataType, dataType, stringBuilder);
        stringBuilder = EndTableElement(stringBuilder);
        return stringBuilder.ToString();
    }

    public override string GetParametersString()
    {
        var tokens = new[]
        {
            $"{Strings.MaxOccurrence}: {maxOccurrence}",
            $"{Strings.MissingValuesCount}: {missingValuesCount}",
            $"{Strings.MinimumValue}: {minDate}",
            $"{Strings.MaximumValue}: {maxDate}",
            $"{Strings.DuplicateEntries}: {duplicateEntries}",
            $"{Strings.DistinctEntries}: {distinctEntries}",
            $"{Strings.DataType}: {dataType}",
            $"{Strings.MaxOccurrenceData}: {maxOccurrenceString}"
        };
        // Joins with a newline plus tab and space, so each entry after the first starts indented
        // on its own line.
        return string.Join("\n\t ", tokens);
    }

    private void SetParameters()
    {
        // GetMaxOccurence also sets maxOccurrence as a side effect, so the value and its count are
        // set together here.
        maxOccurrenceString = GetMaxOccurence();
        missingValuesCount = GetMissingValuesCount();
        minDate = GetMinimumDate();
        maxDate = GetMaximumDate();
        duplicateEntries = GetDuplicateEntries();
        distinctEntries = GetDistinctEntries();
    }

    private int GetMissingValuesCount()
    {
        var counter = 0;
        for (var i = 0; i < values.Length; i++)
        {
            if (string.IsNullOrEmpty(values[i]))
            {
                counter++;
            }
        }

        return counter;
    }

    private string GetMaxOccurence()
    {
        var maxCount = 0;
        var maxOccurrenceValue = string.Empty;
        var valueCount = new Dictionary<string, int>();
        for (var i = 0; i < values.Length; i++)
        {
            // Using a null value as a dictionary key throws, so null entries are counted as empty.
            var key = values[i] ?? string.Empty;
            if (valueCount.ContainsKey(key))
            {
                valueCount[key]++;
            }
            else
            {
                valueCount.Add(key, 1);
            }
        }

        // Strict greater-than keeps the first key to reach the top count in enumeration order;
        // {"a","b","a",""} counts a:2, b:1, "":1 and picks "a" with maxOccurrence 2.
        for (var i = 0; i < valueCount.Count; i++)
        {
            if (valueCount.ElementAt(i).Value > maxCount)
            {
                maxCount = valueCount.ElementAt(i).Value;
                maxOccurrenceValue = valueCount.ElementAt(i).Key;
            }
        }

        maxOccurrence = maxCount;
        // When the most frequent value is null or empty, or the input is empty, the quoted text
        // NULL is shown instead; empty input also leaves maxOccurrence at 0.
        if (string.IsNullOrEmpty(maxOccurrenceValue))
        {
            maxOccurrenceValue = "\"NULL\"";
        }

        return maxOccurrenceValue;
    }

    private int GetDistinctEntries()
    {
        // Counts raw strings, so two spellings of the same date are separate entries.
        return values.Distinct().Count();
    }

    private int GetDuplicateEntries()
    {
        // Five values with three distinct strings give 2 duplicates.
        return values.Length - values.Distinct().Count();
    }

    private string GetMinimumDate()
    {
        // With no parsable dates the cell stays empty; otherwise the date is formatted with the
        // current culture.
        return dateTimes.Count == 0 ? string.Empty : dateTimes.Min().ToString();
    }

    private string GetMaximumDate()
    {
        return dateTimes.Count == 0 ? string.Empty : dateTimes.Max().ToString();
    }
}
