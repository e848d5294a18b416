using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Functions
{
	/// <summary>
	/// Provides tools to manipulate and retrieve information about strings
	/// including parsing and copying substrings, padding and trimming.
	/// </summary>
	[RuleFunctionClass]
	public static class StringFunctions
	{				
		/// <summary>
		/// Returns true if the specified string is a valid element name.
		/// </summary>
		[Function("Returns true if the specified string is a valid object or element name")]
		[Category("String")]
		[Parameter("name", "Name to check IsValid.")]
		public static bool IsValidName(string name)
		{
			if (String.IsNullOrEmpty(name))
			{
				return false;
			}

			// A name must begin with a letter or an underscore, so a leading digit is rejected
			// even though digits are allowed afterwards.
			if (!Char.IsLetter(name[0]) && name[0] != '_')
			{
				return false;
			}

			// The limit is 256 characters. Every character must be a letter, a digit or an
			// underscore.
			return name.Length <= 256 && name.All(c => Char.IsLetterOrDigit(c) || c == '_');
		}

		/// <summary>
		/// Gets length of the specified string.
		/// </summary>
		/// <returns>Get the length of the specified string. Returns zero if string is null.</returns>
		[Function("Gets the number of characters in the specified string.", ReturnDescription
			="Returns the number of characters in the specified string.")]
		[Category("String")]
		[Parameter("str", "String whose length will be returned.")]
		public static long Length(string str)
		{
			// A null string counts as length 0 instead of throwing.
			return str?.Length ?? 0;
		}

		/// <summary>
		/// Centers the specified string by padding it on both sides up to the given length.
		/// </summary>
		/// <returns>Returns the centered string. If the string is null, not shorter than length or length is negative, the string is returned unchanged.</returns>
		[
		Function("Gets length of the specified string.", ReturnDescription
			="Returns an integer representing the number of characters in the specified string. Returns zero if string is null."),
		Category("String"),
		Parameter("str", "String which will be centered."),
		Parameter("length", "Length of the output string."),
		]
		public static string Center(string str, long? length)
		{
			if (str == null || str.Length >= length || length < 0)
			{
				return str;
			}

			// The extra pad character goes on the left. For "ab" centered to 7, 5 characters are
			// padded: PadLeft(7 - 2 = 5) gives "   ab", then PadRight(7) gives "   ab  ".
			long noOfCharsToPad =  length.GetValueOrDefault() - str.Length;
			return str.PadLeft(Convert.ToInt32(length) - Convert.ToInt32(noOfCharsToPad / 2))
				.PadRight(Convert.ToInt32(length.GetValueOrDefault()));
		}

		/// <summary>
		/// Removes all leading white spaces from the string argument.
		/// </summary>
		/// <returns>Returns a copy of string after removing all leading white spaces including space, new line, tab, and linefeed characters.</returns>
		[Function("Removes any leading white spaces from the string argument. Whitespaces include space, new line, tab, and linefeed characters.", 
			ReturnDescription="Returns a string after removing any leading white space characters from the specified string.")]
		[Category("String")]
		[Parameter("str","String which will be trimmed.")]
		public static string TrimStart(string str)
		{
			return str?.TrimStart();
		}

		/// <summary>
		/// Removes all trailing white spaces from the string argument.
		/// </summary>
		/// <returns>Returns a copy of string after removing all trailing white spaces including space, new line, tab, and linefeed characters.</returns>
		[Function("Removes any trailing white spaces from the string argument. Whitespaces include space, new line, tab, and linefeed characters.", 
			ReturnDescription="Returns a string after removing any trailing white space characters from the specified string.")]
		[Category("String")]
		[Parameter("str", "String which will be trimmed.")]
		public static string TrimEnd(string str)
		{
			return str?.TrimEnd();
		}

		/// <summary>
		/// Removes all leading and trailing white spaces from the string argument.
		/// </summary>
		/// <returns>Returns a copy of string after removing all trailing and leading white spaces including space, new line, tab, and linefeed characters.</returns>
		[
		Function("Removes any leading and trailing white spaces from the string argument. Whitespaces include space, new line, tab, and linefeed characters.", 
			ReturnDescription="Returns a string after removing any leading and trailing white space characters from the specified string."),
		Category("String"),
		Parameter("str", "String which will be trimmed."),
		]
		public static string Trim(string str)
		{
			return str?.Trim();
		}
		
		/// <summary>
		/// Converts given string into upper case.
		/// </summary>
		/// <param name="str">String to convert.</param>
		/// <returns>Returns an uppercase representation of the specified string.</returns>
		[
		Function("Converts string into uppercase characters.", 
			ReturnDescription="Returns an uppercase representation of the specified string."),
		Category("String"),
		Parameter("str", "String which will be converted."),
		]
		public static string ToUpper(string str)
		{
			return str?.ToUpper();
		}		
		
		/// <summary>
		/// Converts given string into lower case.
		/// </summary>
		/// <param name="str">String to convert.</param>
		/// <returns>Returns an lowercase representation of the specified string.</returns>
		[
		Function("Converts the string argument into lowercase characters.", 
			ReturnDescription="Returns a lowercase representation of the specified string."),
		Category("String"),
		Parameter("str", "String which will be converted."),
		]
		public static string ToLower(string str)
		{
			return str?.ToLower();
		}
		/// <summary>
		/// Converts given string into proper case.
		/// </summary>
		/// <param name="str">String to convert.</param>
		/// <returns>Returns an proper case representation of the specified string.</returns>
		[
		Function("Converts the string argument into proper case capitalizing first letter of each word.", 
			ReturnDescription="Returns a proper case representation of the specified string."),
		Category("String"),
		Parameter("str", "String which will be converted."),
		]
		public static string ToProper(string str)
		{
			// The string is lowercased first because ToTitleCase leaves words that are all
			// capitals unchanged. The result depends on the current culture.
			return str == null ? null : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str.ToLower());
		}	

		/// <summary>
		/// Gets the leftmost characters from the string.
		/// </summary>
		/// <param name="str">String from which to retrieve.</param>
		/// <param name="noOfChars">Number of characters to retrieve.</param>
		/// <returns>Returns the leftmost noOfChars from the string. If the string is smaller than noOfChars, the entire string is returned.</returns>
		[
		Function("Gets the leftmost characters from the specified string.",
			ReturnDescription="Returns the leftmost noOfChars from the string. If the string is smaller than noOfChars, the entire string is returned."),
		Category("String"),
		Parameter("str", "String whose part will be returned"),
		Parameter("noOfChars", "Maximum number of characters to return."),
		]
		public static string Left(string str, long? noOfChars)
		{
			// A null or negative count is treated as 0, which gives an empty string for a non-null
			// input.
			noOfChars = Math.Max(0, noOfChars.GetValueOrDefault());

			return (str?.Length < noOfChars) ? str : str?.Substring(0, Convert.ToInt32(noOfChars));
		}

		/// <summary>
		/// Gets the leftmost characters from the specified string.
		/// </summary>
		/// <param name="str">String from which to retrieve.</param>
		/// <param name="lookFor">Text to look for, in the string. Extraction starts before this text.</param>
		/// <returns>If the string is found, returns all the characters to the left of it. Otherwise, it returns an empty string.</returns>
		[
		Function("Searches str for lookFor and, if found, returns all characters before it.", 
			ReturnDescription="If the string is found, returns all the characters to the left of specified string. Otherwise, returns an empty string."),
		Category("String"),
		Parameter("str", "String that will be searched and whose part will be returned"),
		Parameter("noOfChars", "String to search for."),
		]
		public static string LeftOf(string str, string lookFor, bool isCaseSensitive = true)
		{
			if (String.IsNullOrEmpty(str))
			{
				return String.Empty;
			}
			// An empty lookFor returns the whole string, not an empty one.
			if (String.IsNullOrEmpty(lookFor))
			{
				return str;
			}

            var comparison = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison;
            int index = str.IndexOf(lookFor, comparison);
			if (index > 0)
			{
				return str.Substring(0, index);
			}
			return String.Empty;
		}

		/// <summary>
		/// Gets the rightmost characters from the string.
		/// </summary>
		/// <param name="str">String from which to retrieve.</param>
		/// <param name="noOfChars">Number of characters to retrieve.</param>
		/// <returns>Returns rightmost noOfChars of string. If string is smaller than noOfChars, the entire string is returned.</returns>
		[
		Function("Gets rightmost noOfChars from the specified string.", 
			ReturnDescription="Returns rightmost noOfChars of string. If string is smaller than noOfChars, the entire string is returned."),
		Category("String"),
		Parameter("str", "String whose part will be returned"),
		Parameter("noOfChars", "Maximum number of characters to return."),
		]
		public static string Right(string str, long? noOfChars)
		{
			noOfChars = Math.Max(0, noOfChars.GetValueOrDefault());
			return str?.Length < noOfChars ? str : str?.Substring(str.Length - Convert.ToInt32(noOfChars));
		}

		/// <summary>
		/// Gets the rightmost characters from the string.
		/// </summary>
		/// <param name="str">String from which to retrieve.</param>
		/// <param name="lookFor">Text to look for, in the string. Extraction ends before this text.</param>
		/// <returns>Returns all characters of the string to right it string searchFor was found. If searchFor was not found, an empty string is returned.</returns>
		[
		Function("Searches str for lookFor and, if found, returns all characters after it.", 
			ReturnDescription="if the string is found, returns all the characters to the right of the specified string. Otherwise, returns an empty string."),
		Category("String"),
		Parameter("str", "String that will be searched and whose part will be returned"),
		Parameter("noOfChars", "String to search for."),
		]
		public static string RightOf(string str, string lookFor, bool isCaseSensitive = true)
		{
			if (String.IsNullOrEmpty(str))
			{
				return String.Empty;
			}
			// An empty lookFor returns the whole string. A match that ends the string gives an
			// empty result.
			if (String.IsNullOrEmpty(lookFor))
			{
				return str;
			}

            var comparison = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison;
            int index = str.IndexOf(lookFor, comparison);
			if (index < 0  || index + lookFor.Length == str.Length)
			{
				return String.Empty;
			}
			return str.Substring(index + lookFor.Length);
		}

		/// <summary>
		/// Gets a specified part of string.
		/// </summary>
		/// <param name="str">String from which to retrieve.</param>
		/// <param name="startAt">Position from which to start reading in string.</param>
		/// <param name="noOfChars">Number of characters to retrieve.</param>
		/// <returns>Returns a string of characters the string beginning at startPos and of maximum length equal to noOfChars. If startAt is greater than or equal to string length, empty string is returned. This function is identical to Substring and is retained for backward compatibility.  </returns>
		[
		Function("Gets part of the string starting at startAt.", 
			ReturnDescription="Returns a string of characters the string beginning at startPos and of maximum length equal to noOfChars. If startAt is greater than or equal to string length, empty string is returned. This function is identical to Substring and is retained for backward compatibility."),
		Category("String"),
		Parameter("str", "String whose part will be returned"),
		Parameter("startAt", "Start position of the string to return."),
		Parameter("noOfChars", "Maximum number of characters to return."),
		]
		public static string Mid(string str, long? startAt, long? noOfChars)
		{
			return Substring(str, startAt, noOfChars);
		}

		/// <summary>
		/// Gets a specified part of string.
		/// </summary>
		/// <param name="str">String from which to retrieve.</param>
		/// <param name="startAt">Position from which to start reading in string.</param>
		/// <param name="noOfChars">Number of characters to retrieve.</param>
		/// <returns>Returns a string of characters the string beginning at startPos and of maximum length equal to noOfChars. If startAt is greater than or equal to string length, empty string is returned</returns>
		[
		Function("Gets part of the string starting at startAt.", 
			ReturnDescription="Returns a string of characters the string beginning at startPos and of maximum length equal to noOfChars. If startAt is greater than or equal to string length, empty string is returned"),
		Category("String"),
		Parameter("str", "String whose part will be returned"),
		Parameter("startAt", "Start position of the string to return."),
		Parameter("noOfChars", "Maximum number of characters to return."),
		]
		public static string Substring(string str, long? startAt, long? noOfChars)
		{
			if (str ==null || startAt < 0 || startAt >= str.Length)
			{
				return String.Empty;
			}

			if ((startAt + noOfChars > str.Length) || (noOfChars < 0))
			{
				return str.Substring(Convert.ToInt32(startAt));
			}
			return str.Substring(Convert.ToInt32(startAt), Convert.ToInt32(noOfChars));
		}

		/// <summary>
		/// Determines whether one string occurs within another.
		/// </summary>
		/// <param name="str1">String to search for.</param>
		/// <param name="str2">String to search in.</param>
		/// <returns>Returns true if str1 occurs in str2. Returns false if it does not or if either string is null.</returns>
		[
		Function("Gets part of the string starting at startAt.", 
			ReturnDescription="Returns a string of characters the string beginning at startPos and of maximum length equal to noOfChars. If startAt is greater than or equal to string length, empty string is returned"),
		Category("String"),
		Parameter("str1", "String to search for"),
		Parameter("str2", "String to search in."),
		]
		public static bool IsSubstringOf(string str1, string str2 )
		{
			if ( str1 == null || str2 == null)
			{
				return false;
			}

			return str2.Contains(str1);
		}
		/// <summary>
		/// Gets a specified part of string.
		/// </summary>
		/// <param name="str">String from which to retrieve.</param>
		/// <param name="startAt">Position from which to start reading in string.</param>		
		/// <returns>Returns a string of characters the string beginning at startPos and of maximum length equal to noOfChars. If startAt is greater than or equal to string length, empty string is returned This function is identical to Substring and is retained for backward compatibility.  </returns>
		[
		Function("Gets all characters starting with startAt position.", 
			ReturnDescription="Returns a string of characters from the string beginning at startAt. If startAt is greater than or equal to string length, empty string is returned. This function is identical to Substring and is retained for backward compatibility."),
		Category("String"),
		Parameter("str", "String whose part will be returned"),
		Parameter("startAt", "Start position of the string to return."),
		]
		public static string Mid(string str, long? startAt)
		{
			return Substring(str, startAt);
		}

		/// <summary>
		/// Gets a specified part of string.
		/// </summary>
		/// <param name="str">String from which to retrieve.</param>
		/// <param name="startAt">Position from which to start reading in string.</param>
		/// <returns>Returns a string of characters from the string beginning at startAt. If startAt is greater than or equal to string length, empty string is returned.  </returns>
		[
		Function("Gets all characters from the specified string beginning with startAt position.", 
			ReturnDescription="Returns a string of characters from the string beginning at startAt. If startAt is greater than or equal to string length, empty string is returned."),
		Category("String"),
		Parameter("str", "String whose part will be returned"),
		Parameter("startAt", "Start position of the string to return."),
		]
		public static string Substring(string str, long? startAt)
		{
			return str == null || startAt < 0 || startAt >= str.Length ? String.Empty : str.Substring(Convert.ToInt32(startAt));
		}

		/// <summary>
		/// Aligns the given string to the left by padding it with spaces on the right.
		/// </summary>
		/// <param name="str">String to align.</param>
		/// <returns>Copy of str padded to the specified length. The original string is returned if it is not shorter than length.</returns>
		[
		Function("Pads a string to the right.",
			ReturnDescription="Returns the characters in string aligned to the left. Length of string is equal to specified in the outputLength argument. This method does not truncate the original string so if the original string is larger than outputLength, the entire original string is returned."),
		Category("String"),
		Parameter("str", "String which will be left-aligned."),
		Parameter("length", "Length of the output string."),
		]
		public static string LeftAlign(string str, long? length)
		{
			// The string is never truncated. A null length makes the comparison false, so str is
			// returned unchanged.
			return str != null && str.Length < length ? str.PadRight(Convert.ToInt32(length.GetValueOrDefault())) : str;
		}

		/// <summary>
		/// Aligns the given string to the right by padding it with spaces on the left.
		/// </summary>
		/// <param name="str">String to align.</param>
		/// <returns>Copy of str padded to the specified length. The original string is returned if it is not shorter than length.</returns>
		[
		Function("Pads a string to the left with spaces.", 
			ReturnDescription="Returnss the characters in string aligned to the right. Length of string is equal to outputLength size. This method does not truncate the original string so if the original string is larger than outputLength, the entire original string is returned."),
		Category("String"),
		Parameter("str", "String which will be right-aligned."),
		Parameter("length", "Length of the output string."),
		]
		public static string RightAlign(string str, long? length)
		{
			// The string is never truncated. A null length makes the comparison false, so str is
			// returned unchanged.
			return str != null && str.Length < length ? str.PadLeft(Convert.ToInt32(length.GetValueOrDefault())) : str;
		}

		/// <summary>
		/// Pads the given string on the right with the specified character.
		/// </summary>
		/// <param name="str">String to pad.</param>
		/// <returns>Copy of str padded on the right to the specified length.</returns>
		[
		Function("Pads a string to the right with the specified character.", 
			ReturnDescription="Returnss the characters in string padded to the right. Length of string is equal to length size. This method does not truncate the original string so if the original string is larger than outputLength, the entire original string is returned."),
		Category("String"),
		Parameter("str", "String which will be padded to right."),
		Parameter("length", "Length of the output string."),
		Parameter("padChar", "A character string whose first character will be used to pad the string."),
		]
		public static string PadRight(string str, string padChar, long? length)
		{			
			// Only the first character of padChar is used. An empty or null padChar pads with
			// spaces.
			char c = (string.IsNullOrEmpty(padChar)) ? ' ' : padChar[0];
			// A null or empty str still yields a string of length pad characters, never null.
			return (!string.IsNullOrEmpty(str)) ? str.PadRight((int)length.GetValueOrDefault(), c) :
												  string.Empty.PadRight((int)length.GetValueOrDefault(), c);
		}

		/// <summary>
		/// Pads the given string on the left with the specified character.
		/// </summary>
		/// <param name="str">String to pad.</param>
		/// <returns>Copy of str padded on the left to the specified length.</returns>
		[
		Function("Pads a string to the left with the specified character.", 
			ReturnDescription="Returnss the characters in string padded to the right. Length of string is equal to length size. This method does not truncate the original string so if the original string is larger than outputLength, the entire original string is returned."),
		Category("String"),
		Parameter("str", "String which will be padded to left."),
		Parameter("length", "Length of the output string."),
		Parameter("padChar", "A character string whose first character will be used to pad the string."),
		]
		public static string PadLeft(string str, string padChar, long? length)
		{
			char c = (string.IsNullOrEmpty(padChar)) ? ' ' : padChar[0];
			return (!string.IsNullOrEmpty(str)) ? str.PadLeft((int)length.GetValueOrDefault(), c) : 
												  string.Empty.PadLeft((int)length.GetValueOrDefault(), c);
		}		

		/// <summary>
		/// Searches integer representing the starting position of searchFor, in searchIn.
		/// </summary>
		/// <param name="lookFor">String to search for.</param>
		/// <param name="lookIn">String to search in.</param>
		/// <returns>Returns an integer representing the starting position of lookFor, in lookIn. 
		/// If lookFor was not found in lookIn, -1 is returned.</returns>
		[
		Function("Searches the string specified in lookFor in the lookIn string.", 
			ReturnDescription="Returns an integer representing the starting position of lookFor, in lookIn. if lookFor was not found in lookIn or either lookFor or lookIn is null, -1 is returned."),
		Category("String"),
		Parameter("lookFor", "String to search for."),
		Parameter("lookIn", "String to search in."),
		Parameter("isCaseSensitive", "Is Case Sensitive"),
		]
		public static long Find(string lookFor, string lookIn, bool isCaseSensitive = true)
		{
			// An empty lookFor gives -1 here, whereas string.IndexOf would report 0.
			if (string.IsNullOrEmpty(lookFor) || string.IsNullOrEmpty(lookIn))
			{
				return -1;
			}

            var comparison = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison;
            return lookIn.IndexOf(lookFor, comparison);
		}

		/// <summary>
		/// Searches integer representing the starting position of searchFor, in searchIn.
		/// </summary>
		/// <param name="lookIn">String to search in.</param>
		/// <param name="lookFor">String to search for.</param>
		/// <returns>Returns an integer representing the starting position of lookFor, in lookIn. 
		/// If lookFor was not found in lookIn, -1 is returned.</returns>
		[
		Function("Searches the string specified in lookFor in the lookIn string.", 
			ReturnDescription="Returns an integer representing the starting position of lookFor, in lookIn. if lookFor was not found in lookIn or either lookFor or lookIn is null, -1 is returned."),
		Category("String"),
		Parameter("lookIn", "String to search in."),
		Parameter("lookFor", "String to search for."),
		Parameter("isCaseSensitive", "Is Case Sensitive"),
		]
		public static long IndexOf(string lookIn, string lookFor, bool isCaseSensitive = true)
		{
			return Find(lookFor, lookIn, isCaseSensitive);
		}

		/// <summary>
		/// Searches integer representing the starting position of lookFor, in lookIn.
		/// </summary>
		/// <param name="lookFor">String to search for.</param>
		/// <param name="lookIn">String to search in.</param>
		/// <returns>Returns an integer representing the starting position of lookFor, in lookIn. 
		/// If lookFor was not found in lookIn, -1 is returned.</returns>
		[
		Function("Searches the lookIn string for the last occurrence of the string specified.", 
			ReturnDescription="Returns an integer representing the starting position of lookFor, in lookIn. if lookFor was not found in lookIn or either lookFor or lookIn is null, -1 is returned."),
		Category("String"),
		Parameter("lookFor", "String to search for."),
		Parameter("lookIn", "String to search in."),
		]
		public static long FindLast(string lookFor, string lookIn, bool isCaseSensitive = true)
		{
			// An empty lookFor gives -1 here, whereas LastIndexOf would report a match.
			if (string.IsNullOrEmpty(lookFor) || string.IsNullOrEmpty(lookIn))
			{
				return -1;
			}

            var comparison = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison;
            return lookIn.LastIndexOf(lookFor, comparison);
		}
		
		/// <summary>
		/// Gets a value indicating whether lookFor string exist in lookIn string..
		/// </summary>
		/// <param name="lookFor">String to search for.</param>
		/// <param name="lookIn">String to search in.</param>
		/// <returns>Returns true if lookFor exists in lookIn. Otherwise returns false.</returns>
		[Function("Determines whether lookFor string exist in lookIn string.",
				  ReturnDescription="Returns true if lookFor exists in lookIn. Otherwise returns false.")]
		[Category("String")]
		[Parameter("lookFor", "String to search for.")]
		[Parameter("lookIn", "String to search in.")]
		public static bool Contains(string lookFor, string lookIn)
		{
		    return lookIn != null && lookFor != null && lookIn.Contains(lookFor);
		}
		
	
		/// <summary>
		/// Gets a value indicating whether lookFor string exist in lookIn string..
		/// </summary>
		/// <param name="charsToLookFor">String to search for.</param>
		/// <param name="lookIn">String to search in.</param>
		/// <returns>Returns true if any character in charsToLookFor exists in lookIn. Otherwise returns false.</returns>
		[
		Function("Determines whether any character in charsToLookFor exist in lookIn string.",
				 ReturnDescription="Returns true if any character in charsToLookFor exists in lookIn. Otherwise returns false.")]
		[Category("String")]
		[Parameter("charsToLookFor", "String to search for.")]
		[Parameter("lookIn", "String to search in.")]
		public static bool ContainsAnyChar(string charsToLookFor, string lookIn)
		{
			return lookIn != null &&
					charsToLookFor != null &&
					lookIn.IndexOfAny(charsToLookFor.ToCharArray(), 0) >= 0;
		}
				
		/// <summary>
		/// Searches integer representing the starting position of lookFor, in lookIn, starting at startAt.
		/// </summary>
		/// <param name="lookFor">String to search for.</param>
		/// <param name="lookIn">String to search in.</param>
		/// <param name="startAt">Position to start searching at. Zero indicates the first position.</param>
		/// <returns>Returns an integer representing the starting position of lookFor, in lookIn. 
		/// If lookFor was not found in lookIn, -1 is returned.</returns>
		[
		Function("Searches an integer representing the starting position of lookFor, in lookIn, starting at startAt.", 
			ReturnDescription="Returns an integer representing the starting position of lookFor, in lookIn. if lookFor was not found in lookIn or either lookFor or lookIn is null, -1 is returned."),
		Category("String"),
		Parameter("lookFor", "String to search for."),
		Parameter("lookIn", "String to search in."),
		Parameter("startAt", "Position to start searching at. Zero indicates the first position."),
		]
		public static int Find(string lookFor, string lookIn, int startAt, bool isCaseSensitive = true)
		{
	        var comparison = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison;
			if (string.IsNullOrEmpty(lookFor) || string.IsNullOrEmpty(lookIn))
			{
				return -1;
			}

			// A start at or past the end gives -1 before IndexOf is called, which would otherwise
			// throw for a start beyond the length.
			if (startAt >= lookIn.Length)
			{
				return -1;
			}
			
			return lookIn.IndexOf(lookFor, Convert.ToInt32(startAt), comparison);
		}
		
		/// <summary>
		/// Removes numberOfCharacters characters starting with startPosition from the given string.
		/// </summary>
		/// <param name="str">Input string</param>
		/// <param name="startAt">Position of the first character to be removed.</param>
		/// <param name="noOfChars">Number of characters to be removed.</param>
		/// <returns>Returns the resulting string after removing the specified characters. </returns>
		[Function("Removes numberOfCharacters characters starting with startPosition from the given string.", 
			ReturnDescription="Returns the resulting string after removing the specified characters. "),
		Category("String"),
		Parameter("str", "Input string"),
		Parameter("startAt", "Position of the first character to be removed."),
		Parameter("noOfChars", "Number of characters to be removed."),
		]
		public static string RemoveAt(string str, long? startAt, long? noOfChars)
		{
			if (string.IsNullOrEmpty(str) || startAt < 0 || noOfChars < 0)
			{
				return str;
			}
			if (str.Length <= startAt)
			{
				return str;
			}

			// When the range runs past the end, everything from startAt onward is dropped. For
			// example, RemoveAt("abcdef", 2, 10) gives "ab".
			return (str.Length < (startAt + noOfChars)) ?
				str.Substring(0, Convert.ToInt32(startAt)) :
				str.Substring(0, Convert.ToInt32(startAt)) + str.Substring(Convert.ToInt32(startAt) + Convert.ToInt32(noOfChars));
		}

		/// <summary>
		/// Replaces lookFor in str.
		/// </summary>
		/// <param name="str">String in which the characters will be replaced.</param>
		/// <param name="lookFor">The string that will be searched.</param>
		/// <param name="replaceWith">String that will replace the searched screen.</param>
		/// <returns>Returns the string after removing the specified string. If no occurrence of specified string is found, the original string is returned.</returns>
		[
		Function("Replaces all occurrences of lookFor with replaceWith.", 
			ReturnDescription="Returns the string after removing the specified string. If no occurrence of specified string is found, the original string is returned."),
		Category("String"),
		Parameter("str", "String in which the characters will be replaced."),
		Parameter("lookFor", "The string that will be searched."),
		Parameter("replaceWith", "String that will replace the searched screen."),
		]
		public static string ReplaceAll(string str, string lookFor, string replaceWith)
		{
			if (string.IsNullOrEmpty(lookFor) || string.IsNullOrEmpty(str))
			{
				return str;
			}

			// A null replacement is treated as empty, so every match is simply deleted.
			if (replaceWith == null)
			{
				replaceWith = string.Empty;
			}

			return str.Replace(lookFor, replaceWith);
		}

		/// <summary>
		/// Replaces lookFor in str.
		/// </summary>
		/// <param name="str">String in which the characters will be replaced.</param>
		/// <param name="lookFor">The string that will be searched.</param>
		/// <param name="replaceWith">String that will replace the first occurrence of searched string.</param>
		/// <returns>Returns the resulting string after removing the first occurrence of specified string. If the specified string is not found, the original string is returned. </returns>
		[
		Function("Replaces first occurrence of lookFor with replaceWith.",
			ReturnDescription="Returns the resulting string after removing the first occurrence of specified string. If the specified string is not found, the original string is returned."),
		Category("String"),
		Parameter("str", "String in which the characters will be replaced."),
		Parameter("lookFor", "The string that will be searched."),
		Parameter("replaceWith", "String that will replace the searched screen."),
		]
		public static string ReplaceFirst(string str, string lookFor, string replaceWith, bool isCaseSensitive = true)
		{
			if (string.IsNullOrEmpty(lookFor) || string.IsNullOrEmpty(str))
			{
				return str;
			}
			if (replaceWith == null)
			{
				replaceWith = string.Empty;
			}
			
            var comparison = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison;
            int index = str.IndexOf(lookFor, comparison);
			if (index < 0)
			{
				return str;
			}

			return str.Substring(0, index) + replaceWith + str.Substring(index + lookFor.Length);
		}

		/// <summary>
		/// Replaces lookFor in str.
		/// </summary>
		/// <param name="str">String in which the characters will be replaced.</param>
		/// <param name="lookFor">The string that will be searched.</param>
		/// <param name="replaceWith">String that will replace the searched screen.</param>
		/// <returns>Returns the resulting string after removing the last occurrence of the specified string. If the specified string is not found, the original string is returned.</returns>
		[
		Function("Replaces the last occurrence of lookFor with replaceWith.", 
			ReturnDescription="Returns the resulting string after removing the last occurrence of the specified string. If the specified string is not found, the original string is returned."),
		Category("String"),
		Parameter("str", "String in which the characters will be replaced."),
		Parameter("lookFor", "The string that will be searched."),
		Parameter("replaceWith", "String that will replace the searched screen."),
		]
		public static string ReplaceLast(string str, string lookFor, string replaceWith, bool isCaseSensitive = true)
		{
			if (string.IsNullOrEmpty(lookFor) || string.IsNullOrEmpty(str))
			{
				return str;
			}
			if (replaceWith == null)
			{
				replaceWith = string.Empty;
			}
			
            var comparison = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison;
            int index = str.LastIndexOf(lookFor, comparison);
			if (index < 0)
			{
				return str;
			}

			return str.Substring(0, index) + replaceWith + str.Substring(index + lookFor.Length);
		}
		
		/// <summary>
		/// Inserts a string at a specified position within the string. If the position is >= string length, string is appended. 
		/// </summary>
		/// <param name="insertInto">String in which the other string will be inserted.</param>
		/// <param name="insertString">String which will be inserted</param>
		/// <param name="position">Position at which the string will be inserted.</param>
		/// <returns>Returns the resulting string after the insertion.</returns>
		[
		Function("Inserts a string at a specified position within the string. If the position is >= string length, string is appended.",
			ReturnDescription="Returns the resulting string after the insertion."),
		Category("String"),
		Parameter("insertInto", "String in which the other string will be inserted."),
		Parameter("insertString", "String which will be inserted."),
		Parameter("position", "Position at which the string will be inserted."),
		]
		public static string Insert(string insertInto, string insertString, long? position)
		{
			// A negative position or nothing to insert leaves the target unchanged.
			if (string.IsNullOrEmpty(insertString) || position < 0)
			{
				return insertInto;
			}
			if (string.IsNullOrEmpty(insertInto))
			{
				return insertString;
			}
			
			// Positions at or past the end append the text and never throw.
			if (position >= insertInto.Length)
			{
				return insertInto + insertString;
			}

			return insertInto.Substring(0, Convert.ToInt32(position)) + insertString + insertInto.Substring(Convert.ToInt32(position.GetValueOrDefault()));
		}
		
		/// <summary>
		/// Determines whether a string starts with a given value.
		/// </summary>
		/// <param name="str">String that will be search.</param>
		/// <param name="value">Value that will be searched.</param>
		/// <returns>Returns true if str starts with value. Otherwise returns false.</returns>
		[Function("Determines whether a string starts with a given value.",
				 ReturnDescription="Returns true if str starts with value. Otherwise returns false.")]
		[Category("String")]
		[Parameter("str", "String that will be search")]
		[Parameter("value", "Value that will be searched")]
		public static bool StartsWith(string str, string value)
		{
			// An empty value gives false here, whereas string.StartsWith would give true.
			return (!string.IsNullOrEmpty(str)) && (!string.IsNullOrEmpty(value)) && str.StartsWith(value);
		}
		
		/// <summary>
		/// Determines whether a string ends with a given value.
		/// </summary>
		/// <param name="str">String that will be search.</param>
		/// <param name="value">Value that will be searched.</param>
		/// <returns>Returns true if str ends with value. Otherwise returns false.</returns>
		[Function("Determines whether a string ends with a given value.",
				 ReturnDescription="Returns true if str ends with value. Otherwise returns false.")]
		[Category("String")]
		[Parameter("str", "String that will be search")]
		[Parameter("value", "Value that will be searched")]
		public static bool EndsWith(string str, string value)
		{
			// An empty value gives false here, whereas string.EndsWith would give true.
			return (!string.IsNullOrEmpty(str)) && (!string.IsNullOrEmpty(value)) && str.EndsWith(value);
		}
		
		/// <summary>
		/// Removes all leading and trailing white space characters from the given string as well as removing any duplicate white space characters within the string.
		/// </summary>
		/// <param name="str">String to convert.</param>
		/// <returns>Returns the resulting string after removing all leading, trailing, and consecutive white space 
		/// characters including space, new line, tab, and linefeed characters.</returns>
		[
		Function("Removes all leading and trailing white space characters from the string as well as removes any duplicate white space characters within the string. White space characters include space, tab, return, and linefeed characters.", 
			ReturnDescription="Returns the resulting string after removing all leading, trailing, and consecutive white space characters."),
		Category("String"),
		Parameter("str", "String that will be compacted"),
		]
		public static string Compact(string str)
		{
			return (string.IsNullOrEmpty(str)) ? str : Selmerel.Core.StringExtensionMethods.Compact(str);
		}
		
		/// <summary>
		/// Removes all occurrences of any character specified in charsToRemove parameter.
		/// </summary>
		/// <param name="str">String to remove characters from</param>
		/// <param name="charsToRemove">String containing characters to be removed. 
		/// Any character found in this string will be removed from str.</param>
		/// <returns>Returns resulting string after removing the specified characters.</returns>
		[
		Function("Removes all occurrences of any character specified in charsToRemove parameter.", 
			ReturnDescription="Returns resulting string after removing the specified characters."),
		Category("String"),
		Parameter("str", "String to remove characters from"),
		Parameter("charsToRemove", "String containing characters to be removed. Any character found in this string will be removed from str."),
		]
		public static string RemoveChars(string str, string charsToRemove)
		{
			// Null stays null while an empty string stays empty, so callers keep the difference.
			if (str == null)
			{
				return null;
			}
			if (string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}
			if (string.IsNullOrEmpty(charsToRemove))
			{
				return str;
			}
			
			StringBuilder sb = new StringBuilder(str.Length);
			foreach (char c in str.Where(c => charsToRemove.IndexOf(c) < 0))
			{
				sb.Append(c);
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// Reverses the given string.
		/// </summary>
		/// <param name="str">String to reverse</param>
		/// <returns>Returns resulting string that has been flipped.</returns>
		[
		Function("Reverses all characters in a string so that the original text is mirrored.", 
			ReturnDescription="Returns resulting string that has been flipped."),
		Category("String"),
		Parameter("str", "String to reverse"),
		]
		public static string Reverse(string str)
		{
			// A null, empty or whitespace-only string is returned as it is. The reversal works on
			// UTF-16 chars.
			if (string.IsNullOrWhiteSpace(str))
			{
				return str;
			}
			char[] ch = str.ToCharArray();
			Array.Reverse(ch);
			return new string(ch);
		}
		/// <summary>
		/// Gets a string containing all numeric characters in the given string.
		/// </summary>
		/// <param name="str">String to remove non-numeric characters from.</param>
		/// <returns>Returns a string containing all digits in str.</returns>
		[
		Function("Removes all occurrences of non-numeric characters and returns all digits in str.", 
			ReturnDescription="Returns a string containing all numeric characters in the string."),
		Category("String"),
		Parameter("str", "String to remove non-numeric characters from."),
		]
		public static string GetDigits(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder(str.Length);
			// char.IsDigit accepts Unicode decimal digits, not only 0 to 9.
			foreach (char c in str.Where(char.IsDigit))
			{
				sb.Append(c);
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// Gets the line feed character.
		/// </summary>
		/// <returns>Single line feed character in a string.  Appears empty. </returns>
		[
		Function("Gets the line feed character.", 
			ReturnDescription="Single line feed character in a string.  Appears empty."),
		Category("String"),
		]
		public static string GetLineFeed()
		{
			return "\n";
		}

		/// <summary>
		/// Concatenates the elements of a specified array;
		/// </summary>
		/// <param name="strArray">The array of strings to concatenate. Elements can be objects or arrays.</param>
		/// <returns>Returns a string that consists of values from the Array parameter concatenated.</returns>
		[
		Function("Concatenates two strings and returns the result.", 
			ReturnDescription="Returns the concatenated string.", IsVariableLengthArgs=true),
		Category("String"),
		Parameter("strArray", "String Array"),
		]
		public static string Concatenate(params object[] strArray)
		{
			StringBuilder sb = new StringBuilder();
			// Null arguments are skipped. Other objects are appended using their ToString text.
			foreach (object item in strArray.Where(item => item != null))
			{
				sb.Append(item);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Concatenates two strings.
		/// </summary>
		/// <param name="str1">First string.</param>
		/// <param name="str2">Second string.</param>
		/// <returns>Returns the concatenated string.</returns>
		[
		Function("Concatenates two strings and returns the result.", 
			ReturnDescription="Returns the concatenated string."),
		Category("String"),
		Parameter("str1", "First string"),
		Parameter("str2...", "Second...nth strings"),
		]
		public static string Concatenate(string str1, string str2)
		{
			// Null on either side counts as empty, so the result is never null.
			return (str1 ?? string.Empty) + (str2 ?? string.Empty);
		}

		/// <summary>
		/// Capitalizes the first letter of every word in the given string.
		/// </summary>
		/// <param name="str">String to convert</param>
		/// <returns>>Returns resulting string which is proper case.</returns>
		[
		Function("Capitalizes first letter of each word and returns the resulting string."),
		Parameter("str", "String to convert"),
		Category("String"),
		]
		public static string Proper(string str)
		{
			return (string.IsNullOrEmpty(str)) ? str : Selmerel.Core.StringExtensionMethods.Proper(str);
		}

		/// <summary>
		/// Splits a string into multiple parts.
		/// </summary>
		/// <param name="str">String to split.</param>
		/// <param name="separator">Separator split character.</param>
		/// <returns>Returns an instance of the class StringParts containing the individual string parts.</returns>
		[
		Function("Splits a string into multiple parts along the separator string.", 
			ReturnDescription="Returns a structure containing individual string parts. This function returns up to 10 parts."),
		Category("String"),
		Parameter("str", "String to split."),
		Parameter("separator", "Separator for parsing the string."),
		]
		public static StringParts SplitString(string str, string separator)
		{
			StringParts parts = new StringParts();

			// With nothing to split, Part1 carries the input (even null) and TotalParts keeps its
			// default value.
			if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(separator))
			{
				parts.Part1 = str;
				return parts;
			}
			string[] strSeparatorArgs = new string[] { separator };
			return SplitString(str, strSeparatorArgs, parts);
		}

		/// <summary>
		/// Splits a string into multiple parts.
		/// </summary>
		/// <param name="str">String to split.</param>
		/// <param name="separator">Separator split character.</param>
		/// <returns>Returns an array containing the individual string parts.</returns>
		[
		Function("Splits a string into multiple parts along the separator string.", 
			ReturnDescription="Returns a structure containing individual string parts. This function returns a record for each part."),
		Category("String"),
		Parameter("str", "String to split."),
		Parameter("separator", "Separator for parsing the string."),
		]
		public static string[] SplitStringMultipleRecords(string str, string separator)
		{
			return SplitStringMultipleRecordsImp(str, new[] {separator});
		}

		private static string[] SplitStringMultipleRecordsImp(string str, params string[] separator)
		{
			var emptyResult = Array.Empty<string>();

			if (string.IsNullOrEmpty(str))
			{
				return emptyResult;
			}

			// Null and empty separators are dropped. If none remain, an empty array is returned
			// rather than the whole string.
			string[] strSeparatorArgs = BuildSeparatorArray(separator);
			if (strSeparatorArgs.Length == 0)
			{
				return emptyResult;
			}
			
			return str.Split(strSeparatorArgs, StringSplitOptions.None);
		}

		[
		Function("Returns text of the specified pages from the string.",
			ReturnDescription="Returns the text of the specified pages.", IsVariableLengthArgs = true),
		Parameter("str", "String from which pages must be obtained."),
		Parameter("pageNumbers", "Page numbers to return. If not specified, all pages are returned. Page numbers can be 1-based or negative, where -1 is the last page. Ranges can be specified like '1-3'."),
		]
		public static string GetPageText(string str, params object[] pageNumbers)
		{
			var pages = GetPages(str, pageNumbers);

			// The pages are joined with the same form-feed separator that GetPages splits on, so
			// the result can be split into pages again.
			return string.Join("\f", pages.Select(page => page.Text));
		}

		/// <summary>
		/// Splits a string into pages along the page break character.
		/// </summary>
		/// <param name="str">String to split.</param>
		/// <param name="pageNumbers">Page numbers to return. All pages are returned if none is given.</param>
		/// <returns>Returns the requested pages in page order.</returns>
		[
			Function("Splits a string into multiple parts along the page break character.",
				ReturnDescription="Returns a structure containing individual pages. This function returns a record for each page.", IsVariableLengthArgs = true),
			Parameter("str", "String to split."),
			Parameter("pageNumbers", "Page numbers to return. If not specified, all pages are returned. Page numbers can be 1-based or negative, where -1 is the last page. Ranges can be specified like '1-3'."),
			Category("String"),
		]
		public static Page[] GetPages(string str, params object[] pageNumbers)
		{
			if (string.IsNullOrWhiteSpace(str))
			{
				return Array.Empty<Page>();
			}

			// Pages are numbered from 1 in the order their form feeds appear. A string with no
			// form feed is a single page 1.
			var pages = str.Split('\f')
				.Select((page, index) => new Page
				{
					PageNumber = index + 1,
					Text = page
				})
				.ToArray();
			
			if (pageNumbers.Length == 0)
			{
				return pages;
			}

			// Only runs when numbers were given. An empty argument list returns every page above,
			// while numbers that all fall out of range return no pages.
			var numbers = GetPageNumbers(pageNumbers, pages.Length);

			return pages.Where(page => numbers.Contains(page.PageNumber)).ToArray();
			
			static int[] GetPageNumbers(object[] pageNumbers, int totalPages)
			{
				var numbers = new System.Collections.Generic.List<int>();
				foreach (var item in pageNumbers)
				{
					switch (item)
					{
						case string s:
						{
							var range = s.Split('-');
							// A lone negative number such as "-1" also splits into two parts here,
							// but the empty first part fails to parse, so it falls through to the
							// single-number branch below.
							if (range.Length == 2 && int.TryParse(range[0], out int start) && int.TryParse(range[1], out int end))
							{
								numbers.AddRange(Enumerable.Range(start, end - start + 1));
							}
							else if (int.TryParse(s, out int num))
							{
								numbers.Add(num);
							}
							break;
						}
						case long l:
							numbers.Add((int)l);
							break;
						case int i:
							numbers.Add(i);
							break;
					}
				}
				// negative indices are e.g. -1 -> last page, -2 second to last, etc.
				numbers = numbers.Select(n => n < 0 ? totalPages + n + 1 : n)
					// remove non-existent pages
					.Where(n => n > 0 && n <= totalPages)
					// remove duplicates and sort
					.Distinct().OrderBy(n => n).ToList();
				return numbers.ToArray();
			}
		}

		[
			Function("Adds line numbers to the string.",
				ReturnDescription="Returns the string with line numbers."), Category("String"),
			Parameter("str", "String to add line numbers to."),
		]
		public static string AddLineNumbers(string str)
		{
			if (string.IsNullOrWhiteSpace(str))
			{
				return str;
			}

			var lines = str.Split(new[] { "\n"}, StringSplitOptions.None);
			// The number column width comes from the largest line number. With 12 lines every
			// number is padded to 2 digits, as in " 1: ".
			var maxLineNumberLength = (lines.Length).ToString().Length;
			return string.Join("\n", lines.Select((line, index) => 
				((index + 1).ToString().PadLeft(maxLineNumberLength) + ": " + line)));
		}
		
		/// <summary>
		/// Splits a string into multiple parts.
		/// </summary>
		/// <param name="str">String to split.</param>
		/// <param name="separator1">Separator split character.</param>
		/// <param name="separator2">Separator split character.</param>
		/// <returns>Returns an array containing the individual string parts.</returns>
		[
		Function("Splits a string into multiple parts along the specified separator strings.", 
			ReturnDescription="Returns a structure containing individual string parts. This function returns a record for each part."),
		Category("String"),
		Parameter("str", "String to split."),
		Parameter("separator1", "Separator string 1 for parsing the string."),
		Parameter("separator2", "Separator string 2 for parsing the string."),
		]
		public static string[] SplitStringMultipleRecords(string str, string separator1, string separator2)
		{
			return SplitStringMultipleRecordsImp(str, new[] { separator1, separator2 });
		}

		/// <summary>
		/// Splits a string into multiple parts.
		/// </summary>
		/// <param name="str">String to split.</param>
		/// <param name="separator1">Separator split character.</param>
		/// <param name="separator2">Separator split character.</param>
		/// <param name="separator3">Separator split character.</param>
		/// <returns>Returns an array containing the individual string parts.</returns>
		[
		Function("Splits a string into multiple parts along the specified separator strings.", 
			ReturnDescription="Returns a structure containing individual string parts. This function returns a record for each part."),
		Category("String"),
		Parameter("str", "String to split."),
		Parameter("separator1", "Separator string 1 for parsing the string."),
		Parameter("separator2", "Separator string 2 for parsing the string."),
		Parameter("separator3", "Separator string 3 for parsing the string."),
		]
		public static string[] SplitStringMultipleRecords(string str, string separator1, string separator2, string separator3)
		{
			return SplitStringMultipleRecordsImp(str, new[] { separator1, separator2, separator3 });
		}

		/// <summary>
		/// Splits a string into multiple parts.
		/// </summary>
		/// <param name="str">String to split.</param>
		/// <param name="separator1">First separator split character.</param>
		/// <param name="separator2">Second separator split character.</param>
		/// <returns>Returns an instance of the class StringParts containing the individual string parts.</returns>
		[
		Function("Splits a string into multiple parts along the specified separator strings.", 
			ReturnDescription="Returns a structure containing individual string parts. This function returns up to 10 parts."),
		Category("String"),
		Parameter("str", "String to split."),
		Parameter("separator1", "Separator string 1 for parsing the string."),
		Parameter("separator2", "Separator string 2 for parsing the string."),
		]
		public static StringParts SplitString(string str, string separator1, string separator2)
		{
			return SplitString(str, separator1, separator2, null);
		}

		/// <summary>
		/// Splits a string into multiple parts.
		/// </summary>
		/// <param name="str">String to split.</param>
		/// <param name="separator1">First separator split character.</param>
		/// <param name="separator2">Second separator split character.</param>
		/// <param name="separator3">Second separator split character.</param>
		/// <returns>Returns an instance of the class StringParts containing the individual string parts.</returns>
		[
		Function("Splits a string into multiple parts along the specified separator strings.", 
			ReturnDescription="Returns a structure containing individual string parts. This function returns up to 10 parts."),
		Category("String"),
		Parameter("str", "String to split."),
		Parameter("separator1", "Separator string 1 for parsing the string."),
		Parameter("separator2", "Separator string 2 for parsing the string."),
		Parameter("separator3", "Separator string 3 for parsing the string."),
		]
		public static StringParts SplitString(string str, string separator1, string separator2, string separator3)
		{
			StringParts parts = new StringParts();

			string [] strSeparatorArgs = BuildSeparatorArray(separator1, separator2, separator3);
			// Separators are filtered before this check, so three null separators return the input
			// in Part1 unsplit.
			if (string.IsNullOrEmpty(str) || strSeparatorArgs.Length == 0)
			{
				parts.Part1 = str;
				return parts;
			}

			return SplitString(str, strSeparatorArgs, parts);
		}
		
		/// <summary>
		/// Counts the occurrences of lookFor in lookIn.
		/// </summary>
		/// <param name="lookFor">String to search for.</param>
		/// <param name="lookIn">String to search in.</param>
		/// <returns>Returns an integer representing the number of occurrences of 
		/// searchFor in searchIn.</returns>
		[
		Function("Searches the string specified in lookFor in the lookIn string.", 
			ReturnDescription="Returns an integer representing the number of occurrences of lookFor in lookIn."),
		Category("String"),
		Parameter("lookFor", "String to search for."),
		Parameter("lookIn", "String to search in."),
		]
		public static long GetFindCount(string lookFor, string lookIn, bool isCaseSensitive = true)
		{
			if (string.IsNullOrEmpty(lookIn) || string.IsNullOrEmpty(lookFor))
			{
				return 0;
			}

			int count = 0;
			int pos = 0;
            var comparison = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison;
			// Counts matches that do not overlap, because the search resumes after the end of each
			// match. For example, "aa" in "aaaa" counts 2, not 3.
			while (pos + lookFor.Length <= lookIn.Length)
			{
				int index = lookIn.IndexOf(lookFor, pos, comparison);
				if (index < 0)
				{
					break;
				}
				++count;
				pos = index + lookFor.Length;
			}
			return count;
		}

		private static string[] BuildSeparatorArray(params string[] separatorArgs)
		{
			return separatorArgs.Where(separator => !String.IsNullOrEmpty(separator)).ToArray();
		}
		
		[Function("Surrounds the specified string with CDATA XML envelope. Use this function to surround a string when mapping as CDATA to XML destination.",
				  ReturnDescription="Returns the given string surrounded by CDATA envelope.")]
		[Parameter("str", "String to surround with CDATA envelope.")]
		[Category("String")]
		public static string AddCDATAEnvelope(string str)
		{
			// str is inserted as is, so any "]]>" inside it is not escaped. A null str gives an
			// empty CDATA section.
			return string.Format("<![CDATA[{0}]]>", str);
		}
		
		private static StringParts SplitString(string str, string[] separators, StringParts parts)
		{			
			// The split is capped at 10 pieces, so the tenth piece keeps the rest of the string,
			// separators included. TotalParts is therefore never more than 10.
			string[] splitStr = str.Split(separators, 10, StringSplitOptions.None);			
			if (splitStr.Length == 0)
			{
				return parts;
			}
			
			if (splitStr.Length != 0)
			{
				parts.Part1 = splitStr[0];
				// LastPart is the final piece after the cap, so when there are 10 pieces it is the
				// same as Part10.
				parts.LastPart = splitStr[splitStr.Length - 1];
				parts.TotalParts = splitStr.Length;
			}
			if (splitStr.Length > 1)
			{
				parts.Part2 = splitStr[1];
			}
			if (splitStr.Length > 2)
			{
				parts.Part3 = splitStr[2];
			}
			if (splitStr.Length > 3)
			{
				parts.Part4 = splitStr[3];
			}
			if (splitStr.Length > 4)
			{
				parts.Part5 = splitStr[4];
			}
			if (splitStr.Length > 5)
			{
				parts.Part6 = splitStr[5];
			}
			if (splitStr.Length > 6)
			{
				parts.Part7 = splitStr[6];
			}
			if (splitStr.Length > 7)
			{
				parts.Part8 = splitStr[7];
			}
			if (splitStr.Length > 8)
			{
				parts.Part9 = splitStr[8];
			}
			if (splitStr.Length > 9)
			{
				parts.Part10 = splitStr[9];
			}

			return parts;
		}

		[Function("Retrieves the specified token in a string delimited by 'delimiter'.")]
		[Category("String")]
		[Parameter("str", "a string ")]
		[Parameter("delimiter", "Delimited string(delimiter)")]
		public static string GetToken(string str, string delimiter, int tokenIndex)
		{
			if (string.IsNullOrWhiteSpace(str))
			{
				return str;
			}
			
			string[] tokens = str.Split(new string[] { delimiter}, StringSplitOptions.None);

			// A negative index counts from the end. With tokens a, b and c, -1 becomes 3 - 1 = 2
			// and gives "c".
			if(tokenIndex < 0) tokenIndex = tokens.Length + tokenIndex;

			// An index past either end gives an empty string, not null.
			if (tokenIndex >= tokens.Length || tokenIndex < 0)
			{
				return string.Empty;
			}
			return tokens[tokenIndex];
		}
		
		[Function("Checks whether specified character is alphabetic.")]
		[Parameter("str", "String containing the character to test")]
		[Parameter("index", "Numerical position of the character in the string to test.  If not given, index at zero is presumed.")]
		[Category("String")]
		public static bool IsAlpha(string str, int index = 0)
		{
			// A null or whitespace-only string, or an index out of range, gives false.
			return (!string.IsNullOrWhiteSpace(str) && str.Length > index && index >= 0 ? char.IsLetter(str[index]) : false);
		}
		
		[Function("Checks whether specified character is an white space.")]
		[Parameter("str", "String containing the character to test")]
		[Parameter("index", "Numerical position of the character in the string to test.  If not given, index at zero is presumed.")]
		[Category("String")]
		public static bool IsBlank(string str, int index = 0)
		{
			return (!string.IsNullOrEmpty(str) && str.Length > index && index >= 0 ? char.IsWhiteSpace(str[index]) : false);
		}
		
		[Function("Checks whether specified character is uppercase alphabetic.")]
		[Parameter("str", "String containing the character to test")]
		[Parameter("index", "Numerical position of the character in the string to test.  If not given, index at zero is presumed.")]
		[Category("String")]
		public static bool IsUpper(string str, int index = 0)
		{
			return (!string.IsNullOrWhiteSpace(str) && str.Length > index && index >= 0 ? char.IsUpper(str[index]) : false);
		}

		[Function("Checks whether specified character is lowercase alphabetic.")]
		[Parameter("str", "String containing the character to test")]
		[Parameter("index", "Numerical position of the character in the string to test.  If not given, index at zero is presumed.")]
		[Category("String")]
		public static bool IsLower(string str, int index = 0)
		{
			return (!string.IsNullOrWhiteSpace(str) && str.Length > index && index >= 0 ? char.IsLower(str[index]) : false);
		}

		[Function("Returns ASCII value of the specified character")]
		[Category("String")]
		[Parameter("str", "Character for ASCII value ")]
		public static int Asc(string str, int index = 0)
		{
			// Returns the UTF-16 code of the character, or 0 for a blank string or an index out of
			// range.
			return (!string.IsNullOrWhiteSpace(str) && index >=0 && index < str.Length ? str[index] : 0);
		}
		
		[Function("Returns a single-character string that contains the character representing the specified ASCII value")]
		[Category("String")]
		[Parameter("asciiValue", "Ascii value to be converted into string. ")]
		public static string Chr(int asciiValue )
		{
			// The value is cast straight to a UTF-16 char, so it is not limited to the ASCII
			// range.
			return new string(((char) asciiValue), 1);	
		}
		
		[Function("Removes specified characters from the given string.")]
		[Parameter("str", "The string containing characters to remove.")]
		[Parameter("startPosition", "Position in string from where to start removing characters")]
		[Parameter("countToRemove", "Position in string that marks the end of the substring being removed")]
		[Category("String")]
		public static string RemoveChars(string str, int startPosition, int countToRemove)
		{
			// A count of 0, a blank string, or a position out of range returns the input
			// unchanged.
			return (string.IsNullOrWhiteSpace(str) || startPosition < 0 || startPosition >= str.Length || countToRemove == 0 ?
						str :	
						str.Substring(0, startPosition) + ( countToRemove < (str.Substring(startPosition)).Length ? (str.Substring(startPosition)).Substring(countToRemove) : string.Empty) );						
		}

		[Function("Returns a string repeating the input string a 'count' number of times.")]
		[Parameter("str", "The string to repeat")]
		[Parameter("count", "The number of times to repeat")]
		[Parameter("delimiter", "Delimiter to add after each instance")]
		[Category("String")]
		public static string Repeat(string str, int count, string delimiter = null)
		{
			if (str == null) return null;			
			StringBuilder sb = new StringBuilder();
			for (int n = 0; n < count; n++)
			{
				// The delimiter goes only between copies, never after the last one. A count of 0
				// or less gives an empty string.
				if (n != 0 && delimiter != null) sb.Append(delimiter);
				sb.Append(str);
			}
			return sb.ToString();
		}

		[Function("Returns text for the specified line from a multi-line string.")]
		[Category("String")]
		[Parameter("text", "Multiline String")]
		[Parameter("lineIndex", "Index of line")]
		public static string TextLine(string text, int lineIndex)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			// "\r\n" is listed first so that a CRLF pair counts as one line break and does not
			// leave an empty line between.
			string[] lines = text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
			// An index out of range gives null here, unlike GetToken, which gives an empty string.
			if (lineIndex < 0 || lineIndex >= lines.Length) return null;
			return lines[lineIndex];
		}
		
		[Function("Returns a string enveloped between'start' string and 'end' string. If 'end' is ommitted, string starting after 'start' is returned.")]
		[Parameter("str", "The string to search in")]
		[Parameter("start", "The beginning part of the string to search for")]
		[Parameter("end", "The optional ending of the string to search for")]
		[Parameter("isCaseSensitive", "True to match")]
		[Category("String")]
		public static string Extract(string str, string start, string end = null, bool isCaseSensitive = true)
		{
		    var comparison = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison;
            return Extract(str, start, end, comparison);
		}
		
		[Function("Splits a string into a maximum 'maxTokens' tokens delimited by 'delimiter'.  Returns token at index 'returnToken' counting from the left.")]
		[Parameter("str", "The string to be broken into tokens")]
		[Parameter("maxTokens", "The maximum number of tokens to split the string into.  -1 is taken to be unlimited.  The number should be greater than the index of the token to be returned.")]
		[Parameter("returnToken", "The index (counting from left to right) of the token generating by splitting the string")]
		[Category("String")]
		public static string LSplit(string str, int maxTokens, string delimiter, int returnToken)
		{
			return str.LSplit(delimiter, returnToken, maxTokens);
		}

		[Function("Splits a string into a maximum 'maxTokens' tokens delimited by 'delimiter'.  Returns token at index 'returnToken' counting from the right.")]
		[Parameter("str", "The string to be broken into tokens")]
		[Parameter("maxTokens", "The maximum number of tokens to split the string into.  -1 is taken to be unlimited.  The number should be greater than the index of the token to be returned.")]
		[Parameter("returnToken", "The index (counting from right to left) of the token generating by splitting the string")]
		[Category("String")]
		public static string RSplit(string str, int maxTokens, string delimiter, int returnToken)
		{
			return str.RSplit(delimiter, returnToken, maxTokens);
		}

		[Function("Places Space Between Characters of PascalCase string.")]
		[Parameter("str", "The PascalCase string")]
		[Category("String")]
		public static string PascalCaseWithSpace(string str)
		{
			return str.PascalCaseWithSpace();
		}

		[Function("Replaces single occurence of Ampersand by double occurence so it can be visible on UI.")]
		[Parameter("str", "The Path string")]
		[Category("String")]
		public static string BuildDisplayAmpersand(string str)
		{
			return str.BuildDisplayAmpersand();
		}

		[Function("Removes extra space from string at any position.")]
		[Parameter("str", "The string with extra spaces")]
		[Category("String")]
		public static string TrimExtraMiddleSpace(string str)
		{
			return str.TrimExtraMiddleSpace();
		}

		[Function("Compares two resource paths by removing starting and ending slashes.")]
		[Parameter("str2", "The string to compare with")]
		[Category("String")]
		public static bool ArePathsIdentical(string str1, string str2)
		{
			return str1.ArePathsIdentical(str2);
		}

		[Function("Places Space on index of Special Characters in string.")]
		[Parameter("str", "The Input string")]
		[Category("String")]
		public static string ReplaceAllSpecialCharWithSpace(string str)
		{
			return str.ReplaceAllSpecialCharWithSpace();
		}

		private static string Extract(string str, string start, string end = null, StringComparison comparison = StringComparison.Ordinal)
		{
			if (string.IsNullOrWhiteSpace(str) || string.IsNullOrWhiteSpace(start))
			{
				return str;
			}
			
			int start_index = str.IndexOf(start, comparison);
			
			// When start is missing the result is an empty string, but when end is missing (below)
			// the result is null, so callers can tell the two cases apart.
			if (start_index < 0)
			{
				return string.Empty;
			}
			
			// The search for end runs only in the text after start, so an end that appears before
			// start is never matched.
			string temp_str = str.Substring(start_index + start.Length);
			if (string.IsNullOrWhiteSpace(end))
			{
				return (temp_str);
			}
			else
			{
				int end_index = temp_str.IndexOf(end, comparison);
				if (end_index >= 0)
				{
					return temp_str.Substring(0, end_index);
				}
				else
				{
					return null;
				}
			}
		}
		
		[Function("Strips out HTML tags and returns Text in the string")]
		[Category("String")]
		[Parameter("htmlText", "HTML text that is to be stripped")]
		[Parameter("decode", "Whether to decode the resulting HTML string. Default is true.")]
		public static string StripHtml(string htmlText, bool decode = true)
		{
			if (htmlText == null)
			{
				return null;
			}
			Regex reg = new Regex("<[^>]+>", RegexOptions.IgnoreCase);
			string stripped = reg.Replace(htmlText, "");
			if (!decode)
			{
				return stripped;
			}
			return HttpUtility.HtmlDecode(stripped);
		}
		
		[Function("Transforms incoming string using Xslt text", ReturnDescription = "Returns transformed string")]
		[Category("String")]
		[Parameter("str", "string to transform")]
		[Parameter("xsltStr", "Xslt Text")]
		public static string XsltTransform(string str, string xsltStr)
		{
			if (string.IsNullOrWhiteSpace(str) || String.IsNullOrWhiteSpace(xsltStr))
			{
				return str;
			}

			// The stylesheet is compiled on every call. An invalid stylesheet or input makes Load
			// or Transform throw, and the exception reaches the caller.
			XslCompiledTransform xslt = new XslCompiledTransform();
			using (XmlReader reader = XmlReader.Create(new StringReader(xsltStr)))
			{
				xslt.Load(reader);
			}

			// With a null XmlResolver the input does not fetch external resources. DTDs are still
			// parsed.
			XmlReaderSettings inputSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
			StringBuilder resultantStr = new StringBuilder();
			using (TextWriter writer = new StringWriter(resultantStr))
			using (XmlReader inputReader = XmlReader.Create(new StringReader(str), inputSettings))
			{
				xslt.Transform(new XPathDocument(inputReader), null, writer);
			}

			return resultantStr.ToString();
		}
		
		[Function("Encode Url", ReturnDescription = "Returns Encoded Url string")]
		[Parameter("str", "String Url")]
		[Category("Url")]
		public static string EncodeUrl(this string url) => !String.IsNullOrWhiteSpace(url) ? url.EncodeURL() : url;
		
		[Function("Decode Url", ReturnDescription = "Returns Decoded Url string")]
		[Parameter("str", "String Url")]
		[Category("Url")]
		public static string DecodeUrl(this string url) => !String.IsNullOrWhiteSpace(url) ? url.DecodeURL() : url;
	}
}
