namespace Selmerel.Core
{
    /// <summary>
    /// One folder as the client sees it (ClientPath, e.g. a mapped drive) and as the server reaches it
    /// (ServerPath, e.g. a share or, with IsLinuxMappedPath, a Linux mount).
    /// </summary>
    [Serializable]
    public class ServerPathMapping
    {
        public string ClientPath { get; set; }

        public string ServerPath { get; set; }

        /// <summary>
        /// The server path is a Linux path, so the part below it uses '/' as separator.
        /// </summary>
        public bool IsLinuxMappedPath { get; set; }
    }
}
