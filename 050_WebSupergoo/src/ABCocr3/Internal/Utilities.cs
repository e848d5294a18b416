/*
 * Static helpers for several separate jobs: character tests, replacing several characters at once,
 * and parsing with the invariant culture. They also parse and format PDF dates, search byte
 * buffers for ASCII text, print stream summaries for debugging, and read and write hex addresses.
 * The remaining helpers unescape separator-joined lists and convert COM-style arguments. Most
 * methods stand alone. ParsePdfDate uses IsParsedWhite, and both list unescapers go through
 * UnescapeString. ComToStringEnum chains ComToString into TryParseEnum. In the COM converters,
 * Type.Missing means "not supplied": they return false and leave the passed value untouched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace WebSupergoo.ABCocr3.Internal {
	internal static class Utilities {
		public static IntPtr MinusOnePtr {
			get {
				return new IntPtr(-1);
			}
		}

		public static int GetCode(string s) {
			// Packs the first four chars into one int, one per byte, so "abcd" gives 0x61626364; s
			// needs at least four chars.
			return (s[0] << 24) | (s[1] << 16) | (s[2] << 8) | (s[3]);
		}

		public static bool IsParsedWhite(char s) {
			// Space plus chars 9 to 13: tab, line feed, vertical tab, form feed and carriage
			// return.
			return s == ' ' || (s >= 9 && s <= 13);
		}

		public static bool IsTrimmed(char s) {
			switch (s) {
				case '\t':
				case '\n':
				case '\v':
				case '\f':
				case '\r':
				case ' ':
				case '\x00a0':
				case '\x3000':
				case '\xfeff':
					return true;
				default:
					// Also counts the U+2000 to U+200B range of spaces, including the zero-width
					// space.
					return (s >= '\x2000' && s <= '\x200b');
			}
		}

		public static string Replace(string s, char[] chars, char c) {
			int n = chars.Length;

			if (n <= 0) {
				return s;
			}

			if (n== 1) {
				return s.Replace(chars[0], c);
			}

			// The last and first matching positions bound the span the StringBuilder must scan.
			// For "a-b_c" with chars {'-','_'}, i=3 and j=1, so only indices 1 to 3 are touched,
			// giving "a b c".
			int i= s.LastIndexOfAny(chars);

			if (i < 0) {
				return s;
			}

			int j= s.IndexOfAny(chars, 0, i);

			if (j < 0) {
				// Only one match exists, so a single-char Replace of that char does the job.
				return s.Replace(s[i], c);
			}

			StringBuilder sb = new StringBuilder(s);
			int leng = i + 1 - j;

			for (int k= 0; k < n; k++) {
				sb.Replace(chars[k], c, j, leng);
			}

			return sb.ToString();
		}

		public static string ReplaceSubstring(string s, int start, int length, char[] chars, char c) {
			int n = chars.Length;

			if (n <= 0 || length <= 0 || start < 0 || start + length > s.Length) {
				return s.Substring(start, length);
			}

			if (n== 1) {
				return s.Substring(start, length).Replace(chars[0], c);
			}

			// Searches backward from the range's last index over length chars, so only matches
			// inside [start, start+length) are found.
			int i= s.LastIndexOfAny(chars, start + length - 1, length);

			if (i < 0) {
				return s.Substring(start, length);
			}

			int j= s.IndexOfAny(chars, start, (i) - start);

			if (j < 0) {
				return s.Substring(start, length).Replace(s[i], c);
			}

			// The builder holds only the substring, so j is shifted to be relative to it. For
			// s="xx-a_b", start=2 and length=4, the builder holds "-a_b", and i=4 and j=2 become a
			// span of 3 from 0, giving " a b".
			StringBuilder sb = new StringBuilder(s, start, length, length);
			length = i + 1 - j;
			j -= start;

			for (int k= 0; k < n; k++) {
				sb.Replace(chars[k], c, j, length);
			}

			return sb.ToString();
		}

		public static bool TryParseInt32(string s, out int i) {
			return int.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out i);
		}

		public static bool TryParseUInt32(string s, out uint i) {
			return uint.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out i);
		}

		public static bool TryParseEnum<T>(string s, KeyValuePair<string, T>[] ex, ref T enumVal) where T:struct, IConvertible {
			// Enum.IsDefined matches a name exactly. The loop then matches names ignoring case,
			// and ex supplies extra aliases, so numeric text matches only if an ex key equals it.
			if (Enum.IsDefined(typeof(T),s)) {
				enumVal = (T)Enum.Parse(typeof(T),s,true);
				return true;
			}

			int i;

			foreach(T loopEnum in System.Enum.GetValues(typeof(T))) {
				if (s.Equals(loopEnum.ToString(), StringComparison.OrdinalIgnoreCase)) {
					enumVal = loopEnum;
					return true;
				}
			}

			if (ex != null) {
				for (i= 0; i < ex.Length; i++) {
					if (s.Equals(ex[i].Key, StringComparison.OrdinalIgnoreCase)) {
						enumVal = ex[i].Value;
						return true;
					}
				}
			}

			return false;
		}

		public static DateTime ParsePdfDate(string s, bool utc) {
			// Empty strings give default(DateTime), as does any colon not preceded by a D.
			if (string.IsNullOrEmpty(s)) {
				return new DateTime();
			}

			int pt= 0;
			// The search starts at index 1, so a colon at index 0 is never checked. The check runs
			// before apostrophes become colons, which lets offsets such as +05'30' through.
			while ((pt= s.IndexOf(':', pt+1)) >= 1) {
				if (s[pt-1] != 'D') {
					return new DateTime();
				}
			}

			// Only the first "D:" is removed.
			int dp = s.IndexOf("D:", StringComparison.Ordinal);
			if (dp >= 0) {
				s = s.Remove(dp, 2);
			}

			// Apostrophes become colons and a trailing one is cut, so an offset such as +05'30' reads as +05:30.
			s= s.Replace('\'', ':').TrimEnd(':');

			// With a Z, anything after it may only be whitespace, digits or colons, and it is then
			// cut off. "20200102030405Z00:00" becomes "20200102030405", which is parsed with
			// AssumeUniversal below.
			int end = s.IndexOf('Z');
			if (end >= 0) {
				for (int i = end + 1; i < s.Length; i++) {
					if (!Utilities.IsParsedWhite(s[i])) {
						if (s[i] < '0' || s[i] > '9') {
							if (s[i] != ':') {
								return new DateTime();
							}
						}
					}
				}
				s = s.Substring(0, end);
			} else {
				string[] utc_formats = {
					"yyyy-MM-dd H':'mm':'ss'Z'", "yyyy-M-d H':'m':'s'Z'",
					"yyyy'-'MM'-'dd' 'H':'mm':'ss'Z'", "yyyy'-'M'-'d' 'H':'m':'s'Z'",
					"yyyy'-'MM'-'dd'T'H':'mm':'ss'Z'", "yyyy'-'M'-'d'T'H':'m':'s'Z'",
					"yyyyMMdd'T'HHmmss'Z'", "yyyyMdTHmsZ",
					"yyyyMMdd'T'HHmmss.FFFFFFFK", "yyyyMdTHms.FFFFFFFK",
					"yyyy", "yyyyM", "yyyyMM",
					"yyyyMd", "yyyyMdd", "yyyyMMd", "yyyyMMdd",
					"yyyyMdH", "yyyyMdHH", "yyyyMdHm", "yyyyMdHmm",
					"yyyyMdHms", "yyyyMdHmss", "yyyyMdHss",
					"yyyyMdHHmmss", "yyyyMdHHms", "yyyyMdHHmss",
					"yyyyMdHHmmss", "yyyyMMdHHmmss", "yyyyMMddHHmmss",
					"yyyyMMddHHmmsss"
				};
				DateTime ret;
				// AdjustToUniversal is added only when utc is false. Short numeric forms are
				// accepted here, so "2020" gives 1 January 2020 and "202003" gives 1 March 2020.
				if (DateTime.TryParseExact(s, utc_formats,
					DateTimeFormatInfo.InvariantInfo,
					utc ? (DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.NoCurrentDateDefault)
						: (DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.NoCurrentDateDefault | DateTimeStyles.AdjustToUniversal), out ret)) {
					return ret;
				}
			}

			string[] formats = {
				"yyyy-MM-dd H':'mm':'ss K", "yyyy-M-d H':'m':'s K",
				"yyyy'-'MM'-'dd' 'H':'mm':'ss K", "yyyy'-'M'-'d' 'H':'m':'s K",
				"yyyy'-'MM'-'dd'T'H':'mm':'ss K", "yyyy'-'M'-'d'T'H':'m':'s K",
				"yyyyMMdd'T'HHmmss K", "yyyyMdTHms K",
				"yyyyMMdd'T'HHmmss.FFFFFFFK", "yyyyMdTHms.FFFFFFFK",
				"yyyyMMddHHmmss", "yyyyMMddHHmmssK"
			};
			DateTime val;
			// When no format matches, TryParseExact leaves val as default(DateTime), which is
			// returned. "20200102030405+05:30" (from "D:20200102030405+05'30'") matches
			// "yyyyMMddHHmmssK".
			DateTime.TryParseExact(s, formats, CultureInfo.InvariantCulture,
				(end >= 0) ? (DateTimeStyles.AssumeUniversal | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.NoCurrentDateDefault)
					: (DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.NoCurrentDateDefault), out val);

			return val;
		}

		public static string FormatPdfDate(DateTime val) {
			switch (val.Kind) {
				case DateTimeKind.Utc: return string.Format(DateTimeFormatInfo.InvariantInfo,
					"{0:'D:'yyyyMMddHHmmss'Z'}", val);
				case DateTimeKind.Local:
					// The offset is local minus UTC. At +05:30 the output ends "+05'30'"; at
					// -03:30 both parts are negative, so Math.Abs gives "-03'30'". A zero offset
					// is written as Z.
					TimeSpan offset = val.Subtract(val.ToUniversalTime());
					return (offset == TimeSpan.Zero) ? string.Format(DateTimeFormatInfo.InvariantInfo,
						"{0:'D:'yyyyMMddHHmmss'Z'}", val)
						: string.Format(CultureInfo.InvariantCulture, "{0:'D:'yyyyMMddHHmmss}" + ((offset >= TimeSpan.Zero) ? '+' : '-') + "{1:00}'{2:00}'", val, Math.Abs(offset.Hours), Math.Abs(offset.Minutes));
				// Unspecified kind gets no zone suffix at all.
				default: return string.Format(DateTimeFormatInfo.InvariantInfo,
					"{0:'D:'yyyyMMddHHmmss}", val);
			}
		}

		public static bool StartsWith(byte[] buffer, string s) {
			if (buffer.Length < s.Length) {
				return false;
			}

			for (int i = 0; i < s.Length; i++) {
				// Each byte is compared with the char code, so a char above 255 never matches.
				if (buffer[i] != s[i]) {
					return false;
				}
			}

			return true;
		}

		public static int IndexOf(byte[] buffer, string s) {
			return IndexOf(buffer, s, 0, buffer.Length);
		}

		public static int IndexOf(byte[] buffer, string s, int start, int length) {
			// An empty s matches at 0, whatever start is.
			if (s.Length <= 0) {
				return 0;
			}

			if (length < s.Length) {
				return -1;
			}

			// end is one past the last position where s could begin. For buffer "xxabc" and s
			// "abc" with start 0 and length 5, end is 3; 'a' is found at 2, the rest matches, and
			// 2 is returned.
			int end = start + length - s.Length + 1;

			byte c = (byte) s[0];
			int index = Array.IndexOf<byte>(buffer, c, start, end - start);

			if (s.Length > 1) {
				while (index >= 0) {
					int i;
					for (i = 1; i < s.Length; i++) {
						if (buffer[index + i] != s[i]) {
							break;
						}
					}
					if (i >= s.Length) {
						return index;
					}

					// After a partial match the search for the first byte resumes one past the
					// failed position.
					index++;
					index = Array.IndexOf<byte>(buffer, c, index, end - index);
				}

				return -1;
			} else {
				return index;
			}
		}

		public static string FindFileExtension(string url) {
			// Returns the text after the last dot without the dot, or an empty string when there
			// is no dot.
			int i = url.LastIndexOf('.');

			if (i >= 0) {
				return url.Substring(i + 1);
			}

			return string.Empty;
		}

		public static string FindFileName(string url) {
			int i = url.LastIndexOf('\\');

			if (i >= 0) {
				return url.Substring(i + 1);
			}

			return url;
		}

		public static string FindURLFileName(string url) {
			int i = url.LastIndexOf('/');

			if (i >= 0) {
				return url.Substring(i + 1);
			}

			return url;
		}

		public static string ArraySummary(byte[] array) {
			MemoryStream stream = new MemoryStream(array);
			try {
				return StreamSummary(stream);
			} finally {
				stream.Dispose();
			}
		}

		public static string StreamSummary(Stream stream) {
			return Utilities.StreamSummary(stream, 16);
		}

		public static string StreamSummary(Stream stream, int once) {
			string sb;
			
			// The header shows the current position over the length. The first once bytes are
			// listed as decimals, read from offset 0, and the position is then restored; the
			// stream must be seekable. A 3-byte stream {1,2,3} at position 0 gives "stream,
			// length=0/3", then "{1,2,3} ? STREAM_END".
			long position = stream.Position;

			int data = 0;
			string ss = String.Empty;

			ss = String.Empty;
			sb = "stream, length=" + position.ToString() + "/" + stream.Length + "\n";

			stream.Position = 0;

			if (stream.Length < once) {
				once = (int) stream.Length;
			}

			for (int i = 1; i <= once; i++) {
				data = stream.ReadByte();
				ss+= data.ToString();
				if (i != once) {
					ss+= ",";
				}
			}

			stream.Position = position;

			if (once==stream.Length) {
				return sb + "\t{" + ss + "} ? STREAM_END\n";
			} else {
				return sb + "\t{" + ss + "} ...\n";
			}
		}

		/// <summary>
		/// An empty string means equal; otherwise it returns the two lengths, or the offset of the
		/// first differing byte. Positions are restored only when the streams are equal.
		/// </summary>
		public static string EqualStream(Stream stream1, Stream stream2) {
			if (stream1.Length != stream2.Length) {
				return "length not equal," + stream1.Length + " vs. " + stream2.Length + "\n";
			}

			long len;
			long pos1 = stream1.Position;
			long pos2 = stream2.Position;

			long length = stream1.Length;

			stream1.Position = stream2.Position = 0;

			for (len = 0; len < length; len++) {
				if (stream1.ReadByte() != stream2.ReadByte()) {
					return "not equal @" + len + "\n";
				}
			}

			stream1.Position = pos1;
			stream2.Position = pos2;

			return string.Empty;
		}

		public static string StreamToString(Stream stream, int codePage) {
			// A buffer sized to the full length is filled from the current position; the position
			// is then restored and the bytes are decoded with the given code page.
			long pos = stream.Position;

			byte[] array = new byte[stream.Length];

			stream.Read(array, 0, unchecked((int) stream.Length));

			stream.Position = pos;

			return Encoding.GetEncoding(codePage).GetString(array);
		}

		public static string GetAddressString(IntPtr ptr) {
			// Always 16 uppercase hex digits: 0x1A2B gives "0000000000001A2B", and -1 gives
			// "FFFFFFFFFFFFFFFF".
			return ((ulong) ptr.ToInt64()).ToString(@"X16", NumberFormatInfo.InvariantInfo);
		}

		public static bool ParseAddress(string s, int start, int length, out IntPtr ptr) {
			int end = start + length;
			if (s == null || start < 0 || length <= 0 || end > s.Length) {
				ptr = IntPtr.Zero;
				return false;
			} else {
				ulong r = 0;

				for (; start < end; start++) {
					char c = s[start];
					if (c >= '0' && c <= '9') {
						// Each hex digit shifts the total four bits left: "00FF" gives 255. Upper
						// and lower case are both accepted, and any other char fails the whole
						// parse.
						r = ((uint) (c - '0')) + 0x10 * r;
					} else if (c >= 'A' && c <= 'F') {
						r = ((uint) (c - 'A' + 10)) + 0x10 * r;
					} else if (c >= 'a' && c <= 'f') {
						r = ((uint) (c - 'a' + 10)) + 0x10 * r;
					} else {
						ptr = IntPtr.Zero;
						return false;
					}
				}

				ptr = new IntPtr(unchecked((long) r));
				return true;
			}
		}

		private static string UnescapeString(string arr, string arrSep, ref char[] chars) {
			if (arr.Length <= 0 || arr[0] != '\u001A') {
				return arr;
			}

			// The split array is created once and handed back through chars, so later items in the
			// same list reuse it.
			if (chars == null) {
				chars = new char[] { '\u001A' };
			}

			string[] arrTemp = arr.Split(chars);

			for (int j = 2; j < arrTemp.Length; j += 2) {
				arr = arrTemp[j];
				if (arr.Length <= 0) {
					arrTemp[j] = arrSep;
				} else {
					arrTemp[j] = "\u001A";
				}
			}

			return string.Concat(arrTemp);
		}

		public static string[] UnescapeStringToStringArray(string arr, string arrSep) {
			if (arr.Length <= 0) {
				return new string[0];
			}

			char[] chars = null;
			string[] arrTemp = arr.Split(arrSep[0]);

			for (int i = 0; i < arrTemp.Length; i++) {
				arrTemp[i] = UnescapeString(arrTemp[i], arrSep, ref chars);
			}

			return arrTemp;
		}

		public static void UnescapeStringToIntStringArray(string arr, string arrSep, out int[] arrInt, out string[] arrString) {
			string[] arrTemp = null;
			int n = 0;
			if (arr.Length > 0) {
				arrTemp = arr.Split(arrSep[0]);
				// Pieces alternate number and text, and an odd last piece is dropped. "3,abc,7,x"
				// gives [3,7] and ["abc","x"].
				n = arrTemp.Length / 2;
			}
			arrInt = new int[n];
			arrString = new string[n];

			if (n > 0) {
				char[] chars = null;
				for (int i = 0; i < n; i++) {
					try {
						// Text that isn't a number, including an empty piece, stores 0 instead.
						arrInt[i] = Convert.ToInt32(arrTemp[i * 2], CultureInfo.InvariantCulture);
					} catch (FormatException) {
						arrInt[i] = 0;
					}

					arrString[i] = UnescapeString(arrTemp[i * 2 + 1], arrSep, ref chars);
				}
			}
		}

		public static int[] StringToIntArray(string str) {
			if (str.Length <= 0) {
				return new int[0];
			}

			string[] arrTokens = str.Split(',');
			int count = arrTokens.Length;
			int[] arrInt = new int[count];

			for (int i = 0; i < count; i++) {
				try {
					// Unparsable or empty tokens become 0, so "1,,2" gives [1,0,2].
					arrInt[i] = Convert.ToInt32(arrTokens[i], CultureInfo.InvariantCulture);
				} catch (FormatException) {
					arrInt[i] = 0;
				}
			}

			return arrInt;
		}

		public static int[] StringParamToIntArray(string str) {
			// Spaces, commas and semicolons all separate values, and empty tokens are dropped, so
			// "1; 2,3" gives [1,2,3]. A bad token throws.
			string[] arrTokens = str.Split(new char[] {' ', ',', ';'}, StringSplitOptions.RemoveEmptyEntries);

			int[] arrInt = new int[arrTokens.Length];

			for (int i= 0; i < arrInt.Length; i++) {
				arrInt[i]= int.Parse(arrTokens[i], NumberFormatInfo.InvariantInfo);
			}

			return arrInt;
		}

		public static double[] StringParamToDoubleArray(string str) {
			string[] arrTokens = str.Split(new char[] {' ', ',', ';'}, StringSplitOptions.RemoveEmptyEntries);

			double[] arrDouble = new double[arrTokens.Length];

			for (int i= 0; i < arrDouble.Length; i++) {
				arrDouble[i]= double.Parse(arrTokens[i], NumberFormatInfo.InvariantInfo);
			}

			return arrDouble;
		}

		public static object[] ToObjectArray(Array a) {
			if (a == null) {
				return null;
			}
			// Each element is boxed into the object array; a null input gives null.
			object[] o = new object[a.Length];
			Array.Copy(a, o, a.Length);
			return o;
		}

		public static bool ComToInt32(object o, ref int val) {
			// Type.Missing returns false and leaves val unchanged; null sets val to zero and
			// returns true.
			if (o == Type.Missing) {
				return false;
			}

			if (o == null) {
				val= 0;
				return true;
			}

			IConvertible ic = o as IConvertible;
			if (ic == null) {
				return false;
			}

			// A failed conversion returns false with val unchanged: "12" gives 12, but "x" leaves
			// the earlier value.
			try {
				val = ic.ToInt32(CultureInfo.InvariantCulture);
				return true;
			} catch {
				// ignore
			}
			return false;
		}

		public static int ComToInt32(object o, int val) {
			// The passed value is the fallback: ComToInt32(Type.Missing, 5) and ComToInt32("x", 5)
			// both return 5.
			ComToInt32(o, ref val);
			return val;
		}

		public static bool ComToDouble(object o, ref double val) {
			if (o == Type.Missing) {
				return false;
			}

			if (o == null) {
				val= 0;
				return true;
			}

			IConvertible ic = o as IConvertible;
			if (ic == null) {
				return false;
			}

			try {
				// Parsed with the invariant culture, so "1.5" gives 1.5 whatever the thread
				// culture.
				val = ic.ToDouble(CultureInfo.InvariantCulture);
				return true;
			} catch {
				// ignore
			}
			return false;
		}

		public static double ComToDouble(object o, double val) {
			ComToDouble(o, ref val);
			return val;
		}

		public static bool ComToBoolean(object o, ref bool val) {
			if (o == Type.Missing) {
				return false;
			}

			if (o == null) {
				val = false;
				return true;
			}

			IConvertible ic = o as IConvertible;
			if (ic == null) {
				return false;
			}

			try {
				val = ic.ToBoolean(CultureInfo.InvariantCulture);
				return true;
			} catch {
				// ignore
			}
			return false;
		}

		public static bool ComToBoolean(object o, bool val) {
			ComToBoolean(o, ref val);
			return val;
		}

		public static bool ComToString(object o, ref string val) {
			if (o == Type.Missing) {
				return false;
			}

			if (o == null) {
				val= null;
				return true;
			}

			IConvertible ic = o as IConvertible;

			if (ic != null) {
				try {
					val= ic.ToString(CultureInfo.InvariantCulture);
					return true;
				} catch {
					// ignore
				}
			} else {
				// Used for non-IConvertible values: the invariant culture's formatter for the type
				// is tried if it is an ICustomFormatter. If both earlier routes fail, o.ToString()
				// is the last resort.
				ICustomFormatter f = CultureInfo.InvariantCulture.GetFormat(o.GetType()) as ICustomFormatter;

				if (f != null) {
					try {
						val= f.Format(null, o, CultureInfo.InvariantCulture);
						return true;
					} catch {
						// ignore
					}
				}
			}

			try {
				val= o.ToString();
				return true;
			} catch {
				// ignore
			}

			return false;
		}

		public static string ComToString(object o, string val) {
			ComToString(o, ref val);
			return val;
		}

		public static bool ComToStringEnum<T>(object o, KeyValuePair<string, T>[] ex, ref T val) where T:struct, IConvertible {
			string v= null;

			// Missing, null or empty input all fail, so val keeps its earlier value.
			return ComToString(o, ref v) && !String.IsNullOrEmpty(v) && TryParseEnum<T>(v,ex,ref val);
		}

		public static T ComToStringEnum<T>(object o, KeyValuePair<string, T>[] ex, T val) where T:struct, IConvertible {
			ComToStringEnum<T>(o,ex,ref val);
			return val;
		}
	}
}
