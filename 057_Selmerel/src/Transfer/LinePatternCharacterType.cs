/*
 * Line pattern character classes, each fixed to an explicit numeric value.
 */
namespace Selmerel.Transfer;

internal enum LinePatternCharacterType
{
    Alpha = 128,
    Numeric = 132,
    AlphaNumeric = 174,
    NonBlank = 175,
    Blank = 167,
}
