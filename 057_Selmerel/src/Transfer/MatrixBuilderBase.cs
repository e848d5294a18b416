/*
 * Provides the shared grid for the matrix builders: a LineCount-by-MaxLineLength char grid that
 * starts empty. UpdateMatrix combines one region's lines into it cell by cell through the
 * subclass's GetMatrixChar, and GetRegionLines supplies those lines per region.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
	internal abstract class MatrixBuilderBase
	{
		internal const char CHAR_NonRepeating = 'ÿ';
		protected readonly int LineCount, MaxLineLength;

		protected abstract char GetMatrixChar(char mc, char lc);

		protected MatrixBuilderBase(int maxLineLength, int lineCount)
		{
			MaxLineLength = maxLineLength;
			LineCount = lineCount;
		}

		protected char[,] InitializeMatrix(int lineCount)
		{
			var matrix = new char[lineCount, MaxLineLength];
			for (int i = 0; i < lineCount; i++)
			{
				for (int j = 0; j < MaxLineLength; j++)
				{
					matrix[i, j] = default(char);
				}
			}
			return matrix;
		}

		/// <summary>
		/// Row i takes the i-th line given. Each non-null line must be at least MaxLineLength
		/// characters long, and no more than LineCount lines may be passed.
		/// </summary>
		protected void UpdateMatrix(char[,] matrix, string[] lines)
		{
			for (int i = 0; i < lines.Length; i++)
			{
				if (lines[i] == null)
					continue;

				var line = lines[i];
				for (var counter = 0; counter < MaxLineLength; counter++)
				{
					var mc = matrix[i, counter];
					var lc = line[counter];
					matrix[i, counter] = GetMatrixChar(mc, lc);
				}
			}
		}
		
		/// <summary>
		/// Yields one array per region with header and footer rows left out, so array positions
		/// shift past skipped rows. Rows beyond the end of lines are dropped.
		/// </summary>
		public static IEnumerable<ReportLine[]> GetRegionLines(UdDocument report, ReportLine[] lines)
		{			
			foreach (var range in report.GetRanges(lines, false, false))
			{
				var rangeLines = new List<ReportLine>();
				for (int i = 0; i < range.LineCount; i++)
				{
					if (range.IsHeaderFooterRow(i))
						continue;

					if (i + range.Start.Line < lines.Length)
						rangeLines.Add(lines[i + range.Start.Line]);
				}
				yield return rangeLines.ToArray();
			}
		}
	}
}
