/*
 * Holds the lines of one multi-line record and stamps each line with its zero-based position
 * inside that record.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.AutoLayout
{
	internal class AglMultiLineRecord
	{
		public ReportLineInfo[] Lines { get; }

		public AglMultiLineRecord(IEnumerable<ReportLineInfo> lines)
		{
			Lines = lines.ToArray();
			for (int i=0;i<Lines.Length;i++) {
				Lines[i].MultilineRecordIndex = i;
			}	
		}
	}
}
