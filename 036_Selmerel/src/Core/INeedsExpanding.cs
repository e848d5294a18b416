/*
 * Marks objects that expose an Expand step taking no arguments.
 */
namespace Selmerel.Core;

public interface INeedsExpanding
{
    void Expand();
}
