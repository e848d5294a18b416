
namespace Selmerel.Core;

/// <summary>
/// Indicates that object or instance is able to provide a 
/// list of shared file paths that it references
/// </summary>
public interface IHasSharedResourcePaths : IHasFilePaths, INamed
{
    /// <summary>
    /// If the object or instance references a shared resource (ex: a shared connection),
    /// then a collection of <seealso cref="Selmerel.Core.SharedResourceFilePath"/> objects
    /// is returned which will contain the relative file path to the shared
    /// resource, as well as the absolute path
    /// </summary>
    IEnumerable<SharedResourceFilePath> SharedResourcePaths { get; }
}
