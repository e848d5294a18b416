/*
 * Calls ToServer or ToClient with the host on each non-null entry of an object's FilePaths;
 * FilePaths itself must not be null.
 */
namespace Selmerel.Core
{
    public static class IHasFilePathsExtensionMethods
    {
        public static void PathsToServer(this IHasFilePaths obj, IServerComponentHost host)
        {
            obj.FilePaths.ForEach(item => item?.ToServer(host));
        }

        public static void PathsToClient(this IHasFilePaths obj, IServerComponentHost host)
        {
            obj.FilePaths.ForEach((item) => item?.ToClient(host));
        }
    }
}
