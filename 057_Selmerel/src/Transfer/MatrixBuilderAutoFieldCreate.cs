/*
 * Builds the skeleton matrix by overlaying every region instance's lines: a cell keeps a character
 * all instances share and becomes CHAR_NonRepeating where any instance differs.
 */
using System.Linq;

namespace Selmerel.Transfer
{
	internal class MatrixBuilderAutoFieldCreate : MatrixBuilderBase
	{
		public MatrixBuilderAutoFieldCreate(int maxLineLength, int lineCount) 
			: base(maxLineLength, lineCount)
		{			
		}

		public char[,] GetSkeletonMatrix(UdDocument report, ReportLine[] lines)
		{
			var matrix = InitializeMatrix(LineCount);
			foreach (var rangeLines in GetRegionLines(report, lines))
			{
				UpdateMatrix(matrix, rangeLines.Select(item => item.Text).ToArray());
			}
			return matrix;
		}

		/// <summary>
		/// An empty cell takes the line's character. Once a cell is marked it stays marked, because
		/// no later character equals the marker.
		/// </summary>
		protected override char GetMatrixChar(char mc, char lc)
		{
			if (mc == default(char))
				return lc;
			if (mc == lc)
				return mc;
			else
				return CHAR_NonRepeating;
		}
	}
}
