/*
 * Profiles a numeric column: the constructor parses every non-empty string to a double and then
 * computes the statistics once. These are the minimum, maximum, sample variance, standard
 * deviation and duplicate and distinct counts, while the missing and invalid counts come from the
 * caller. The stored results are rendered in the same order either as HTML table rows or as a
 * tab-indented text list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

internal class NumericProfileTable : FieldProfileTable
{
    private int distinctEntries;
    private int duplicateEntries;
    /// <summary>
    /// Taken as given from the caller; nothing here counts invalid values.
    /// </summary>
    private readonly int invalidValueCount;
    private double maxValue;
    private double minValue;
    /// <summary>
    /// Parsed values as an array, empty when every input is null or empty.
    /// </summary>
    private double[] newValues;
    private double stdev;
    private readonly string[] values;
    private readonly List<double> valuesList;
    private double variance;

    public NumericProfileTable(string[] values, int invalidCount, int missingCount, string dataType)
    {
        missingValuesCount = missingCount;
        this.values = values;
        this.dataType = dataType;
        valuesList = new List<double>();
        invalidValueCount = invalidCount;
        StringToDouble();
        SetParameters();
    }

    private void StringToDouble()
    {
        for (var i = 0; i < values.Length; i++)
        {
            if (!string.IsNullOrEmpty(values[i]))
            {
                // Every non-empty string must parse under the current culture, or double.Parse
                // throws and the profile is never built.
                valuesList.Add(double.Parse(values[i]));
            }
        }

        newValues = valuesList.ToArray();
    }

    public override string GetProfileTableCode()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder = InitializeTableElement(stringBuilder);
        stringBuilder = AddTableRow(Strings.MinimumValue, minValue.ToString(), stringBuilder);
        stringBuilder = AddTableRow(Strings.MaximumValue, maxValue.ToString(), stringBuilder);
        stringBuilder = AddTableRow(Strings.MissingValuesCount, missingValuesCount.ToString(), stringBuilder);
        stringBuilder = AddTableRow(Strings.InvalidDataCount, invalidValueCount.ToString(), stringBuilder);
        stringBuilder = AddTableRow(Strings.Variance, variance.ToString(), stringBuilder);
        stringBuilder = AddTableRow(Strings.StandardDeviation, stdev.ToString(), stringBuilder);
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
            $"{Strings.MinimumValue}: {minValue}",
            $"{Strings.MaximumValue}: {maxValue}",
            $"{Strings.MissingValuesCount}: {missingValuesCount}",
            $"{Strings.InvalidDataCount}: {invalidValueCount}",
            $"{Strings.Variance}: {variance}",
            $"{Strings.StandardDeviation}: {stdev}",
            $"{Strings.DuplicateEntries}: {duplicateEntries}",
            $"{Strings.DistinctEntries}: {distinctEntries}",
            $"{Strings.DataType}: {dataType}"
        };
        return string.Join("\n\t ", tokens);
    }

    private void SetParameters()
    {
        // variance must be set before stdev, because GetStandardDeviation reads the stored and
        // already rounded variance.
        minValue = GetMinValue();
        maxValue = GetMaxValue();
        variance = double.Round(GetVariance(), 2);
        stdev = double.Round(GetStandardDeviation(), 2);
        duplicateEntries = GetDuplicateEntries();
        distinctEntries = GetDistinctEntries();
    }

    /// <summary>
    /// Sample variance, the squared deviations from the mean divided by count minus one, with fewer
    /// than two values giving 0; for 2, 4 and 6 the mean is 4, the squared deviations sum to 4 + 0
    /// + 4 = 8, and 8 / 2 = 4.
    /// </summary>
    private double GetVariance()
    {
        if (newValues.Length > 1)
        {
            var num = Average(newValues);
            var num2 = 0.0;
            var array = newValues;
            foreach (var num3 in array)
            {
                if (!double.IsNaN(num3))
                {
                    num2 += double.Pow(num3 - num, 2.0);
                }
            }

            return num2 / (newValues.Length - 1);
        }

        return 0.0;
    }

    private double Average(double[] values)
    {
        return Sum(values) / values.Length;
    }

    private double Sum(double[] values)
    {
        var num = 0.0;
        for (var i = 0; i < values.Length; i++)
        {
            if (!double.IsNaN(values[i]))
            {
                // Each value is rounded to two places before adding, so the mean used by
                // GetVariance is the mean of the rounded values.
                num += double.Round(values[i], 2);
            }
        }

        return num;
    }

    private double GetStandardDeviation()
    {
        // For the variance 4 of the example this gives 2; SetParameters then rounds the result to
        // two places.
        return double.Sqrt(variance);
    }

    private double GetMaxValue()
    {
        // Max and Min throw InvalidOperationException on an empty sequence, so a column with no
        // parsed values reports NaN for both bounds.
        try
        {
            return newValues.Max();
        }
        catch (InvalidOperationException)
        {
            return double.NaN;
        }
    }

    private double GetMinValue()
    {
        try
        {
            return newValues.Min();
        }
        catch (InvalidOperationException)
        {
            return double.NaN;
        }
    }

    private int GetDistinctEntries()
    {
        // Counts distinct raw strings, so "1" and "1.0" are separate entries although they parse
        // to the same number.
        return values.Distinct().Count();
    }

    private int GetDuplicateEntries()
    {
        return values.Length - values.Distinct().Count();
    }
}
