/*
 * Converts the validator's error and acknowledgement enums into the text codes used in
 * acknowledgement output. Most syntax error codes are written as their integer value, and zero
 * means "no code" and gives null. A few element error members map to fixed alphanumeric codes.
 * Transaction set acknowledgements map to single letters, and functional group acknowledgements
 * use the enum value itself as a character.
 */
using System;
using System.Globalization;
using Selmerel.Edi;

namespace Selmerel.Transfer
{
    internal static class EdiErrorCodeExtensions
    {
        public static string GetCodeValue(this EdiTransactionSyntaxErrorCode code)
        {
            // Invariant culture makes the text independent of the current thread's culture, so a
            // value of 5 always becomes "5".
            return code != 0 ? ((int)code).ToString(CultureInfo.InvariantCulture) : null;
        }

        public static string GetCodeValue(this EdiFunctionalGroupSyntaxErrorCode code)
        {
            return code != 0 ? ((int)code).ToString(CultureInfo.InvariantCulture) : null;
        }

        public static string GetCodeValue(this InterchangeSyntaxErrorCode code)
        {
            return code != 0 ? ((int)code).ToString(CultureInfo.InvariantCulture) : null;
        }

        public static string GetCodeValue(this EdiElementSyntaxErrorCode code)
        {
            // These six members are written as fixed codes instead of their numeric value. Any
            // other member falls back to its invariant integer text, or to null for zero.
            switch (code)
            {
                case EdiElementSyntaxErrorCode.InvalidCharacterInadataElement:
                    return "I6";
                case EdiElementSyntaxErrorCode.InvalidDataElementSeparator:
                    return "I9";
                case EdiElementSyntaxErrorCode.InvalidDecimalNumber:
                    return "I11";
                case EdiElementSyntaxErrorCode.InvalidCompositeDataStructure:
                    return "I10";
                case EdiElementSyntaxErrorCode.InvalidRepetitionTerminator:
                    return "I12";
                case EdiElementSyntaxErrorCode.InvalidSegmentTerminator:
                    return "I13";
                default:
                    return code != 0 ? ((int)code).ToString(CultureInfo.InvariantCulture) : null;
            }
        }

        public static string GetCodeValue(this EdiSegmentSyntaxErrorCode code)
        {
            return code != 0 ? ((int)code).ToString(CultureInfo.InvariantCulture) : null;
        }

        public static string GetCodeValue(this EdiTransactionSetAcknowledgementCode code)
        {
            switch (code)
            {
                case EdiTransactionSetAcknowledgementCode.Accepted:
                    return "A";
                case EdiTransactionSetAcknowledgementCode.Rejected:
                    return "R";
                case EdiTransactionSetAcknowledgementCode.Error:
                    return "E";
                // Any value other than the three listed, zero included, throws instead of
                // returning null.
                default:
                    throw new ArgumentOutOfRangeException("code");
            }
        }

        /// <summary>
        /// The enum's underlying integer is cast to a char, so a value of 65 produces "A".
        /// </summary>
        public static string GetCodeValue(this EdiFunctionalGroupAcknowledgementCode code)
        {
            //NOTE: Zero values return null so the value would correspond to 1-character min-len assertion in the standard
            return code == 0 ? null : ((char)code).ToString();
        }
    }
}
