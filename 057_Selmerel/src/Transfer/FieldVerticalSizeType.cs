/*
 * Ways to decide where a field's vertical extent ends: a row count, a blank row, blank first or
 * last character, or the region's end.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public enum FieldVerticalSizeType
	{
		[EnumDescription("Line Count")]
		SpecifiedRows,
		TillBlankRow,
		[EnumDescription("Ends At Row With Blank First Character")]
		BlankFirstCharacter,
		[EnumDescription("Ends At Row With Blank Last Character")]
		BlankLastCharacter,
		TillRegionEnds,
	}
}
