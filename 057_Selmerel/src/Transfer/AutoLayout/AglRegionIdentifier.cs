using Selmerel.Core;
using System.Collections;

namespace Selmerel.Transfer.AutoLayout;

/// <summary>
/// Divides a report into regions. Lines that repeat at the same offset from the top of every page
/// are marked as page headers first. The remaining lines are then cut into table regions at page
/// breaks. IdentifyRegions marks page headers straight away, but tables are only built as the
/// caller enumerates the result. Each line's IsUsed flag is shared state: once a line is claimed
/// for a region, later searches skip it.
/// </summary>
internal class AglRegionIdentifier
{
	private readonly AglReport _report;

	private IEnumerable<ReportLineInfo> UnusedLines => _report.Rows.Where((ReportLineInfo item) => !item.IsUsed);

	public AglRegionIdentifier(AglReport lines)
	{
		_report = lines;
	}

	public IEnumerable<AglRegion> IdentifyRegions()
	{
		IdentifyPageHeaders();

		return IdentifyTables();
	}

	private void IdentifyPageHeaders()
	{
		ReportLineInfo[] array = (from item in _report.Rows
			where item.IsPageBreak
			select item).ToArray();
		// Without page breaks there are no pages to compare.
		if (array.Length == 0)
		{
			return;
		}

		ReportLineInfo[] pageFirstRows = (from x in _report.Rows
			where IsFirstNonEmptyLineOfPage(x)
			select x).ToArray();
		// At least two pages are needed for a comparison.
		if (pageFirstRows.Length < 2)
		{
			return;
		}

		// Only the first three line offsets of each page are tested as header candidates.
		for (var i = 0; i < 3; i++)
		{
			IdentifyPageHeaders(pageFirstRows, i);
		}
	}

	/// <summary>
	/// The report's first row counts as a page start, and a blank line never does. Otherwise the
	/// walk goes back over blank lines, and the line is a page start only when the nearest
	/// non-blank predecessor is a page break.
	/// </summary>
	private bool IsFirstNonEmptyLineOfPage(ReportLineInfo item)
	{
		if (item.Previous == null)
		{
			return true;
		}

		if (item.IsBlankLine)
		{
			return false;
		}

		ReportLineInfo previous = item.Previous;
		while (previous != null && !previous.IsPageBreak && previous.IsBlankLine)
		{
			previous = previous.Previous;
		}

		return previous != null && previous.IsPageBreak;
	}

	private void IdentifyPageHeaders(ReportLineInfo[] pageFirstRows, int index)
	{
		// The candidate is the row that GetNext(index) reaches from the first page's first line;
		// the matching rows on the other pages are reached the same way.
		ReportLineInfo row = pageFirstRows.First().GetNext(index);

		if (row == null || row.IsDivider)
		{
			return;
		}

		var firstRowsOfOtherPages = pageFirstRows.Skip(1);
		if (DoHeadersSuperImpose(row, firstRowsOfOtherPages, index))
		{
			pageFirstRows.ForEach(delegate(ReportLineInfo item)
			{
				SetLineTypeToPageHeader(item, index);
			});
		}
	}

	private void SetLineTypeToPageHeader(ReportLineInfo item, int pageLineNumber)
	{
		if (item == null || pageLineNumber < 0)
		{
			return;
		}

		ReportLineInfo next = item.GetNext(pageLineNumber);
		if (next != null)
		{
			next.LineType = AglLineType.PageHeader;
		}
	}

