/*
 * Wraps each report line as a ReportLineInfo sized to the given maximum width and chains the
 * wrappers into a doubly linked sequence held in Rows, in input order. It also exposes the
 * processed text of every row and derives per-row whitespace and non-blank counts from that
 * sequence.
 */
using Selmerel.Core;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.AutoLayout
{
    public class AglReport
    {
        public AglReport(IEnumerable<ReportLine> lines, int maxLineWidth, string filePath)
        {
            MaxLineWidth = maxLineWidth;
            FilePath = filePath;

            // Each new row is linked to the row added just before it. The first row therefore has
            // no Previous and the last row has no Next.
            lines.ForEach(item =>
            {
                var reportLineInfo = new ReportLineInfo(item, maxLineWidth);

                if (Rows.Count > 0)
                {
                    Rows[^1].Next = reportLineInfo;
                    reportLineInfo.Previous = Rows[^1];
                }

                Rows.Add(reportLineInfo);
            });
        }

        public int MaxLineWidth { get; }
        public string FilePath { get; }

        /// <summary>
        /// The field initializer runs before the constructor body, so Rows already exists when the
        /// constructor fills it.
        /// </summary>
        public readonly List<ReportLineInfo> Rows = [];
        public IEnumerable<string> LineTexts => Rows.Select(item => item.Processed);

        private IReadOnlyList<int> ConsecutiveSpaces => Rows.Select(item => item.ConsecutiveSpaceCount).ToArray();

        private IReadOnlyList<int> _consecutiveBlankDifferential;

        private IReadOnlyList<int> ConsecutiveBlankDifferential
        {
            get
            {
                IReadOnlyList<int> PerformDifferential()
                {
                    // Yields one value fewer than there are rows, each the absolute change between
                    // neighbouring rows; counts [4, 4, 7] give [0, 3].
                    return ConsecutiveSpaces
                        .Skip(1)
                        .Select((_, index) => Math.Abs(ConsecutiveSpaces[index + 1] - ConsecutiveSpaces[index]))
                        .ToArray();
                }

                // Computed on first read and then cached, so rows added afterwards are not
                // reflected.
                return _consecutiveBlankDifferential ??= PerformDifferential();
            }
        }

        /// <summary>
        /// Get count of non blank characters for each line that is within the specified range
        /// </summary>
        /// <param name="startLine"></param>
        /// <param name="endLine"></param>
        /// <returns></returns>
        private int[] GetVerticalNonBlanks(int startLine, int endLine)
        {
            // Both bounds are inclusive and refer to positions in Rows before blank lines are
            // dropped; with row 1 blank, range 0..2 yields two counts.
            return Rows
                .Where((item, index) => index >= startLine && index <= endLine && !item.IsBlankLine)
                .Select(line => line.ReportLine.Text.Count(c => !char.IsWhiteSpace(c)))
                .ToArray();
        }
    }
}
