/*
 * Exposes a read-only file path; IProvidesEditFile adds a setter.
 */
namespace Selmerel.Transfer
{
    public interface ISupportsEditFile
    {
        string FilePath { get; }
    }
}
