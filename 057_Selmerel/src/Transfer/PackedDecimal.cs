/*
 * Converts between signed packed decimal bytes and digit strings, two decimal digits per byte. The
 * sign sits in the low nibble of the last byte, and parse and pack follow the same layout.
 */
using System.Text;

namespace Selmerel.Transfer;

public class PackedDecimal
{
	private static readonly int PlusSign = 0x0C;
	private static readonly int MinusSign = 0x0D;
	private static readonly int NoSign = 0x0F;

	private static readonly int DropHO = 0xFF;
	private static readonly int GetLONibble = 0x0F;

	/// <summary>
	/// Each byte before the last adds its high nibble and then its low nibble as digits. The last
	/// byte adds its high nibble, and its low nibble sets the sign: 0x0D negates, while 0x0C or
	/// 0x0F leave the value positive. For example, {0x12, 0x3D} gives 1, 2 and 3, which becomes
	/// -123.
	/// </summary>
	public static long parse(byte[] pdIn)
	{
		long result = 0;

		for (var i = 0; i < pdIn.Length; i++)
		{
			var b = pdIn[i] & DropHO;

			if (i == pdIn.Length - 1)
			{
				//last byte in the packed decimal
				var val = b >> 4;
				result = result * 10 + val;
				val = b & GetLONibble;
				if (val == MinusSign)
					result = -result;
				else if (val != PlusSign && val != NoSign)
					throw new Exception("OC7");
			}
			else
			{
				//regular digit
				var val = b >> 4;
				if (val > 9)
					throw new Exception("Bad digit");
				result = result * 10 + val;
				val = b & GetLONibble;
				result = result * 10 + val;
			}
		}

		return result;
	}

	private static void CheckDigit(byte[] data, int pos, string nbrs)
	{
		if (data[pos] < (byte)'0' || data[pos] > '9')
			throw new Exception(
				string.Format(Selmerel.Localization.Localizable.Messages.NotNumbericDataP0AtP1.Text, nbrs, pos));
	}

	/// <summary>
	/// A leading + or - picks the sign nibble, and no sign means plus. For "-123" the array is
	/// 3/2+1 = 2 bytes long. The last digit fills the last byte as 0x3D, then digits pair right to
	/// left into 0x12, giving {0x12, 0x3D}.
	/// </summary>
	public static byte[] pack(string nbrs)
	{
		var sign = PlusSign;
		var strt = 0;
		if (nbrs.StartsWith("+") || nbrs.StartsWith("-"))
		{
			sign = nbrs.StartsWith("+") ? PlusSign : MinusSign;
			strt = 1;
		}

		var data = Encoding.ASCII.GetBytes(nbrs.Substring(strt));
		var packed = new byte[((nbrs.Length - strt) / 2) + 1];

		var srcPos = data.Length - 1;
		var tgtPos = packed.Length - 1;
		CheckDigit(data, srcPos, nbrs);
		var b = (byte)((data[srcPos--] & GetLONibble) << 4);
		sign |= b;
		packed[tgtPos--] = (byte)(sign & DropHO);
		for (; tgtPos >= 0; tgtPos--)
		{
			if (srcPos < 0)
				break;
			CheckDigit(data, srcPos, nbrs);
			sign = data[srcPos--] & GetLONibble;
			if (srcPos >= 0)
			{
				CheckDigit(data, srcPos, nbrs);
				b = (byte)((data[srcPos--] & GetLONibble) << 4);
				sign |= b;
			}

			packed[tgtPos] = (byte)sign;
		}

		return packed;
	}
}
