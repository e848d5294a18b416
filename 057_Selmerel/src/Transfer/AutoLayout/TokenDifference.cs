using Selmerel.Core;

namespace Selmerel.Transfer.AutoLayout;

/// <summary>
/// Difference between two <see cref="TokenSearchResult"/> objects.
/// </summary>
public class TokenDifference
{
    /// <summary>
    /// Default instance calculated when two lines are both blank lines.
    /// </summary>
    public static readonly TokenDifference Empty = new();

    public int TokenCount { get; init; }

    /// <summary>
    /// Tokens that have different data types at same location.
    /// </summary>
    public int MismatchedDataTypeCount { get; set; }

    /// <summary>
    /// Matching tokens with mismatched start positions.
    /// </summary>
    public int MismatchedBoundariesCount { get; set; }

    /// <summary>
    /// Returns 0 with no tokens, which avoids division by zero.
    /// </summary>
    public double MismatchedBoundariesPercent =>
        TokenCount != 0 ? (double)MismatchedBoundariesCount / TokenCount : 0;

    // One token from the test line is not found in the ref line.
    public int OneTokenIsNullCount { get; set; }

    public TokenInfo[] RefTokens { get; init; } = [];

    public bool AnyTokensAlign(TokenInfo[] testTokens) =>
        RefTokens.Any(item => AlignsWithAny(item, testTokens));

    private static bool AlignsWithAny(TokenInfo tokenInfo, TokenInfo[] list)
    {
        // Numeric tokens are compared by end position because right-aligned numbers of different
        // widths share an end column. Other tokens are compared by start position.
        if (tokenInfo.DataType.IsNumeric())
            return list.Any(item => item.End == tokenInfo.End);

        return list.Any(item => item.Start == tokenInfo.Start);
    }

    public override string ToString() =>
        $"TC={TokenCount:00}, " +
        $"DT={MismatchedDataTypeCount:00}, " +
        $"Bound={MismatchedBoundariesCount:00}";
}
