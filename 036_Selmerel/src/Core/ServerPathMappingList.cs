namespace Selmerel.Core
{
    /// <summary>
    /// The path mappings of a server. A path under a mapping's ClientPath is turned into the same path
    /// under its ServerPath and back; the longest matching folder wins, and a path under no mapping
    /// comes back unchanged. Folders are compared without regard to case.
    /// </summary>
    [Serializable]
    public class ServerPathMappingList : List<ServerPathMapping>
    {
        [NonSerialized]
        private ServerPathMapping[] _byClientPath;

        [NonSerialized]
        private ServerPathMapping[] _byServerPath;

        /// <summary>
        /// Takes the mappings as they are now; call it again after the list changes.
        /// </summary>
        public void Initialize()
        {
            var usable = this.Where(item => item != null
                                            && !string.IsNullOrWhiteSpace(item.ClientPath)
                                            && !string.IsNullOrWhiteSpace(item.ServerPath)).ToList();

            _byClientPath = usable.OrderByDescending(item => item.ClientPath.Trim().Length).ToArray();
            _byServerPath = usable.OrderByDescending(item => item.ServerPath.Trim().Length).ToArray();
        }

        public string ToServer(string clientPath)
        {
            if (_byClientPath == null)
                Initialize();

            foreach (var mapping in _byClientPath)
            {
                if (TryReplacePrefix(clientPath, mapping.ClientPath, mapping.ServerPath, mapping.IsLinuxMappedPath ? '/' : '\\', out var result))
                    return result;
            }

            return clientPath;
        }

        public string ToClient(string serverPath)
        {
            if (_byServerPath == null)
                Initialize();

            foreach (var mapping in _byServerPath)
            {
                if (TryReplacePrefix(serverPath, mapping.ServerPath, mapping.ClientPath, '\\', out var result))
                    return result;
            }

            return serverPath;
        }

        /// <summary>
        /// Replaces the folder from at the start of path by to, when path is that folder or lies below
        /// it; the separators of the rest become separator.
        /// </summary>
        private static bool TryReplacePrefix(string path, string from, string to, char separator, out string result)
        {
            result = path;
            if (string.IsNullOrEmpty(path))
                return false;

            var prefix = from.Trim().TrimEnd('\\', '/');
            if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                return false;

            var rest = path.Substring(prefix.Length);
            if (rest.Length > 0 && rest[0] != '\\' && rest[0] != '/')
                return false;

            rest = rest.Replace('\\', separator).Replace('/', separator);
            result = to.Trim().TrimEnd('\\', '/') + rest;
            return true;
        }
    }
}
