/*
 * Byte-backed enum of date-time grouping levels, None through Second, numbered 0 to 6.
 */
namespace Selmerel.WindowsControls
{
    public enum ADGVFilterMenuDateTimeGrouping : byte { None = 0, Year = 1, Month = 2, Day = 3, Hour = 4, Minute = 5, Second = 6 };
}
