/*
 * Given the bounds and header span of one table, this marks that table's header lines and data
 * lines. It then keeps searching further down for another table whose header repeats the previous
 * header's token text, and marks each one it finds in the same way. Results are collected in
 * TablePositiveLines, NegativeLines and TableHeaderIndexes, and line types are set on an AglReport
 * built from the same lines. A line counts as a record when its tokens line up with
 * MaxAgtLineToken, the reference token set. That reference is replaced as wider compatible lines
 * appear and carries over from one table to the next.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.AutoLayout
{
    public class AglPatternBuilder
    {
        private readonly ReportLine[] _lines;
        private readonly int _maxLineLength;

        private readonly string _filePath;


        public AglPatternBuilder(ReportLine[] lines, int maxLineLength, string filePath)
        {
            _lines = lines;
            _maxLineLength = maxLineLength;
            _filePath = filePath;
        }

        public int StartLine { get; set; }
        public int EndLine { get; set; }
        /// <summary>
        /// PrevEnd is where the unmarked gap before the current table begins. The lines from there
        /// up to StartLine are marked negative.
        /// </summary>
        public int PrevEnd { get; set; }

        /// <summary>
        /// The calls shown here always use key 0, so data lines from every table found end up in
        /// one list.
        /// </summary>
        public Dictionary<int, List<ReportLine>> TablePositiveLines { get; set; } =
            new Dictionary<int, List<ReportLine>>();

        public List<ReportLine> NegativeLines { get; set; } = new List<ReportLine>();
        public List<int> TableHeaderIndexes { get; set; } = new List<int>();
        public TokenInfo[] MaxAgtLineToken { get; set; }

        public void BuildPattern(int startLine, int endLine, int headerSpan)
        {
            // Leading blank lines are skipped first, so the header span counts from the first
            // non-blank line.
            startLine = GetFirstNonBlankLineIndex(startLine);
            InitializePosNegTagLines();
            SetStartEndPosTable(startLine, endLine);
            SetTableIndexes(headerSpan);
        }

        public int GetFirstNonBlankLineIndex(int startLine)
        {
            // If every remaining line is blank, this returns _lines.Length.
            while (startLine < _lines.Length && string.IsNullOrWhiteSpace(_lines[startLine].Text))
            {
                startLine++;
            }

            return startLine;
        }

        public void InitializePosNegTagLines()
        {
            TablePositiveLines = new Dictionary<int, List<ReportLine>>();
            NegativeLines = new List<ReportLine>();
            TableHeaderIndexes = new List<int>();
        }


        public void SetStartEndPosTable(int startLine, int endLine, int prevEnd = 0)
        {
            StartLine = startLine;
            EndLine = endLine;
            PrevEnd = prevEnd;
        }

        public void SetTableIndexes(int headerSpan)
        {
            // One report is built and reused for every table in the loop, so line types set on
            // earlier tables remain.
            AglReport aglReportLines = new AglReport(_lines, _maxLineLength, _filePath);
            // The first table is always marked. SimilarTableFound moves StartLine, EndLine and
            // PrevEnd to the next table before it returns true.
            do
            {
                MarkSelectedTable(aglReportLines, headerSpan);
            } while (SimilarTableFound(headerSpan, aglReportLines));
        }

        public AglReport MarkSelectedTable(AglReport aglReportLine, int header)
        {
            MarkUnknownLines(PrevEnd, StartLine);

            aglReportLine = MarkHeaderLines(aglReportLine, header);
            aglReportLine = MarkTableLines(aglReportLine, header);

            return aglReportLine;
        }

        public AglReport MarkHeaderLines(AglReport aglReportLines, int header)
        {
            for (int i = StartLine; i < Math.Min(StartLine + header, _lines.Length); i++)
            {
                if (!_lines[i].IsPageBreak && !string.IsNullOrWhiteSpace(_lines[i].Text))
                {
                    MarkNegativeLine(i);
                    // The report's row count is checked separately from _lines because the two
                    // collections are indexed alike but may differ in length.
                    if (i < aglReportLines.Rows.Count)
                    {
                        aglReportLines.Rows[i].LineType = AglLineType.TableHeader;
                    }

                    TableHeaderIndexes.Add(i);
                }
            }

            return aglReportLines;
        }

        public AglReport MarkTableLines(AglReport aglReportLines, int header)
        {
            // EndLine is inclusive here.
            for (int i = StartLine + header; i <= Math.Min(EndLine, _lines.Length - 1); i++)
            {
                if (!_lines[i].IsPageBreak && !string.IsNullOrWhiteSpace(_lines[i].Text))
                {
                    // When this returns true, the line is neither added to the positive list nor
                    // typed as data. Blank and page-break lines are skipped before this point.
                    bool skipMultiLineRecordCheck = SkipMultiLineRecordCheck(i, aglReportLines);
                    if (!skipMultiLineRecordCheck)
                    {
                        MarkPositiveLine(0, i);
                        if (i < aglReportLines.Rows.Count)
                        {
                            aglReportLines.Rows[i].LineType = AglLineType.TableData;
                        }
                    }
                }
            }

            return aglReportLines;
        }

        public bool SkipMultiLineRecordCheck(int positiveLine, AglReport aglReportLines)
        {
            TokenInfo[] curLineTokens = GetTokenLevelDiff(aglReportLines, positiveLine).RefTokens;
            bool skipMultiLineRecordCheck = curLineTokens.Length == 0;

            // A line whose token difference holds no tokens is always passed over.
            return skipMultiLineRecordCheck || !CurrentLineIsRecordLine(curLineTokens);
        }

        /// <summary>
        /// When the reference is null, it is replaced by the current tokens. It is also replaced
        /// when the current line has at least as many tokens and contains every reference data
        /// type. The line's tokens that share a start and a type with a reference token are then
        /// counted against the record threshold. For example, with 8 reference tokens and 6 current
        /// tokens of which 4 match, the threshold is 6/2 = 3, so the line is a record. A line with
        /// a single token has a threshold of 0 and always passes.
        /// </summary>
        public bool CurrentLineIsRecordLine(TokenInfo[] currentLineToken)
        {
            if (MaxAgtLineToken == null ||
                (MaxAgtLineToken.Length <= currentLineToken.Length &&
                 CheckIfSecondLineDataTypesMatchFirstLineDataTypes(MaxAgtLineToken, currentLineToken)))
            {
                MaxAgtLineToken = currentLineToken;
            }

            int matchingTokensCount = currentLineToken.Count(token =>
                MaxAgtLineToken.Any(prevToken => token.Start == prevToken.Start && token.DataType == prevToken.DataType));

            return matchingTokensCount >= GetTableRecordThreshold(currentLineToken.Length);
        }

        public bool CheckIfSecondLineDataTypesMatchFirstLineDataTypes(TokenInfo[] firstLineTokens,
            TokenInfo[] secondLineTokens)
        {
            // Only the types are compared; positions and counts are ignored. An empty first array
            // always matches.
            return Enumerable.All(firstLineTokens, token =>
                secondLineTokens.Any(secondLineToken => secondLineToken.DataType == token.DataType));
        }

        public void MarkUnknownLines(int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                MarkNegativeLine(i);
            }
        }

        public void MarkPositiveLine(int tableNo, int line)
        {
            if (line >= _lines.Length)
            {
                return;
            }

            if (!TablePositiveLines.ContainsKey(tableNo))
            {
                TablePositiveLines.Add(tableNo, new List<ReportLine>());
            }

            TablePositiveLines[tableNo].Add(_lines[line]);
        }


        public void MarkNegativeLine(int line)
        {
            if (line < _lines.Length && !_lines[line].IsPageBreak && !string.IsNullOrWhiteSpace(_lines[line].Text))
            {
                NegativeLines.Add(_lines[line]);
            }
        }

        /// <summary>
        /// Returns the offset from StartLine, not an absolute index. Ties keep the earlier row, and
        /// the result is 0 when no header row adds tokens.
        /// </summary>
        public int FindHeaderLineIndexWithMaxTokenCount(AglReport aglReportLines, int header)
        {
            int maxTokenCount = 0, indexWithMaxTokenCount = 0;
            for (int i = StartLine; i < Math.Min(StartLine + header, aglReportLines.Rows.Count); i++)
            {
                int lineNewTokenCount = GetTokenLevelDiff(aglReportLines, i).TokenCount;
                if (lineNewTokenCount > maxTokenCount)
                {
                    maxTokenCount = lineNewTokenCount;
                    indexWithMaxTokenCount = i - StartLine;
                }
            }

            return indexWithMaxTokenCount;
        }
        
        public bool SimilarTableFound(int headerSpan, AglReport aglReportLines)
        {
            return FindNextTableStartEndLine(headerSpan, aglReportLines);
        }

        public bool FindNextTableStartEndLine(int headerSpan, AglReport aglReportLines)
        {
            int prevStart = StartLine;
            int searchIndex = EndLine + 1;
            
            int indexWithMaxTokenCount = FindHeaderLineIndexWithMaxTokenCount(aglReportLines, headerSpan);


            // The search is abandoned when the reference header row lies past the report or adds
            // no tokens.
            if (prevStart + indexWithMaxTokenCount >= aglReportLines.Rows.Count)
            {
                return false;
            }

            bool tokenDimension = GetTokenLevelDiff(aglReportLines, prevStart + indexWithMaxTokenCount).TokenCount == 0;

            if (tokenDimension)
            {
                return false;
            }

            TokenInfo[] prevTableHeaderLineToken = GetTokenLevelDiff(aglReportLines, prevStart + indexWithMaxTokenCount).RefTokens;

            int matchingTokenCountForHeader = GetHeaderMatchThreshold(prevTableHeaderLineToken.Length);
            
            for (int i = searchIndex; i < _lines.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(_lines[i].Text))
                {
                    continue;
                }

                // A line matches when enough of the previous header's token values occur anywhere
                // in its text as substrings, regardless of column.
                int foundTokenCount = GetHeaderMatchTokenCount(i, headerSpan, prevTableHeaderLineToken);

                if (foundTokenCount >= matchingTokenCountForHeader)
                {
                    // The new start is shifted back by the offset so that the matched line takes
                    // the same place in the header as the reference row.
                    int startIndex = i - indexWithMaxTokenCount;
                    int firstLineIndex = GetFirstNonBlankLineIndex(startIndex + headerSpan);
                    int lastLineIndex = FindEndOfTable(firstLineIndex, aglReportLines);

                    // FindEndOfTable returns the first line that fails, so subtracting 1 gives the
                    // last record line. Passing searchIndex as PrevEnd makes the gap between the
                    // two tables negative on the next pass.
                    SetStartEndPosTable(startIndex, lastLineIndex - 1, searchIndex);

                    return true;
                }
            }

            return false;
        }

        private TokenDifference GetTokenLevelDiff(AglReport report, int lineIndex)
        {
            return report.Rows[lineIndex].DifferenceFromPreviousNonemptyLine.TokenDifference;
        }

        public int FindEndOfTable(int currentLineIndex, AglReport aglReportLines)
        {
            // Returns _lines.Length when every line up to the end still passes.
            while (currentLineIndex < _lines.Length &&
                   FindNextTableRecordIsTableRecord(currentLineIndex, aglReportLines))
            {
                currentLineIndex++;
            }

            return currentLineIndex;
        }

        public bool FindNextTableRecordIsTableRecord(int positiveLine, AglReport aglReportLines)
        {
            if (positiveLine >= aglReportLines.Rows.Count)
            {
                return false;
            }

            TokenInfo[] lastTableRecordLineToken = GetTokenLevelDiff(aglReportLines, positiveLine).RefTokens;

            if (lastTableRecordLineToken.Length == 0)
            {
                return true;
            }

            for (int i = 3, j = 0; j < i; j++)
            {
                if (positiveLine + j >= _lines.Length || _lines[positiveLine + j].IsPageBreak)
                {
                    break;
                }

                lastTableRecordLineToken = GetTokenLevelDiff(aglReportLines, positiveLine + j).RefTokens;
                if (lastTableRecordLineToken.Length == 0)
                {
                    i++;
                    continue;
                }

                if (CurrentLineIsRecordLine(lastTableRecordLineToken))
                {
                    return true;
                }
            }

            return false;
        }

        public int GetHeaderMatchTokenCount(int searchIndex, int header, TokenInfo[] prevTableHeaderLineToken)
        {
            return prevTableHeaderLineToken.Count(headerToken => _lines[searchIndex].Text.Contains(headerToken.Value));
        }

        protected int GetHeaderMatchThreshold(int tokens)
        {
            // For example, 12 tokens need 5 matches, 25 tokens need 8, 6 tokens need 3, and 4
            // tokens need all 4.
            int getTableThreshold = tokens switch
            {
                >= 10 and < 20 => 5,
                >= 20 => 4 * 2,
                < 10 and >= 5 => 3,
                _ => tokens
            };
            
            return getTableThreshold;
        }

        protected int GetTableRecordThreshold(int tokens)
        {
            // For example, 7 tokens need 3 matches (half, rounded down), 15 tokens need 5, and 30
            // tokens need 6.
            int getTableThreshold = tokens switch
            {
                >= 10 and < 20 => 5,
                >= 20 => 6,
                _ => tokens / 2
            };
           
            return getTableThreshold;
        }
    }
}
