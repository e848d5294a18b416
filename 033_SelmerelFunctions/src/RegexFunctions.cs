/*
 * Wraps .NET regular expressions as rule functions that can be called with a pattern and an input
 * string, plus fixed checks for US phone, ZIP, SSN and address shapes. Each public overload
 * forwards to a private helper, and the two-argument forms pass a start position of 0. The helpers
 * first handle empty and out-of-range input, then cut the string at the start position and call
 * the static Regex methods on the remaining tail. Because every call goes through those static
 * methods with pattern strings, parsed patterns are reused through the Regex cache that the static
 * constructor enlarges.
 */
using Selmerel.Core;
using System;
using System.Text.RegularExpressions;

namespace Selmerel.Functions
{
    /// <summary>
    /// The attribute marks the class, and the Function, Parameter and Category attributes describe
    /// each exposed member with its help text.
    /// </summary>
    [RuleFunctionClass]
    public static class RegexFunctions
    {
        private const string validPhone = @"^(\(?\d\d\d\)?)?( |-|\.)?\d\d\d( |-|\.)?\d{4,4}(( |-|\.)?[ext\.]+ ?\d+)?$";
        /// <summary>
        /// Five digits with an optional four-digit extension after a hyphen or whitespace, so
        /// "12345" and "12345-6789" pass.
        /// </summary>
        private const string validZip = @"^\d{5}(?:[-\s]\d{4})?$";
        /// <summary>
        /// Exactly three, two and four digits joined by hyphens, so "123-45-6789" passes and
        /// "123456789" fails.
        /// </summary>
        private const string validSsn = @"^\d{3}-\d{2}-\d{4}$";
        private const string addressSanityCheck = @"\d{1,5}\s\w.\s(\b\w*\b\s){1,2}\w*\.";

        static RegexFunctions()
        {
            // Static Regex methods keep parsed patterns in a shared cache; a larger cache means up
            // to 250 distinct user patterns are reused without being parsed again.
            Regex.CacheSize = 250;
        }

        [Function("Indicates whether the regular expression finds a match in str.",
            ReturnDescription = "Returns true if the regular expression found a match in the string. Otherwise returns false.")]
        [Parameter("pattern", "Regular expression pattern to match")]
        [Parameter("str", "String to search for a match")]
        [Category("Regular Expressions")]
        public static bool IsMatchRegEx(string pattern, string str)
        {
            return IsMatchImp(pattern, str, 0);
        }

        [Function("Indicates whether the regular expression finds a match in the input string starting at the specified position.",
            ReturnDescription = "Returns true if a match was found. Returns false otherwise.")]
        [Parameter("pattern", "Regular expression pattern to match")]
        [Parameter("str", "String to search for a match")]
        [Parameter("startAt", "The character position at which to start the search")]
        [Category("Regular Expressions")]
        public static bool IsMatchRegEx(string pattern, string str, long? startAt)
        {
            return IsMatchImp(pattern, str, startAt);
        }

        [Function("Scans the string for an occurrence of text matching the specified regular expression.",
            ReturnDescription = "Returns result if a match was found. An empty string is returned if no match is found.")]
        [Parameter("pattern", "Regular expression pattern to match")]
        [Parameter("str", "String to search for a match")]
        [Category("Regular Expressions")]
        public static string GetMatchRegEx(string pattern, string str)
        {
            return GetMatchImpl(pattern, str, 0);
        }

        [Function("Scans the string, starting at the specified position, for an occurrence of text that matches the specified regular expression and returns the result.",
            ReturnDescription = "Returns the string if found. An empty string is returned if no match is found.")]
        [Parameter("pattern", "Regular expression pattern to match")]
        [Parameter("str", "String to search for a match")]
        [Parameter("startAt", "The character position at which to start the search")]
        [Category("Regular Expressions")]
        public static string GetMatchRegEx(string pattern, string str, long? startAt)
        {
            return GetMatchImpl(pattern, str, startAt);
        }

        [Function("Scans the input string for the specified pattern and replaces it with the value specified in replaceWith parameter.",
            ReturnDescription = "If the pattern is found, it is replaced with the 'replaceWith' parameter and the resulting value is returned. Otherwise, the original value is returned.")]
        [Parameter("pattern", "Regular expression pattern to match")]
        [Parameter("searchIn", "String to search for a match")]
        [Parameter("replaceWith", "Replacement string")]
        [Category("Regular Expressions")]
        public static string ReplaceRegEx(string pattern, string searchIn, string replaceWith)
        {
            return ReplaceRegExImpl(pattern, searchIn, replaceWith, 0);
        }

