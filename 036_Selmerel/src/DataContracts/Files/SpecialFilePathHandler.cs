/*
 * Recognizes email and cloud paths and fetches a local copy through the matching helper. Email is
 * checked first, so a path matching both is treated as email; any other path gives an empty
 * string, not null.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts.Files
{
    public class SpecialFilePathHandler
    {
        public static bool IsSpecialPath(string filePath)
        {
            return EmailPath.IsEmailPath(filePath) || CloudPath.IsCloudPath(filePath);
        }

        public static string GetLocalCopy(string filePath, IFileContext context = null)
        {
            if (EmailPath.IsEmailPath(filePath))
            {
                return EmailPath.GetLocalCopy(filePath, null, context);
            }

            if (CloudPath.IsCloudPath(filePath))
            {
                return CloudPath.GetLocalCopy(filePath, null, context);
            }

            return string.Empty;
        }
    }
}
