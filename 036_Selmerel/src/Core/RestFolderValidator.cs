/*
 * Tests whether a folder starts with the lowercased description of the given RestApiProjectFolders
 * value; the folder itself is not lowercased before comparing.
 */
namespace Selmerel.Core
{
    public static class RestFolderValidator
    {
        public static bool ValidateRestDepProjectFolder(string folder, RestApiProjectFolders restFolderType)
        {
            return folder.StartsWith(EnumProcessor.GetDescription(typeof(RestApiProjectFolders), restFolderType).ToLower());
        }
    }
}
