/*
 * Scoring containers for context components. Each component carries three scores that are combined
 * into one weighted composite, and a collection tracks total tokens and tokens per component type.
 */
using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

public class ScoredContextComponents
{
    public List<ScoredContextComponent> Components { get; set; } = new();
    public int TotalTokenCount { get; set; }
    public Dictionary<ContextComponentType, int> TokenDistribution { get; set; } = new();
}

public class ScoredContextComponent
{
    public ContextComponent Component { get; set; }
    public float ImportanceScore { get; set; }
    public float RecencyScore { get; set; }
    public float RelevanceScore { get; set; }
    /// <summary>
    /// The weights sum to 1.0. For example, importance 1, recency 0.5 and relevance 0 give 0.5 +
    /// 0.15 + 0 = 0.65. The value is recomputed on every read.
    /// </summary>
    public float CompositeScore => (ImportanceScore * 0.5f) + (RecencyScore * 0.3f) + (RelevanceScore * 0.2f);
}
