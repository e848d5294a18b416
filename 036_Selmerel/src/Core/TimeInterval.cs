/*
 * Time units ordered from largest to smallest, with implicit values from Year = 0 to Millisecond =
 * 6. Inserting a member shifts every later number, and each EnumDescription text matches its
 * member name.
 */
namespace Selmerel.Core
{
    public enum TimeInterval
    {
        [EnumDescription("Year")]
        Year,
        [EnumDescription("Month")]
        Month,
        [EnumDescription("Day")]
        Day,
        [EnumDescription("Hour")]
        Hour,
        [EnumDescription("Minute")]
        Minute,
        [EnumDescription("Second")]
        Second,
        [EnumDescription("Millisecond")]
        Millisecond,
    }
}
