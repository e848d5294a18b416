/*
 * Minimal contract for anything with a readable and writable name.
 */
namespace Selmerel.Core;

public interface INamed
{
    string Name { get; set; }
}
