/*
 * Contract for building a single resource for the tree.
 */
namespace Selmerel.ServerManager;

public interface IBuildTreeResource
{
    void BuildResource();
}
