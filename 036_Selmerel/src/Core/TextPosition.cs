/*
 * Value type for a line and column position plus a character offset, with equality over all three
 * fields.
 */
using System.Diagnostics;

namespace Selmerel.Core
{
    [DebuggerDisplay("Line={Line}, Column={Column}")]
    public struct TextPosition
    {
        /// <summary>
        /// Uses -1 for line and column and 0 for offset.
        /// </summary>
        public static readonly TextPosition Empty = new TextPosition(-1, -1);

        public TextPosition(int line, int column, int offset = 0)
        {
            Line = line;
            Column = column;
            Offset = offset;
        }

        public TextPosition(TextPosition position)
        {
            Line = position.Line;
            Column = position.Column;
            Offset = position.Offset;
        }

        public int Column;
        public int Line;
        public int Offset;

        /// <summary>
        /// Requires a boxed TextPosition of exactly this type, then compares Line, Column and
        /// Offset.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return !ReferenceEquals(obj, null) && (obj.GetType() == GetType() && this == (TextPosition)obj);
        }

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Shows only Line and Column, so two positions that print alike can still differ by Offset
        /// and compare unequal.
        /// </summary>
        public override string ToString() => $"Line {Line}, Column {Column}";

        public static bool operator ==(TextPosition left, TextPosition right)
        {
            return left.Line == right.Line &&
                   left.Column == right.Column && left.Offset == right.Offset;
        }

        public static bool operator !=(TextPosition left, TextPosition right)
        {
            return left.Line != right.Line ||
                   left.Column != right.Column || left.Offset != right.Offset;
        }
    }
}
