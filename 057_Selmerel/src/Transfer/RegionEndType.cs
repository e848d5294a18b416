/*
 * Ways a region's end is found; LineCount is zero and the default, and three members carry
 * EnumDescription display text.
 */
using Selmerel.Core;


namespace Selmerel.Transfer
{
    public enum RegionEndType
    {
        LineCount,
        BlankLine,
        LastFieldEnds,

        [EnumDescription("Another Region Starts (100 Rows Max)")]
        AnotherRegionBegins,

        [EnumDescription("Till Regular Expression")]
        RegularExpression,

        [EnumDescription("Till Specific Text")]
        SpecificText,
        BelowLastHeaderLine
    }
}
