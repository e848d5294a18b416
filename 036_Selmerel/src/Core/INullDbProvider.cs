/*
 * Lets a database provider report, through IsEmpty, whether it is empty.
 */
namespace Selmerel.Core;

public interface INullDbProvider
{
    bool IsEmpty { get; }
}
