/*
 * How a field's position is found; Specified displays as Fixed and StringInPreviousLine as Follows
 * String In Previous Line, while the other members have no description.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public enum FieldPositionType
{
    [EnumDescription("Fixed")]
    Specified,
    FollowsStringInCurrentLine,
    [EnumDescription("Follows String In Previous Line")]
    StringInPreviousLine,
    Absolute,
    FirstLineBelowHeader,
    FollowString,
    FollowStringFromTop,
    InlineValue,
    None,
    RelativeToLastMatch,
    RelativeToMatchCharacters,
    UsePrecedingString
}
