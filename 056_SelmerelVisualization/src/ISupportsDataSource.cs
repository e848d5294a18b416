namespace Selmerel.Visualization;

/// <summary>
/// Interface to indicate the given object supports DataSourceName.
/// </summary>
public interface ISupportsDataSource
{
    /// <summary>
    /// The name of the dat source.
    /// </summary>
    public string SourceName { get; set; }
}
