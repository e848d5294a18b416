using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The lines and columns that a report layout field covers in a report.
    /// </summary>
    public class FieldRange : Range
    {
        public static readonly FieldRange Empty = new FieldRange(-1, -1, -1, -1);

        public FieldRange()
        {
        }

        public FieldRange(int startLine, int startColumn, int endLine, int endColumn)
            : base(startLine, startColumn, endLine, endColumn)
        {
        }

        public FieldRange(FieldRange other) : base(other)
        {
            Field = other.Field;
            StartPos = other.StartPos;
            LeftExpand = other.LeftExpand;
        }

        [XmlIgnore]
        public ReportLayoutField Field { get; set; }

        /// <summary>Column offset of the report line the field was read from.</summary>
        public int StartPos { get; set; }

        /// <summary>Columns by which the range was widened to the left when its value was read.</summary>
        public int LeftExpand { get; set; }
    }
}