        [Function("Scans the input string for the specified pattern starting at the startAt position and replaces it with the value specified in replaceWith parameter.",
            ReturnDescription = "If the pattern is found, it is replaced with the 'replaceWith' parameter and the resulting value is returned. Otherwise, the original value is returned.")]
        [Parameter("pattern", "Regular expression pattern to match")]
        [Parameter("searchIn", "String to search for a match")]
        [Parameter("replaceWith", "Replacement string")]
        [Parameter("startAt", "The character position at which to start the search")]
        [Category("Regular Expressions")]
        public static string ReplaceRegEx(string pattern, string searchIn, string replaceWith, long? startAt)
        {
            return ReplaceRegExImpl(pattern, searchIn, replaceWith, startAt);
        }

        private static bool IsMatchImp(string pattern, string str, long? startAt)
        {
            // An empty pattern counts as a match even when str is null or empty, because this
            // check runs before the str check.
            if (string.IsNullOrEmpty(pattern))
                return true;

            if (string.IsNullOrEmpty(str))
                return false;

            // Any negative start is treated as 0, and a null start also ends up reading from the
            // beginning.
            if (startAt < 0)
                startAt = 0;

            // A start equal to str.Length passes this check and searches an empty tail, so a
            // pattern that can match empty text still returns true.
            if (startAt > str.Length)
                return false;

            // The search runs on the substring, so ^ anchors at the start position; for "abc123"
            // with start 3, "^\d" matches. A null start fails the == 0 test, but Convert.ToInt32
            // of a null object gives 0, so Substring(0) keeps the whole string.
            return Regex.IsMatch(startAt == 0 ? str : str.Substring(Convert.ToInt32(startAt)), pattern);
        }

        private static string ReplaceRegExImpl(string pattern, string searchIn, string replaceWith, long? startAt)
        {
            if (string.IsNullOrEmpty(pattern))
                return searchIn;

            if (string.IsNullOrEmpty(searchIn))
                return searchIn;

            // A null replacement is replaced with an empty string, so matches are deleted instead
            // of causing an error.
            if (replaceWith == null)
                replaceWith = string.Empty;

            if (startAt < 0)
                startAt = 0;

            // Unlike the match helpers, a start equal to the length also returns the input
            // unchanged.
            if (startAt >= searchIn.Length)
                return searchIn;

            // Only the tail from the start position is kept, so the result omits the skipped
            // prefix: "abc123" with start 3, pattern "\d" and replacement "x" gives "xxx".
            searchIn = startAt == 0 ? searchIn : searchIn.Substring(Convert.ToInt32(startAt));

            return Regex.Replace(searchIn, pattern, replaceWith);
        }

        private static string GetMatchImpl(string pattern, string str, long? startAt)
        {
            if (string.IsNullOrEmpty(pattern))
                return str;

            if (string.IsNullOrEmpty(str))
                return string.Empty;

            if (startAt < 0)
                startAt = 0;

            if (startAt > str.Length)
                return string.Empty;

            Match match = Regex.Match(startAt == 0 ? str : str.Substring(Convert.ToInt32(startAt)), pattern);

            if (match.Success && match.Groups.Count > 0)
            {
                // Group 0 is the whole matched text. Its position is relative to the tail, not to
                // the original string.
                return match.Groups[0].Value;
            }

            return string.Empty;
        }
        [Function("Checks whether a given value represents valid United States phone number. This method tests format and digits to determine whether the given string is potentially a valid US phone number.",
            ReturnDescription = "Returns true if the number represents a valid US phone number. ")]
        [Parameter("str", "Value to be checked")]
        [Category("Regular Expressions")]
        public static bool IsUSPhone(string str)
        {
            //empty strings considered fails (we did not generate a compliant US number)
            if (string.IsNullOrWhiteSpace(str))
                return false;

            // Whitespace-only input has already been rejected, so the pattern is only applied to
            // strings that contain visible characters.
            return Regex.IsMatch(str, validPhone);
        }

        [Function("Checks whether a given value represents valid United States Zip Code format. This method tests format and digits to determine whether the string represents valid US Zip code format.",
            ReturnDescription = "Returns a boolean value indicating whether the specified string is in a valid Zip Code format.")]
        [Parameter("str", "Value to be checked")]
        [Category("Regular Expressions")]
        public static bool IsUSZipCode(string str)
        {
            //empty strings considered fails (we did not generate a compliant US number)
            if (string.IsNullOrWhiteSpace(str))
                return false;

            return Regex.IsMatch(str, validZip);
        }

        public static bool IsSSN(string str)
        {
            //empty strings considered fails (we did not generate a compliant US number)
            if (string.IsNullOrWhiteSpace(str))
                return false;

            return Regex.IsMatch(str, validSsn);
        }

        public static bool MightBeAddress(string str)
        {
            // Like the other fixed checks, this rejects null, empty and whitespace-only input
            // before the pattern runs.
            if (string.IsNullOrWhiteSpace(str))
                return false;

            return Regex.IsMatch(str, addressSanityCheck);
        }
    }
}
