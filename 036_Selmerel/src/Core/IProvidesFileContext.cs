/*
 * Exposes the file context of an object as a read-only property.
 */
namespace Selmerel.Core;

public interface IProvidesFileContext
{
    IFileContext FileContext { get; }
}
