/*
 * Derives an artifact's namespace as its path up to the last dot; for example, "a.b.Report" gives
 * "a.b".
 */
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    internal static class ResourceCatalogServerBrowserTreeHelper
    {
        internal static string GetArtifactNamespace(ResourceCatalogArtifact artifact)
        {
            // A path with no dot gives -1 here, and Substring then throws
            // ArgumentOutOfRangeException.
            var index = artifact.ArtifactPath.LastIndexOf(".");
            return artifact.ArtifactPath.Substring(0, index);
        }
    }
}
