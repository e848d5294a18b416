/*
 * Builds a display list of HTTP status codes from the HttpStatusCode enum, keyed by enum name,
 * with values such as "404 Not Found". It converts between positions in the full enum, list keys
 * and display strings. Informational 1xx codes and alias names that share a value with another
 * member are left out. Callers holding a position in the full enum list must therefore subtract
 * the entries dropped before it. The dictionary is rebuilt on demand when it is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class HttpStatusCodeLookup
{
	public Dictionary<string, string> BeautifiedCodes;

	/// <summary>
	/// Number of enum entries left out of the list.
	/// </summary>
	public int FilteredCodes;

	public HttpStatusCodeLookup()
	{
		FillCodes();
	}

	private void FillCodes()
	{
		BeautifiedCodes = new Dictionary<string, string>();
		FilteredCodes = 0;
		List<string> list = System.Enum.GetNames(typeof(HttpStatusCode)).ToList();
		System.Array values = System.Enum.GetValues(typeof(HttpStatusCode));
		ValidateNames(list);
		Fill(list, values);
	}

	private void Fill(List<string> names, System.Array values)
	{
		for (int i = 0; i < names.Count; i++)
		{
			// Names and values are paired by position; both enum arrays are ordered by value, so
			// entry i of one belongs to entry i of the other.
			int value = (int)values.GetValue(i);
			string name = names.GetAt(i);
			if (CanAddToCodesList(value, name))
			{
				BeautifiedCodes.Add(names.GetAt(i), $"{value} {StringExtensionMethods.PascalCaseWithSpace(name)}");
			}
			else
			{
				FilteredCodes++;
			}
		}
	}

	/// <summary>
	/// Reverse lookup by display string; an unknown value falls back to the first entry instead of
	/// failing.
	/// </summary>
	public string GetSelectedKey(string value)
	{
		FillIfEmpty();
		if (!BeautifiedCodes.Any((KeyValuePair<string, string> x) => x.Value == value))
		{
			return BeautifiedCodes.First().Key;
		}
		return BeautifiedCodes.First((KeyValuePair<string, string> x) => x.Value == value).Key;
	}

	public HttpStatusCode GetCodeByValue(string selectedItem)
	{
		// Only the numeric prefix is used: "404 Not Found" yields 404, which is turned into an
		// enum name and parsed back to the enum.
		string name = EnumProcessor.GetName(typeof(HttpStatusCode), Convert.ToInt32(selectedItem?.Split(' ')[0]));
		return (HttpStatusCode)System.Enum.Parse(typeof(HttpStatusCode), name, ignoreCase: true);
	}

	public bool CanAddToCodesList(int value, string name)
	{
		if (value < 100 || value > 199)
		{
			return IsUniqueCode(name);
		}
		return false;
	}

	private bool IsUniqueCode(string name)
	{
		// Ambiguous, Moved, Redirect, RedirectMethod and RedirectKeepVerb share values with other
		// HttpStatusCode members, so dropping them keeps one entry per code.
		if (!(name == "Ambiguous") && !(name == "Moved") && !(name == "Redirect") && !(name == "RedirectMethod"))
		{
			return name != "RedirectKeepVerb";
		}
		return false;
	}

	private void ValidateNames(IEnumerable<string> names)
	{
		names = names.Select((string x) => x.Replace(HttpStatusCode.RequestUriTooLong.ToString(), "Request URI Too Long")).ToList();
		names = names.Select((string x) => x.Replace(HttpStatusCode.HttpVersionNotSupported.ToString(), "HTTP Version Not Supported")).ToList();
	}

	public HttpStatusCode GetStatusCode(HttpStatusCode code, int index, string key)
	{
		FillIfEmpty();
		// The index counts positions in the full enum list, and subtracting the skipped entries
		// turns it into a position in BeautifiedCodes; for example, raw position 5 with two
		// excluded entries before it becomes 3.
		index -= CountFilteredBefore(index);
		return GetCode(index, key);
	}

	public string GetBeautifiedCode(HttpStatusCode code, int index, string key)
	{
		// A non-empty key wins. Otherwise a positive adjusted index selects by position, and
		// anything else looks the code up by its enum name, with the first entry as fallback.
		if (!string.IsNullOrEmpty(key))
		{
			return BeautifiedCodes[key];
		}
		index -= CountFilteredBefore(index);
		if (index > 0)
		{
			return BeautifiedCodes.GetAt(index).Value;
		}
		if (!BeautifiedCodes.TryGetValue(EnumProcessor.GetName(typeof(HttpStatusCode), code), out var value))
		{
			return BeautifiedCodes.First().Value;
		}
		return value;
	}

	private HttpStatusCode GetCode(int index, string key)
	{
		bool flag = string.IsNullOrEmpty(key);
		// A negative index with no key means nothing was selected, so OK is returned.
		if (index < 0 && flag)
		{
			return HttpStatusCode.OK;
		}
		if (!flag)
		{
			return GetCodeByKey(key);
		}
		return GetCodeByIndex(index);
	}

	private HttpStatusCode GetCodeByIndex(int index)
	{
		return GetCodeByValue(BeautifiedCodes.GetAt(index).Value);
	}

	private HttpStatusCode GetCodeByKey(string key)
	{
		if (!BeautifiedCodes.TryGetValue(key, out var value))
		{
			return HttpStatusCode.OK;
		}
		return GetCodeByValue(value);
	}

	private int CountFilteredBefore(int index)
	{
		List<string> names = System.Enum.GetNames(typeof(HttpStatusCode)).ToList();
		System.Array values = System.Enum.GetValues(typeof(HttpStatusCode));
		int count = 0;
		for (int i = 0; i < index && i < names.Count; i++)
		{
			if (!CanAddToCodesList((int)values.GetValue(i), names.GetAt(i)))
			{
				count++;
			}
		}
		return count;
	}

	private void FillIfEmpty()
	{
		if (BeautifiedCodes == null || BeautifiedCodes.Count == 0)
		{
			FillCodes();
		}
	}

	internal string GetDescription(HttpStatusCode httpStatusCode, int selectionIndex, string selectedCodeLookupKey)
	{
		return GetBeautifiedCode(httpStatusCode, selectionIndex, selectedCodeLookupKey).GetRightOf(" ", true);
	}
}
