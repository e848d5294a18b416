using System.Text;
using System.Text.RegularExpressions;

namespace Selmerel.RulesEngine;

/// <summary>
/// Matches text against a SQL LIKE pattern: '%' stands for any run of characters, '_' for one
/// character and "[...]" for one character of a set ("[^...]" for one character not in it). The
/// whole text must match, ignoring case.
/// </summary>
public static class SqlLikeExtensions
{
    /// <summary>
    /// Returns null when the pattern is null, so neither LIKE nor NOT LIKE holds for it.
    /// </summary>
    public static bool? SQLLike(this string text, string pattern)
    {
        if (pattern == null)
            return null;

        return Regex.IsMatch(text, ToRegex(pattern), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
    }

    private static string ToRegex(string pattern)
    {
        var sb = new StringBuilder("^");
        for (var i = 0; i < pattern.Length; i++)
        {
            var c = pattern[i];
            switch (c)
            {
                case '%':
                    sb.Append(".*");
                    break;
                case '_':
                    sb.Append('.');
                    break;
                case '[':
                    var end = pattern.IndexOf(']', i + 1);
                    if (end < 0 || end == i + 1)
                    {
                        sb.Append(Regex.Escape(c.ToString()));
                        break;
                    }

                    var set = pattern.Substring(i + 1, end - i - 1);
                    var negate = set.StartsWith('^');
                    if (negate)
                        set = set.Substring(1);
                    sb.Append('[');
                    if (negate)
                        sb.Append('^');
                    sb.Append(set.Replace("\\", "\\\\").Replace("[", "\\[").Replace("^", "\\^"));
                    sb.Append(']');
                    i = end;
                    break;
                default:
                    sb.Append(Regex.Escape(c.ToString()));
                    break;
            }
        }

        return sb.Append('$').ToString();
    }
}
