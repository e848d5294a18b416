/*
 * Analyses one line of a fixed-width text report so that lines can be classified and compared.
 * Process runs once, from the constructor. It marks blank lines and maps the non-blank columns
 * into bit arrays. It replaces each single space between two visible characters with 'Ø' in Chars,
 * so words joined by one space stay a single token while runs of two or more spaces split tokens.
 * It also measures the margins, counts spaces and detects separator lines. Lines are chained
 * through Next and Previous, which callers set, and the navigation properties walk that chain.
 * Difference compares this line with a reference line: it counts differing columns with XOR, and
 * it compares tokens in both directions by null values, data types and column boundaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.AutoLayout
{
    [DebuggerDisplay("{ReportLine.Text}")]
    public class ReportLineInfo
    {
        /// <summary>
        /// Report width shared by the lines being compared. It is the divisor for PositionalPercent
        /// and the base for RightMargin, not the length of this line's own text.
        /// </summary>
        public readonly int MaxLineLength;
        /// <summary>
        /// The line text after the 'Ø' substitution; empty for blank and page-break lines.
        /// </summary>
        public string Processed;
        /// <summary>
        /// A token equal to "-" after trimming is treated as an empty value and is left out of the
        /// type and boundary checks.
        /// </summary>
        private static readonly string[] NullValues = new[] { "-" };

        /// <summary>
        /// Initializes a <see cref="ReportLine"/> processor
        /// </summary>
        /// <remarks>Should be initialized only once.</remarks>
        /// <param name="line"></param>
        /// <param name="maxLineLength"></param>
        public ReportLineInfo(ReportLine line, int maxLineLength)
        {
            ReportLine = line;
            MaxLineLength = maxLineLength;
            // Sized before Process runs. Blank and page-break lines return early and keep this
            // array of '\0' characters.
            Chars = new char[line.Text.Length];
            Process();
        }

        public ReportLine ReportLine { get; init; }
        public int Index => ReportLine.LineIndex;
        public AglLineType LineType { get; set; }
        public bool IsPageBreak => ReportLine.IsPageBreak;
        public bool IsPageHeader => LineType == AglLineType.PageHeader;
        public bool IsDivider => (IsPageBreak || IsBlankLine || IsSeparatorLine);
        public bool IsSeparatorLine => LineType == AglLineType.Separator;
        public bool IsTableHeaders => LineType == AglLineType.TableHeader;
        public bool IsDataLine => LineType == AglLineType.TableData;
        public int HeaderLineIndex { get; set; }
        /// <summary>
        /// Counts the whitespace between the margins after the substitution, so only spaces in runs
        /// of two or more are counted; zero makes the line free text.
        /// </summary>
        public int ConsecutiveSpaceCount { get; private set; }
        public bool IsBlankLine { get; private set; }
        public int NonBlankCount { get; set; }
        public List<TokenInfo> Tokens { get; set; }
        public BitArray NonBlankCharacters { get; private set; }
        public BitArray NonBlankCharactersWithSpacesIntact { get; private set; }
        public BitArray NonBlankCharactersMovingValue { get; set; }

        /// <summary>
        /// NonBlankCount includes 'Ø' positions, so "AB CD" has 5 of 5 non-blank characters and
        /// gives 1.0; empty text gives 0.
        /// </summary>
        public double NonBlankPercentage
        {
            get
            {
                if (ReportLine.Text.Length > 0)
                {
                    return (double)NonBlankCount / ReportLine.Text.Length;
                }

                return 0;
            }
        }

        public bool IsFreeText => ConsecutiveSpaceCount == 0;

        public ReportLineInfo Next { get; set; }

        public char[] Chars { get; private set; }

        public int MultilineRecordIndex { get; set; }

        /// <summary>
        /// Only a one token followed by a bullet point is allow for now
        /// </summary>
		public bool IsBulletPoint =>
            Tokens?.Count == 2 && Tokens[0].Value.Length <= 2;

        /// <summary>
        /// Always one only expected to be set.
        /// </summary>
        public ReportLineInfo Previous { get; set; }
        public bool IsUsed { get; set; }

        /// <summary>
        /// Amount of spaces between the beginning of the report line and the first non-blank character.
        /// </summary>
        public int LeftMargin { get; private set; }

        /// <summary>
        /// Amount of spaces between the last non-blank character and the end of the report line.
        /// </summary>
        public int RightMargin { get; private set; }
        
        /// <summary>
        /// The next line in the file with at least one non-blank character
        /// </summary>
        public ReportLineInfo NextNonemptyLine
        {
            get
            {
                // Skips page breaks and blank lines but stops at separator lines, unlike
                // PrevNonemptyLine, which also skips separators through IsDivider.
                ReportLineInfo nextLine = Next;
                while (nextLine != null)
                {
                    if (nextLine != null && !nextLine.IsPageBreak && !nextLine.IsBlankLine)
                    {
                        break;
                    }

                    nextLine = nextLine.Next;
                }

                return nextLine;
            }
        }

        /// <summary>
        /// The previous line in the file with at least one non-blank character
        /// </summary>
        public ReportLineInfo PrevNonemptyLine
        {
            get
            {
                ReportLineInfo prevLine = Previous;
                while (prevLine != null)
                {
                    if (!prevLine.IsDivider)
                    {
                        break;
                    }

                    prevLine = prevLine.Previous;
                }

                return prevLine;
            }
        }

        /// <summary>
        /// May compare with null when no earlier non-divider line exists, which yields a zero
        /// difference.
        /// </summary>
        public LineDifference DifferenceFromPreviousNonemptyLine => Difference(PrevNonemptyLine);

        /// <summary>
        /// Gets a specified number of lines after, if any, into this line info
        /// </summary>
        /// <param name="skipCount"></param>
        /// <returns></returns>
        public ReportLineInfo GetNext(int skipCount = 0)
        {              
            // Stops at the last linked line when fewer lines follow: a skipCount of 3 with one
            // following line returns that line. A zero or negative skipCount returns this line.
            ReportLineInfo lineInfo = this;
            if (skipCount == 0)
            {
                return this;
            }

            for (int i = 1; i <= skipCount; i++)
            {
                if (lineInfo.Next == null)
                {
                    break;
                }

                lineInfo = lineInfo.Next;
            }

            return lineInfo;
        }

        public LineDifference Difference(ReportLineInfo prev)
        {         
            // Blank and page-break lines have null bit maps, and separator lines are not compared,
            // so these cases report zero percentages with no token data.
            if (prev == null || NonBlankCharacters == null || prev.NonBlankCharacters == null || IsSeparatorLine)
            {
                return new LineDifference { LineInfo = this, ReferenceLineInfo = prev, PositionalPercent = 0, NonBlankCountPercent = 0 };
            }

            if (IsFreeText)
            {
                // If the report line's text are completely free and has no consecutive blank spaces, only create a
                // LineDifference record but do not make any comparisons because there are now reference point.
                return new LineDifference { LineInfo = this, ReferenceLineInfo = prev, PositionalPercent = 0, NonBlankCountPercent = 0 };
            }

            // BitArray.Xor changes the instance it is called on, so the map is copied first to
            // leave NonBlankCharacters intact.
            var nonBlanksBitArray = new BitArray(NonBlankCharacters);
            var differences = nonBlanksBitArray.Xor(prev.NonBlankCharacters);
            // Counts the columns that are filled in one line but not the other: maps 110011 and
            // 110001 differ in 1 column, which is 0.0125 for a width of 80.
            var differencesCount = differences.GetSetBitCount();
            var nonBlankCountGap = Math.Abs(NonBlankCount - prev.NonBlankCount);

            var result = new LineDifference
            {
                LineInfo = this,
                ReferenceLineInfo = prev,
                LineLength = MaxLineLength,
                Positional = differencesCount,
                PositionalPercent = (double)differencesCount / MaxLineLength,
                NonBlankCount = Math.Abs(NonBlankCount - prev.NonBlankCount),
                NonBlankCountPercent = prev.NonBlankCount > 0 ? (double)nonBlankCountGap / prev.NonBlankCount : 0,
                TokenDifference = GetTokenLevelDiff(this, prev),
                TokenDifferenceBackwards = GetTokenLevelDiff(prev, this)
            };

            return result;
        }

        public static LineDifference Difference(ReportLineInfo first, ReportLineInfo second)
        {
            return first.Difference(second);
        }

        /// <summary>
        /// Cuts both lines with the reference line's bit map, so token i of each array covers the
        /// same columns and the loop can pair them by index.
        /// </summary>
        private TokenDifference GetTokenLevelDiff(ReportLineInfo reference, ReportLineInfo testLineInfo)
        {
            var referenceTokens = Tokenize(reference.Chars, reference.NonBlankCharacters).ToArray();
            var testTokens = Tokenize(testLineInfo.Chars, reference.NonBlankCharacters).ToArray();

            var result = new TokenDifference
            {
                RefTokens = referenceTokens,
                TokenCount = referenceTokens.Length
            };

            for (var tkIndex = 0; tkIndex < referenceTokens.Length; tkIndex++)
            {
                var referenceToken = referenceTokens[tkIndex];
                var testToken = testTokens[tkIndex];

                // Empty or "-" tokens are only counted as null; they are not also counted as type
                // or boundary mismatches.
                if (string.IsNullOrWhiteSpace(testToken.Value) ||
                    NullValues.Contains(testToken.Value.Trim()) ||
                    NullValues.Contains(referenceToken.Value.Trim()))
                {
                    result.OneTokenIsNullCount++;
                    continue;
                }

                if (!referenceToken.AreDataTypeEqual(testToken))
                {
                    result.MismatchedDataTypeCount++;
                }

                if (!AreTokenBoundariesMatching(referenceToken, testToken))
                {
                    result.MismatchedBoundariesCount++;
                }
            }

            return result;

            // Expands the test piece to its full extent in the test line, bounded by double
            // spaces, and decides whether it lines up with the reference token.
            bool AreTokenBoundariesMatching(TokenInfo refToken, TokenInfo testToken)
            {
                var testLineText = testLineInfo.ReportLine.Text;
                // determine the token that test token is being compared with
                var fullToken = GetFullToken(testLineText, testToken.Start, testToken.End);
                fullToken.DataType = DataTypeHelper.GetDataType(fullToken.Value);

                // skip right aligned fields
                // numbers fields will cause false positives
                if (fullToken.End + 1 >= MaxLineLength || fullToken.Start == 0)
                {
                    return true;
                }

                // cheap workaround for cases in which start or end is close enough to reference but is not within limit
                if (refToken.DataType.IsNumeric() && fullToken.DataType.IsNumeric())
                {
                    return fullToken.End == refToken.End && !char.IsWhiteSpace(fullToken.Value[^1]);
                }

                if (fullToken.Start == refToken.Start)
                {
                    return true;
                }

                // Starts differ at this point, so the token matches only if the ends agree and no
                // other reference token lies inside the test piece's span.
                return !(!string.IsNullOrWhiteSpace(testToken.Value)
                         && fullToken.Start != refToken.Start
                         && fullToken.End != refToken.End)
                       && !referenceTokens.Where(item => item != refToken).Any(testToken.OverlapsWith);
            }
        }

        /// <summary>
        /// Example: in "ABC  DEF GH  X" with start 5 and end 8, the start moves back to 4, where
        /// two spaces meet, and the end moves forward to 11. The result is "DEF GH" at Start 5 with
        /// DataLength 6; the character at the end index itself is excluded.
        /// </summary>
        internal static TokenInfo GetFullToken(string lineText, int start, int end)
        {
            var consecutiveSpaceFound = 0;

            // determine token start by backtracking to the start and looking for at least two
            // consecutive white spaces
            var curTokenStart = start;
            while (curTokenStart > 0)
            {
                if (curTokenStart - 1 >= 0 && char.IsWhiteSpace(lineText[curTokenStart]) && char.IsWhiteSpace(lineText[curTokenStart - 1]))
                {
                    break;
                }

                curTokenStart--;
            }

            curTokenStart = Math.Max(curTokenStart, 0);

            // determine token end by following position further to the end and looking for at
            // least two consecutive white spaces
            var curTokenEnd = end;
            while (curTokenEnd + 1 < lineText.Length)
            {
                if (char.IsWhiteSpace(lineText[curTokenEnd]) && char.IsWhiteSpace(lineText[curTokenEnd + 1]))
                {
                    break;
                }

                curTokenEnd++;
            }

            // Moves forward off the whitespace that stopped the backtrack, but only if the
            // backtrack moved.
            curTokenStart = char.IsWhiteSpace(lineText[curTokenStart]) && curTokenStart < start ? curTokenStart + 1 : curTokenStart;

            return new TokenInfo
            {
                Value = lineText[curTokenStart..curTokenEnd],
                Start = curTokenStart,
                DataLength = curTokenEnd - curTokenStart
            };
        }

        private void Process()
        {
            string value = ReportLine.Text;

            IsBlankLine = string.IsNullOrWhiteSpace(value);

            // Returning here leaves both bit maps null, which Difference checks before comparing.
            if (IsPageBreak || IsBlankLine)
            {
                Processed = string.Empty;
                return;
            }

            NonBlankCharacters = new BitArray(value.Length);
            NonBlankCharactersWithSpacesIntact = new BitArray(value.Length);
            var chars = Chars = value.ToCharArray();

            var len = chars.Length;

            for (int i = 0; i < len; i++)
            {
                char c = chars[i];
                // Follows the raw text, so single spaces stay unset here but are set in
                // NonBlankCharacters.
                NonBlankCharactersWithSpacesIntact[i] = !char.IsWhiteSpace(c);

                // check if current character is white space but in between two valid characters
                var charBeforeIsText = i > 0 && !char.IsWhiteSpace(chars[i - 1]);
                var charAfterIsText = i + 1 < len && !char.IsWhiteSpace(chars[i + 1]);

                // A neighbour that is already 'Ø' counts as text, so "A B C" becomes "AØBØC".
                var hasFreeText = char.IsWhiteSpace(c) && charBeforeIsText && charAfterIsText;

                if (hasFreeText)
                {
                    chars[i] = 'Ø';
                }

                if (!char.IsWhiteSpace(chars[i]))
                {
                    NonBlankCount++;
                    NonBlankCharacters[i] = true;
                }
            }

            // At least one visible character exists here, because blank lines returned earlier.
            LeftMargin = chars.IndexOf<char>(item => !char.IsWhiteSpace(item));
            // Measured against MaxLineLength, so a short line gets a right margin reaching up to
            // the report width.
            RightMargin = MaxLineLength - (chars.LastIndexOf<char>(item => !char.IsWhiteSpace(item)) + 1);

            ConsecutiveSpaceCount = chars.Skip(LeftMargin).Take(MaxLineLength - LeftMargin - RightMargin).Count(char.IsWhiteSpace);

            // A single distinct visible character filling at least half the line (integer half)
            // makes a separator. For example, "-----  -----" has 10 of 12 columns filled.
            if (chars.Where(c => !char.IsWhiteSpace(c) && c != 'Ø').Distinct().Count() == 1 && NonBlankCount >= len / 2)
            {
                LineType = AglLineType.Separator;
            }

            Processed = new string(chars);
        }

        /// <summary>
        /// Tokenizes a line containing text and spaces only into logical tokens
        /// </summary>
        /// <param name="chars">The characters of a line</param>
        /// <returns>An enumeration of tokens</returns>
        public static IEnumerable<TokenInfo> Tokenize(char[] chars, BitArray nonBlankCharacters)
        {
            // Yields each run of set bits as one token and turns 'Ø' back into a space. For
            // example, " AB  12" with bits 0110011 gives "AB" at 1 and "12" at 5.
            int i, len = chars.Length;
            for (i = 0; i < len; i++)
            {
                if (!nonBlankCharacters[i])
                {
                    continue;
                }

                var token = GetToken(i);
                // Jumping past the token, plus the loop's own increment, also passes over the
                // unset bit that ended it; Start below subtracts the length back.
                i += token.Length;

                yield return new TokenInfo
                {
                    Value = token,
                    Start = i - token.Length,
                    DataLength = token.Length,
                    DataType = DataTypeHelper.GetDataType(token)
                };

                string GetToken(int startAt)
                {
                    var chars1 = new StringBuilder();

                    for (int ii = startAt; ii < chars.Length; ii++)
                    {
                        char c = chars[ii];
                        if (!nonBlankCharacters[ii])
                        {
                            break;
                        }

                        chars1.Append(c == 'Ø' ? ' ' : c);
                    }

                    return chars1.ToString();
                }
            }
        }

        /// <summary>
        /// Builds placeholder text of 'A' characters so that only token positions and lengths carry
        /// meaning.
        /// </summary>
        public static IEnumerable<TokenInfo> Tokenize(BitArray characterMap)
        {
            var text = BuildDummyHeaderTextFromCharacterMap(characterMap);
            return Tokenize(text.ToCharArray(), characterMap);
        }

        private static string BuildDummyHeaderTextFromCharacterMap(BitArray characterMap)
        {
            var stringBuilder = new StringBuilder(characterMap.Count);
            for (var index = 0; index < characterMap.Count; index++)
            {
                stringBuilder.Append(characterMap[index] ? 'A' : ' ');
            }

            return stringBuilder.ToString();
        }
    }
}
