using System.IO;

namespace JaldaLin
{
    public static class PlayerFileTools
    {
        public static string RootFilePath => GetRootPath();
        private static string GetRootPath()
        {
#if WINDOWS
            return Microsoft.Maui.Storage.FileSystem.AppDataDirectory;
#else
            return Microsoft.Maui.Storage.FileSystem.AppDataDirectory;
#endif
        }
        public static string GetPath(string name) => string.IsNullOrEmpty(name) ? "" : Path.Combine(RootFilePath, name);
        public static string ZipFilePath => GetPath("player.zip");
        public static string DownloadZipFilePath => GetPath("player.zip.download");
        public static string TxtFilePath => GetPath("download.txt");
    }
}
