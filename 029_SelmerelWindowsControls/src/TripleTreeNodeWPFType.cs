/*
 * Byte-backed node kinds: Default, AllsNode, EmptysNode, date-time levels MSec (3) up to Year (9),
 * and NonLeafDateTimeNode (10).
 */
namespace Selmerel.WindowsControls
{
    public enum TripleTreeNodeWPFType : byte
    {
        Default = 0,
        AllsNode = 1,
        EmptysNode = 2,
        MSecDateTimeNode = 3,
        SecDateTimeNode = 4,
        MinDateTimeNode = 5,
        HourDateTimeNode = 6,
        DayDateTimeNode = 7,
        MonthDateTimeNode = 8,
        YearDateTimeNode = 9,
        NonLeafDateTimeNode = 10
    }
}
