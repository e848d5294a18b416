/*
 * Base for finders that locate an AI field value in report lines. Subclasses implement single and
 * multiple lookup and share TokenizeString, which splits text on a regex delimiter into pieces
 * with their start offsets.
 */
using Selmerel.Core.CommonAIModels;
using Selmerel.Transfer;
using System.Text.RegularExpressions;

namespace Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders;

public abstract class AutoLayoutTokenFinderBase : IAutoLayoutTokenFinder
{
    public abstract AutoLayoutTokenInfo FindField(AutoLayoutFieldModel field, ReportLine[] lines, int startLineIndex);

    public abstract List<AutoLayoutTokenInfo> FindFields(AutoLayoutFieldModel field, ReportLine[] lines, int startLineIndex);

    /// <summary>
    /// Example: with the default two-or-more-whitespace delimiter, "ab  cd e" yields "ab" at 0 and
    /// "cd e" at 4; delimiters at either end produce no empty tokens.
    /// </summary>
    protected List<TokenInfo> TokenizeString(string input, string regexPattern = @"\s{2,}")
    {
        List<TokenInfo> tokensInfo = new();

        Regex regex = new Regex(regexPattern);
        MatchCollection matches = regex.Matches(input);

        int currentPosition = 0;

        foreach (Match match in matches)
        {
            var startIndex = match.Index;
            // Skips the empty gap for a match at the start or right after another match.
            if (startIndex > currentPosition)
            {
                var text = input.Substring(currentPosition, startIndex - currentPosition);
                tokensInfo.Add(new TokenInfo(text, currentPosition));
            }
            // Moves past the delimiter, so the next token starts at its first non-delimiter
            // character.
            currentPosition = startIndex + match.Length;
        }

        // Add the remaining text, if any, after the last delimiter
        if (currentPosition < input.Length)
        {
            var text = input.Substring(currentPosition);
            tokensInfo.Add(new TokenInfo(text, currentPosition));
        }

        return tokensInfo;
    }

    protected struct TokenInfo
    {
        public string Token { get; }
        /// <summary>
        /// The offset in the original input, which callers use as a column.
        /// </summary>
        public int StartIndex { get; }

        public TokenInfo(string token, int startIndex)
        {
            Token = token;
            StartIndex = startIndex;
        }
    }
}
