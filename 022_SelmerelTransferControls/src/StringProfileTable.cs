/*
 * Profiles a text column: the constructor computes each statistic once and stores it for the two
 * output methods, which render it as HTML table rows or tab-indented text. The statistics are the
 * most frequent value and its count, the duplicate and distinct counts, the shortest and longest
 * lengths and the number of null or empty entries. The data-type text is always String.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

internal class StringProfileTable : FieldProfileTable
{
	private int distinctEntries;

	private int duplicateEntries;

	private int maxLength;

	private int maxOccurrence;

	private string maxOccurrenceString;

	private int minLength;

	private readonly string[] values;

	public StringProfileTable(string[] values)
	{
		this.values = values;
		dataType = "String";
		SetParameters();
	}

	public override string GetProfileTableCode()
	{
		StringBuilder text = new StringBuilder();
		text = InitializeTableElement(text);
		text = AddTableRow(Strings.MaxOccurrenceData, maxOccurrenceString, text);
		text = AddTableRow(Strings.MaxOccurrence, maxOccurrence.ToString(), text);
		text = AddTableRow(Strings.MissingValuesCount, missingValuesCount.ToString(), text);
		text = AddTableRow(Strings.DuplicateEntries, duplicateEntries.ToString(), text);
		text = AddTableRow(Strings.DistinctEntries, distinctEntries.ToString(), text);
		text = AddTableRow(Strings.MaximumStringLength, maxLength.ToString(), text);
		text = AddTableRow(Strings.MinimumStringLength, minLength.ToString(), text);
		text = AddTableRow(Strings.DataType, dataType, text);
		text = EndTableElement(text);
		return text.ToString();
	}

	public override string GetParametersString()
	{
		string[] tokens = new string[7]
		{
			$"{Strings.MaxOccurrence}: {maxOccurrence}",
			$"{Strings.DuplicateEntries}: {duplicateEntries}",
			$"{Strings.DistinctEntries}: {distinctEntries}",
			$"{Strings.MissingValuesCount}: {missingValuesCount}",
			$"{Strings.MaximumStringLength}: {maxLength}",
			$"{Strings.MinimumStringLength}: {minLength}",
			$"{Strings.DataType}: {dataType}"
		};
		return string.Join("\n\t ", tokens);
	}

	private void SetParameters()
	{
		// GetMaxOccurence sets maxOccurrence as a side effect, so it has to run here before either
		// output method reads that count.
		maxOccurrenceString = GetMaxOccurence();
		duplicateEntries = GetDuplicateEntries();
		distinctEntries = GetDistinctEntries();
		maxLength = GetMaxLength();
		minLength = GetMinLength();
		missingValuesCount = GetMissingValuesCount();
	}

	private int GetMissingValuesCount()
	{
		int num = 0;
		for (int i = 0; i < values.Length; i++)
		{
			if (string.IsNullOrEmpty(values[i]))
			{
				num++;
			}
		}
		return num;
	}

	private int GetMinLength()
	{
		// Starts at int.MaxValue so the first value always replaces it; "ab", "" and "xyz" give 0
		// here and 3 in GetMaxLength.
		int result = int.MaxValue;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i].Length < result)
			{
				result = values[i].Length;
			}
		}
		return result;
	}

	private int GetMaxLength()
	{
		int result = int.MinValue;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i].Length > result)
			{
				result = values[i].Length;
			}
		}
		return result;
	}

	private int GetDistinctEntries()
	{
		return values.Distinct().Count();
	}

	private int GetDuplicateEntries()
	{
		// {"a","a","b"} has 2 distinct values, so this returns 1 duplicate.
		return values.Length - values.Distinct().Count();
	}

	private string GetMaxOccurence()
	{
		int num = 0;
		string text = string.Empty;
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		for (int i = 0; i < values.Length; i++)
		{
			// A null key makes the Dictionary calls throw ArgumentNullException, so null entries
			// are counted as empty ones.
			string key = values[i] ?? string.Empty;
			if (dictionary.ContainsKey(key))
			{
				dictionary[key]++;
			}
			else
			{
				dictionary.Add(key, 1);
			}
		}
		// Ties keep the first key to reach the top count in enumeration order; {"x","y","y"} gives
		// "y" with maxOccurrence 2.
		for (int j = 0; j < dictionary.Count; j++)
		{
			if (dictionary.ElementAt(j).Value > num)
			{
				num = dictionary.ElementAt(j).Value;
				text = dictionary.ElementAt(j).Key;
			}
		}
		maxOccurrence = num;
		// An empty or null winner, or empty input, is shown as <NULL> in quotes; AddTableRow
		// HTML-encodes it, so the angle brackets appear as text in the table.
		if (string.IsNullOrEmpty(text))
		{
			text = "\"<NULL>\"";
		}
		return text;
	}
}
