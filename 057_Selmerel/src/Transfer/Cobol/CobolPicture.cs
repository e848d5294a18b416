using System;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer.Cobol
{
    /// <summary>
    /// A parsed COBOL PICTURE string (built by CobolPictureBuilder): the characters and lengths before
    /// and after the decimal point, the kind of decimal point and the sign. With the USAGE of the item
    /// it gives the number of bytes the item takes in a record, its data type and the value of its bytes.
    /// </summary>
    public class CobolPicture
    {
        public enum SignType
        {
            None,
            Leading,
            ImpliedLeading,
            ImpliedTrailing,
            ExplicitPlusLeading,
            ExplicitPlusTrailing,
            ExplicitMinusLeading,
            ExplicitMinusTrailing
        }

        public enum DecimalType
        {
            None,
            Implicit,
            Explicit
        }

        private readonly bool _CompIsNibbles;

        /// <summary>
        /// For XML serialization: CobolMetaElement.Picture is written and read with the layout.
        /// </summary>
        public CobolPicture()
        {
        }

        public CobolPicture(string pictureString, bool compIsNibbles)
        {
            PictureString = pictureString;
            _CompIsNibbles = compIsNibbles;
        }

        public string PictureString { get; set; }

        public string PreDecimalString { get; set; }

        public int PreDecimalLength { get; set; }

        public string PostDecimalString { get; set; }

        public int PostDecimalLength { get; set; }

        public DecimalType Decimal { get; set; }

        public SignType Sign { get; set; }

        /// <summary>
        /// Numeric when the picture has a decimal part, a sign, or digits ("9") before the point.
        /// </summary>
        public bool IsNumeric => Decimal != DecimalType.None || Sign != SignType.None
                                 || (!string.IsNullOrEmpty(PreDecimalString) && PreDecimalString.Trim('9').Length == 0);

        /// <summary>
        /// Number of digits the picture holds, before and after the point.
        /// </summary>
        public int DigitCount => PreDecimalLength + PostDecimalLength;

        private bool HasImpliedSign => Sign == SignType.ImpliedLeading || Sign == SignType.ImpliedTrailing;

        private bool HasExplicitSign => Sign != SignType.None && Sign != SignType.Leading && !HasImpliedSign;

        /// <summary>
        /// Bytes the item takes in the record. A COMP item counts nibbles when COMP is read as nibbles.
        /// </summary>
        public int GetByteCount(CobolUsage usage, CobolSign sign, bool isZonedSignExplicit)
        {
            if (!IsNumeric)
            {
                return PreDecimalLength;
            }

            switch (usage)
            {
                case CobolUsage.Comp1:
                    return 4;
                case CobolUsage.Comp2:
                    return 8;
                case CobolUsage.Comp3:
                case CobolUsage.PackedDecimal:
                    return DigitCount / 2 + 1;
                case CobolUsage.Comp when _CompIsNibbles:
                    return DigitCount;
                case CobolUsage.Comp:
                case CobolUsage.Comp4:
                case CobolUsage.Binary:
                    return DigitCount <= 4 ? 2 : DigitCount <= 9 ? 4 : 8;
            }

            // DISPLAY (zoned): one byte a digit, one for a written point and one for a sign that
            // stands in a byte of its own.
            var count = DigitCount;
            if (Decimal == DecimalType.Explicit)
            {
                count++;
            }

            if (HasExplicitSign || (HasImpliedSign && (sign == CobolSign.Separate || isZonedSignExplicit)))
            {
                count++;
            }

            return count;
        }

        public DataType GetDataType(CobolUsage usage)
        {
            if (usage == CobolUsage.Comp1 || usage == CobolUsage.Comp2)
            {
                return DataType.Real;
            }

            if (!IsNumeric)
            {
                return DataType.String;
            }

            return PostDecimalLength > 0 ? DataType.Decimal : DataType.Integer;
        }

        /// <summary>
        /// The value of the item's bytes: a string for alphanumeric pictures, otherwise a number
        /// (long, decimal or double as GetDataType says). Bytes that do not hold a valid number give a
        /// ReaderException.
        /// </summary>
        public object Convert(byte[] bytes, CobolUsage usage, CobolSign sign, Encoding encoding)
        {
            var dataType = GetDataType(usage);
            if (dataType == DataType.String)
            {
                return encoding.GetString(bytes);
            }

            try
            {
                switch (usage)
                {
                    case CobolUsage.Comp1:
                        return (double)BitConverter.ToSingle(bytes, 0);
                    case CobolUsage.Comp2:
                        return BitConverter.ToDouble(bytes, 0);
                    case CobolUsage.Comp3:
                    case CobolUsage.PackedDecimal:
                        return ToDataType(Comp3Converter.Comp3ToDecimal(bytes, PostDecimalLength), dataType);
                    case CobolUsage.Comp when _CompIsNibbles:
                        return ToDataType(Scale(System.Convert.ToDecimal(ConvertCompNibbles(bytes)), PostDecimalLength), dataType);
                    case CobolUsage.Comp:
                    case CobolUsage.Comp4:
                    case CobolUsage.Binary:
                        return ToDataType(Scale(System.Convert.ToDecimal(ConvertComp4(bytes, sign, Sign)), PostDecimalLength), dataType);
                }

                // DISPLAY: a written point is in the data itself, an implied one is applied here.
                var decimalPlaces = Decimal == DecimalType.Implicit ? PostDecimalLength : 0;
                var value = ZonedDecimal.Convert(bytes, encoding, decimalPlaces, Sign);
                return ToDataType(System.Convert.ToDecimal(value), dataType);
            }
            catch (Exception e) when (e is not ReaderException)
            {
                throw new ReaderException(e.Message, e);
            }
        }

        /// <summary>
        /// A binary (COMP, COMP-4, BINARY) value, big-endian as mainframes write it; two's complement
        /// when the item or its picture is signed.
        /// </summary>
        public static object ConvertComp4(byte[] bytes, CobolSign sign, SignType signType)
        {
            var signed = sign != CobolSign.None || signType != SignType.None;
            long value = 0;
            foreach (var b in bytes)
            {
                value = (value << 8) | b;
            }

            if (signed && bytes.Length > 0 && bytes.Length < 8 && (bytes[0] & 0x80) != 0)
            {
                value -= 1L << (bytes.Length * 8);
            }

            return value;
        }

        /// <summary>
        /// A COMP value read as nibbles: each byte holds one decimal digit.
        /// </summary>
        public static object ConvertCompNibbles(byte[] bytes)
        {
            long value = 0;
            foreach (var b in bytes)
            {
                if (b > 9)
                {
                    throw new FormatException($"Nibble value {b} is not a decimal digit.");
                }

                value = value * 10 + b;
            }

            return value;
        }

        private static decimal Scale(decimal value, int decimalPlaces)
        {
            for (var i = 0; i < decimalPlaces; i++)
            {
                value /= 10;
            }

            return value;
        }

        private static object ToDataType(decimal value, DataType dataType)
        {
            return dataType == DataType.Integer ? (object)System.Convert.ToInt64(value) : value;
        }
    }
}
