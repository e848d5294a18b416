using Selmerel.Core.CommonAIModels;
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders;

public class AutoLayoutTokenFinderWithoutPositions : AutoLayoutTokenFinderBase
{
    /// <summary>
    /// Strict whole-token matching is tried first; containment matching is only used when strict
    /// matching finds nothing at all.
    /// </summary>
    public override List<AutoLayoutTokenInfo> FindFields(AutoLayoutFieldModel field, ReportLine[] lines, int startLineIndex)
    {
        List<AutoLayoutTokenInfo> tokenInfos = GetTokenPositions(field, lines, startLineIndex).ToList();
        if (!tokenInfos.Any())
            tokenInfos = GetTokenPositions(field, lines, startLineIndex, strict: false).ToList();

        return tokenInfos;
    }

    public override AutoLayoutTokenInfo FindField(AutoLayoutFieldModel field, ReportLine[] lines, int startLineIndex)
    {
        AutoLayoutTokenInfo tokenInfo = GetTokenPositions(field, lines, startLineIndex).FirstOrDefault();

        if (tokenInfo is null)
            tokenInfo = GetTokenPositions(field, lines, startLineIndex, strict: false).FirstOrDefault();

        // A position of (-1, -1) marks that the value was not found; callers test for it rather
        // than for null.
        if (tokenInfo is null)
            tokenInfo = new AutoLayoutTokenInfo(new AutoLayoutTokenPosition(-1, -1), 0, 0);
        return tokenInfo;
    }

