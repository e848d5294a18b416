/*
 * Filters file-system items by comma-separated wildcard patterns. Each pattern is trimmed, and
 * empty patterns are dropped. An item passes if any pattern is "*" or "*.*", or if its Name
 * matches the pattern as an anchored, case-insensitive regex. The ListOptions overload reads
 * Pattern only to decide whether to filter at all. When FileName is set, items are matched against
 * that single name and the pattern tokens are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
    internal static class FilePathExtensionMethods
    {
        const string FilterSplitter = ",";

        public static FSItem[] Filter(this FSItem[] fileInfoArray, string filter)
        {
            // Tokens are trimmed and empty ones dropped, so "" yields no tokens and the
            // length-0 branch returns every item.
            var extensions = GetFileterTokens(filter);
            return extensions.Length == 0
                       ? fileInfoArray
                       : fileInfoArray.Where(GetFileFilterPredicate(extensions)).ToArray();
        }

        public static IEnumerable<FSItem> Filter(this IEnumerable<FSItem> fileInfos, ListOptions options)
        {
            var extensions = GetFileterTokens(options.Pattern);

            if (extensions.Length == 0)
            {
                return fileInfos;
            }

            if (string.IsNullOrEmpty(options.FileName))
            {
                return fileInfos.Where(GetFileFilterPredicate(extensions));
            }

            // When FileName is present the extension tokens are not used; only the name pattern
            // decides.
            bool ExtnPredicate(FSItem item) => FilterOnName(options.FileName, item);

            return fileInfos.Where(ExtnPredicate);
        }

        private static string[] GetFileterTokens(string filterPattern)
        {
            // Example: " *.csv , ,*.txt" splits into ["*.csv", "*.txt"], because the blank middle
            // entry is trimmed to empty and then removed.
            return filterPattern.Split(FilterSplitter, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        private static Func<FSItem, bool> GetFileFilterPredicate(string[] extensions)
        {
            return s => IsMatch(extensions, s);
        }

        private static bool IsMatch(string[] filterFilters, FSItem s)
        {
            // Any single matching token is enough. "*" and "*.*" are short-circuited as match-all,
            // so "*.*" also accepts names with no dot, which its regex form alone would reject.
            return filterFilters.Any(filter => IsWildCardAll(filter) || MatchesWildcard(s.Name, filter));
        }

        private static bool FilterOnName(string fileName, FSItem item)
        {
            return MatchesWildcard(item.Name, fileName);
        }

        private static bool DoExtensionsMatch(FSItem item, string filterFilter)
        {
            return FilePath.GetExtension(filterFilter).ToLower().Equals(FilePath.GetExtension(item.FullName).ToLower());
        }

        public static string WildcardToRegex(string pattern)
        {
            // Regex.Escape turns "*" into "\*" and "?" into "\?", and these are then rewritten.
            // For example, "*.csv" becomes "(?i)^.*\.csv$", an anchored match that ignores case.
            return "(?i)^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
        }

        public static bool MatchesWildcard(string str, string pattern)
        {
            string regexPattern = WildcardToRegex(pattern);
            return Regex.IsMatch(str, regexPattern, RegexOptions.Compiled);
        }

        private static bool IsWildCardAll(string pattern)
        {
            var trimmed = pattern.Trim();
            // The pattern is trimmed again here, so a padded "*.*" still counts as match-all even
            // when passed in directly.
            var isWildCard = trimmed == "*" || trimmed == "*.*";
            return isWildCard;
        }
    }
}
