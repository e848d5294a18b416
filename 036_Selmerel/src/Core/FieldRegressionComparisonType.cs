using Selmerel.Core;

namespace Selmerel.Core;

/// <summary>
/// Used by an exactness regression test to specify the Pass/Fail comparison for each field.
/// </summary>
public enum FieldRegressionComparisonType
{
    /// <summary>
    /// Values are not single bits: ValueEqual is 5, which is 4|1, so checks with HasFlag can match
    /// it by overlap.
    /// </summary>
    None,
    ValueCaseSensitive = 2,
    ValueCaseInsensitive = 4,
    ValueEqual = 5,
    RealWithTolerance = 8,
    Sum = 16,
    Count = 32,
    Min = 64,
    Max = 128,
    Checksum = 256
}
