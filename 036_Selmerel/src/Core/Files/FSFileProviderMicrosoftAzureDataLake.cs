/*
 * Serves file operations on Azure Data Lake. It picks a SAS or access-key connection, then maps
 * slash-separated paths whose first segment names a file system onto file-system, directory and
 * file clients through GetFileSytemClient, GetDirectoryClient and GetFileClient, which build
 * clients without sending requests. At the root, listing returns the file systems themselves.
 * Below it, every path under a prefix is pulled into a list, then filtered and trimmed against the
 * folder lazily as the caller enumerates.
 */
using Azure;
using Azure.Storage.Files.DataLake;
using Azure.Storage.Files.DataLake.Models;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core.Files;

public class FSFileProviderMicrosoftAzureDataLake : FSFileProviderMicrosoftAzure
{
    
    #region Methods

    protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
    {
        // For SAS, ConsumerSecret overwrites RootPath, because the SAS connection takes its
        // container from the first segment of RootPath; the caller's connectInfo is changed in
        // place.
        if (connectInfo.Authentication.AuthenticationMethod == AuthenticationMethod.SharedAccessSignature)
        {
            connectInfo.RootPath = connectInfo.Authentication.ConsumerSecret.Value;
            return new FSConnectionMicrosoftAzureDataLakeSAS(connectInfo);
        }

        return new FSConnectionMicrosoftAzureDataLakeAccessKey(connectInfo);
    }

    public override FSProviderType ProviderType => FSProviderType.AzureDataLake;

    /// <summary>
    /// folderPath must start with '/'. For "/docs/reports/q1" the file system is "docs" and the
    /// created directory is "reports/q1".
    /// </summary>
    protected override void OnCreateFolder(IFSConnection connection, string folderPath)
    {
        var conn = (FSConnectionMicrosoftAzure)connection;
        var directoryClient = GetFileSytemClient(conn, folderPath);
        var folderDeatils = GetDirectoryClient(conn, GetBucketAndPath(folderPath));
        // Exists sends a request, and an existing folder raises FSException before any create is
        // sent.
        var exists = folderDeatils.Exists();
        
        if (exists)
        {
            throw new FSException(Messages.FolderWithSameNameAlreadyExists.Text);
        }
        
        directoryClient.CreateDirectory(GetPathWithoutFileSystemName(folderPath));
    }

