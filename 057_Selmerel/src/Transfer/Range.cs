using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Lines and columns of a report, from <see cref="Start"/> to <see cref="End"/>, both inclusive.
    /// An end column below zero means the range runs to the end of its lines.
    /// </summary>
    public class Range
    {
        public Range()
        {
        }

        public Range(int startLine, int startColumn, int endLine, int endColumn)
        {
            Start = new TextPosition(startLine, startColumn);
            End = new TextPosition(endLine, endColumn);
        }

        public Range(Range other)
        {
            Start = other.Start;
            End = other.End;
        }

        public TextPosition Start { get; set; }

        public TextPosition End { get; set; }

        public int LineCount => End.Line - Start.Line + 1;

        public bool IsEmpty => Start == TextPosition.Empty || End.Line < Start.Line;

        public void OffsetLine(int lines)
        {
            Start = new TextPosition(Start.Line + lines, Start.Column, Start.Offset);
            End = new TextPosition(End.Line + lines, End.Column, End.Offset);
        }

        /// <summary>True when <paramref name="other"/> lies wholly inside this range.</summary>
        public bool Contains(Range other)
        {
            if (other == null || other.Start.Line < Start.Line || other.End.Line > End.Line)
                return false;

            if (other.Start.Column < Start.Column)
                return false;

            return End.Column < 0 || (other.End.Column >= 0 && other.End.Column <= End.Column);
        }

        /// <summary>True when <paramref name="line"/> is one of the lines of this range.</summary>
        public bool Contains(ReportLine line) =>
            line != null && line.LineIndex >= Start.Line && line.LineIndex <= End.Line;

        /// <summary>True when this range and <paramref name="other"/> share at least one position.</summary>
        public bool Touches(Range other)
        {
            if (other == null || other.End.Line < Start.Line || other.Start.Line > End.Line)
                return false;

            var endsBefore = other.End.Column >= 0 && other.End.Column < Start.Column;
            var startsAfter = End.Column >= 0 && other.Start.Column > End.Column;
            return !endsBefore && !startsAfter;
        }
    }
}
