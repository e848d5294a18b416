/*
 * Version-control operations over arrays of local or server paths: connecting and choosing a
 * workspace, adding, checking out and in, deleting, moving and renaming, getting latest or
 * specific versions, and reading history, items and pending changes. It also finds and resolves
 * conflicts. GetLocalPath, GetServerPath and MapPath translate between server and local path
 * forms.
 */
using System.Collections.Generic;

namespace Selmerel.Core.Versioning
{
    /// <summary>
    /// Item kind filter, where Any is 0 and so is the default value.
    /// </summary>
    public enum ProjectItemType
    {
        Any,
        File,
        Folder,
    }

    public interface IVcProvider
    {
        VcConnectInfo ConnectInfo { get; set; }

        /// <summary>
        /// recursive defaults to false here, while CheckOut's recursive defaults to true.
        /// </summary>
        void Add(string[] localPathsToAdd, bool recursive = false);

        int CheckIn(string[] paths, string comment);

        int CheckOut(string[] paths, bool recursive = true);

        void CompareVersions(string serverPath, int version1, int version2);

        void Compare(string ServerPath);

        void Delete(string[] localPaths);

        IEnumerable<VcHistoryItem> GetHistory(string path);

        IEnumerable<VcItem> GetItems(string[] path, bool isLeafItem = false);

        bool GetLatest(string[] localPaths, bool recursive = false);

        IEnumerable<VcConflict> GetConflicts(string[] paths, bool recursive = false);

        void ResolveConflict(VcConflict vcConflict, ConflictAction action);

        string GetLocalPath(string serverPath);

        /// <summary>
        /// Leaving workspaceName or userName null queries the current workspace or user.
        /// </summary>
        IEnumerable<VcPendingChange> GetPendingChanges(string[] paths, string workspaceName = null, string userName = null);

        string GetServerPath(string localPath);

        /// <summary>
        /// This overload takes a changeset number and returns nothing; the next one takes
        /// VcGetOptions and returns a bool.
        /// </summary>
        void GetSpecificVersion(string[] localPaths, bool recursive, int changeSet);

        bool GetSpecificVersion(string[] localPaths, bool recursive, VcGetOptions options);

        void Login(VcConnectInfo loginInfo);

        void Move(string path, string newPath);

        void Rename(string path, string newName);

        int UndoPendingChange(string[] items, bool recursive);

        void SetWorkspace(string localPath);

        /// <summary>
        /// Links a server path to a local path, the pair that GetLocalPath and GetServerPath
        /// translate between.
        /// </summary>
        void MapPath(string serverPath, string localPath);
        
        VcProject[] GetProjects();

        bool CanAutoMerge(VcConflict conflict);
    }
}
