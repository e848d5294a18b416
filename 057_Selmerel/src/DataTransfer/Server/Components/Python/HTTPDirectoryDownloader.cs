/*
 * Saves a zipped HTTP response body to a temporary file, extracts it into a named folder under a
 * root directory, deletes the temporary zip, and returns the folder path.
 */
using Selmerel.Core;

using System.IO.Compression;
using System.Net.Http;

namespace Selmerel.DataTransfer.Server.Components.Python
{
    internal class HTTPDirectoryDownloader
    {
        private readonly string _folderName;
        private readonly string _rootDirectory;
        
        public HTTPDirectoryDownloader(string name, string directory)
        {
            _folderName = name;
            _rootDirectory = directory;
        }
        
        public string Download(HttpResponseMessage response)
        {
            // The path is joined with a literal backslash, so a root of C:\data and a name of
            // model give C:\data\model.
            string path = _rootDirectory + @"\" + _folderName;
            
            string zipPath = TempFileManager.GetTempFileName("weights", null);
            
            using (var responseStream = response.Content.ReadAsStream())
            using (var zipFile = new System.IO.FileStream(zipPath, System.IO.FileMode.Create))
            {
                // The whole response is written to disk first because ZipFile extraction works
                // from a file path.
                responseStream.CopyTo(zipFile);
            }

            // ExtractToDirectory creates the folder if needed, but throws if a file it would
            // extract already exists there, and in that case the temporary zip is not deleted.
            ZipFile.ExtractToDirectory(zipPath, path);
            FilePath.DeleteFile(zipPath);

            return path;
        }
    }
}
