/*
 * Decodes packed-decimal (COMP-3) bytes, where each byte holds two 4-bit decimal digits. BcdToLong
 * reads every nibble as a digit. Comp3ToDecimal treats the last nibble as a sign and builds the
 * magnitude in three 32-bit words that become a decimal. nibble addresses digits counting back
 * from the end of the array, so nibble 0 is always the sign position.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class Comp3Converter
    {

        public static long BcdToLong(byte[] bcd)
        {
            // Each byte adds two decimal digits, high nibble first: {0x12, 0x34} gives 0*100+12 =
            // 12, then 12*100+34 = 1234. Nibbles above 9 are not rejected here.
            long product = 0;
            foreach (var item in bcd)
            {
                long upper = item >> 4;
                long lower = item & 0x000F;

                product *= 100;

                product += (upper * 10) + lower;
            }
            return product;
        }

        public static decimal Comp3ToDecimal(byte[] inp, int scale)
        {
            uint lo = 0, mid = 0, hi = 0;
            bool isNeg = false;
            // Nibble 0 is the low half of the last byte. 0xD means negative, and 0xC or 0xF mean
            // positive. Any other value throws.
            switch (nibble(inp, 0))
            {
                case 13:
                    isNeg = true;
                    break;
                case 12:
                case 15:
                    isNeg = false;
                    break;
                default:
                    throw new TransferException(string.Format(Localizable.Messages.BadComp3DigitP0.Text, nibble(inp, 0)), null);
            }

            // Walks from the most significant digit (the high nibble of byte 0) down to nibble 1.
            // For {0x12, 0x3C} it reads 1, 2, 3, giving 123; with scale 2 the result is 1.23.
            for (int i = inp.Length * 2 - 1; i > 0; i--)
            {
                //multiply by 10
                var tmp = (ulong)lo * 10u;
                lo = (uint)(tmp & 0xffffffff);
                ulong carry = (tmp >> 32);
                tmp = (ulong)mid * 10u + carry;
                mid = (uint)(tmp & 0xffffffff);
                carry = (tmp >> 32);
                tmp = (ulong)hi * 10u + carry;
                hi = (uint)(tmp & 0xffffffff);
                // A nibble read as a digit must be 0..9, or the conversion throws.
                ulong digit = (uint)nibble(inp, i);

                if (digit > 9)
                    throw new TransferException(string.Format(Localizable.Messages.BadComp3DigitP0.Text, nibble(inp, i)), null);

                //add digit
                tmp = lo + digit;
                lo = (uint)(tmp & 0xffffffff);
                carry = (tmp >> 32);
                if (carry > 0)
                {
                    tmp = mid + carry;
                    mid = (uint)(tmp & 0xffffffff);
                    carry = (tmp >> 32);
                    if (carry > 0)
                    {
                        tmp = hi + carry;
                        hi = (uint)(tmp & 0xffffffff);
                    }
                }
            }

            // The decimal constructor accepts a scale of 0..28 only and throws
            // ArgumentOutOfRangeException otherwise.
            return new decimal((int)lo, (int)mid, (int)hi, isNeg, (byte)scale);
        }

        private static int nibble(byte[] inp, int nibbleNo)
        {
            // Counts from the end of the array: with 2 bytes, nibbleNo 3 maps to byte 2-1-1 = 0,
            // and an odd number selects the high half.
            int b = inp[inp.Length - 1 - nibbleNo / 2];
            return nibbleNo % 2 == 0 ? b & 0x0f : b >> 4;
        }
    }
}
