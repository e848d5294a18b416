/*
 * Extension methods over an object's FilePaths. They convert every path between server and client
 * form through the host, skipping null entries, and they report which cloud file connections the
 * paths refer to, using CloudPath to detect cloud paths and extract connection names.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    public static class HasFilePathsExtensionMethods
    {
        public static void PathsToServer(this IHasFilePaths obj, IServerComponentHost host)
        {
            obj.FilePaths.ForEach(item => item?.ToServer(host));
        }

        public static void PathsToClient(this IHasFilePaths obj, IServerComponentHost host)
        {
            obj.FilePaths.ForEach(item => item?.ToClient(host));
        }

        public static IEnumerable<string> GetSharedConnectionNames(this IHasFilePaths hasFilePaths)
        {
            return hasFilePaths.FilePaths.Select(f => f?.Path).Where(CloudPath.IsCloudPath).Select(CloudPath.GetConnectionName);
        }

        public static IEnumerable<string> UsesFileConnection(this IHasFilePaths iHasFilePaths, string fileConnectionName)
        {
            // Returns the matching paths themselves, not connection names, one per matching entry.
            // Names are compared with ==, so the comparison is ordinal and case-sensitive.
            return iHasFilePaths.FilePaths.Select(f => f?.Path).Where(p => CloudPath.IsCloudPath(p) && CloudPath.GetConnectionName(p) == fileConnectionName);
        }

        public static bool UsesFileConnections(this IHasFilePaths iHasFilePaths, string[] fileConnectionNames)
        {
            // True as soon as any cloud path's connection name is found in the given array.
            return iHasFilePaths.FilePaths.Select(f => f?.Path).Any(p => CloudPath.IsCloudPath(p) && fileConnectionNames.Contains(CloudPath.GetConnectionName(p)));
        }
    }
}
