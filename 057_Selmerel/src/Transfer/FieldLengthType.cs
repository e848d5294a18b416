/*
 * How a field's length ends; Specified displays as Characters and TwoConsecutiveBlanks as Ends At
 * Two Consecutive Blanks.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public enum FieldLengthType
{
    [EnumDescription("Characters")]
    Specified,
    [EnumDescription("Ends At Two Consecutive Blanks")]
    TwoConsecutiveBlanks,
    TillEndOfLine,
    TillSpecifiedString
}
