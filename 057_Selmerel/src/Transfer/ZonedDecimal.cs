/*
 * Decodes a zoned decimal field into a number. The character map turns each allowed sign character
 * into a digit value and a negative flag. Convert decodes the bytes with the given encoding and
 * decides whether the sign sits in the first or the last character. It rebuilds a plain signed
 * digit string, parses it as a double and scales it by the decimal places. GetZoneValue throws a
 * TransferException for a character that is not in the map.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.Transfer.Cobol;

namespace Selmerel.Transfer;

public class ZonedDecimal
{
	static ZonedDecimal()
	{
		_ZonedMap = new Dictionary<char, ZoneValue>();
		InitZoneMap();
	}

	private static readonly Dictionary<char, ZoneValue> _ZonedMap;

	private static void InitZoneMap()
	{
		_ZonedMap['0'] = new ZoneValue(0, false);
		_ZonedMap['1'] = new ZoneValue(1, false);
		_ZonedMap['2'] = new ZoneValue(2, false);
		_ZonedMap['3'] = new ZoneValue(3, false);
		_ZonedMap['4'] = new ZoneValue(4, false);
		_ZonedMap['5'] = new ZoneValue(5, false);
		_ZonedMap['6'] = new ZoneValue(6, false);
		_ZonedMap['7'] = new ZoneValue(7, false);
		_ZonedMap['8'] = new ZoneValue(8, false);
		_ZonedMap['9'] = new ZoneValue(9, false);
		_ZonedMap['{'] = new ZoneValue(0, false);
		_ZonedMap['A'] = new ZoneValue(1, false);
		_ZonedMap['B'] = new ZoneValue(2, false);
		_ZonedMap['C'] = new ZoneValue(3, false);
		_ZonedMap['D'] = new ZoneValue(4, false);
		_ZonedMap['E'] = new ZoneValue(5, false);
		_ZonedMap['F'] = new ZoneValue(6, false);
		_ZonedMap['G'] = new ZoneValue(7, false);
		_ZonedMap['H'] = new ZoneValue(8, false);
		_ZonedMap['I'] = new ZoneValue(9, false);
		_ZonedMap['}'] = new ZoneValue(0, true);
		_ZonedMap['J'] = new ZoneValue(1, true);
		_ZonedMap['K'] = new ZoneValue(2, true);
		_ZonedMap['L'] = new ZoneValue(3, true);
		_ZonedMap['M'] = new ZoneValue(4, true);
		_ZonedMap['N'] = new ZoneValue(5, true);
		_ZonedMap['O'] = new ZoneValue(6, true);
		_ZonedMap['P'] = new ZoneValue(7, true);
		_ZonedMap['Q'] = new ZoneValue(8, true);
		_ZonedMap['R'] = new ZoneValue(9, true);
	}

	public static object? Convert(byte[] data, Encoding encoding, int decimalPlaces,
		CobolPicture.SignType sign)
	{
		// Empty or all-zero input returns the integer 0 rather than a double.
		if (data.Length == 0 || data.AreAllEqual<byte>(0))
			return 0;
		var str = string.Empty;
		for (var i = 0; i < data.Length; i++)
			str += encoding.GetChars(data, i, 1)[0];
		object? result;
		var ipaa = true;
		var leftMost = encoding.GetChars(data, 0, 1)[0];
		// A leading digit or blank means the sign is carried by the trailing character; otherwise the
		// leading character holds it.
		if (char.IsDigit(leftMost) || char.IsWhiteSpace(leftMost))
		{
			leftMost = encoding.GetChars(data, data.Length - 1, 1)[0];
			ipaa = false;
		}

		if (ipaa)
		{
			// The leading character is removed and turned back into its sign, or into a digit plus
			// a negative flag.
			str = str.Substring(1).Trim();
			if (leftMost is '+' or '-')
			{
				str = $"{leftMost}{str}";
			}
			else if (!char.IsWhiteSpace(leftMost))
			{
				var zv = GetZoneValue(leftMost);
				// A leading zone worth 0 adds no digit, because a leading zero does not change the
				// value.
				if (zv.Value != 0)
				{
					var nc = (char)(zv.Value + '0');
					str = nc + str;
				}

				if (zv.IsNegative && !string.IsNullOrEmpty(str))
					str = $"{'-'}{str}";
			}
		}
		else
		{
			// For "12J", the trailing 'J' maps to digit 1 with the negative flag set, so the
			// string becomes "-121". With two decimal places the result is -1.21.
			str = str.Substring(0, str.Length - 1).Trim();
			if (!char.IsWhiteSpace(leftMost))
			{
				var zv = GetZoneValue(leftMost);
				var nc = (char)(zv.Value + '0');
				str = str + nc;
				if (zv.IsNegative && !string.IsNullOrEmpty(str))
					str = $"{'-'}{str}";
			}
		}

		// A string that is empty after trimming yields the integer 0.
		result = string.IsNullOrEmpty(str) ? 0 : double.Parse(str);
		if (decimalPlaces != 0)
			result = (double)result / Math.Pow(10, decimalPlaces);
		return result;
	}

	private static ZoneValue GetZoneValue(char signChar)
	{
		var found = _ZonedMap.TryGetValue(signChar, out var zv);
		if (!found)
			throw new TransferException(
				string.Format(Selmerel.Localization.Localizable.Messages.InvalidCharacterP0FoundInAZonedDecimalField.Text,
					signChar), null);
		return zv;
	}

	private class ZoneValue
	{
		public readonly bool IsNegative;

		public readonly int Value;

		public ZoneValue(int value, bool isNegative)
		{
			Value = value;
			IsNegative = isNegative;
		}
	}
}
