namespace Selmerel.Core;

/// <summary>
/// A simple name and type container
/// </summary>
public interface IMetaElement : INamed
{
    /// <summary>
    /// Pairs the element's DataType with its .NET Type.
    /// </summary>
    DataType DataType { get; }

    Type Type { get; }
    bool HasCollections { get; set; }
}
