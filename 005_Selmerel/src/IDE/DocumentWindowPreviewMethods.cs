/*
 * Decides whether a file can be previewed remotely: it can when the client's project controller
 * reports the file exists, or when the current server's cluster settings say client and servers
 * share one file system.
 */
using Selmerel.Core;

namespace Selmerel.IDE;

public class DocumentWindowPreviewMethods
{
    public static bool CanPreviewRemotely(string filePath)
    {
        // The nullable result is compared with true, so a missing client, controller or server
        // counts as false.
        if (IsDocumentPartOfProject(filePath) == true)
        {
            return true;
        }

        if (ClientAndServerShareFileSystem() == true)
        {
            return true;
        }

        return false;
    }

    private static bool? ClientAndServerShareFileSystem()
    {
        return JaldaLinContext.Client?.Servers?.Current?.ClusterSettings?.ClientAndServersShareTheSameFileSystem;
    }

    private static bool? IsDocumentPartOfProject(string filePath)
    {
        return JaldaLinContext.Client?.ProjectController?.FileExists(filePath);
    }

}
