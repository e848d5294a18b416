/*
 * Makes the FilePath of ISupportsEditFile writable as well as readable.
 */
namespace Selmerel.Transfer
{
    public interface IProvidesEditFile : ISupportsEditFile
    {
        string FilePath { get; set; }
    }
}
