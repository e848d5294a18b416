/*
 * Base for table regions: Create picks a single-line or multi-line table by counting
 * blank-separated clusters of rows, and subclasses then classify rows and fill HeaderTokens.
 * Shared helpers OR per-row character maps into column maps, infer each column's type as the most
 * common token type, judge rows as data by type matches, and read alignment from bit positions.
 * BuildLayout then turns HeaderTokens into layout fields, so HeaderTokens must be set before it is
 * called.
 */
using Selmerel.Core;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.AutoLayout
{
    internal class AglTable : AglRegion
    {
        /// <summary>
        /// A fresh default instance, separate from the options passed to Create, which are used
        /// only for type detection.
        /// </summary>
        protected AglTableOptions Options { get; } = new AglTableOptions();

        protected List<TokenInfo> HeaderTokens;

        protected AglTable(IEnumerable<ReportLineInfo> lines) : base(lines)
        {
        }

        /// <summary>
        /// Re-evaluated on each enumeration, so it follows the current LineType of every row.
        /// </summary>
        protected virtual IEnumerable<ReportLineInfo> DataLines
            => Lines.Where(item => !item.IsTableHeaders && !item.IsDivider);

        internal static BitArray GetCharacterMap(Func<ReportLineInfo, BitArray> func,
            IEnumerable<ReportLineInfo> lines)
        {
            BitArray characterMap = null;

            foreach (var line in lines)
            {
                var lineCharacterMap = func(line);
                if (lineCharacterMap != null)
                {
                    // The first map is copied so that later Or calls, which modify the array in
                    // place, do not change that row's own map. All maps must have the same length,
                    // or BitArray.Or throws.
                    characterMap = characterMap == null ? new BitArray(func(line)) : characterMap.Or(lineCharacterMap);
                }
            }

            // With no rows or only null maps, the result is an empty zero-length map.
            return characterMap ?? new BitArray(0);
        }

        protected virtual IEnumerable<DataType> BuildDataTypeList()
        {
            // The first row that is neither a header nor a divider sets the column count.
            var firstLineInfo = Lines.FirstOrDefault(item => !item.IsTableHeaders && !item.IsDivider);

            return BuildDataTypeList(firstLineInfo);
        }

        /// <summary>
        /// Lazy: types are computed when enumerated, one per token of the given row. A null row or
        /// missing tokens yields nothing.
        /// </summary>
        protected IEnumerable<DataType> BuildDataTypeList(ReportLineInfo firstLineInfo)
        {
            if (firstLineInfo?.Tokens != null)
            {
                for (var tokenIndex = 0; tokenIndex < firstLineInfo.Tokens.Count; tokenIndex++)
                {
                    yield return GetDataType(tokenIndex);
                }
            }
        }

        /// <summary>
        /// Get header candidate size, scaled to the number of lines:
        /// 8 where there are at least 20 lines, 5 where at least 10, 3 where at least 5, 1 otherwise
        /// </summary>
        /// <returns></returns>
        protected int GetHeaderCandidateCount()
        {
            return Lines.Count switch
            {
                >= 20 => 8,
                >= 10 => 5,
                >= 5 => 3,
                _ => 1
            };
        }

        private void DetermineDataColumnAlignmentType(List<TokenInfo> tokens)
        {
            tokens.ForEach(token => token.AlignmentType = GetColumnAlignmentType(DataLines, token));
        }

        public ReportLayout BuildLayout(ReportLayout currentLayout)
        {
            currentLayout.RegionFormat = RegionFormat.Table;
            // The array is indexed by header token position, so it needs at least as many entries
            // as there are header tokens.
            var dataTypeList = BuildDataTypeList().ToArray();

            for (var index = 0; index < HeaderTokens.Count; index++)
            {
                var token = HeaderTokens[index];
                // A blank header at position 3 becomes "Field_3".
                var fieldName = string.IsNullOrWhiteSpace(token.HeaderText) ? $"Field_{index}" : token.HeaderText;
                var field = new ReportLayoutField
                {
                    Name = fieldName.MakeValidName(),
                    DataType = dataTypeList[index],
                    StartColumn = token.DataStart,
                    Length = token.DataLength,
                    Alignment = token.AlignmentType == AglAlignmentType.Left
                        ? Alignment.Left
                        : Alignment.Right,
                };

                // A multi-line field grows until a blank row, and the whole region then ends where
                // another begins.
                if (token.IsMultilineField)
                {
                    field.VerticalSizeType = FieldVerticalSizeType.TillBlankRow;
                    currentLayout.EndType = RegionEndType.AnotherRegionBegins;
                }

                field.Name = currentLayout.GetUniqueName(field.Name);

                currentLayout.Fields.Add(field);
            }

            return currentLayout;
        }

        private static AglTableType DetectTableType(ReportLineInfo[] lines, AglTableOptions options)
        {
            var multiLineRecordCount = GetMultiLineRecords(lines, options).Count();

            // Three or more qualifying clusters mean multi-line; two or fewer fall back to
            // single-line.
            if (multiLineRecordCount > 2) return AglTableType.MultiLine;

            return AglTableType.SingleLine;
        }

        public static AglTable Create(IEnumerable<ReportLineInfo> lines, AglTableOptions options)
        {
            var linesArray = lines.ToArray();

            var tableType = DetectTableType(linesArray, options);

            return tableType switch
            {
                AglTableType.SingleLine => new AglSingleLineTable(linesArray),
                AglTableType.MultiLine => new AglMultiLineTable(linesArray),
                _ => throw new TransferException("Cannot determine table type.", null)
            };
        }

        public static AglTable Create(IEnumerable<ReportLine> reportLines, int maxLineWidth)
        {
            // These wrappers get no Previous/Next links.
            var lineInfoList = reportLines
                .Select(item => new ReportLineInfo(item, maxLineWidth))
                .ToList();

            return Create(lineInfoList, new AglTableOptions());
        }

        protected void AdjustHeaderIfDataDoesntMatchHeaders(BitArray characterMap, IEnumerable<ReportLineInfo> lines)
        {
            // Header tokens already set by a subclass are kept; otherwise columns come from the
            // data map.
            HeaderTokens ??= ReportLineInfo.Tokenize(characterMap).ToList();
            var tokens = HeaderTokens;

            DetermineDataColumnAlignmentType(tokens);

            var header = lines.ToArray();

            string GetHeaderText(TokenInfo token)
            {
                string GetColumnHeaderText(ReportLineInfo line)
                {
                    // Text of the word(s) overlapping the token span on one header line; stacked
                    // header lines such as "Unit" over "Price" join as "Unit Price".
                    return line.ReportLine.Text.GetWholeWord(token.Start, token.End);
                }

                var columnTitle = string.Empty;
                foreach (var segment in from line in header
                         let value = GetColumnHeaderText(line)
                         select value)
                {
                    columnTitle = columnTitle.Length == 0 ? segment : columnTitle + " " + segment;
                }

                return columnTitle;
            }

            foreach (var token in tokens)
            {
                token.HeaderText = GetHeaderText(token);
            }

            // A map built from header rows alone gives the header's own column spans. When their
            // count matches the data columns, header text is re-read using those spans, which can
            // cover words cut off by narrower data spans.
            var nonBlankCharacterMapOfHeaderLines = GetCharacterMap(item => item.NonBlankCharacters,
                Lines.Where(item => item.IsTableHeaders));

            if (nonBlankCharacterMapOfHeaderLines == null)
            {
                return;
            }

            var headerTokens = ReportLineInfo.Tokenize(nonBlankCharacterMapOfHeaderLines).ToList();

            // there is a conflict of header token count, we can't do anything really.
            if (headerTokens.Count != tokens.Count)
            {
                return;
            }

            for (var index = 0; index < tokens.Count; index++)
            {
                tokens[index].HeaderText = GetHeaderText(headerTokens[index]);
            }
        }

        /// <summary>
        /// Groups consecutive rows between blank or separator rows and lazily yields only groups
        /// whose size lies within the configured minimum and maximum. A group that no blank or
        /// separator row closes is not yielded.
        /// </summary>
        protected static IEnumerable<AglMultiLineRecord> GetMultiLineRecords(IEnumerable<ReportLineInfo> lines,
            AglTableOptions options)
        {
            var reportLineInfos = new List<ReportLineInfo>();

            foreach (var line in lines)
            {
                if (line.IsBlankLine || line.IsSeparatorLine)
                {
                    if (reportLineInfos.Count != 0)
                    {
                        if (reportLineInfos.Count >= options.MinMultiLineClusterSize &&
                            reportLineInfos.Count <= options.MaxMultiLineClusterSize)
                        {
                            yield return new AglMultiLineRecord(reportLineInfos);
                        }

                        reportLineInfos.Clear();
                    }

                    continue;
                }

                reportLineInfos.Add(line);
            }
        }

        protected bool IsValidDataLine(TokenInfo[] tokens, DataType[] dataTypes)
        {
            var (matchCount, nonMatchingCount) = GetMatchingCounts(tokens, dataTypes);

            // Matches must outnumber mismatches, and together they must reach the threshold share
            // of all tokens. With 5 tokens and a threshold of 0.6, 3 matches and 0 mismatches
            // pass.
            return nonMatchingCount < matchCount && nonMatchingCount + matchCount >=
                tokens.Length * Options.DataLineMatchThresholdPct;
        }

        private (int matchCount, int nonMatchingCount) GetMatchingCounts(IReadOnlyList<TokenInfo> tokens,
            IReadOnlyList<DataType> dataTypes)
        {
            var matchingCount = 0;
            var nonMatchingCount = 0;

            for (var tokenIndex = 0; tokenIndex < tokens.Count; tokenIndex++)
            {
                var tokenInfo = tokens[tokenIndex];

                // Tokens containing runs of whitespace count neither way, as do blank tokens and a
                // lone "-".
                if (tokenInfo.Value.ContainsConsecutiveWhitespaces())
                {
                    continue;
                }

                // dataTypes is indexed by token position, so it must be at least as long as
                // tokens.
                if (IsMatchingDataType(dataTypes, tokenInfo, tokenIndex))
                {
                    matchingCount++;
                }
                else if (!(string.IsNullOrWhiteSpace(tokenInfo.Value) || tokenInfo.Value.Trim() == "-"))
                {
                    nonMatchingCount++;
                }
            }

            return (matchingCount, nonMatchingCount);
        }

        private static bool IsMatchingDataType(IReadOnlyList<DataType> dataTypes, TokenInfo tokenInfo, int tokenIndex)
        {
            // Any two numeric types count as a match, even if they differ.
            return tokenInfo.DataType == dataTypes[tokenIndex]
                   || (tokenInfo.DataType.IsNumeric() && dataTypes[tokenIndex].IsNumeric());
        }

        /// <summary>
        /// Determine field data type based on mode of data types in all values
        /// </summary>
        /// <param name="tokenIndex"></param>
        /// <returns></returns>
        private DataType GetDataType(int tokenIndex)
        {
            // Each row considered must have more than tokenIndex tokens. Rows with a blank value
            // in the column are excluded from the mode.
            var modeIfAvailable = DataLines
                .Where(item => !item.IsDivider && item.Tokens != null &&
                               !string.IsNullOrWhiteSpace(item.Tokens[tokenIndex].Value))
                .Select(item => Convert.ToInt32(item.Tokens[tokenIndex].DataType))
                .ToArray()
                .GetMode();

            // A mode that is not above zero falls back to String.
            return modeIfAvailable > 0 ? (DataType)modeIfAvailable : DataType.String;
        }

        internal static AglAlignmentType GetColumnAlignmentType(IEnumerable<ReportLineInfo> lines, TokenInfo token)
        {
            // left: last character of the column is blank
            // right: first character is blank while the last is not
            // left: anything else

            foreach (var reportLineInfo in lines)
            {
                var map = reportLineInfo.NonBlankCharacters;

                // Rows without a map or with no non-blank characters in the span are skipped, so
                // the first row with content in the column decides.
                if (map == null || map.GetSetBitCount(token.Start, token.End) == 0)
                {
                    continue;
                }

                // End is exclusive. For span [10, 15), a clear bit 14 means Left; a set bit 14
                // with a clear bit 10 means Right; if both are set, the next row is checked.
                if (!map[token.End - 1])
                {
                    return AglAlignmentType.Left;
                }

                if (!map[token.Start])
                {
                    return AglAlignmentType.Right;
                }
            }

            // When no row decides, the column is treated as left-aligned.
            return AglAlignmentType.Left;
        }
    }
}
