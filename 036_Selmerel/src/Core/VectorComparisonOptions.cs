/*
 * Comparison settings: cosine similarity by default, with Threshold starting at 0.
 */
namespace Selmerel.Core;

public class VectorComparisonOptions
{
    public VectorComparisonOperatorType Operator { get; set; } = VectorComparisonOperatorType.CosineSimilar;

    public double Threshold { get; set; }
}
