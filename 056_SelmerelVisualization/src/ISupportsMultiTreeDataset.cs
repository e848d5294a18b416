namespace Selmerel.Visualization;

/// <summary>
/// Interface to indicate the given object is drawn from a dataset of several nested category trees.
/// </summary>
public interface ISupportsMultiTreeDataset
{
}
