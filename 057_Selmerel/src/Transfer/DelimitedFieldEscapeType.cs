/*
 * How delimited fields are escaped: with a qualifier, with an escape character, or Auto.
 */
namespace Selmerel.Transfer;

public enum DelimitedFieldEscapeType
{
    SurroundWithQualifier,
    UseEscapeCharacter,
    Auto
}
