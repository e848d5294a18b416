/*
 * Composite value kinds, numbered from None at 0 to RightCharacters at 11.
 */
namespace Selmerel.Core
{
    public enum CompositeDataType
    {
        None,
        Name,
        TwoNames,
        Address,
        Date,
        DateTime,
        Time,
        ArchCharacters,
        Day,
        LeftCharacters,
        Month,
        RightCharacters
    }
}
