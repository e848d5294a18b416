using Selmerel.Core;

namespace Selmerel.DataTransfer.AIFeatures.Options;

/// <summary>
/// Defaults are similarity threshold 0.7, at most 2 results, sorted by similarity, compared by
/// cosine.
/// </summary>
public class EmbeddingRetrieveOptions : IVerifiable
{
    /// <summary>
    /// Gets or sets the threshold value for match similarity.
    /// </summary>
    [Parameterize(7)]
    public double MatchThreshold { get; set; } = 0.7;

    /// <summary>
    /// Gets or sets the maximum retrieve count.
    /// </summary>
    [Parameterize(8)]
    public int MaxRetrieveCount { get; set; } = 2;

    /// <summary>
    /// Gets or sets a value indicating whether to sort things by similarity.
    /// </summary>
    [Parameterize(10)]
    public bool SortBySimilarity { get; set; } = true;

    /// <summary>
    /// Gets or sets the type of vector comparison operator used for retrieving embeddings.
    /// </summary>
    [Parameterize(12)]
    public VectorComparisonOperatorType VectorComparisonOperatorType { get; set; } =
        VectorComparisonOperatorType.CosineSimilar;

    /// <summary>
    /// Verifies that the MaxRetrieveCount is between 1 and 100.
    /// </summary>
    public void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
    {
        // The valid range is 1 to 100 inclusive. A value of 0 or 101 adds a verification error.
        if (MaxRetrieveCount < 1)
            context.AddError("Max retrieve count must be greater than 0.");
        else if (MaxRetrieveCount > 100)
            context.AddError("Max retrieve count must be less than 100.");
    }
}
