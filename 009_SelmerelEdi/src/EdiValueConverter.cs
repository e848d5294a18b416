/*
 * Converts EDI element text to typed values according to the element's DataType, and turns typed
 * values back into text, padding fixed-length output. Date and time formats come from the
 * element's Format first, then the options' custom format, then the dialect provider for a given
 * length. Implied decimal places scale numbers down by a power of ten when reading and up again
 * when writing.
 */
using System;
using System.Globalization;
using Selmerel.Core;
namespace Selmerel.Edi;
internal class EdiValueConverter
{
	/// <summary>
	/// Powers of ten for 0 to 9 implied decimal places; ImpliedDecimalPlaces must stay in that
	/// range to index this array.
	/// </summary>
	private static int[] Powers = new int[10] { 1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000 };

	private readonly EdiReaderWriterOptions Options;

	private readonly EdiDialectProvider Provider;

	public EdiValueConverter(EdiDialectProvider provider, EdiReaderWriterOptions options = null)
	{
		Provider = provider;
		Options = options;
	}

	public bool TryConvert(EdiElement element, string value, out object result)
	{
		result = null;
		// Null or empty text counts as a successful conversion with a null result; an unknown
		// DataType returns false.
		if (string.IsNullOrEmpty(value))
		{
			return true;
		}
		switch (element.DataType)
		{
		case DataType.Integer:
			return TryConvertInteger(element, value, out result);
		case DataType.Real:
			return TryConvertReal(element, value, out result);
		case DataType.Decimal:
			return TryConvertDecimal(element, value, out result);
		case DataType.Date:
			return TryConvertDate(element, value, out result);
		case DataType.Time:
			return TryConvertTime(element, value, out result);
		case DataType.String:
			result = value;
			return true;
		default:
			return false;
		}
	}

	public static string AddLeadingZeros(string value, int minLength)
	{
		if (string.IsNullOrEmpty(value))
		{
			value = string.Empty;
		}
		if (value.Length >= minLength)
		{
			return value;
		}
		// For example, "42" with minLength 5 gives "00042". Null gives five zeros, and longer
		// values are returned without truncation.
		return new string('0', minLength - value.Length) + value;
	}

	public bool TryConvertDate(EdiElement element, string value, out object result)
	{
		// The format is chosen by the length of the incoming text and parsed with the current
		// culture; value must not be null here.
		string format = GetDateFormat(element, value.Length);
		if (DateTime.TryParseExact(value, format, CultureInfo.CurrentCulture, DateTimeStyles.None, out var result2))
		{
			result = result2;
			return true;
		}
		result = null;
		return false;
	}

	public bool TryConvertTime(EdiElement element, string value, out object result)
	{
		string format = GetTimeFormat(element, value.Length);
		if (TimeSpan.TryParseExact(value, format, CultureInfo.CurrentCulture, TimeSpanStyles.None, out var result2))
		{
			result = result2;
			return true;
		}
		result = null;
		return false;
	}

	public bool TryConvertInteger(EdiElement element, string value, out object result)
	{
		result = null;
		if (string.IsNullOrEmpty(value))
		{
			return true;
		}
		long result2 = 0L;
		if (long.TryParse(value, out result2))
		{
			result = result2;
			return true;
		}
		return false;
	}

	public bool TryConvertReal(EdiElement element, string value, out object result)
	{
		result = null;
		if (string.IsNullOrEmpty(value))
		{
			return true;
		}
		double result2 = 0.0;
		if (double.TryParse(value, out result2))
		{
			if (element.ImpliedDecimalPlaces > 0)
			{
				// For example, "12345" with 2 implied places gives 123.45.
				result2 /= Powers[element.ImpliedDecimalPlaces];
			}
			result = result2;
			return true;
		}
		return false;
	}

	public bool TryConvertDecimal(EdiElement element, string value, out object result)
	{
		result = null;
		if (string.IsNullOrEmpty(value))
		{
			return true;
		}
		decimal result2 = default(decimal);
		if (decimal.TryParse(value, out result2))
		{
			if (element.ImpliedDecimalPlaces > 0)
			{
				result2 /= Powers[element.ImpliedDecimalPlaces];
			}
			result = result2;
			return true;
		}
		return false;
	}

	public string GetOutput(EdiElement element, object value, bool isFixedLength)
	{
		string text = GetString(element, value);
		// Padding applies only when isFixedLength is true and a length is set. Integers get
		// leading zeros and other types trailing spaces, up to MaxLength. Longer text is not cut,
		// and null becomes all padding.
		if ((element.MinLength > 0 || element.MaxLength > 0) & isFixedLength)
		{
			if (text == null)
			{
				text = string.Empty;
			}
			if (text.Length < element.MaxLength)
			{
				// With MaxLength 5, integer "42" gives "00042" and string "AB" gives "AB   ".
				text = ((element.DataType != DataType.Integer) ? (text + new string(' ', element.MaxLength - text.Length)) : (new string('0', element.MaxLength - text.Length) + text));
			}
		}
		return text;
	}

	private string GetString(EdiElement element, object value)
	{
		if (value == null)
		{
			return null;
		}
		// Strings pass through unchanged whatever the DataType, so neither formatting nor implied
		// decimals are applied to them.
		if (value is string)
		{
			return value.ToString();
		}
		string output = string.Empty;
		switch (element.DataType)
		{
		case DataType.Integer:
			return value.ToString();
		case DataType.Real:
		case DataType.Decimal:
			output = GetStringForDouble(element, value, output);
			break;
		case DataType.Date:
		{
			// Output formats are picked by MaxLength, not by the value's length.
			string dateFormat = GetDateFormat(element, element.MaxLength);
			output = ((DateTime)value).ToString(dateFormat);
			break;
		}
		case DataType.Time:
		{
			string timeFormat = GetTimeFormat(element, element.MaxLength);
			output = ((TimeSpan)value).ToString(timeFormat);
			break;
		}
		default:
			output = value.ToString();
			break;
		}
		return output;
	}

	private static string GetStringForDouble(EdiElement element, object value, string output)
	{
		decimal num = Convert.ToDecimal(value);
		if (element.ImpliedDecimalPlaces > 0)
		{
			// For example, 123.45 with 2 places becomes 12345.00 and prints as "12345".
			// Convert.ToInt64 rounds half to even, and values at or above long.MaxValue print as
			// long.MaxValue.
			num *= Powers[element.ImpliedDecimalPlaces];
			if (num < long.MaxValue)
			{
				output = Convert.ToInt64(num).ToString();
			}
			else
			{
				output = long.MaxValue.ToString();
			}
		}
		else
		{
			output = num.ToString();
		}
		return output;
	}

	private string GetTimeFormat(EdiElement element, int length)
	{
		if (!string.IsNullOrWhiteSpace(element.Format))
		{
			return element.Format;
		}
		if (Options == null || string.IsNullOrWhiteSpace(Options.CustomTimeFormat))
		{
			return Provider.GetTimeFormat(length);
		}
		return Options.CustomTimeFormat;
	}

	private string GetDateFormat(EdiElement element, int length)
	{
		if (!string.IsNullOrWhiteSpace(element.Format))
		{
			return element.Format;
		}
		if (Options == null || string.IsNullOrWhiteSpace(Options.CustomDateFormat))
		{
			return Provider.GetDateFormat(length);
		}
		return Options.CustomDateFormat;
	}
}
