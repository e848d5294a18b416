namespace Selmerel.Visualization;

/// <summary>
/// Interface to indicate the given object supports a tree dataset.
/// </summary>
public interface ISupportsTreeDataset
{
    /// <summary>
    /// Whether or not the given plot supports negative values.
    /// </summary>
    bool SupportsNegatives { get; }
}
