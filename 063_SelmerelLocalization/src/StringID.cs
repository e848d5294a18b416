namespace Selmerel.Localization
{
    public static partial class Localizable
    {
        /// <summary>
        /// Parameter labels. Constants, because attribute arguments name them.
        /// </summary>
        public static class StringID
        {
            public const string Connection = "Connection";
            public const string Filter = "Filter";
            public const string IncludeFolders = "Include Folders";
            public const string IncludeFoldersOnly = "Include Folders Only";
            public const string IncludeSubdirectories = "Include Subdirectories";
            public const string Path = "Path";
            public const string RemotePath = "Remote Path";
        }
    }
}
