/*
 * Base type for a run of report lines. It keeps the lines in order and tallies page breaks,
 * separators and blank lines in a single pass, so a line is counted in every tally whose flag it
 * has. MaxLineLength ends up as the last line's value, or 0 when there are no lines.
 */
namespace Selmerel.Transfer.AutoLayout;

internal class AglRegion
{
	protected List<ReportLineInfo> Lines { get; } = new List<ReportLineInfo>();

	protected int BlankLineCount { get; }

	protected int PageBreakCount { get; }

	protected int SeparatorCount { get; }

	protected int MaxLineLength { get; }

	protected AglRegion(IEnumerable<ReportLineInfo> lines)
	{
		foreach (ReportLineInfo line in lines)
		{
			MaxLineLength = line.MaxLineLength;
			Lines.Add(line);
			if (line.IsPageBreak)
			{
				int pageBreakCount = PageBreakCount;
				PageBreakCount = pageBreakCount + 1;
			}
			if (line.IsSeparatorLine)
			{
				int separatorCount = SeparatorCount;
				SeparatorCount = separatorCount + 1;
			}
			if (line.IsBlankLine)
			{
				int blankLineCount = BlankLineCount;
				BlankLineCount = blankLineCount + 1;
			}
		}
	}
}
