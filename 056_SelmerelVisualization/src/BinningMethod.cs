namespace Selmerel.Visualization;

/// <summary>
/// Represents the binning methods for a Histogram.
/// </summary>
public enum BinningMethod
{
    /// <summary>
    /// Selects the formula used to derive the number of histogram bins.
    /// </summary>
    SquareRoot,
    SturgesFormula,
    RiceRule,
    None
}
