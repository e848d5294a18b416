namespace Selmerel.Core;

public interface IMetaElementWithReadWrite : IMetaElement
{
    /// <summary>
    /// Indicates if element can be read in a map
    /// </summary>
    bool CanRead { get; set; }

    /// <summary>
    /// Indicates if element can be written in a map
    /// </summary>
    bool CanWrite { get; set; }
}
