/*
 * Contract for resolving an image key from a constraint string.
 */
namespace Selmerel.ServerManager;

public interface IProvideImageKey
{
    string ResolveImage(string constraint);
}
