/*
 * Exposes the archive an object holds, as a read-only property.
 */
namespace Selmerel.Core;

public interface IHasArchive
{
    IArchive Archive { get; }
}
