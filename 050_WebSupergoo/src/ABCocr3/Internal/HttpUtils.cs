/*
 * Escapes strings for URLs and HTML by scanning characters left to right and copying unchanged
 * runs in bulk. unprocessedIndex marks the start of the pending run, and a StringBuilder is
 * created only at the first character that needs replacing. When nothing is replaced, the input
 * instance itself is returned, and null or empty input comes back unchanged. UrlEncode and
 * UrlPathEncode share AppendAsHex for percent escapes, and UrlDecode reverses the '+' and percent
 * forms through Uri.UnescapeDataString.
 */
using System;
using System.Text;
using System.Globalization;

namespace WebSupergoo.ABCocr3.Internal
{
    /// <summary>
    /// Provides Http strig utilities.
    /// </summary>
    static class HttpUtils
    {
        /// <summary>
        /// Writes '%' and then the character's numeric code, formatted by ToString with the
        /// invariant culture. Callers only pass values below 256: ASCII characters, single UTF-8
        /// bytes, or codes below 33.
        /// </summary>
        private static void AppendAsHex(StringBuilder stringBuilder, char c)
        {
            stringBuilder.Append('%');
            stringBuilder.Append(((int)c).ToString(h.bz(146977084), NumberFormatInfo.InvariantInfo));
        }

