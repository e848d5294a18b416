// Stand-in for the server-side objects of Microsoft.TeamFoundation.VersionControl.Client (VersionControlServer,
// Workspace, Workstation, Difference), which no registry serves; written from the calls this product makes.
// It is not the vendor's code. No Team Foundation Server is reachable: every call that needs the server throws
// TeamFoundationServiceUnavailableException. Workspace mappings and the local workspace cache work locally.
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    using System.Collections;
    using Microsoft.TeamFoundation.Client;

    /// <summary>The version-control service of a collection.</summary>
    public class VersionControlServer
    {
        internal VersionControlServer(TfsTeamProjectCollection teamProjectCollection, string authorizedUser)
        {
            TeamProjectCollection = teamProjectCollection;
            AuthorizedUser = authorizedUser;
        }

        public TfsTeamProjectCollection TeamProjectCollection { get; }

        public string AuthorizedUser { get; }

        internal TeamFoundationServiceUnavailableException Unavailable() =>
            new TeamFoundationServiceUnavailableException($"TF400324: Team Foundation services are not available from server {TeamProjectCollection?.Uri}. No Team Foundation Server is reachable.");

        public Workspace CreateWorkspace(string name) => throw Unavailable();

        public Workspace GetWorkspace(WorkspaceInfo workspaceInfo) => throw Unavailable();

        public IEnumerable QueryHistory(string path, VersionSpec version, int deletionId, RecursionType recursion, string user,
            VersionSpec versionFrom, VersionSpec versionTo, int maxCount, bool includeChanges, bool slotMode, bool sortAscending) => throw Unavailable();

        public TeamProject[] GetAllTeamProjects(bool refresh) => throw Unavailable();

        public PendingSet[] QueryPendingSets(string[] items, RecursionType recursion, string queryWorkspaceName, string queryWorkspaceOwner) => throw Unavailable();
    }

    /// <summary>A workspace: server folders mapped to local folders, and the changes pended in it.</summary>
    public class Workspace
    {
        private readonly List<KeyValuePair<string, string>> _mappings = new List<KeyValuePair<string, string>>();

        internal Workspace(VersionControlServer versionControlServer, string name, string ownerName)
        {
            VersionControlServer = versionControlServer;
            Name = name;
            OwnerName = ownerName;
        }

        public VersionControlServer VersionControlServer { get; }

        public string Name { get; }

        public string OwnerName { get; }

        /// <summary>Maps a server folder or file to a local path.</summary>
        public void Map(string serverItem, string localItem)
        {
            _mappings.RemoveAll(m => string.Equals(m.Key, serverItem, StringComparison.OrdinalIgnoreCase));
            _mappings.Add(new KeyValuePair<string, string>(serverItem, localItem));
        }

        /// <summary>The server path mapped to a local path, or null when no mapping covers it.</summary>
        public string TryGetServerItemForLocalItem(string localItem)
        {
            foreach (var mapping in _mappings)
            {
                var rest = Below(localItem, mapping.Value, Path.DirectorySeparatorChar);
                if (rest != null)
                    return mapping.Key + rest.Replace(Path.DirectorySeparatorChar, '/');
            }
            return null;
        }

        /// <summary>The local path mapped to a server path, or null when no mapping covers it.</summary>
        public string TryGetLocalItemForServerItem(string serverItem)
        {
            foreach (var mapping in _mappings)
            {
                var rest = Below(serverItem, mapping.Key, '/');
                if (rest != null)
                    return mapping.Value + rest.Replace('/', Path.DirectorySeparatorChar);
            }
            return null;
        }

        private static string Below(string item, string root, char separator)
        {
            if (item == null || root == null)
                return null;
            var trimmed = root.TrimEnd(separator);
            if (string.Equals(item, trimmed, StringComparison.OrdinalIgnoreCase))
                return string.Empty;
            if (item.StartsWith(trimmed + separator, StringComparison.OrdinalIgnoreCase))
                return item.Substring(trimmed.Length);
            return null;
        }

        public Conflict[] QueryConflicts(string[] pathFilters, bool recursive) => throw VersionControlServer.Unavailable();

        public bool MergeContent(Conflict conflict, bool useExternalMergeTool) => throw VersionControlServer.Unavailable();

        public void ResolveConflict(Conflict conflict) => throw VersionControlServer.Unavailable();

        public int PendEdit(string[] paths, RecursionType recursion) => throw VersionControlServer.Unavailable();

        public int PendAdd(string[] paths, bool recursive) => throw VersionControlServer.Unavailable();

        public int PendDelete(string[] paths, RecursionType recursion, LockLevel lockLevel, bool updateDisk) => throw VersionControlServer.Unavailable();

        public int PendRename(string oldPath, string newPath, LockLevel lockLevel, bool updateDisk, bool detectPendingChanges) => throw VersionControlServer.Unavailable();

        public int Undo(string[] paths, RecursionType recursion, bool updateDisk) => throw VersionControlServer.Unavailable();

        public int Undo(string[] paths, bool updateDisk) => Undo(paths, RecursionType.None, updateDisk);

        public int CheckIn(PendingChange[] changes, string comment) => throw VersionControlServer.Unavailable();

        public ExtendedItem[][] GetExtendedItems(ItemSpec[] itemSpecs, DeletedState deletedState, ItemType itemType, GetItemsOptions options) => throw VersionControlServer.Unavailable();

        public GetStatus Get(GetRequest[] requests, GetOptions options) => throw VersionControlServer.Unavailable();
    }

    /// <summary>This machine and its cache of known workspaces.</summary>
    public sealed class Workstation
    {
        private readonly List<WorkspaceInfo> _workspaceInfos = new List<WorkspaceInfo>();

        private Workstation()
        {
        }

        public static Workstation Current { get; } = new Workstation();

        public string Name => Environment.MachineName;

        /// <summary>Refreshes the cache from the server.</summary>
        public void EnsureUpdateWorkspaceInfoCache(VersionControlServer sourceControl, string ownerName) => throw sourceControl.Unavailable();

        public WorkspaceInfo[] GetAllLocalWorkspaceInfo()
        {
            lock (_workspaceInfos)
                return _workspaceInfos.ToArray();
        }
    }

    /// <summary>One side of a comparison.</summary>
    public interface IDiffItem
    {
        string Label { get; }
    }

    public class DiffItemLocalFile : IDiffItem
    {
        public DiffItemLocalFile(string localPath, int codePage, DateTime lastModified, bool isTemporary)
        {
            LocalPath = localPath;
            CodePage = codePage;
            LastModified = lastModified;
            IsTemporary = isTemporary;
        }

        public string LocalPath { get; }

        public int CodePage { get; }

        public DateTime LastModified { get; }

        public bool IsTemporary { get; }

        public string Label => LocalPath;
    }

    public class DiffItemVersionedFile : IDiffItem
    {
        public DiffItemVersionedFile(VersionControlServer versionControl, string path, VersionSpec version)
        {
            VersionControlServer = versionControl;
            Path = path;
            Version = version;
        }

        public VersionControlServer VersionControlServer { get; }

        public string Path { get; }

        public VersionSpec Version { get; }

        public string Label => Path + ";" + Version;
    }

    /// <summary>Shows differences between item versions; the server versions must be downloaded first.</summary>
    public static class Difference
    {
        public static void VisualDiffFiles(VersionControlServer versionControl, string path1, VersionSpec version1, string path2, VersionSpec version2) =>
            throw versionControl.Unavailable();

        public static void VisualDiffItems(VersionControlServer versionControl, IDiffItem source, IDiffItem target) =>
            throw versionControl.Unavailable();
    }
}