    /// <summary>
    /// Searches breadth-first from startLineIndex for the field value, which may wrap across lines.
    /// Each queued item is the next value-token index, the line to resume on and the partial match
    /// so far. A match may continue at most three lines after where its last piece was found.
    /// </summary>
    private IEnumerable<AutoLayoutTokenInfo> GetTokenPositions(AutoLayoutFieldModel field, ReportLine[] lines,
        int startLineIndex, bool strict = true)
    {
        if (string.IsNullOrWhiteSpace(field.Value))
            yield break;

        //Store all the hyphens found in the field value
        List<int> hyphenPositions = new List<int>();

        var startLineCopy = startLineIndex;
        var firstTokenInfo = new AutoLayoutTokenInfo(new AutoLayoutTokenPosition(-1, -1), 0, 0);

        //Queue containing tuples with three items
        //The item represents the current token index, the next line index, and token info
        Queue<(int, int, AutoLayoutTokenInfo)> nextTokenToCheck = new Queue<(int, int, AutoLayoutTokenInfo)>();

        //Nested list to keep track of what items have already been queued with the line and token index
        //This is to prevent duplicates from processing
        List<(ReportLine, int, AutoLayoutTokenInfo)> processedQueue = new List<(ReportLine, int, AutoLayoutTokenInfo)>();

        nextTokenToCheck.Enqueue((0, startLineCopy, firstTokenInfo));

        while (nextTokenToCheck.Count > 0)
        {
            var (tokenIndex, lastTokenFoundIndex, tokenInfo) = nextTokenToCheck.Dequeue();

            for (int currLineIndex = lastTokenFoundIndex; currLineIndex < lines.Length && currLineIndex < lastTokenFoundIndex + 3; currLineIndex++)
            {
                var line = lines[currLineIndex];

                //Stop checking the next line if we fail to find the token pattern case insensitively in the same line
                if (currLineIndex > lastTokenFoundIndex && (tokenInfo.Position.LineIndex == -1 ||
                    tokenInfo.Position.ColumnIndex == -1))
                    break;

                //Check if we already processed the same token at the same line
                if (processedQueue.Any(item =>
                        item.Item1 == line && item.Item2 == tokenIndex && DoTokenInfoMatch(tokenInfo, item.Item3)))
                    continue;

                processedQueue.Add((line, tokenIndex, tokenInfo));

                foreach ((int nextToken, ValueMatchType valueMatchType, AutoLayoutTokenInfo currTokenInfo) in IsTokenFoundInLine(line, field.Value, tokenIndex, tokenInfo, strict))
                {
                    switch (valueMatchType)
                    {
                        case ValueMatchType.CompleteMatch:
                            yield return currTokenInfo;
                            break;
                        case ValueMatchType.PartialMatch:
                            // Only queues a continuation that is not already waiting, to avoid
                            // repeated work on the same state.
                            if (!nextTokenToCheck.Any(item =>
                                    item.Item1 == nextToken && item.Item2 == currLineIndex + 1 &&
                                    DoTokenInfoMatch(item.Item3, currTokenInfo)))
                                nextTokenToCheck.Enqueue((nextToken, currLineIndex + 1, currTokenInfo));
                            break;
                    }

                    if (valueMatchType == ValueMatchType.NoMatch)
                        break;

                    // InvalidMatch pushes the loop counter past its window so the loop over lines
                    // for this item ends.
                    if (valueMatchType == ValueMatchType.InvalidMatch)
                    {
                        currLineIndex = lastTokenFoundIndex + 3;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Determines whether the two token infos match or not
    /// </summary>
    /// <param name="tokenInfo1">The first token info</param>
    /// <param name="tokenInfo2">The second token info</param>
    /// <returns><b>true</b> if the two token infos match; otherwise <b>false</b></returns>
    private bool DoTokenInfoMatch(AutoLayoutTokenInfo tokenInfo1, AutoLayoutTokenInfo tokenInfo2)
    {
        if (tokenInfo1.Position.LineIndex != tokenInfo2.Position.LineIndex)
            return false;

        if (tokenInfo1.Position.ColumnIndex != tokenInfo2.Position.ColumnIndex)
            return false;

        if (tokenInfo1.LineCount != tokenInfo2.LineCount)
            return false;

        if (tokenInfo1.Length != tokenInfo2.Length)
            return false;

        return true;
    }

    private enum ValueMatchType
    {
        CompleteMatch,
        PartialMatch,
        NoMatch,
        InvalidMatch
    }

    /// <summary>
    /// Yields every match state the line allows for the value starting at currValueIndex:
    /// CompleteMatch with the full span, PartialMatch with the index of the next value token still
    /// needed, and always ends with NoMatch unless it exits early.
    /// </summary>
    private IEnumerable<(int tokenIndex, ValueMatchType, AutoLayoutTokenInfo tokenInfo)> IsTokenFoundInLine(
        ReportLine reportLine, string value, int currValueIndex, AutoLayoutTokenInfo currTokenInfo, bool strict)
    {
        var input = reportLine.Text;
        var currLineIndex = reportLine.LineIndex;

        if (string.IsNullOrWhiteSpace(input) || string.IsNullOrWhiteSpace(value))
            yield break;

        var lineTokens = TokenizeString(input, @"\s{1,}");
        var valueTokens = TokenizeString(value, @"\s{1,}");

        bool hasFirstLineStarted = false;
        var startTokenInfo = new AutoLayoutTokenInfo(currTokenInfo.Position, currTokenInfo.LineCount, currTokenInfo.Length);

        for (int lineTokenIndex = 0; lineTokens != null && lineTokenIndex < lineTokens.Count; lineTokenIndex++)
        {
            bool valueTokenFound = false;
            var valueTokenIndex = currValueIndex;
            //We create a new start token info when we restart at a new line token
            startTokenInfo = new AutoLayoutTokenInfo(currTokenInfo.Position, currTokenInfo.LineCount,
                currTokenInfo.Length);
            var firstTokenPosition = startTokenInfo.Position;
            while (valueTokenIndex < valueTokens.Count && lineTokenIndex < lineTokens.Count)
            {
                var valueToken = valueTokens[valueTokenIndex];
                var currLineToken = lineTokens[lineTokenIndex];

                if (DoTokensMatch(currLineToken.Token, valueToken.Token, strict))
                {
                    //The value token is only considered valid if:
                    //1. At least one value token was found
                    //2. The first position has not been set
                    //3. The distance of the token found from the first token position is less than to 4
                    //- A token is only valid if it is within 3 spaces of the first token or from another token location

                    var distance = Math.Abs(currLineToken.StartIndex - firstTokenPosition.ColumnIndex);

                    // The first value token may be anywhere; after that a line token must start
                    // within three columns of the first token's column to continue a match from an
                    // earlier line.
                    if (valueTokenFound || firstTokenPosition.LineIndex == -1 ||
                        firstTokenPosition.ColumnIndex == -1 || distance < 4)
                    {
                        var currTokenPosition =
                            new AutoLayoutTokenPosition(currLineIndex, currLineToken.StartIndex + (strict ? 0 : currLineToken.Token.IndexOf(valueToken.Token, StringComparison.OrdinalIgnoreCase)));

                        //Update the first position to the current position if the first position has not been set
                        if (firstTokenPosition.LineIndex == -1 || firstTokenPosition.ColumnIndex == -1)
                        {
                            firstTokenPosition = currTokenPosition;
                            startTokenInfo.Position = firstTokenPosition;
                            hasFirstLineStarted = true;
                            // Length starts at -1 so that adding each token length plus one
                            // separator gives the exact span: "ab cd" gives -1 + 3 + 3 = 5.
                            startTokenInfo.Length = -1;
                        }


                        if (hasFirstLineStarted)
                            startTokenInfo.Length += currLineToken.Token.Length + 1;

                        // Line count is inclusive, so a value on lines 4 and 5 gives 2.
                        startTokenInfo.LineCount = (currTokenPosition.LineIndex - firstTokenPosition.LineIndex) + 1;
                        valueTokenFound = true;

                        //We can exit the loop immediately as soon as we find a complete value
                        if (valueTokenIndex == valueTokens.Count - 1)
                        {
                            yield return (valueTokens.Count, ValueMatchType.CompleteMatch, startTokenInfo);
                            valueTokenFound = false;
                            break;
                        }

                        lineTokenIndex++;
                        valueTokenIndex++;
                        continue;
                    }
                }

                //We doesn't reset the start token if we already started matching the tokens
                hasFirstLineStarted = false;

                //We don't want to create an incomplete token if the column index is the same as the first column of the token
                if (currLineToken.StartIndex == firstTokenPosition.ColumnIndex)
                    yield break;

                //If a token is not found or a token is invalid, we immediately break
                if (!valueTokenFound)
                    break;

                //If a token is found but not the next token and we are supposed to have another valid token in the same line
                //The current token is already incomplete
                yield return (valueTokenIndex, ValueMatchType.PartialMatch, startTokenInfo);
                // Steps back so the outer increment tries the same line token again as a fresh
                // start.
                lineTokenIndex--;
                break;
            }

            if (valueTokenFound)
                yield return (valueTokenIndex, ValueMatchType.PartialMatch, startTokenInfo);
        }

        yield return (0, ValueMatchType.NoMatch, startTokenInfo);
    }

    private bool DoTokensMatch(string lineToken, string valueToken, bool strict)
    {
        if (strict)
            return lineToken.TrimEnd(',').Equals(valueToken.TrimEnd(','), StringComparison.OrdinalIgnoreCase);

        return lineToken.TrimEnd(',').Contains(valueToken.TrimEnd(','), StringComparison.OrdinalIgnoreCase);
    }
}
