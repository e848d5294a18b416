namespace Selmerel.Visualization;

/// <summary>
/// Represents the different types of trend lines available
/// </summary>
public enum TrendLineType
{
    /// <summary>
    /// y = A + Bx
    /// </summary>
    Linear,

    /// <summary>
    /// y = ABˣ
    /// </summary>
    Exponential,

    /// <summary>
    /// y = A + B.ln(x)
    /// </summary>
    Logarithmic,

    /// <summary>
    /// y = B₀ + B₁x + B₂x² ... Bₙxᵢ where i is the nth degree after linear
    /// </summary>
    Polynomial
}
