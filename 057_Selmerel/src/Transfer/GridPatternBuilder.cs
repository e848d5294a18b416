/*
 * Keeps the child names that occur as often as there are items, collects the lines their values
 * sit on, and passes those report lines to RegionPatternBuilder. The pattern width is the longest
 * line's text.
 */
namespace Selmerel.Transfer
{
	using System;
	using System.Linq;

	internal class GridPatternBuilder
	{
		public static string CreateGridPattern(DocumentItem[] collection, ReportLine[] lines)
		{
			var groupKeys = collection
							.SelectMany(item => item.Items)
							.GroupBy(item => item.Name)
							.Where(group => group.Count() == collection.Length)
							.ToArray();

			// ValuePosition.Line is zero-based, so these numbers are compared directly with
			// indexes into lines.
			var lineNumbers = groupKeys
							  .SelectMany(group => group.Select(item => item.ValuePosition.Line))
							  .Distinct()
							  .OrderBy(ln => ln)
							  .ToArray();

			var recordsMaxLength = lines.Max(item => item.Text.Length);
			var builder = new RegionPatternBuilder(recordsMaxLength);

			var gridLines = lines.Where(l => lineNumbers.Contains(lines.ToList().IndexOf(l))).ToArray();

			var gridRegionInfo = builder.Build(gridLines, Array.Empty<ReportLine>(), true);

			return gridRegionInfo;
		}
	}
}
