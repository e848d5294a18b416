/*
 * Shared base for cloud object-store providers, which address items as a container (bucket)
 * followed by a path inside it. GetBucketAndPath splits each string path into a ContainerAndPath.
 * The matching TenantContext.FilesCache entries are then invalidated, and only after that is the
 * abstract store operation of the subclass called, so cached data is dropped even if that call
 * fails. Each async variant runs its synchronous counterpart through Task.Run unless a subclass
 * overrides it. Listing flows from GetItems through GetFilteredItems, and OnGetItem is built on
 * listing, so a subclass that implements GetItems also gets single-item lookup.
 */
using Selmerel.DataContracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.Core.Files;

public abstract class FSFileProviderCloudBase : FSProvider
{
    #region OnDelete, OnCopy, OnDownload, OnUpload block

    /// <summary>
    /// Store operations supplied by the subclass; each receives the path already split by
    /// GetBucketAndPath, after any cache invalidation done by the calling On... method.
    /// </summary>
    protected abstract void DeleteDirectory(IFSConnection connection, ContainerAndPath bbucketAndPathp, bool recursive);

    protected abstract void DeleteFile(IFSConnection connection, ContainerAndPath bucketAndPath);

    protected abstract void CopyItem(IFSConnection connection, ContainerAndPath bucketAndPathSource,
        ContainerAndPath bucketAndPathTarget, bool overWrite = false);

    public abstract void DownloadItem(IFSConnection connection, ContainerAndPath bucketAndPath, System.IO.Stream writer);

    public abstract void UploadItem(IFSConnection connection, ContainerAndPath bucketAndPath, System.IO.Stream reader);

    /// <summary>
    /// Example: "/bkt/abc/foo.txt" gives Container "bkt", Path "abc/foo.txt" and an unchanged
    /// FullPath. For "bkt\foo.txt" the backslash becomes '/', and the result is Container "bkt",
    /// Path "foo.txt" and FullPath "/bkt/foo.txt".
    /// </summary>
    internal static ContainerAndPath GetBucketAndPath(string remotePath)
    {
        // Null or empty input throws NullReferenceException before any splitting takes place.
        if (String.IsNullOrEmpty(remotePath))
        {
            throw new NullReferenceException();
        }

        remotePath = remotePath.Replace('\\', '/');

        ContainerAndPath containerAndPath = new ContainerAndPath();

        string pathRoot = GetPathRoot(remotePath);

        string directoryName = FilePath.GetDirectoryName(remotePath, true)?.Replace('\\', '/');

        // DirectoryName is never null on the result; a null from GetDirectoryName becomes an empty
        // string.
        containerAndPath.DirectoryName = directoryName ?? string.Empty;

        if (String.IsNullOrEmpty(pathRoot) || String.IsNullOrWhiteSpace(pathRoot))
            pathRoot = String.Empty;

        if (pathRoot.StartsWith(CloudConstants.ForwardSlashString))
            pathRoot = pathRoot.Substring(1);

        containerAndPath.Container = pathRoot;

        containerAndPath.Path = GetPathWithoutRoot(remotePath);

        containerAndPath.FullPath = remotePath;

        // FullPath always starts with '/', whether or not the input did.
        if (!containerAndPath.FullPath.StartsWith(CloudConstants.ForwardSlashString))
        {
            containerAndPath.FullPath = $"{CloudConstants.ForwardSlashString}{containerAndPath.FullPath}";
        }

        return containerAndPath;
    }

    /// <summary>
    /// Drops the first segment, which GetPathRoot returns as the container. Both separator kinds
    /// split the path and empty segments are discarded, so "//bkt//abc/x" yields the tokens bkt,
    /// abc and x, and the method returns "abc/x". A path with only one segment gives an empty
    /// string.
    /// </summary>
    internal static string GetPathWithoutRoot(string remoteFolder)
    {
        var tokenizePath =
            remoteFolder.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);

