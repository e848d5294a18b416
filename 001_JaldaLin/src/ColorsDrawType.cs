/*
 * Choices for how colors are drawn: vertical, skewed or gradient variants.
 */
namespace JaldaLin
{
    public enum ColorsDrawType
    {
        Vertical,
        Skew,
        Gradient,
        SkewGradient,
        RandomGradient
    }
}
