/*
 * Contract for filling a deployment browser view with its tree.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager;

public interface IBuildTree
{
    void BuildTree(DeploymentBrowserView view);
}