	/// <summary>
	/// The row's map is ANDed with the map of the same-offset row on each other page, leaving the
	/// positions that are filled on every page. XOR with the original then leaves the positions
	/// filled on the first page but blank on some other page. If any page lacks the row, has a
	/// divider there or has no map, the headers are rejected.
	/// </summary>
	private bool DoHeadersSuperImpose(ReportLineInfo row, IEnumerable<ReportLineInfo> firstRowsOfOtherPages,
		int pageLineNumber)
	{
		BitArray bitArray = row.NonBlankCharacters;
		if (bitArray == null)
		{
			return false;
		}

		// The map is copied because BitArray.And changes the instance it is called on.
		BitArray bitArray2 = new BitArray(bitArray);
		foreach (ReportLineInfo firstRowsOfOtherPage in firstRowsOfOtherPages)
		{
			ReportLineInfo next = firstRowsOfOtherPage.GetNext(pageLineNumber);
			if (next == null || next.IsDivider || next.NonBlankCharacters == null)
			{
				return false;
			}

			bitArray2 = bitArray2.And(next.NonBlankCharacters);
		}

		BitArray bitArray3 = bitArray2.Xor(bitArray);
		// Example: with a width of 100, at most 5 such positions are allowed.
		return bitArray3.GetSetBitCount() <= _report.MaxLineWidth * 0.05;
	}

	/// <summary>
	/// Each pass resumes after the last line of the previous region. The search stops when a pass
	/// yields fewer than two lines or the last line has no successor.
	/// </summary>
	private IEnumerable<AglRegion> IdentifyTables()
	{
		ReportLineInfo reportLineInfo = null;
		do
		{
			List<ReportLineInfo> lines = GetTableLines(reportLineInfo);
			if (lines == null || lines.Count < 2)
			{
				break;
			}

			yield return AglTable.Create(lines, new AglTableOptions());
			reportLineInfo = lines.Last().Next;
		} while (reportLineInfo != null);
	}

	private bool IsDataLine(IEnumerable<ReportLineInfo> linesBefore, ReportLineInfo currentLineInfo)
	{
		return !currentLineInfo.IsDivider && !currentLineInfo.IsPageHeader;
	}

	private IEnumerable<AglRegion> IdentifyParagraphs()
	{
		ReportLineInfo reportLineInfo = null;
		do
		{
			List<ReportLineInfo> lines = GetParagraphLines(reportLineInfo);
			if (lines == null)
			{
				break;
			}

			yield return new AglRegionParagraph(lines);
			reportLineInfo = lines.Last().Next;
		} while (reportLineInfo != null);
	}

	private List<ReportLineInfo> GetTableLines(ReportLineInfo lastProcessedLine)
	{
		List<ReportLineInfo> list = new List<ReportLineInfo>();
		// Only unused lines that come after the last processed line by report position are searched.
		IEnumerable<ReportLineInfo> enumerable = ((lastProcessedLine == null)
			? UnusedLines
			: UnusedLines.Where((ReportLineInfo item) => item.Index > lastProcessedLine.Index));
		enumerable = enumerable.Where((ReportLineInfo item) => !item.IsPageHeader);
		// Page header lines are filtered out without ending the run. A page break ends the run and
		// is itself left unused.
		foreach (ReportLineInfo item in enumerable)
		{
			if (item.IsPageBreak)
			{
				break;
			}

			// A line is claimed even if its run is later rejected for having fewer than two lines.
			item.IsUsed = true;
			list.Add(item);
		}

		return list;
	}

	private List<ReportLineInfo> GetParagraphLines(ReportLineInfo lastProcessedLine)
	{
		IEnumerable<ReportLineInfo> unusedLines = ((lastProcessedLine == null)
			? UnusedLines
			: UnusedLines.Skip(lastProcessedLine.ReportLine.LineIndex + 1));
		List<ReportLineInfo> list = new List<ReportLineInfo>(new ReportLineInfo[1] { lastProcessedLine });
		foreach (ReportLineInfo item in unusedLines)
		{
			if (list.Count == 0 && !item.IsFreeText)
			{
				continue;
			}

			if (!item.IsFreeText)
			{
				break;
			}

			list.Add(item);
		}

		list.ForEach(delegate(ReportLineInfo item)
		{
			item.IsUsed = true;
		});
		return list;
	}
}
