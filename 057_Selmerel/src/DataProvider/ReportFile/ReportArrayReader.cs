/*
 * Serves report lines from memory through the IReportReader contract. A plain array can be read as
 * it is, or each source line can be cut at column start markers and the pieces laid out column by
 * column, so a sequential read walks down the first column and then the second. ReadLine and
 * PeekLine move over that array through the public CurrentPosition, which callers may also set
 * directly. ColumnHeight and CurrentPositionInOriginalText map a position back to its source row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer;

namespace Selmerel.DataProvider.ReportFile
{
    /// <summary>
    /// This class can be used to loop on a text file data from within a PDF
    /// </summary>
    public class ReportArrayReader : Core.Processor, IReportReader
    {
        /// <summary>
        /// Starts at 1 and is raised by ReadLine each time it hands out a line flagged as a page
        /// break.
        /// </summary>
        public int PageNumber { get; private set; } = 1;

        /// <summary>
        /// Number of column markers; it stays 0 with the plain-array constructor, which makes
        /// ColumnHeight the whole array length.
        /// </summary>
        private readonly int ColumnCount;
        private readonly ReportLine[] LineArray;

        public ReportArrayReader(ReportLine[] array, int startAt = 0)
        {
            LineArray = array;
            CurrentPosition = startAt;
        }

        /// <summary>
        /// With markers 0 and 10 and three source lines, positions 0–2 hold the first-column pieces
        /// and 3–5 the second-column pieces.
        /// </summary>
        public ReportArrayReader(IEnumerable<ReportLine> lines, int startAt, List<int> SplitMarkers)
        {
            LineArray = SplitAndArrangeMultiColumnLines(lines, SplitMarkers).ToArray();
            CurrentPosition = startAt;
            ColumnCount = SplitMarkers.Count;
        }

        public int ColumnHeight
        {
            // Each source line yields one piece per marker, so 3 columns over 12 pieces give a
            // height of 4.
            get { return ColumnCount <= 0 ? LineArray.Length : LineArray.Length / ColumnCount; }
        }

        public ReportLine[] GetSplitLines()
        {
            return LineArray;
        }

        private List<ReportLine> SplitAndArrangeMultiColumnLines(IEnumerable<ReportLine> lines, List<int> RegionColumnStarts)
        {
            int markerCount = RegionColumnStarts.Count;

            var splitPieces = lines.Select(line => SplitLine(line, RegionColumnStarts));

            var columnGroups = new List<ReportLine>[markerCount];

            for (int i = 0; i < columnGroups.Length; i++)
            {
                columnGroups[i] = new List<ReportLine>();
            }

            foreach (var pieceCluster in splitPieces)
            {
                for (int i = 0; i < markerCount; i++)
                {
                    var line = pieceCluster[i];
                    columnGroups[i].Add(line);
                }
            }

            var orderedSplitLines = new List<ReportLine>();

            // Appending the groups in turn puts all first-column pieces before all second-column
            // pieces, each group in source line order.
            foreach (var columnGroup in columnGroups)
            {
                orderedSplitLines.AddRange(columnGroup);
            }

            return orderedSplitLines;
        }

        private ReportLine[] SplitLine(ReportLine line, List<int> RegionColumnStarts)
        {
            // Markers are sorted for each line, so their input order does not matter; text before
            // the smallest marker goes into no piece.
            var orderedMarkers = RegionColumnStarts.OrderBy(item => item).ToArray();
            var splitLines = new ReportLine[orderedMarkers.Length];

            for (int i = 0; i < orderedMarkers.Length; i++)
            {
                var currentReportLine = new ReportLine { FileLineIndex = line.LineIndex };
                var start = orderedMarkers[i];
                // Each piece runs to the next marker and the last one to the line end: markers 0
                // and 10 on a 25-character line give 0–9 and 10–24. A line shorter than the
                // largest marker makes Substring throw ArgumentOutOfRangeException.
                var length = i < orderedMarkers.Length - 1 ?
                    orderedMarkers[i + 1] - orderedMarkers[i] :
                    line.Text.Length - orderedMarkers[i];

                currentReportLine.Text = line.Text.Substring(start, length);
                currentReportLine.StartPos = start;
                currentReportLine.EndPos = start + length - 1;

                splitLines[i] = currentReportLine;
            }

            return splitLines;
        }

        public int CurrentPosition { get; set; }

        /// <summary>
        /// Index position in the normal side by side text lines. eg.
        /// 
        ///     Values    Line         PosInOriginal
        ///               values1      1
        ///               values2      2
        ///     V1   V2   values2split 3
        ///               V3           4
        /// </summary>
        public int CurrentPositionInOriginalText
        {
            // With 2 columns over 8 pieces the height is 4, so position 5, the second row of the
            // second column, maps to 1.
            get { return CurrentPosition % ColumnHeight; }
        }

        public ReportLine ReadLine()
        {
            if (CurrentPosition >= LineArray.Length)
                return null;

            var line = LineArray[CurrentPosition++];

            if (line.IsPageBreak)
                PageNumber++;

            return line;
        }

        /// <summary>
        /// Looks ahead without moving CurrentPosition; offset 0 is the line ReadLine would return
        /// next, and any offset past the end gives null.
        /// </summary>
        public ReportLine PeekLine(int lookaheadIndex)
        {
            return CurrentPosition + lookaheadIndex >= LineArray.Length ? null : LineArray[CurrentPosition + lookaheadIndex];
        }

        public string GetValueStr(ReportLine line, int start, int end)
        {
            return ReportFileReader.GetValueStrFreeText(line, start, end);
        }

        public bool Exausted
        {
            get { return CurrentPosition >= LineArray.Length; }
        }
    }
}
