namespace Selmerel.Transfer.AutoLayout;

/// <summary>
/// Difference in one line from its previous line.
/// </summary>
public class LineDifference
{
    public int LineLength { get; set; }

    /// <summary>
    /// Number of positional areas that line differs from the previous line by.
    /// </summary>
    public int Positional { get; set; }
    public int NonBlankCount { get; set; }

    public required double PositionalPercent { get; init; }
    public required double NonBlankCountPercent { get; init; }

    /// <summary>
    /// The line this diff was calculated from.
    /// </summary>
    public required ReportLineInfo LineInfo { get; init; }

    /// <summary>
    /// The reference line this diff was calculated with.
    /// </summary>
    public required ReportLineInfo ReferenceLineInfo { get; init; }

    private double? _score;
    public bool IsOutlierLine { get; set; }

    /// <summary>
    /// Score from <see cref="TokenDifference"/>
    /// </summary>
    public double Score
    {
        get
        {
            // Caches the first computed value; the token differences are init-only, so the score
            // cannot change afterwards.
            if (_score != null) /* Caching */
                return _score.Value;

            var forward = TokenDifference;
            var backward = TokenDifferenceBackwards;

            var score = 100.0;

            // Both lines are blank, don't count them as records
            if (forward.TokenCount == 0 && backward.TokenCount == 0)
                return 0d;

            // Exactly one data element - unlikely to be a record
            if (forward.TokenCount == 1 && backward.TokenCount == 1)
                score -= 50d;

            // Mismatched boundaries is a strong indicator
            if (forward is { MismatchedBoundariesCount: > 0 } && backward is { MismatchedBoundariesCount: > 0 })
                score -= 25d;
            else if (forward is { MismatchedBoundariesCount: > 0 } || backward is { MismatchedBoundariesCount: > 0 })
                score -= 10d;

            // Token counts differ
            if (forward.TokenCount != backward.TokenCount)
                if (backward is { MismatchedBoundariesCount: > 0 } || forward is { MismatchedBoundariesCount: > 0 })
                    score -= 25d;
                else
                    score -= 10d;

            // All mismatched data types
            if (forward is { MismatchedDataTypeCount: > 0 } && backward is { MismatchedDataTypeCount: > 0 })
                score -= 25d;
            else if ((double)forward.MismatchedDataTypeCount / forward.TokenCount > 0.25 ||
                     (double)backward.MismatchedDataTypeCount / backward.TokenCount > 0.25)
                score -= 50d;
            else if (forward.MismatchedDataTypeCount > 0 || backward.MismatchedDataTypeCount > 0)
                score -= 10d;

            // All boundaries don't match
            if (forward.MismatchedBoundariesCount == forward.TokenCount ||
                backward.MismatchedBoundariesCount == backward.TokenCount)
                score -= 20d;

            // Strong indication of non-match
            if (forward.MismatchedBoundariesCount > 0 && forward.MismatchedDataTypeCount > 0)
                score -= 30d;

            // One of the lines has majority of boundaries not-matching (less accuracy)
            if (backward.MismatchedBoundariesPercent >= 0.5d || forward.MismatchedBoundariesPercent >= 0.5d)
                score -= 50d;

            // No boundaries lined up from one to the other.
            // This means there is at least one insertions or deletion area
            if (!forward.AnyTokensAlign(backward.RefTokens) &&
                !backward.AnyTokensAlign(forward.RefTokens))
                score -= 50d;

            // Penalties can add up to more than 100, so the score is clamped to the 0 to 100
            // range.
            _score = Math.Max(0, score);

            return _score.Value;
        }
    }

    public override string ToString()
    {
        // The Excel export splits this text on spaces and strips these prefixes, so changing the
        // format breaks WriteExcel and WriteTestExcel.
        return $"Score={Score:000}, " +
               $"NBP={PositionalPercent * 100d:000}%, NBC={NonBlankCountPercent * 100d:000}% " +
               $"LD=({TokenDifference}), " +
               $"LDB=({TokenDifferenceBackwards})";
    }

    public TokenDifference TokenDifference { get; init; } = TokenDifference.Empty;
    public TokenDifference TokenDifferenceBackwards { get; init; } = TokenDifference.Empty;
}
