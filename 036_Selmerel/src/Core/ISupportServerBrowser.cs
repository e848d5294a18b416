/*
 * Exposes a get-only DeploymentBrowserView that callers read but cannot replace.
 */
namespace Selmerel.Core
{
    public interface ISupportServerBrowser
    {
        DeploymentBrowserView View { get;}
    }
}
