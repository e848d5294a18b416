/*
 * Chooses the directory implementation by path: cloud paths get CpDirectoryInfo, every other path
 * gets SelmerelDirectoryInfo, and both receive the given file context.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts.Files
{
    public static class DirectoryInfoFactory
    {
        public static BaseDirectoryInfo Create(string filePath, IFileContext fileContext)
        {
            if (CloudPath.IsCloudPath(filePath))
            {
                return new CpDirectoryInfo(filePath, fileContext);
            }
            else
            {
                return new SelmerelDirectoryInfo(filePath, fileContext);
            }
        }
    }
}
