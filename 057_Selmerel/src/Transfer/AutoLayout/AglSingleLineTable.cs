/*
 * Classifies a single-line table's rows into header and data, then derives column boundaries from
 * the data rows and sets the header tokens and texts. The first few rows are header candidates,
 * and the rest supply a combined character map used to tokenize every row into columns. Data types
 * come from the first candidate data row, and candidate header rows whose tokens match those types
 * are reclassified as data before the final column map is built.
 */
using Selmerel.Core;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.AutoLayout
{
    internal class AglSingleLineTable : AglTable
    {
        public AglSingleLineTable(IEnumerable<ReportLineInfo> lines)
            : base(lines)
        {
            // Runs first so the header/data filters below see the classification it assigns.
            IdentifyRecordHeaderAndData();

            var candidateDataLines = Lines.Where(line => line.IsDataLine).ToArray();
            // The map is rebuilt from the final data rows only, so candidate header rows
            // reclassified as data now help shape the columns.
            var nonBlankCharacterMapOfCombinedLines = GetCharacterMap(row => row.NonBlankCharactersWithSpacesIntact, candidateDataLines);

            TokenizeLinesUsingCharacterMap(candidateDataLines, nonBlankCharacterMapOfCombinedLines);
            AdjustHeaderIfDataDoesntMatchHeaders(nonBlankCharacterMapOfCombinedLines, Lines.Where(item => item.IsTableHeaders));
        }

        private void IdentifyRecordHeaderAndData()
        {
            // The candidate count scales with table size; a 12-line table gives 5 candidates.
            var candidateHeaderLines = Lines
                .Take(GetHeaderCandidateCount())
                .Where(item => !item.IsDivider)
                .ToArray();

            // Divider rows still contribute to this map but are removed before tokenizing.
            var candidateDataLines = Lines.Skip(GetHeaderCandidateCount()).ToList();
            var nonBlankCharacterMapOfCombinedLines = GetCharacterMap(row => row.NonBlankCharactersWithSpacesIntact, candidateDataLines);

            var candidateDataLinesModified = candidateDataLines.Where(item => !item.IsDivider).ToList();
            var candidateHeaderLinesModified = candidateHeaderLines.Where(item => !item.IsDivider).ToList();

            TokenizeLinesUsingCharacterMap(candidateDataLinesModified, nonBlankCharacterMapOfCombinedLines);

            // for candidate header lines
            TokenizeLinesUsingCharacterMap(candidateHeaderLinesModified, nonBlankCharacterMapOfCombinedLines);

            var firstLineInfo = candidateDataLinesModified.Any() ? candidateDataLinesModified.First() : null;
            // One type per column of the first data row; with no data rows the list is empty.
            var dataTypes = BuildDataTypeList(firstLineInfo).ToArray();

            // The first candidate starts as a header, and SetHeaderLines never revisits index 0.
            if (candidateHeaderLines.Any())
            {
                candidateHeaderLines.First().LineType = AglLineType.TableHeader;
            }

            // Header reclassification must run before SetDataLines, which looks for candidates
            // already marked as data.
            SetHeaderLines();
            SetDataLines();

            // first non-divider is header
            void SetHeaderAndDataLines()
            {
                var candidateLines = Lines.Where(line => !line.IsDivider).ToList();

                if (!candidateLines.Any())
                {
                    return;
                }

                candidateLines.First().LineType = AglLineType.TableHeader;
                candidateLines.Skip(1).ForEach(item => { item.LineType = AglLineType.TableData; });
            }

            // lines after the first valid data line are data
            void SetDataLines()
            {
                // If no candidate was judged data, the fallback makes the first non-divider row
                // the header and every later one data.
                var index = candidateHeaderLines.IndexOf(item => item.IsDataLine);

                if (index < 0)
                {
                    SetHeaderAndDataLines();
                    return;
                }

                for (var lineIndex = index + 1; lineIndex < Lines.Count; lineIndex++)
                {
                    if (!Lines[lineIndex].IsDivider)
                    {
                        Lines[lineIndex].LineType = AglLineType.TableData;
                    }
                }
            }

            void SetHeaderLines()
            {
                // classify the rest as headers or data
                for (var index = candidateHeaderLines.Length - 1; index > 0; index--)
                {
                    var reportLineInfo = candidateHeaderLines[index];

                    if (!reportLineInfo.IsDivider && reportLineInfo.Tokens != null)
                    {
                        if (IsValidDataLine(reportLineInfo.Tokens.ToArray(), dataTypes))
                        {
                            reportLineInfo.LineType = AglLineType.TableData;

                            reportLineInfo.Tokens = ReportLineInfo.Tokenize(reportLineInfo.Chars, nonBlankCharacterMapOfCombinedLines).ToList();
                        }
                        else
                        {
                            reportLineInfo.LineType = AglLineType.TableHeader;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null entries and rows without Chars keep whatever tokens they already had.
        /// </summary>
        private static void TokenizeLinesUsingCharacterMap(IEnumerable<ReportLineInfo> lines, BitArray characterMap)
        {
            lines.ForEach(item =>
            {
                if (item?.Chars != null)
                    item.Tokens = ReportLineInfo.Tokenize(item.Chars, characterMap).ToList();
            });
        }
    }
}
