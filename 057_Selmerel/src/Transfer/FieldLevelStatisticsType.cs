/*
 * Levels of field-level statistics; the two unique-statistics members differ only in whether value
 * comparison is case sensitive, as their descriptions state.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public enum FieldLevelStatisticsType
{
    [EnumDescription("Basic Statistics")]
    BasicStatistics,
    [EnumDescription("No Statistics")]
    NoStatistics,
    [EnumDescription("Detailed Statistics — Case Sensitive Comparison")]
    UniqueStatisticsCaseSensitive,
    [EnumDescription("Detailed Statistics — Case Insensitive Comparison")]
    UniqueStatisticsCaseInsensitive
}
