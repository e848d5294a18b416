using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The lines and columns that a report layout covers in a report, with the ranges of its fields
    /// and the header and footer rows embedded in it.
    /// </summary>
    public class LayoutRange : Range
    {
        public LayoutRange()
        {
        }

        public LayoutRange(int startLine, int startColumn, int endLine, int endColumn)
            : base(startLine, startColumn, endLine, endColumn)
        {
        }

        [XmlIgnore]
        public ReportLayout Layout { get; set; }

        public List<FieldRange> FieldRanges { get; set; } = new List<FieldRange>();

        public List<EmbeddedHeaderFooterInfo> EmbeddedHeaderFooters { get; set; } = new List<EmbeddedHeaderFooterInfo>();

        public int HeaderFooterRowCount => EmbeddedHeaderFooters.Sum(info => info.HeaderFooterRowCount);

        public bool IsHeaderFooterRow(int lineIndex) =>
            EmbeddedHeaderFooters.Any(info => lineIndex >= info.HeaderFooterStartRow &&
                                              lineIndex < info.HeaderFooterStartRow + info.HeaderFooterRowCount);

        /// <summary>
        /// The header and footer rows that come before <paramref name="line"/> of the layout, so that
        /// the line can be found in the report.
        /// </summary>
        public int GetHeaderFooterOffset(int line)
        {
            var offset = 0;
            foreach (var info in EmbeddedHeaderFooters.OrderBy(info => info.HeaderFooterStartRow))
            {
                if (info.HeaderFooterStartRow > line + offset)
                    break;

                offset += info.HeaderFooterRowCount;
            }

            return offset;
        }
    }
}
