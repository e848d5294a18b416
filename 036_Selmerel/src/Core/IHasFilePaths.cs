
namespace Selmerel.Core;

/// <summary>
/// Indicates that object or instance is able to provide a 
/// list of local file paths that it references
/// </summary>
public interface IHasFilePaths : INamed
{
    /// <summary>
    /// If the object or instance references an file from the local file system,
    /// then a collection of <seealso cref="Selmerel.Core.FilePath"/> objects
    /// is returned which will contain contain the absolute FilePath of the referenced object.
    /// </summary>
    IEnumerable<FilePath> FilePaths { get; }
}