        /// <summary>
        /// Encodes a string as a URL, which means fixing up embedded spaces and
        /// encoding any funky characters as %xx.
        /// </summary>
        public static string UrlEncode(string value)
        {
            // Null and empty inputs are returned as they are, so callers may get null back.
            if (String.IsNullOrEmpty(value)) return value;

            int unprocessedIndex = 0;
            StringBuilder stringBuilder = null;

            // ASCII letters and digits stay in the pending run. Example: for "a b", 'a' is kept,
            // the space at index 1 appends "a+" and moves unprocessedIndex to 2, and the tail "b"
            // is added after the loop, giving "a+b".
            for (int index = 0; index < value.Length; index++)
            {
                if (value[index] >= '0' && value[index] <= '9') continue;
                if (value[index] >= 'A' && value[index] <= 'Z') continue;
                if (value[index] >= 'a' && value[index] <= 'z') continue;

                switch (value[index])
                {
                    // These unreserved punctuation marks pass through; every other ASCII character
                    // except the space is escaped.
                    case '!':
                    case '\'':
                    case '(':
                    case ')':
                    case '*':
                    case '-':
                    case '.':
                    case '_':
                        // leave these as-is; they're allowed in the URL, and don't have to be escaped
                        continue;

                    case ' ':
                        // spaces should be escaped as + signs
                        if (stringBuilder == null) stringBuilder = new StringBuilder();
                        stringBuilder.Append(value, unprocessedIndex, index - unprocessedIndex);
                        stringBuilder.Append('+');
                        unprocessedIndex = index + 1;
                        break;

                    default:
                        if (stringBuilder == null) stringBuilder = new StringBuilder();
                        stringBuilder.Append(value, unprocessedIndex, index - unprocessedIndex);

                        if (value[index] < 128)
                        {
                            AppendAsHex(stringBuilder, value[index]);
                            unprocessedIndex = index + 1;
                            break;
                        }

                        // From the first non-ASCII character on, the rest of the string is handled
                        // as UTF-8 bytes instead of characters, and the method returns from inside
                        // this branch.
                        byte[] utfBytes;

                        if (index > 0)
                        {
                            int byteCount = Encoding.UTF8.GetByteCount(value);
                            // Every character before index is ASCII, because an earlier non-ASCII
                            // character would already have taken this branch. So the prefix takes
                            // exactly index bytes, and the remaining bytes fit in byteCount minus
                            // index.
                            utfBytes = new byte[(byteCount - index)];
                            byteCount = Encoding.UTF8.GetBytes(value, index, value.Length - index, utfBytes, 0);
                        }
                        else
                        {
                            utfBytes = Encoding.UTF8.GetBytes(value);
                        }

                        // From here unprocessedIndex counts bytes in utfBytes, not characters in
                        // value; the character prefix was already flushed above.
                        unprocessedIndex = 0;
                        // Each byte of 128 or more fails every test below and is escaped on its
                        // own, so 'é' (0xC3 0xA9) becomes two percent escapes. The runs decoded
                        // back to text between escapes hold only ASCII bytes.
                        for (int iByte = 0; iByte < utfBytes.Length; iByte++)
                        {
                            if (utfBytes[iByte] >= 48 && utfBytes[iByte] <= 57) continue;
                            if (utfBytes[iByte] >= 65 && utfBytes[iByte] <= 90) continue;
                            if (utfBytes[iByte] >= 97 && utfBytes[iByte] <= 122) continue;

                            switch (utfBytes[iByte])
                            {
                                case 33: // !
                                case 39: // '
                                case 40: // (
                                case 41: // )
                                case 42: // *
                                case 45: // -
                                case 46: // .
                                case 95: // _
                                    continue;

                                case 32: // space
                                    stringBuilder.Append(Encoding.UTF8.GetString(utfBytes, unprocessedIndex, iByte - unprocessedIndex));
                                    stringBuilder.Append('+');
                                    unprocessedIndex = iByte + 1;
                                    break;

                                default:
                                    stringBuilder.Append(Encoding.UTF8.GetString(utfBytes, unprocessedIndex, iByte - unprocessedIndex));
                                    AppendAsHex(stringBuilder, (char)utfBytes[iByte]);
                                    unprocessedIndex = iByte + 1;
                                    break;
                            }
                        }
                        // Flushes the last byte run; the character loop is left here, so the check
                        // after it is not reached for such input.
                        stringBuilder.Append(Encoding.UTF8.GetString(utfBytes, unprocessedIndex, utfBytes.Length - unprocessedIndex));
                        return stringBuilder.ToString();
                }
            }
            // Any replacement moves unprocessedIndex to at least 1, so zero means nothing was
            // escaped and the original string is returned without building a copy.
            if (unprocessedIndex <= 0)
                return value;
            stringBuilder.Append(value, unprocessedIndex, value.Length - unprocessedIndex);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Decodes an encoded URL string.
        /// </summary>
        public static string UrlDecode(string value)
        {
            // replace + with space and decode
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }

        /// <summary>
        /// Encodes control characters and spaces in a URL path as %xx.
        /// </summary>
        public static string UrlPathEncode(string value)
        {
            if (String.IsNullOrEmpty(value)) return value;
            int unprocessedIndex = 0;
            StringBuilder stringBuilder = null;

            for (int iChar = 0; iChar < value.Length; iChar++)
            {
                // Only codes below 33, that is control characters and the space, are escaped.
                // Non-ASCII characters, '%' and all other printable characters are left as they
                // are, so "a b" becomes 'a', the escape for 32, then 'b'.
                if (value[iChar] < 33)
                {
                    if (stringBuilder == null) stringBuilder = new StringBuilder();
                    stringBuilder.Append(value, unprocessedIndex, iChar - unprocessedIndex);
                    AppendAsHex(stringBuilder, value[iChar]);
                    unprocessedIndex = iChar + 1;
                }
            }
            if (unprocessedIndex <= 0)
                return value;
            stringBuilder.Append(value, unprocessedIndex, value.Length - unprocessedIndex);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Encodes a character string for safe inclusion in HTML content.
        /// </summary>
        /// <remarks>
        /// If the string is empty or null it will be  returned unaltered.
        /// Encodes HTML entities in the string and encodes characters
        /// that directly map to Latin1 where expected by sloppy browsers.
        /// Does not encode carriage returns and line feeds.
        /// </remarks>
        /// <param name="value">string to encode</param>
        /// <returns>encoded string</returns>
        public static string HtmlEncode(string value)
        {
            if (String.IsNullOrEmpty(value))
                return value;

            int unprocessedIndex = 0;
            StringBuilder stringBuilder = null;

            // Each character either picks a replacement string for the shared append at the bottom
            // of the loop, or, for Latin-1 characters, is written directly inside the default
            // case. Both never happen for one character, because substitution stays null in the
            // default case.
            for (int index = 0; index < value.Length; index++)
            {
                string substitution;
                switch (value[index])
                {
                    case '<':
                        substitution = h.bz(146977029);
                        break;
                    case '>':
                        substitution = h.bz(146977032);
                        break;
                    case '\"':
                        substitution = h.bz(146977043);
                        break;
                    case '&':
                        substitution = h.bz(146977248);
                        break;
                    // Characters outside these four and outside 0xA0 to 0xFF are copied unchanged,
                    // including carriage returns, line feeds and code points above 0xFF.
                    default:
                        substitution = null;
                        // Latin1
                        if (value[index] >= 0xa0 && value[index] <= 0xff)
                        {
                            if (stringBuilder == null)
                                stringBuilder = new StringBuilder(value.Length);
                            stringBuilder.Append(value, unprocessedIndex, index - unprocessedIndex);
                            // these values correspond to Latin1 and don't need lookup tables
                            stringBuilder.Append(h.bz(146977268));
                            // The code is written in decimal between a fixed prefix and ';', so
                            // 'é' (233) becomes the prefix followed by "233;".
                            stringBuilder.Append(((uint)value[index]).ToString(NumberFormatInfo.InvariantInfo));
                            stringBuilder.Append(';');
                            unprocessedIndex = index + 1;
                        }
                        break;
                }
                if (substitution != null)
                {
                    if (stringBuilder == null)
                        stringBuilder = new StringBuilder(value.Length);
                    stringBuilder.Append(value, unprocessedIndex, index - unprocessedIndex);
                    stringBuilder.Append(substitution);
                    unprocessedIndex = index + 1;
                }
            }

            // A zero unprocessedIndex means no replacement happened, so the input string is
            // returned without a copy.
            if (unprocessedIndex <= 0)
                return value;

            stringBuilder.Append(value, unprocessedIndex, value.Length - unprocessedIndex);
            return stringBuilder.ToString();
        }
    }
}
