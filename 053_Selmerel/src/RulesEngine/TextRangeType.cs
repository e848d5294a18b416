/*
 * Names five ways to choose a text range, with Specified as zero.
 */
namespace Selmerel.RulesEngine
{
    public enum TextRangeType
    {
        Specified = 0,
        FirstToken = 1,
        LastToken = 2,
        EntireExpression = 3,
        StartEndIndexes = 4,
    }
}
