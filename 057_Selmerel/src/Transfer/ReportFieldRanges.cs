/*
 * Records every place where one report layout field was located, as line index and start/end
 * column entries. A field's positions are appended through Add; because the struct holds only a
 * list reference, copies of it share one list.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer
{
	public readonly struct ReportFieldCoordinates
	{
		public ReportFieldCoordinates(ReportLayoutField field)
		{
			Field = field;
			Positions = new List<ReportFieldPosition>();
		}

		public void Add(int lineIndex, int start, int end)
		{
			Positions.Add(new ReportFieldPosition(lineIndex, start, end));
		}

		public ReportLayoutField Field { get; }

		public List<ReportFieldPosition> Positions { get; }
	}

	public class ReportFieldPosition
	{
		public ReportFieldPosition(int lineIndex, int start, int end)
		{
			LineIndex = lineIndex;
			Start = start;
			End = end;
		}

		public int LineIndex { get; }

		public int Start { get; }

		public int End { get; }
	}
}