    public override void DownloadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream writer)
    {
        try
        {
            var conn = (FSConnectionMicrosoftAzure)connection;

            GetFileClient(conn, bucketAndPath)
                .ReadTo(writer);
        }
        catch (RequestFailedException exception)
        {
            // Only a 404 becomes FSDataNotFoundException; any other request failure is thrown on.
            if (exception.Status == 404)
            {
                throw new FSDataNotFoundException(Messages.FileNotFoundOrUnavailable.Text, exception);
            }

            throw exception;
        }
    }

    protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bucketAndPath, bool recursive)
    {
        var conn = (FSConnectionMicrosoftAzure)connection;
        var directoryClient = GetDirectoryClient(conn, bucketAndPath);
        // A missing directory counts as done, and recursive is passed to the service unchanged.
        directoryClient.DeleteIfExists(recursive);
    }

    protected override void DeleteFile(IFSConnection connection, ContainerAndPath bucketAndPath)
    {
        var conn = (FSConnectionMicrosoftAzure)connection;
       
        var fileClient = GetFileClient(conn, bucketAndPath);
        
        fileClient.DeleteIfExists();
    }

    protected override void OnRename(IFSConnection connection, string path, string newPath)
    {
        var conn = (FSConnectionMicrosoftAzure)connection;

        var src = GetBucketAndPath(path);
        var target = GetBucketAndPath(newPath);

        // An empty Path on either side means the path names only a file system, which cannot be
        // renamed.
        if (string.IsNullOrEmpty(src.Path) || string.IsNullOrEmpty(target.Path))
        {
            throw new FSException(Strings.CannotRenameABucket);
        }

        // Folder or file is decided from the original source string, not from the parsed parts.
        if (CloudHelper.IsDirectory(path))
        {
            RenameFolder(conn,src, target);
        }
        else
        {
            RenameFile(conn, src, target);
        }

    }

    protected override void RenameFile(FSConnectionMicrosoftAzure conn, ContainerAndPath bucketAndPathSource, ContainerAndPath bucketAndPathTarget)
    {
        try
        {
            var targetBlob = GetFileClient(conn,bucketAndPathTarget);
            var sourceBlob = GetFileClient(conn, bucketAndPathSource);
            // The existence check and the rename are two separate requests, and an existing target
            // stops the rename with FSException.
            if( targetBlob.Exists())
            {
                throw new FSException(Messages.FileWithSameNameAlreadyExists.Text);
            }
            // Only the target's Path is passed, so the target's Container plays no part here.
            sourceBlob.Rename(bucketAndPathTarget.Path);
        }
        catch (Exception ex)
        {
            // Every failure, including the same-name FSException above, is wrapped anew with line
            // breaks turned into spaces.
            throw new FSException(ex.Message.Replace('\n', ' '), ex);
        }
    }

    protected override void RenameFolder(FSConnectionMicrosoftAzure conn, ContainerAndPath bucketAndPathSource, ContainerAndPath bucketAndPathTarget)
    {
        var fs = GetDirectoryClient(conn,bucketAndPathSource);
        // Only the target's DirectoryName is used, with its first two slash segments dropped.
        fs.Rename(GetPathWithoutFileSystemName(bucketAndPathTarget.DirectoryName));
    }

    public override void UploadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream reader)
    {
        var conn = (FSConnectionMicrosoftAzure)connection;

        // A container given with no path inside it cannot take a file.
        if (!string.IsNullOrEmpty(bucketAndPath.Container) && string.IsNullOrEmpty(bucketAndPath.Path))
        {
            throw new FSException(Strings.ContainerMissingFromCPPath);
        }

        // The using disposes the caller's stream when the upload ends or fails.
        using (reader)
        {
            // Length needs a seekable stream. An empty stream only creates the named file in its
            // directory, while content is uploaded with overwrite set, replacing any existing
            // file.
            if (reader.Length == 0)
            {
                var directoryClient = GetDirectoryClient(conn, bucketAndPath);
                directoryClient.CreateFile(bucketAndPath.File);
            }
            else
            {
                var fileClient = GetFileClient(conn, bucketAndPath);
                fileClient.Upload(reader, true);
            }
        }
    }

    protected override string[] GetContainersList(IFSConnection connection)
    {
        var conn = (FSConnectionMicrosoftAzure)connection;
        return conn.DataLakeClient.GetFileSystems()
            .Select(i => i.Name)
            .ToArray();
    }

    protected override async Task<string[]> GetContainersListAsync(IFSConnection connection)
    {
        var conn = (FSConnectionMicrosoftAzure)connection;

        var fileSystems = new List<string>();
        await foreach (var item in conn.DataLakeClient.GetFileSystemsAsync()) 
        {
            fileSystems.Add(item.Name);
        }
        return fileSystems.ToArray();
    }
    
    protected override IEnumerable<FSItem> GetItems(IFSConnection connection, ListOptions options)
    {
        var conn = connection as FSConnectionMicrosoftAzure;

        // The trimmed path is written back into the caller's options object.
        options.FolderPath = RemoveLastCharIfFolder(options.FolderPath);

        IEnumerable<FSItem> list;

        // At the root the items are the file systems; below it, the first segment picks the file
        // system and the rest is the listing prefix.
        if (CloudHelper.IsRoot(options.FolderPath))
        {
            list = GetContainersItem(connection, options);
        }
        else
        {

            var bucketAndFolder = GetBucketAndPath(options.FolderPath);

            var blobItems = GetFileSystemItems(conn, bucketAndFolder.Container, options.IncludeRoot,options.Recursive, bucketAndFolder.Path);

            list = GetItemsInFolder(blobItems, connection, bucketAndFolder.Path, options, bucketAndFolder.Container);
        }

        return list;
    }

    /// <summary>
    /// Mirrors GetItems, differing only in the awaited calls.
    /// </summary>
    protected override async Task<IEnumerable<FSItem>> GetItemsAsync(IFSConnection connection, ListOptions options)
    {
        var conn = connection as FSConnectionMicrosoftAzure;

        options.FolderPath = RemoveLastCharIfFolder(options.FolderPath);

        IEnumerable<FSItem> list;

        if (CloudHelper.IsRoot(options.FolderPath))
        {
            list = await GetContainersItemAsync(connection, options);
        }
        else 
        {

            var bucketAndFolder = GetBucketAndPath(options.FolderPath);

            var blobItems = await GetFileSystemItemsAsync(conn , bucketAndFolder.Container, options.IncludeRoot, options.Recursive, bucketAndFolder.Path);

            list = GetItemsInFolder(blobItems, connection, bucketAndFolder.Path, options, bucketAndFolder.Container);
        }

        return list;
    }

    /// <summary>
    /// Runs as an iterator, so nothing is filtered until enumeration, and one directories list is
    /// shared by every CreateItemList call in that pass.
    /// </summary>
    protected IEnumerable<FSItem> GetItemsInFolder(List<PathItem> blobItems, IFSConnection connection, string folder,
        ListOptions options, string container = "")
    {
        var directories = new List<FSItem>();

        foreach (var blob in blobItems)
        {
            // Directory keys get a trailing '/', so a folder "reports/q1" becomes "reports/q1/".
            var key = blob.Name + (blob?.IsDirectory == true ? "/" : "");

            if (CheckIfPathsNotEmpty(key, folder))
            {
                if (CheckPathNotInFolder(key, folder))
                {
                    continue;
                }

                // Cuts the folder and its separator: folder "reports" and key "reports/q1/a.csv"
                // leave "q1/a.csv".
                key = key.Substring(folder.Length + 1);
            }

            var split = key?.Split('/');

            // A key that is empty or starts with '/' has an empty first segment and is yielded
            // only when IncludeRoot is set.
            if (!string.IsNullOrEmpty(split?.FirstOrDefault()) || options.IncludeRoot)
            {
                var files = CreateItemList(blob, key, split, connection,
                    options.Recursive, directories, container);

                foreach (var file in files)
                {
                    yield return file;
                }
            }
        }
    }

    protected override FSItem OnCreateItem(object obj, IFSConnection connection, string key = "", bool isDirectory = false, string container = "")
    {
        var blob = (PathItem)obj;

        // The isDirectory argument is replaced by the item's own flag, and a null flag counts as a
        // file.
        isDirectory = blob.IsDirectory.GetValueOrDefault();
        var logicalPath = CloudPath.Join(new string[] { UriPath.STR_Prot_Cp, connection.SharedConnectionName });
        var path = CloudPath.ConvertToPlatformPath(CloudPath.Join(new string[] { logicalPath, container, blob.Name }));
        // A key given by the caller wins over the last segment of the item's name.
        var name = string.IsNullOrEmpty(key) ? FilePath.GetFileName(blob.Name) : key;
        
        // A missing ContentLength counts as 0, and LastModified.DateTime drops the offset, keeping
        // the service's clock time.
        return new FSItem
        {
            Name = name,
            Length = blob.ContentLength.GetValueOrDefault(),
            FullName = path,
            IsDirectory = isDirectory,
            Directory = isDirectory ? Path.GetDirectoryName(path.RemoveLastChar()) : Path.GetDirectoryName(path),
            UpdateDtTm = blob.LastModified.DateTime,
            LastAccessTime = blob.LastModified.DateTime,
            Extension = isDirectory ? string.Empty : FilePath.GetExtension(name)
        };
    }

    private List<PathItem> GetFileSystemItems(FSConnectionMicrosoftAzure connection, string container, bool getRootItem, bool recursive = false , string prefix = "")
    {
        List<PathItem> pathItems = new List<PathItem>();
        try
        {
            var fileSystem = GetFileSytemClient(connection , container);
            Pageable<PathItem> pathItemList;

            // With getRootItem, the prefix's parent is listed so the folder's own entry is
            // included. "reports/q1" lists "reports", and "reports" lists the whole file system
            // because GetDirectoryName returns an empty string; backslashes are turned back into
            // slashes.
            if (getRootItem && !string.IsNullOrEmpty(prefix))
            {
                pathItemList = fileSystem.GetPaths(Path.GetDirectoryName(prefix).Replace('\\', '/'), recursive, false);
            }
            else
            {
                pathItemList = fileSystem.GetPaths(prefix, recursive, false);
            }

            foreach (var pathItem in pathItemList)
            {
                pathItems.Add(pathItem);
            }

            return pathItems;
        }
        catch (RequestFailedException ex)
        {
            // A 404, such as a missing file system or prefix, returns the items gathered so far
            // (empty if the first page failed) instead of throwing.
            if (ex.Status == 404)
            {
                return pathItems;
            }
            throw;
        }
    }

    /// <summary>
    /// Mirrors GetFileSystemItems with asynchronous paging, including the parent listing and the
    /// 404 handling.
    /// </summary>
    private async Task<List<PathItem>> GetFileSystemItemsAsync(FSConnectionMicrosoftAzure connection , string container,
        bool getRootItem, bool recursive = false,string prefix = "")
    {
        List<PathItem> pathItems = new List<PathItem>();
        try
        {
            var fileSystem = GetFileSytemClient(connection, container);
            
            if (getRootItem && !string.IsNullOrEmpty(prefix))
            {
                await foreach (var pathItem in fileSystem.GetPathsAsync(Path.GetDirectoryName(prefix).Replace('\\', '/'), recursive, false))
                {
                    pathItems.Add(pathItem);
                }
            }
            else
            {
                await foreach (var pathItem in fileSystem.GetPathsAsync(prefix, recursive, false))
                {
                    pathItems.Add(pathItem);
                }
            }

            return pathItems;
        }
        catch (RequestFailedException e)
        {
            if (e.Status == 404)
            {
                return pathItems;
            }
            throw;
        }
    }

    private DataLakeFileClient GetFileClient(FSConnectionMicrosoftAzure connection, ContainerAndPath path)
    {
        var directoryClient = GetDirectoryClient(connection, path);
        return directoryClient.GetFileClient(path.File);
    }

    private DataLakeDirectoryClient GetDirectoryClient(FSConnectionMicrosoftAzure connection,ContainerAndPath path)
    {
        var fileSystem = GetFileSytemClient(connection, path.Container);
        // DirectoryName must start with '/' and the file system name, because its first two slash
        // segments are dropped.
        return fileSystem.GetDirectoryClient(GetPathWithoutFileSystemName(path.DirectoryName));
    }
    private DataLakeFileSystemClient GetFileSytemClient(FSConnectionMicrosoftAzure connection, string folderPath)
    {   
        // The file system name is the first non-empty segment, so "docs" and "/docs/reports" both
        // give "docs".
        return connection.DataLakeClient.GetFileSystemClient(GetFileSystemName(folderPath));
    }
    private string GetPathWithoutFileSystemName(string path)
    {
        // Splitting "/docs/reports/q1" gives "", "docs", "reports", "q1", and skipping two leaves
        // "reports/q1", so the path must begin with '/'.
        return path.Split('/').Skip(2).ToDelimitedPath(CloudConstants.ForwardSlashString);
    }
    private string GetFileSystemName(string path)
    {
        // A null path throws NullReferenceException; an empty or all-slash path has no segment,
        // and indexing throws IndexOutOfRangeException.
        return path.Split('/').Where(x => !String.IsNullOrEmpty(x)).ToArray()[0];
    }
    public override string BuildString(FtpConnectInfo connectInfo)
    {
        // Each part that is present is followed by ", ": key "acct" with no user name gives
        // "AzureDataLake: acct, ".
        string consumerKeyPro = !string.IsNullOrEmpty(connectInfo.Authentication.ConsumerKey.Value) ? connectInfo.Authentication.ConsumerKey.Value + ", " : String.Empty;
        string credentialPro = string.IsNullOrEmpty(connectInfo.Authentication.UserName.Value) ? String.Empty : connectInfo.Authentication.UserName.Value + ", ";
        return "AzureDataLake: " + consumerKeyPro + credentialPro;
    }


    #endregion
}
