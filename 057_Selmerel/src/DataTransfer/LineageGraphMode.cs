namespace Selmerel.DataTransfer;

/// <summary>
/// Represents a point to determine how a lineage graph is formed.
/// </summary>
public enum LineageGraphMode
{
    /// <summary>
    /// Represents a lineage graph.
    /// </summary>
    Lineage,
    /// <summary>
    /// Represents an impact graph.
    /// </summary>
    Impact,
    /// <summary>
    /// Represents a combination graph containing both lineage and impact.
    /// </summary>
    Both
}
