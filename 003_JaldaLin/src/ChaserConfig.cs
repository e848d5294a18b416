/*
 * Holds an 8-bit config value both as an int and as an array of bits, most significant bit first,
 * and reads or changes single bit fields. Each setter writes into the bit array and then
 * recomputes the int from it, which keeps the two forms in step. GetEmphasis combines the timeline
 * bits and the color wheel bit into a number from 0 to 5.
 */
namespace JaldaLin
{
    public class ChaserConfig
    {
        int _dec;

        /// <summary>
        /// _bin[0] is bit 7 and _bin[7] is bit 0, so 0b00110001 gives [0,0,1,1,0,0,0,1]. Bits of
        /// dec above 8 are not copied here, but they stay in _dec until a setter recomputes it.
        /// </summary>
        int[] _bin;

        public ChaserConfig(int dec)
        {
            _dec = dec;

            _bin = DecimalToBinary(dec);
        }

        public int GetDec() { return _dec; }

        /// <summary>
        /// The color wheel flag is bit 1 (weight 2). The color table flag at _bin[7] is bit 0.
        /// </summary>
        public int GetColorWheel() { return _bin[6]; }
        public void SetColorWheel(int value)
        {
            _bin[6] = value;

            _dec = BinaryToDecimal(_bin);
        }

        public int GetColorTable() { return _bin[7]; }
        public void SetColorTable(int value)
        {
            _bin[7] = value;

            _dec = BinaryToDecimal(_bin);
        }

        public int GetTimelineParams()
        {
            // Reads bits 5 and 4 as a value from 0 to 3. For example, 0b00100000 gives 2.
            return (_dec & 0b00110000) >> 4;
        }

        public void SetTimelineParams(int value)
        {
            int[] bin = DecimalToBinary(value);

            // Only the low two bits of value are used: bit 0 goes to _bin[3] (bit 4) and bit 1 to
            // _bin[2] (bit 5).
            _bin[3] = bin[7];
            _bin[2] = bin[6];

            _dec = BinaryToDecimal(_bin);
        }

        public int GetStrobeOverride()
        {
            // Reads bits 7 and 6 as a two-bit number from 0 to 3.
            return BinaryToDecimal(new int[] { _bin[0], _bin[1] });
        }

        private int[] DecimalToBinary(int value)
        {
            int[] bytes = new int[8];

            for (int i = 0; i < bytes.Length; i++)
            {
                // Fills the array from the end, so index 7 holds bit 0.
                bytes[bytes.Length - 1 - i] = (value & (1 << i)) >> i;
            }

            return bytes;
        }

        private int BinaryToDecimal(int[] bytes)
        {
            int result = 0;

            int factor = 1;

            // Walks from the last element while the factor doubles, so the method works for any
            // array length, including the two-element call above.
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                result += factor * bytes[i];

                factor *= 2;
            }

            return result;
        }

        public int GetEmphasis()
        {
            int timelineParams = GetTimelineParams();

            int CWFilter = GetColorWheel();

            int result = 0;

            // Timeline 0 gives 2, or 3 when the wheel bit is set. Timeline 1 gives 0, or 1 when
            // set. Timeline 2 gives 5 and timeline 3 gives 4.
            switch (timelineParams)
            {
                case 0:

                    if (CWFilter == 0) result = 2;

                    else result = 3;
                    break;

                case 1:

                    if (CWFilter == 0) result = 0;

                    else result = 1;
                    break;

                case 2:

                    result = 5;
                    break;

                case 3:

                    result = 4;
                    break;
            }

            return result;
        }
    }
}
