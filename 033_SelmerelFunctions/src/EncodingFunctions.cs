/*
 * Rule-callable functions that convert text between code pages, turn strings into byte arrays and
 * back, URL-escape and unescape strings, and compute MD5, SHA-256 and keyed HMAC-SHA256 digests.
 * GetEncoding is the shared resolver behind the conversion functions: a blank code page means
 * UTF-8, a number selects by code page number, and anything else selects by encoding name. The
 * hash functions encode their input as UTF-8 first and return lowercase hex or Base64.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Selmerel.Functions
{
	/// <summary>
	/// A list of functions to handling text encoding and hashing
	/// </summary>
	[RuleFunctionClass]
	public static class EncodingFunctions
	{
		[Function("Returns a string in the given encoding", ReturnDescription = "A new string in the given encoding")]
		[Category("Encoding")]
		[Parameter("str", "The string to convert")]
		[Parameter("fromCodePage", "The code page the string is currently encoded in.  Default is UTF-8")]
		[Parameter("toCodePage", "The code page to convert to.  Default is UTF-8")]
		public static string ConvertEncoding(string str, string fromCodePage, string toCodePage)
		{
			var fromEncoding = GetEncoding(fromCodePage);
			var toEncoding = GetEncoding(toCodePage);

			// Characters that the source encoding cannot represent go through that encoding's
			// fallback, which usually substitutes them, so the round trip can change the text. A
			// null str throws from GetBytes.
			var strBytes = fromEncoding.GetBytes(str);
			// Re-encodes the bytes, so the character count stays the same but the byte count can
			// change. For example, "é" is two bytes in UTF-8 and one byte in code page 1252.
			var encodedBytes = System.Text.Encoding.Convert(fromEncoding, toEncoding, strBytes);

			return toEncoding.GetString(encodedBytes);
		}

		/// <summary>
		/// Resolves a code page argument: "  " gives UTF-8, "1252" parses as a number, and "utf-16"
		/// resolves by name. An unknown number or name throws from Encoding.GetEncoding. Only
		/// encodings the runtime knows resolve, and ReadFileTextImp's provider registration widens
		/// that set process-wide.
		/// </summary>
		internal static Encoding GetEncoding(string codePage)
		{
			var encoding = default(Encoding);
			var codePageInt = 0;

			if (string.IsNullOrWhiteSpace(codePage))
			{
				encoding = System.Text.Encoding.UTF8;
			}
			else if (Int32.TryParse(codePage, out codePageInt))
			{
				encoding = System.Text.Encoding.GetEncoding(codePageInt);
			}
			else
			{
				encoding = System.Text.Encoding.GetEncoding(codePage);
			}

			return encoding;
		}

		[Function("Returns an array of bytes.  Good as an intermediate structure to be used with other functions", ReturnDescription = "A byte array in the given encoding")]
		[Category("Encoding")]
		[Parameter("str", "The string to convert")]
		[Parameter("codePage", "The code page the string is currently encoded in.  Default is UTF-8")]
		public static byte[] ToBytes(string str, string codePage)
		{
			// Whitespace-only input gives an empty array rather than the bytes of its spaces.
			if (string.IsNullOrWhiteSpace(str))
			{
				return Array.Empty<byte>();
			}

			var encoding = GetEncoding(codePage);

			return encoding.GetBytes(str);
		}

		[Function("Returns a string by reading a byte array in a specified encoding", ReturnDescription = "A new string")]
		[Category("Encoding")]
		[Parameter("bytes", "The raw byte array containing a textual value")]
		[Parameter("codePage", "The code page the byte array is currently encoded in.  Default is UTF-8")]
		public static string FromBytes(byte[] bytes, string codePage)
		{
			// Null bytes throw from GetString, because there is no empty-input guard here.
			var encoding = GetEncoding(codePage);

			return encoding.GetString(bytes);
		}

		[Function("Returns a string by replacing invalid characters with valid ones for use in a URL", ReturnDescription = "An escaped string for used in a URL")]
		[Category("Encoding")]
		[Parameter("str", "The raw string to encode")]
		public static string UrlEncode(string str)
		{
			// Check if string contains spaces as HttpUtility.UrlEncode replaces spaces with the + sign instead of the proper %20 (empty) escape code for spaces.
			if (string.IsNullOrWhiteSpace(str) || !str.Contains(' '))
			{
				// This branch is reached for null, whitespace-only or space-free input.
				// HttpUtility emits lowercase escapes such as "%2f" and turns "  " into "++". Null
				// comes back as null.
				return HttpUtility.UrlEncode(str);
			}
			else
			{
				// A string containing a space gets uppercase escapes here, so "a b/c" becomes
				// "a%20b%2Fc".
				return System.Uri.EscapeDataString(str);
			}
		}

		[Function("Returns a string by replacing escaped characters with resolved ones from a URL", ReturnDescription = "An unescaped string from a URL")]
		[Category("Encoding")]
		[Parameter("str", "The escaped string to decode")]
		public static string UrlDecode(string str)
		{
			// WebUtility.UrlDecode also turns '+' into a space, so output from either UrlEncode
			// branch decodes back.
			return System.Net.WebUtility.UrlDecode(str);
		}

		[Function("Computes the MD5 hash of a text value", ReturnDescription = "MD5 hash of the input string")]
		[Category("Encoding")]
		[Parameter("str", "The raw string to hash")]
		public static string ComputeMd5(string str)
		{
			// Null or empty input returns an empty string and is never hashed.
			if (string.IsNullOrEmpty(str))
				return string.Empty;

			using (var md5 = MD5.Create())
			{
				byte[] inputBytes = Encoding.UTF8.GetBytes(str);
				byte[] hashBytes = md5.ComputeHash(inputBytes);

				StringBuilder sb = new StringBuilder();
				// The 16-byte digest becomes 32 lowercase hex characters, two per byte.
				foreach (byte b in hashBytes)
				{
					sb.Append(b.ToString("x2"));
				}

				return sb.ToString();
			}
		}

		[Function("Returns a hashed representation of a given string using a key", ReturnDescription = "A base 64 encoded value")]
		[Category("Encoding")]
		[Parameter("str", "The raw string to use as the input")]
		[Parameter("key", "The secret key used to compute the hash")]
		public static string ComputeHash(string str, string key)
		{
			return ComputeHash(str, key, false);
		}

		[Function("Returns a hashed representation of a given string using a key", ReturnDescription = "A base 64 encoded value or a string representation of the value")]
		[Category("Encoding")]
		[Parameter("str", "The raw string to use as the input")]
		[Parameter("key", "The secret key used to compute the hash")]
		[Parameter("hex", "the string returned would be in hex format.")]
		public static string ComputeHash(string str, string key, bool hex)
		{
			// The key is checked before the input, so an empty key throws even when str is empty.
			if (string.IsNullOrEmpty(key))
				throw new CPFunctionException(Localizable.Messages.KeyCannotBeNullOrEmpty.Text);

			// Null or empty input is returned as it is, not hashed.
			if (string.IsNullOrEmpty(str))
				return str;

			var hmac = new HMACSHA256();
			// The key is taken as its UTF-8 bytes, so the same text gives the same key.
			hmac.Key = Encoding.UTF8.GetBytes(key);

			if (hex)
			{
				var bytes = hmac.ComputeHash(Encoding.UTF8.GetBytes(str.ToCharArray()));
				// The 32-byte HMAC-SHA256 output becomes 64 lowercase hex characters.
				var sb = new StringBuilder(bytes.Length * 2);
				foreach (byte b in bytes)
				{
					sb.AppendFormat("{0:x2}", b);
				}

				return sb.ToString();
			}

			// The Base64 form of the 32-byte digest is 44 characters, ending in one '=' pad.
			return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(str.ToCharArray())));
		}

		[Function("Returns a SHA-256 representation of a given string", ReturnDescription = "A SHA-265 hash of the input string")]
		[Category("Encoding")]
		[Parameter("str", "The raw string to use as the input")]
		public static string ComputeSHA256(string str)
		{
			// Null or empty input is returned unchanged instead of being hashed.
			if (string.IsNullOrEmpty(str))
				return str;

			var sha = SHA256.Create();

			var bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(str.ToCharArray()));

			// The 32-byte digest becomes 64 lowercase hex characters.
			var sb = new StringBuilder(bytes.Length * 2);
			foreach (byte b in bytes)
			{
				sb.AppendFormat("{0:x2}", b);
			}
			return sb.ToString();
		}

		// http://msdn.microsoft.com/en-us/library/w1sw53zc.aspx
		// http://msdn.microsoft.com/en-us/library/bb078937.aspx
		// http://rosettacode.org/wiki/URL_encoding
		private static readonly Regex asteriskPtn = new Regex(Regex.Escape("*"));
		private static readonly Regex pct7EPtn = new Regex("%7[e|E]");
		private static readonly Regex pctSingleQuotePtn = new Regex(Regex.Escape("'"));
		private static readonly Regex exlamationPoint = new Regex(Regex.Escape("!"));

		/// <summary>
		/// Regex.Replace substitutes every match of the pattern, not just the first one.
		/// </summary>
		private static string ReplaceAll(string input, Regex pattern, string replaceWith)
		{
			return pattern.Replace(input, replaceWith);
		}
	}
}
