/*
 * Decides whether a file path can be used. Resource-catalog paths are accepted outright; any other
 * path must exist and have the extension of one of the allowed file types.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using System;
using System.Linq;

namespace Selmerel.DataContracts
{
    public static class WizardFilePathValidator
    {

        public static bool IsValid(string filePath, FileType[] filetypes)
        {

            if(IsCatalogPath(filePath))
            {
                return true;
            }

            var fileExt = FilePath.GetExtension(filePath);
            // The extension match ignores case, and an empty filetypes array rejects every
            // non-catalog path.
            return FilePath.FileExists(filePath) && filetypes.Any(f => MatchesExtension(fileExt, f));
        }

        private static bool IsCatalogPath(string filePath)
        {

            if (!filePath.StartsWith(UriPath.STR_Prot_Cp))
                return false;

            // The path is resolved with no context and without raising an error when the
            // connection is unknown.
            var webPath = CloudPath.GetWebInfo(filePath, null, raiseErrorIfNotFound:false);

            return webPath.GetProvider().ProviderType is FSProviderType.ResourceCatalog;
        }

        private static bool MatchesExtension(string extension, FileType fileType)
        {
            return extension.Equals(fileType.GetExtention(), JaldaLinContext.Comparers.CaseInsensitiveStringComparison);
        }
    }
}
