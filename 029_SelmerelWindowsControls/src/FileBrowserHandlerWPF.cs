/*
 * Wraps an IFileContext and a set of delegate hooks so a WPF file browser can list, rename,
 * create, delete, copy and move items on cloud connections. Each path-based operation first
 * resolves the full path into a PathAndConnection, which picks the connection from the path's
 * first segment, and then asks that connection's provider to act on the remaining path, with
 * UseRoot copied onto the provider each time. Copy and cut go through the system clipboard as
 * lists of CloudClipboardObject, and PasteFromClipboardAsync later replays them through
 * CloudActionProcessorControlWPF, deleting the sources of a cut after each successful paste. Name
 * collisions on paste, rename and folder creation are resolved with a copy suffix before the
 * provider is called.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    public class FileBrowserHandlerWPF
    {
        #region Members

        private IFileContext _FileContext;

        public bool IncludeFiles { get; set; }

        /// <summary>
        /// Assigning a context immediately pushes its connection list to OnConnectionListRefreshed,
        /// so a subscriber attached after the assignment misses that first notification.
        /// </summary>
        public IFileContext FileContext
        {
            get => _FileContext;
            set
            {
                _FileContext = value;
                RefreshView();
            }
        }

        public delegate Task DirectoryUpdatedAsync(string directory);

        public NoParamDelegate OnBeforeNodeSelected;

        public delegate void ConnectionListRefreshed(IDictionary<string, FtpConnectInfo> infoList);

        public ConnectionListRefreshed OnConnectionListRefreshed;

        public DirectoryUpdatedAsync OnDirectoryUpdatedAsync;

        /// <summary>
        /// Null while no context is set, which makes RefreshConnections do nothing.
        /// </summary>
        private IDictionary<string, FtpConnectInfo> ConnectionList => FileContext?.FileConnectionInfos;

        public delegate void NoParamDelegate();

        public NoParamDelegate OnListLoadError;

        public delegate void PathUpdated(string path);

        public PathUpdated OnPathUpdated;

        #endregion Members

        /// <summary>
        /// Throws from the PathAndConnection constructor when the path is blank, is not a cloud
        /// path, the context is null or the connection name cannot be resolved.
        /// </summary>
        public CloudConnection GetConnection(string path)
        {
            var pc = new PathAndConnection(path, FileContext);
            return pc.CloudConnection;
        }
        
        public void RefreshView()
        {
            RefreshConnections();
        }

        public void RefreshConnections()
        {
            // Nothing is raised when there is no context or no subscriber; otherwise the
            // subscriber receives the context's own FileConnectionInfos dictionary.
            if (ConnectionList == null || OnConnectionListRefreshed == null) return;

            OnConnectionListRefreshed.Invoke(ConnectionList);
        }

        /// <summary>
        /// Written as an iterator, so path parsing, provider lookup and the listing itself run only
        /// when the result is enumerated, and their exceptions surface there rather than at the
        /// call. Results are sorted by name, ignoring case. With a filter, an item passes when it
        /// is a directory or any pattern matches its lower-cased extension; an empty filter array
        /// yields nothing, not even directories, because Any over no patterns is false.
        /// </summary>
        public virtual IEnumerable<FSItem> GetList(string fullPath, string[] fileTypeFilter = null)
        {
            var pathAndConnection = new PathAndConnection(fullPath, FileContext);

            var cloudConnection = pathAndConnection.CloudConnection;
            // The provider is always asked for everything with the "*" pattern; extension
            // filtering happens afterwards in memory.
            var listOptions = new ListOptions(pathAndConnection.PathWithoutConnection, "*");
            var provider = cloudConnection.GetProvider();
            provider.UseRoot = UseRoot;
            var results = provider.GetList(cloudConnection.Connection, listOptions).OrderBy(i => i.Name, 
                StringComparer.OrdinalIgnoreCase);

            foreach (var item in results)
            {
                if(fileTypeFilter == null || fileTypeFilter.Any(f => item.IsDirectory || CloudHelper.MatchesWildcard(item.Extension.ToLower(), f)))
                    yield return item;
            }
        }

        public virtual async Task<List<FSItem>> GetListAsync(string fullPath, string[] fileTypeFilter = null)
        {
            var pathAndConnection = new PathAndConnection(fullPath, FileContext);

            var cloudConnection = pathAndConnection.CloudConnection;
            var listOptions = new ListOptions(pathAndConnection.PathWithoutConnection, "*");
            // Only providers that implement IFSProviderAsync can list asynchronously; any other
            // provider raises NotSupportedException instead of falling back to the synchronous
            // GetList.
            if (!(cloudConnection.GetProvider() is IFSProviderAsync provider))
                throw new NotSupportedException();
            provider.UseRoot = UseRoot;
            // Unlike GetList, this result is not sorted, so the order is whatever the provider
            // returns.
            var results = await provider.GetListAsync(cloudConnection.Connection, listOptions);

            var filtered = new List<FSItem>();
            foreach (var item in results)
            {
                if (fileTypeFilter == null || fileTypeFilter.Any(f => item.IsDirectory || CloudHelper.MatchesWildcard(item.Extension.ToLower(), f)))
                    filtered.Add(item);
            }

            return filtered;
        }

        /// <summary>
        ///     Updates the current path.
        /// </summary>
        public void UpdateCurrentPath(string path)
        {
            OnPathUpdated?.Invoke(path);
        }

        /// <summary>
        /// Updates the directory.
        /// </summary>
        /// <param name="directory">The directory.</param>
        public async Task UpdateCurrentDirectoryAsync(string directory)
        {
            // Awaits the subscriber when one is attached, so the returned task completes only
            // after it has handled the directory.
            if (OnDirectoryUpdatedAsync != null)
                await OnDirectoryUpdatedAsync.Invoke(directory);
        }

        /// <summary>
        /// Returns false for any exception, including connection and provider failures, and shows
        /// the exception text with the special-characters message appended.
        /// </summary>
        public async Task<bool> RenameAsync(string path, string newName)
        {
            try
            {
                var isDirectory = path.IsDirectory();
                // For a directory path the last character is dropped first, so GetDirectoryName
                // yields the parent rather than the directory itself.
                var parentPath = isDirectory
                    ? FilePath.GetDirectoryName(path.RemoveLastChar(), true)
                    : FilePath.GetDirectoryName(path, true); //Getting parent path
                // With returnOnlyName set, the result is just the new name, carrying a copy suffix
                // when an item of that name already exists in the parent.
                newName = await AppendSuffixAsync(CloudPath.Join(isDirectory, parentPath, newName), true);

                //Getting connection name, if its filepath then it will be Local
                var sourceConnection = new PathAndConnection(path, FileContext);
                // Rebuilds the parent inside the connection from the split segments; a directory
                // path drops one more segment than a file path because of the trailing character
                // that a directory path carries.
                var oldPath = sourceConnection.PathWithoutConnection.IsDirectory()
                    ? ArrayExtensionMethods.ToDelimitedPath(sourceConnection.PathWithoutConnection
                        .Split(Path.DirectorySeparatorChar).SkipFromEnd(2), Path.DirectorySeparatorChar.ToString())
                    : ArrayExtensionMethods.ToDelimitedPath(sourceConnection.PathWithoutConnection
                        .Split(Path.DirectorySeparatorChar).SkipFromEnd(1), Path.DirectorySeparatorChar.ToString());

                var newPath = Selmerel.Core.CloudPath.Join(oldPath, newName);

                var provider = sourceConnection.CloudConnection.GetProvider();
                provider.UseRoot = UseRoot;
                // The provider receives connection-relative paths for both source and target; the
                // connection segment is not part of newPath.
                provider.Rename(sourceConnection.CloudConnection.Connection, sourceConnection.PathWithoutConnection, newPath);
                return true;
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e.Message + string.Format(Localizable.Messages.FileNameCannotContainSpecialCharacters.Text));
                return false;
            }
        }

        public void CopyCommand(IReadOnlyList<FSItem> items, string directory)
        {
            CutOrCopyCommand(items, directory, CloudFileActions.Copy);
        }

        public void CopyPathCommand(FSItem item, string directory)
        {
            // The WPF clipboard needs an STA thread, so the text is set on a dedicated one and
            // Join blocks the caller until it is done.
            var thread = new Thread(() => Clipboard.SetText(directory + Path.DirectorySeparatorChar + item.Name));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        public void CutCommand(IReadOnlyList<FSItem> items, string directory)
        {
            CutOrCopyCommand(items, directory, CloudFileActions.Cut);
        }

        private delegate void CutOrCopyCommandDelegate(List<FSItem> items, string directory, CloudFileActions actionType);

        /// <summary>
        /// Every entry shares the same source directory and action, and the whole list is stored
        /// under the full type name of CloudClipboardObject as the clipboard format.
        /// </summary>
        private void CutOrCopyCommand(IReadOnlyList<FSItem> items, string directory, CloudFileActions actionType)
        {
            var cloudClipboardObjects = new List<CloudClipboardObject>();
            foreach (var androidItem in items)
            {
                cloudClipboardObjects.Add(new CloudClipboardObject()
                {
                    Directory = directory, FSItem = androidItem, fsAction = actionType
                });
            }

            Clipboard.SetData(typeof(CloudClipboardObject).FullName, cloudClipboardObjects);
        }

        public async Task PasteFromClipboardAsync(string destinationPath, List<CloudClipboardObject> results, CancellationToken token, Action<string> progressDelegate)
        {
            // Only the first entry's action is checked; entries built by CutOrCopyCommand all
            // share one action. For a cut the clipboard is emptied up front, on an STA thread, so
            // the same entries cannot be pasted a second time.
            if (results != null && results.Count > 0)
            {
                if (results[0].fsAction == CloudFileActions.Cut)
                {
                    var thread = new Thread(() => Clipboard.Clear());
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    thread.Join();
                }
            }

            //Process for each file/folder in results
            foreach (var result in results ?? Enumerable.Empty<CloudClipboardObject>())
            {
                // Cancellation is checked between items, so items already pasted stay pasted and
                // cut sources already deleted stay deleted.
                if (token.IsCancellationRequested)
                    return;

                var pathToCheck = CloudPath.Join(result.FSItem.IsDirectory, destinationPath, result.FSItem.Name);
                var newFileName = result.FSItem.Name;
                // When the target name is taken, a copy-suffixed name is used for this item
                // instead of overwriting the existing one.
                if (await CloudPath.ItemExistsAsync(result.FSItem, pathToCheck, FileContext))
                {
                    newFileName = await CloudActionProcessorControlWPF.AddCopySuffixAsync(result.FSItem, destinationPath, FileContext);
                }

                var recursiveCopyResult =
                    await CloudActionProcessorControlWPF.RecursivePasteAsync(result.Directory, result.FSItem, destinationPath,
                        newFileName, this, token, progressDelegate);

                // The source of a cut is deleted only after its paste reports success; a failed
                // paste leaves the source in place.
                if (recursiveCopyResult)
                {
                    if (result.fsAction == CloudFileActions.Cut)
                    {
                        await CloudPath.DeleteAsync(CloudPath.Join(result.Directory, result.FSItem.Name), FileContext, result.FSItem);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the copy through ExecutePasteAsync and then Delete on the same items, with no
        /// progress callback and no cancellation; Delete reports its own errors per item instead of
        /// throwing.
        /// </summary>
        public async Task CutAsync(string sourceDirectory, IEnumerable<FSItem> sourceItems,
            string destinationPath)
        {
            await CopyAsync(sourceDirectory, sourceItems, destinationPath);
            Delete(sourceItems, sourceDirectory, null, CancellationToken.None);
        }

        public async Task CopyAsync(string sourceDirectory, IEnumerable<FSItem> sourceItems, string destinationPath)
        {
            await CloudActionProcessorControlWPF.ExecutePasteAsync(
                sourceItems.Select(i => new
                    CloudClipboardObject() { fsAction = CloudFileActions.Copy, Directory = sourceDirectory, FSItem = i })
                    .ToList(),
                destinationPath,
                this);
        }

        /// <summary>
        /// Copied onto the provider right before each list, rename, create and delete call.
        /// </summary>
        public bool UseRoot { get; set; } = true;
        
        /// <summary>
        /// Each item is deleted on its own: a failure shows a toast and the loop moves on to the
        /// next item, and cancellation is checked before each item.
        /// </summary>
        public void Delete(IEnumerable<FSItem> items, string directory,Action<string> progressDelegate, CancellationToken token)
        {
            foreach (var item in items)
            {
                try
                {
                    if (token.IsCancellationRequested)
                        return;

                    var pathAndConnection = new PathAndConnection(CloudPath.Join(directory, item.Name), FileContext);

                    //Cloud - Delete
                    var provider = pathAndConnection.CloudConnection.GetProvider();
                    provider.UseRoot = UseRoot;

                    if (item.IsDirectory)
                    {
                        var str = string.Format(Localizable.Messages.DeleteDirectoryP0.Text, item.FullName);
                        // Progress text is capped at 60 characters plus "..."; a 75-character
                        // message is shown as its first 60 characters followed by the ellipsis.
                        str = str.Length > 60 ? str.Substring(0, 60) + "..." : str;
                        progressDelegate?.Invoke(str);
                        provider.DeleteDirectory(pathAndConnection.CloudConnection.Connection, pathAndConnection.PathWithoutConnection, true);
                    }
                    else
                    {
                        var str = string.Format(Localizable.Messages.DeleteFileP0.Text, item.FullName);
                        str = str.Length > 60 ? str.Substring(0, 60) + "..." : str;
                        progressDelegate?.Invoke(str);
                        provider.DeleteFile(pathAndConnection.CloudConnection.Connection, pathAndConnection.PathWithoutConnection);
                    }
                }
                catch (Exception e)
                {
                    ToastNotification.ShowError(e);
                }
            }
        }

        /// <summary>
        /// Anything below the connection's top level may always be renamed. A top-level item, whose
        /// connection-relative path has one segment, is allowed only if the provider says the root
        /// folder can be modified, and a missing connection or provider gives false. For example
        /// "Conn\a\b" leaves "a\b", two segments, so true, while "Conn\a" asks the provider. An
        /// invalid path throws from the PathAndConnection constructor.
        /// </summary>
        public bool RenameAllowed(string fullPath)
        {
            //Locked Directories
            var lockedDirectory = new PathAndConnection(fullPath, FileContext);
            var path = lockedDirectory.PathWithoutConnection.Split(Path.DirectorySeparatorChar);
            if (path.Length > 1)
            {
                return true;
            }

            return lockedDirectory?.CloudConnection?.Connection?.Provider
                ?.CanModifyRootFolder(PathAndConnection.GetRootPath(fullPath, FileContext), fullPath) ?? false;
        }

        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <param name="path">The path.</param>
        public async Task CreateFolderAsync(string path)
        {
            // Resolving the suffix first means that creating a folder whose name already exists
            // makes a copy-suffixed sibling instead.
            path = await AppendSuffixAsync(path);
            var pathAndConnection = new PathAndConnection(path, FileContext);
            var provider = pathAndConnection.CloudConnection.GetProvider();
            provider.UseRoot = UseRoot;
            provider.CreateFolder(pathAndConnection?.CloudConnection?.Connection,
                pathAndConnection.PathWithoutConnection);
        }

        /// <summary>
        /// Appends the suffix.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="returnOnlyName">Whether to return the name or the whole path. Only works when checking for existing items.</param>
        private async Task<string> AppendSuffixAsync(string path, bool returnOnlyName = false)
        {
            // Builds a probe item carrying only the directory flag and the name, which is all
            // ItemExistsAsync and AddCopySuffixAsync are given here.
            FSItem itemToCheck = new FSItem()
            {
                IsDirectory = path.IsDirectory(),
                Name = FilePath.GetFolderName(path, true)
            };
            // Parent directory of the item; a directory path loses its last character first so its
            // own name is not taken as the parent.
            var directoryOfItem = FilePath.GetDirectoryName(itemToCheck.IsDirectory ? path.RemoveLastChar() : path, true);
            if (await CloudPath.ItemExistsAsync(itemToCheck, path, FileContext))
            {
                var suffix = await CloudActionProcessorControlWPF.AddCopySuffixAsync(itemToCheck, directoryOfItem, FileContext);
                path = CloudPath.Join(itemToCheck.IsDirectory, directoryOfItem, suffix);
            }

            // With returnOnlyName the name is returned whether or not a suffix was added, and a
            // directory name gets a trailing separator appended.
            if (returnOnlyName)
                return itemToCheck.IsDirectory ? FilePath.GetFolderName(path, true) + Path.DirectorySeparatorChar : FilePath.GetFileName(path);
            return path;
        }

        public void BeforeNodeSelected()
        {
            OnBeforeNodeSelected?.Invoke();
        }
    }
}
