/*
 * Chooses what determines a field's length: its length, its end position or its start position.
 */
namespace Selmerel.Transfer.UiSupport
{
    public enum FieldLengthDeterminationMode
    {
        UseFieldLength,
        UseFieldEndPosition,
        DetermineLengthUsingStartPosition,
    }
}