        var remaingingPath = tokenizePath.Length == 1
            ? string.Empty
            : tokenizePath.ToDelimitedString(CloudConstants.ForwardSlashString, 1);

        // A trailing '/' is restored when the input counts as a directory, so "bkt/abc/" gives
        // "abc/".
        if (remoteFolder.IsDirectory())
            remaingingPath += CloudConstants.ForwardSlashString;

        return remaingingPath;
    }

    protected static string GetPathRoot(string remoteFolder)
    {
        var tokenizePath =
            remoteFolder.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);

        // An empty input, or one made only of separators, has no tokens and gives an empty root.
        return tokenizePath.Length == 0 ? string.Empty : tokenizePath[0];
    }

    /// <summary>
    /// Runs the synchronous operation on a thread-pool thread through Task.Run, so a blocking store
    /// call does not hold the caller's thread; any exception surfaces when the task is awaited. The
    /// other wrappers below follow the same pattern, and subclasses may override them with natively
    /// asynchronous calls.
    /// </summary>
    protected virtual async Task DeleteDirectoryAsync(IFSConnection connection, ContainerAndPath bucketAndPath, bool recursive)
    {
        await Task.Run(() => DeleteDirectory(connection, bucketAndPath, recursive));
    }

    protected virtual async Task DeleteFileAsync(IFSConnection connection, ContainerAndPath bucketAndPath)
    {
        await Task.Run(() => DeleteFile(connection, bucketAndPath));
    }

    protected virtual async Task CopyItemAsync(IFSConnection connection, ContainerAndPath bucketAndPathSource,
        ContainerAndPath bucketAndPathTarget, bool overWrite = false)
    {
        await Task.Run(() => CopyItem(connection, bucketAndPathSource, bucketAndPathTarget, overWrite));
    }

    protected virtual async Task DownloadItemAsync(IFSConnection connection, ContainerAndPath bucketAndPath, System.IO.Stream writer)
    {
        await Task.Run(() => DownloadItem(connection, bucketAndPath, writer));
    }

    protected virtual async Task UploadItemAsync(IFSConnection connection, ContainerAndPath bucketAndPath, System.IO.Stream reader)
    {
        await Task.Run(() => UploadItem(connection, bucketAndPath, reader));
    }
    #endregion


    protected override void OnCopy(IFSConnection connection, string sourcePath, string targetPath, bool overWrite = false)
    {
        // Both paths are split before anything else runs, so an empty path throws without touching
        // the cache. The source and target file entries and the target's directory are then
        // invalidated before CopyItem runs, so later reads go to the store.
        var sourceContainerAndPath = GetBucketAndPath(sourcePath);
        var targetContainerAndPath = GetBucketAndPath(targetPath);
        TenantContext.FilesCache.InvalidateFile(sourceContainerAndPath, connection);
        TenantContext.FilesCache.InvalidateFile(targetContainerAndPath, connection);
        TenantContext.FilesCache.InvalidateDirectory(targetContainerAndPath, connection, false);

        CopyItem(connection, sourceContainerAndPath, targetContainerAndPath, overWrite);
    }
    public override async Task OnCopyAsync(IFSConnection connection, string sourcePath, string targetPath, bool overWrite = false)
    {
        var sourceContainerAndPath = GetBucketAndPath(sourcePath);
        var targetContainerAndPath = GetBucketAndPath(targetPath);
        TenantContext.FilesCache.InvalidateFile(sourceContainerAndPath, connection);
        TenantContext.FilesCache.InvalidateFile(targetContainerAndPath, connection);
        TenantContext.FilesCache.InvalidateDirectory(targetContainerAndPath, connection, false);

        await CopyItemAsync(connection, sourceContainerAndPath, targetContainerAndPath, overWrite);
    }
    /// <summary>
    /// Looks one item up by listing its parent folder filtered by the item's name, as FileExists
    /// does, so every store that can list can also return a single item. A missing item gives null.
    /// </summary>
    protected override FSItem OnGetItem(IFSConnection connection, string path)
    {
        // Example: "a/b/" becomes "a/b", its parent "a" is rectified as a folder, and the listing
        // there is filtered to the name "b"; the first match is returned.
        var itemPath = RemoveLastCharIfFolder(path);
        var folder = FilePath.GetDirectoryName(itemPath, false)?.Replace('\\', '/') ?? string.Empty;

        return OnGetList(connection, new ListOptions(CloudHelper.RectifyPath(folder, PathType.Folder),
            FilePath.GetFileName(itemPath))).FirstOrDefault();
    }

    #region OnList block
    /// <summary>
    /// The base throws NotImplementedException, so GetContainersItem and its async form work only
    /// when a subclass overrides this.
    /// </summary>
    protected virtual string[] GetContainersList(IFSConnection connection)
    {
        throw new NotImplementedException();
    }

    protected virtual async Task<string[]> GetContainersListAsync(IFSConnection connection)
    {
        return await Task.Run(() => GetContainersList(connection));
    }

    protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
    {
        var items = GetItems(connection, options);
        return GetFilteredItems(items, options);
    }

    /// <summary>
    /// Subclasses override this to enumerate the store; otherwise the NotImplementedException also
    /// reaches callers of OnGetItem and OnGetListAsync.
    /// </summary>
    protected virtual IEnumerable<FSItem> GetItems(IFSConnection connection, ListOptions options)
    {
        throw new NotImplementedException();
    }

    public override async Task<IEnumerable<FSItem>> OnGetListAsync(IFSConnection connection, ListOptions options)
    {
        var items = await GetItemsAsync(connection, options);
        return GetFilteredItems(items, options);
    }

    protected virtual async Task<IEnumerable<FSItem>> GetItemsAsync(IFSConnection connection, ListOptions options)
    {
        return await Task.Run(() => GetItems(connection, options));
    }

    protected virtual IEnumerable<FSItem> GetFilteredItems(IEnumerable<FSItem> items, ListOptions options)
    {
        // Filter(options) runs first, then null items are dropped so CheckListOptions never
        // receives null. The query is lazy and does nothing until the result is enumerated.
        return items.Filter(options).Where(item => item != null).Where(options.CheckListOptions);
    }

    protected string RemoveLastCharIfFolder(string folderPath)
    {
        // The root keeps its separator so it is never reduced to an empty string; any other folder
        // path loses its final character.
        if (!CloudHelper.IsRoot(folderPath) && CloudHelper.IsDirectory(folderPath))
        {
            return folderPath.RemoveLastChar();
        }
        return folderPath;
    }

    protected virtual FSItem CreateItem(object obj, IFSConnection connection, string key = "", bool isDirectory = false, string container = "")
    {
        var item = OnCreateItem(obj, connection, key, isDirectory, container);
        // When the connection has a root path, the first occurrence of a backslash followed by
        // that root is removed from FullName and from Directory. For example, with RootPath
        // "home", \home\a.txt becomes \a.txt. A null item passes through untouched.
        if (item != null && !String.IsNullOrEmpty(connection.ConnectInfo.RootPath))
        {
            item.FullName = item.FullName.ReplaceFirst(@"\"+connection.ConnectInfo.RootPath,String.Empty);
            item.Directory = item.Directory.ReplaceFirst(@"\"+connection.ConnectInfo.RootPath,String.Empty);
        }

        return item;
    }

    /// <summary>
    /// Hook that turns one raw store object into an FSItem; CreateItem calls it and then trims the
    /// root path.
    /// </summary>
    protected virtual FSItem OnCreateItem(object obj, IFSConnection connection, string key = "", bool isDirectory = false, string container = "")
    {
        throw new NotImplementedException();
    }

    protected virtual bool CheckIfPathsNotEmpty(string itemPath, string folder)
    {
        return !String.IsNullOrEmpty(folder) && !String.IsNullOrEmpty(itemPath);
    }

    protected virtual bool CheckPathNotInFolder(string itemPath, string folder)
    {
        // True when itemPath is outside folder: no longer than folder, not starting with it as
        // text, or failing the token-by-token check. An itemPath equal to folder therefore counts
        // as outside.
        return itemPath.Length <= folder.Length || !itemPath.StartsWith(folder) ||
            !CloudHelper.TokensStartsWith(itemPath, folder);
    }

    /// <summary>
    /// This is an iterator, so nothing is created until it is enumerated. With
    /// includeSubdirectories, each object yields one item named by the last token, or by the
    /// second-to-last token for a directory with a non-empty path, which needs at least two tokens.
    /// Without it, only the first token is used, as a directory when more tokens follow, so
    /// "sub/f.txt" yields the directory "sub"; the shared directories list drops repeats across
    /// calls.
    /// </summary>
    protected virtual IEnumerable<FSItem> CreateItemList(object obj, string path, string[] tokenizePath, IFSConnection connection,
        bool includeSubdirectories, List<FSItem> directories, string container = null)
    {
        if (includeSubdirectories)
        {
            bool isDirectory = String.IsNullOrEmpty(path) || path.IsDirectory();
            yield return CreateItem(obj, connection, isDirectory && !string.IsNullOrEmpty(path)
                ? tokenizePath[tokenizePath.Length - 2]
                : tokenizePath.Last(), isDirectory, container);
        }
        else
        {
            var item = CreateItem(obj, connection, tokenizePath[0], tokenizePath.Length > 1, container);
            if (item != null && !directories.Contains(item))
            {
                yield return item;
                // The item is recorded only once the consumer resumes past the yield, so if
                // enumeration stops right there, it is never added to directories.
                directories.Add(item);
            }
        }
    }


    /// <summary>
    /// Lists containers as folders. Each name matching options.Pattern becomes a directory item
    /// flagged IsContainer, with its FullName joined onto options.FolderPath. This version is lazy,
    /// while the async one below builds the whole list before returning.
    /// </summary>
    protected virtual IEnumerable<FSItem> GetContainersItem(IFSConnection connection, ListOptions options)
    {
        var containersList = GetContainersList(connection);
        foreach (var container in containersList)
        {
            if(CloudHelper.MatchesWildcard(container, options.Pattern))
                yield return new FSItem()
                {
                    Name = container,
                    IsDirectory = true,
                    FullName = CloudHelper.Join(true, options.FolderPath, container),
                    IsContainer = true
                };
        }
    }

    protected virtual async Task<IEnumerable<FSItem>> GetContainersItemAsync(IFSConnection connection, ListOptions options)
    {
        var containersList = await GetContainersListAsync(connection);
        var items = new List<FSItem>();
        foreach (var container in containersList)
        {
            if (CloudHelper.MatchesWildcard(container, options.Pattern))
                items.Add(new FSItem()
                {
                    Name = container,
                    IsDirectory = true,
                    FullName = CloudHelper.Join(true, options.FolderPath, container),
                    IsContainer = true
                });
        }

        return items;
    }
    #endregion

    protected override void OnDeleteDirectory(IFSConnection connection, string path, bool recursive = false)
    {
        var containerAndPath = GetBucketAndPath(path);
        // This call passes true to InvalidateDirectory, where copy and upload pass false, and the
        // cache is updated before the store delete runs.
        TenantContext.FilesCache.InvalidateDirectory(containerAndPath, connection, true);
        DeleteDirectory(connection, containerAndPath, recursive);
    }

    protected override void OnDeleteFile(IFSConnection connection, string path)
    {
        var containerAndPath = GetBucketAndPath(path);
        TenantContext.FilesCache.InvalidateFile(containerAndPath, connection);
        DeleteFile(connection, containerAndPath);
    }

    protected override void OnDownload(IFSConnection connection, System.IO.Stream writer, string remotePath)
    {
        // A download changes nothing, so no cache entry is invalidated first.
        var containerAndPath = GetBucketAndPath(remotePath);
        DownloadItem(connection, containerAndPath, writer);
    }

    protected override void OnUpload(IFSConnection connection, System.IO.Stream reader, string remotePath)
    {
        var containerAndPath = GetBucketAndPath(remotePath);
        // Both the file entry and its directory are invalidated, because an upload can add a new
        // item to that folder.
        TenantContext.FilesCache.InvalidateFile(containerAndPath, connection);
        TenantContext.FilesCache.InvalidateDirectory(containerAndPath, connection, false);

        UploadItem(connection, containerAndPath, reader);
    }
    #region Async Methods

    /// <summary>
    /// Each async operation repeats the cache steps of its synchronous counterpart before awaiting
    /// the matching store call.
    /// </summary>
    public override async Task OnDeleteDirectoryAsync(IFSConnection connection, string path, bool recursive = false)
    {
        var containerAndPath = GetBucketAndPath(path);
        TenantContext.FilesCache.InvalidateDirectory(containerAndPath, connection, true);
        await DeleteDirectoryAsync(connection, containerAndPath, recursive);
    }

    public override async Task OnDeleteFileAsync(IFSConnection connection, string path)
    {
        var containerAndPath = GetBucketAndPath(path);
        TenantContext.FilesCache.InvalidateFile(containerAndPath, connection);
        await DeleteFileAsync(connection, containerAndPath);
    }

    public override async Task OnDownloadAsync(IFSConnection connection, System.IO.Stream writer, string remotePath)
    {
        var containerAndPath = GetBucketAndPath(remotePath);
        await DownloadItemAsync(connection, containerAndPath, writer);
    }

    public override async Task OnUploadAsync(IFSConnection connection, System.IO.Stream reader, string remotePath)
    {
        var containerAndPath = GetBucketAndPath(remotePath);
        TenantContext.FilesCache.InvalidateFile(containerAndPath, connection);
        TenantContext.FilesCache.InvalidateDirectory(containerAndPath, connection, false);

        await UploadItemAsync(connection, containerAndPath, reader);
    }
    #endregion
}


/// <summary>
/// The container (bucket for s3) name and the path please refer to the AWS 
/// https://docs.aws.amazon.com/zh_cn/general/latest/gr/s3.html for more information.
/// Also it is applicable for Azure Blob (Container for Blob).
/// For S3:
/// s3://bkt-test-0222/foo.txt then foo.text will be in the bkt-test-0222 bucket and the file name will be foo.text
/// s3://bkt-test-0222/abc/foo.txt then foo.text will be in the bkt-test-0222 bucket and the path will be abc/foo.text
/// 
/// s3 bucket can also have Access Points.
/// Please refer to https://docs.aws.amazon.com/AmazonS3/latest/userguide/using-access-points.html for more information.
/// 
/// For Azure Blob:
/// File path structure and container name please refer to
/// https://learn.microsoft.com/en-us/rest/api/storageservices/naming-and-referencing-containers--blobs--and-metadata#resource-uri-syntax
/// </summary>
public struct ContainerAndPath
{
    /// <summary>
    /// Filled by GetBucketAndPath: Container is the first segment, Path the rest without a leading
    /// slash, FullPath the whole path with a leading '/', and DirectoryName the parent or an empty
    /// string. Because this is a struct, it is copied whenever it is passed or assigned.
    /// </summary>
    public string Container;
    public string Path;
    public string FullPath;
    public string DirectoryName;
    /// <summary>
    ///     Gets the folder name for file items if the current path contains a folder name.
    /// </summary>
    public string Folder => FilePath.GetDirectoryName(FullPath, true)?.Replace('\\', '/');
    /// <summary>
    /// Grabs the file name from the path
    /// </summary>
    public string File => FilePath.GetFileName(FullPath);

    /// <summary>
    /// Splits into the container and the path inside it: var (container, path) = ...
    /// </summary>
    public void Deconstruct(out string container, out string path)
    {
        container = Container;
        path = Path;
    }
}
