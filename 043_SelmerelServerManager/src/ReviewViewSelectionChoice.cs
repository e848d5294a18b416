/*
 * Choices for which item a review view selects: none, top, current or default.
 */
namespace Selmerel.ServerManager;

public enum ReviewViewSelectionChoice
{
    SelectNone,

    SelectTop,

    SelectCurrent,

    SelectDefault
}
