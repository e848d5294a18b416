/*
 * Shared behaviour for providers that reach remote files through a Remote wrapper, such as FTP,
 * SFTP, WebDAV and SMB shares. Each remote operation first calls CheckAndConnect, which connects
 * only when Remote reports it is disconnected, and then hands the full path to Remote. Listings
 * come from OnGetList, a lazy iterator that turns remote entries into FSItems, filters them by
 * comma separated patterns and list options, and can recurse. Existence checks force that listing
 * and treat failures as absence, and a connection's RootPath is added to paths going out and
 * stripped from items coming back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using static Selmerel.Localization.Localizable;
using Rebex.Net;
using Selmerel.Localization;

namespace Selmerel.Core.Files;

/// <summary>
/// A base class for file protocols Webdav, CifsShares, FTP, SFTP.
/// </summary>
public abstract class FSFileProviderFileProtocol : FSFileProviderCloudBase
{
    #region Properties

    /// <summary>
    /// Remote handle to a file, webdav, ftp, sftp, smb, etc.
    /// </summary>
    public RemoteFileWrapperBase Remote { get; set; }

    public override bool CanRenameRootFolders => true;

    #endregion

    #region FSFileProviderBase Overrides

    /// <summary>
    /// Checks if a hostname was provided.
    /// </summary>
    /// <param name="connectInfo">connectInfo details</param>
    /// <exception cref="FSException">Hostname can't be empty.</exception>
    public override void CheckForEmptyCredential(FtpConnectInfo connectInfo)
    {
        // The URL is required; a null connectInfo also ends here, because the null-conditional
        // yields a null URL.
        if (string.IsNullOrEmpty(connectInfo?.Url))
        {
            throw new FSException(Localizable.Messages.ProvideAValidHostname.Text);
        }

        // Ports from 0 through 65535 inclusive pass.
        if (connectInfo?.Port > 65535 || connectInfo?.Port < 0)
        {
            throw new FSException(Localizable.Messages.ProvideAValidPortNumber.Text);
        }

        // At most one colon is allowed: "host:21" splits into two parts and passes, while
        // "host:21:x" or an unbracketed IPv6 address such as "::1" gives three or more parts and
        // is rejected.
        if (connectInfo?.Url?.Split(':').Length > 2)
        {
            throw new FSException(Localizable.Messages.InvalidUrl.Text);
        }
    }

    #endregion

    #region Information

    public override string BuildString(FtpConnectInfo connectInfo)
    {
        // Produces text such as "<ProviderType>: host,user"; UserName must not be null because its
        // Value is read.
        var connectionString = $"{ProviderType}: {connectInfo.Url},{connectInfo.UserName.Value}";

        return connectionString;
    }

    #endregion Information

    #region Files

    public static readonly ConcurrentDictionary<string, FSFileProviderFileProtocol> FileClientCache = new();

    protected override void CopyItem
        (IFSConnection connection, ContainerAndPath bps, ContainerAndPath bpt, bool overWrite = false)
    {
        // The copy is a round trip through the local temp directory: the source is downloaded
        // there, the temp file named after the source is uploaded into the target folder under the
        // target file name, and the temp file is then deleted.
        CheckAndConnect(connection);
        var tempFile = FilePath.Combine(TempFileManager.TempDirectory, FilePath.GetFileName(bps.FullPath));
        Download(connection, bps.FullPath, TempFileManager.TempDirectory);
        Upload(connection, tempFile, bpt.DirectoryName, bpt.File);
        FilePath.DeleteFile(tempFile);
    }

    /// <summary>
    /// Break a remote path (in the form "/bucket/path/within/bucket") into bucket and path components.
    /// </summary>
    /// <param name="remotePath"></param>
    /// <returns>ContainerAndPath</returns>
    internal static new ContainerAndPath GetBucketAndPath(string remotePath)
    {
        // A null or empty path throws NullReferenceException.
        if (string.IsNullOrEmpty(remotePath))
        {
            throw new NullReferenceException();
        }

        // Backslashes become forward slashes first, so every later step sees "\share\dir\a.txt" as
        // "/share/dir/a.txt".
        remotePath = remotePath.Replace('\\', '/');

        var bnp = new ContainerAndPath();

        var bucket = GetPathRoot(remotePath);
        var dir = FilePath.GetDirectoryName(remotePath, true)?.Replace('\\', '/');

        bnp.DirectoryName = dir ?? string.Empty;

        if (string.IsNullOrWhiteSpace(bucket))
        {
            bucket = string.Empty;
        }

        // The container is the root segment without its leading slash.
        if (bucket.StartsWith(CloudConstants.ForwardSlashString))
        {
            bucket = bucket[1..];
        }

        bnp.Container = bucket;
        bnp.Path = GetPathWithoutRoot(remotePath);
        bnp.FullPath = remotePath;

        // FullPath always starts with a slash, so "share/a.txt" becomes "/share/a.txt".
        if (!bnp.FullPath.StartsWith(CloudConstants.ForwardSlashString))
        {
            bnp.FullPath = CloudConstants.ForwardSlashString + bnp.FullPath;
        }

        return bnp;
    }

    internal static string GetPathWithoutRoot(string remoteFolder)
    {
        Span<char> delimiters = stackalloc char[] { '/', '\\' };

        // Splitting on both separators with empty entries removed drops leading, trailing and
        // doubled slashes. A single segment such as "/share" yields an empty path; otherwise the
        // segments are joined with '/' from index 1 on, which skips the root segment.
        var input = remoteFolder.Split(delimiters.ToArray(), StringSplitOptions.RemoveEmptyEntries);
        var path = input.Length == 1
            ? string.Empty
            : input.ToDelimitedString(CloudConstants.ForwardSlashString, 1);

        // The split removed any trailing slash, so one is put back when CloudHelper.IsDirectory
        // treats the input as a directory.
        if (CloudHelper.IsDirectory(remoteFolder))
        {
            path += CloudConstants.ForwardSlashString;
        }

        return path;
    }

    /// <summary>
    /// Deletes a directory from the remote path.
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="bp"></param>
    /// <param name="recursive"></param>
    protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bp, bool recursive)
    {
        CheckAndConnect(connection);
        Remote.DeleteFolder(bp.FullPath);
    }

    /// <summary>
    /// Deletes a file from the remote path.
    /// </summary>
    protected override void DeleteFile(IFSConnection connection, ContainerAndPath bucketAndPath)
    {
        CheckAndConnect(connection);
        Remote.DeleteFile(bucketAndPath.FullPath);
    }

    /// <summary>
    /// Sets up connection to get the client.
    /// </summary>
    /// <param name="connection"></param>
    protected virtual void CheckAndConnect(IFSConnection connection, bool useCache = false)
    {
        // OnCreateConnection runs only when Remote reports it is disconnected; an open connection
        // is reused as it is.
        if (!Remote.GetConnectionState().Connected)
        {
            OnCreateConnection(connection.ConnectInfo);
        }
    }

    public override void DownloadItem(IFSConnection connection, ContainerAndPath bp, Stream writer)
    {
        CheckAndConnect(connection);
        Remote.GetFile(bp.FullPath, writer);
    }

    protected override void OnCreateFolder(IFSConnection connection, string folderPath)
    {
        CheckAndConnect(connection);

        try
        {
            Remote.CreateDirectory(folderPath);
        }
        catch (Exception e)
        {
            // Any failure from the remote client while creating the folder comes out as an
            // FSException that wraps the original exception.
            throw new FSException(e);
        }
    }

    /// <summary>
    /// A path that already contains RootPath anywhere is returned unchanged. Otherwise the root is
    /// joined in front only when UseRoot is set and a root is configured, so root "data" and path
    /// "in/a.txt" give CloudPath.Join("data", "in/a.txt").
    /// </summary>
    protected override string AddPrefix(string path, IFSConnection connection)
    {
        // Check if path already contains the root path to avoid doubling
        if (!string.IsNullOrEmpty(connection.ConnectInfo.RootPath) &&
            !string.IsNullOrEmpty(path) && 
            path.Contains(connection.ConnectInfo.RootPath))
        {
            return path;
        }

        if (!UseRoot || string.IsNullOrEmpty(connection.ConnectInfo.RootPath))
        {
            return path;
        }

        var prefixedPath = CloudPath.Join(connection.ConnectInfo.RootPath, path);
        return prefixedPath;
    }

    /// <summary>
    /// Gets information about a path, if it is directory or file.
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    protected override FSItem OnGetItem(IFSConnection connection, string path)
    {
        CheckAndConnect(connection);
        var item = Remote.GetInfo(path);
        return ToFsItem(connection, item, path);
    }

    private string UploadPathSet(IFSConnection connection, string path)
    {
        if (!string.IsNullOrEmpty(connection.ConnectInfo.RootPath))
        {
            // When RootPath appears after the start, everything before it except the one preceding
            // character is removed. For root "data" in "/x/data/a.txt", the index is 3 and
            // Remove(0, 2) leaves "/data/a.txt". A root at index 0, or one that is not found,
            // leaves the path as it is.
            var rootIndex = path.IndexOf(connection.ConnectInfo.RootPath);
            if (rootIndex > 0)
            {
                path = path.Remove(0, rootIndex - 1);
            }
        }

        return path;
    }
    public override void UploadItem(IFSConnection connection, ContainerAndPath bp, Stream reader)
    {
        // The target path is trimmed to begin at the root and parsed again, so DirectoryName and
        // FullPath both match the trimmed path.
        bp = GetBucketAndPath(UploadPathSet(connection, bp.FullPath));

        CheckAndConnect(connection);

        // Create the directory if it does not exist.
        if (!ItemExists(connection, bp.DirectoryName))
        {
            // ItemExists reports false on any listing failure, so the folder is created whenever
            // its listing fails, before PutFile writes the stream.
            OnCreateFolder(connection, bp.DirectoryName);
        }
        Remote.PutFile(reader, bp.FullPath);
    }


    public bool ItemExists(IFSConnection connection, string path)
    {
        try
        {
            // OnGetList is a lazy iterator, so GetCount forces the listing to run inside this try.
            // Any exception, not only a not-found error, counts as missing.
            var options = new ListOptions(path, "*");
            var result = OnGetList(connection, options);
            result.GetCount();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    protected override void OnRename(IFSConnection connection, string path, string newPath)
    {
        CheckAndConnect(connection);
        Remote.Rename(path, newPath);
    }

    /// <summary>
    /// Converts the FtpFileStruct, file or folder entry that contains information like name, path and date modified of
    /// the file or folder into FSItem format.
    /// </summary>
    /// <param name="connection">FSConnection</param>
    /// <param name="input">FtpFileStruct, file or folder entry in format that is specific to File Protocol client.</param>
    /// <param name="fullPath">Original full path of file or folder; unaltered, provided by user.</param>
    /// <returns></returns>
    protected FSItem ToFsItem(IFSConnection connection, FtpFileStruct input, string fullPath)
    {

        // FullName drops the first character of the path, which is the leading slash in
        // "/dir/a.txt", before joining it behind the protocol prefix and shared connection name.
        // fullText keeps the whole path and is used only to work out Directory.
        var fullName = CloudPath.ConvertToPlatformPath(CloudPath.Join(
            UriPath.STR_Prot_Cp, connection.SharedConnectionName,
            fullPath.RemoveFirstChar()));

        var fullText = CloudPath.ConvertToPlatformPath(CloudPath.Join(
            UriPath.STR_Prot_Cp, connection.SharedConnectionName, fullPath));

        // For a directory, the last character is removed before taking the parent, so a trailing
        // separator doesn't make the directory its own parent. Files get Extension from FullName,
        // and directories get null.
        var item = new FSItem
        {
            CreationTime = input.CreateTime,
            FullName = fullName,
            Group = input.Group,
            Directory =
                input.IsDirectory
                    ? Path.GetDirectoryName(fullText.RemoveLastChar())
                    : Path.GetDirectoryName(fullText),
            IsDirectory = input.IsDirectory,
            Name = input.Name,
            Owner = input.Owner,
            Length = input.Size,
            UpdateDtTm = input.ModifiedTime,
            Extension = input.IsDirectory
                ? null
                : FilePath.GetExtension(fullName)
        };

        // The first occurrence of the separator followed by RootPath is cut from FullName and
        // Directory, so items appear relative to the configured root.
        if (!string.IsNullOrEmpty(connection.ConnectInfo.RootPath))
        {
            item.FullName = item.FullName.ReplaceFirst(Path.DirectorySeparatorChar + connection.ConnectInfo.RootPath, string.Empty);
            item.Directory = item.Directory.ReplaceFirst(Path.DirectorySeparatorChar + connection.ConnectInfo.RootPath, string.Empty);
        }

        return item;
    }

    public override Task<IEnumerable<FSItem>> OnGetListAsync(IFSConnection connection, ListOptions options)
    {
        // The sequence is wrapped at once but stays lazy, so connecting and the remote calls
        // happen only when the caller enumerates it.
        var result = OnGetList(connection, options);
        return Task.FromResult(result);
    }


    protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
    {
        // Because this method is an iterator, the connection check and GetList run on the first
        // enumeration, not at the call.
        CheckAndConnect(connection, true);
        var fileStructs = Remote.GetList(options.FolderPath, includeSubdirectories: false);

        // An empty folder listed with IncludeRoot yields one synthetic directory entry with an
        // empty name, and that entry goes through the same pattern and option checks.
        if (fileStructs.Count() == 0 && options.IncludeRoot)
        {
            var root = new FtpFileStruct { Name = "", IsDirectory = true };
            fileStructs = fileStructs.Append(root).ToArray();
        }

        foreach (var item in fileStructs)
        {
            var curItem = ToFsItem(connection, item, CloudHelper.Join(options.FolderPath, item.Name));
            // Patterns are comma separated, as in "*.csv,*.txt". An entry is yielded once for each
            // pattern it matches when it also passes CheckListOptions, so with "*,*.csv" a .csv
            // file is yielded twice.
            var patterns = options.Pattern.Split(",");
            if (patterns.Any())
            {
                foreach (var pattern in patterns)
                {
                    if (CloudHelper.MatchesWildcard(item.Name, pattern))
                    {
                        if (options.CheckListOptions(curItem))
                            yield return curItem;
                    }
                }
            }

            if (options.Recursive)
            {
                // Recursion goes only into directories whose Path is filled in. Child listings use
                // the same options apart from IncludeRoot, so the whole tree is listed.
                if (item.IsDirectory && !string.IsNullOrWhiteSpace(item.Path))
                {
                    var newPath = CloudHelper.Join(options.FolderPath, item.Name);
                    var newOption = new ListOptions(newPath, options.Pattern, options) { IncludeRoot = false };
                    foreach (var curItemInner in OnGetList(connection, newOption))
                    {
                        yield return curItemInner;
                    }
                }
            }
        }
    }

    public override bool DirectoryExists(IFSConnection connection, string path)
    {
        try
        {
            // The root prefix is added and the folder path rectified before listing, and GetCount
            // forces the lazy listing so that protocol errors are thrown inside this try.
            var rootedPath = AddPrefix(path, connection);

            var options = new ListOptions(rootedPath, "*");
            options.FolderPath = CloudHelper.RectifyPath(options.FolderPath, PathType.Any);
            var result = OnGetList(connection, options);
            result.GetCount();
            return true;
        }
        catch (FtpException ex)
        {
            // "550 Can't list '/demo2' (The system cannot find the file specified)."
            // "501 Syntax error in parameters (ex path='')"
            if (ex.ProtocolCode == "550" || ex.ProtocolCode == "501")
            {
                return false;
            }
            else
            {
                // Any other FTP code is rethrown unchanged, and exceptions other than FtpException
                // and SftpException propagate as well.
                throw;
            }
        }
        catch (Rebex.Net.SftpException ex)
        {
            // directory doesn't exist. Code 5 means "No files were found."
            if (ex.ProtocolCode == "5")
            {
                return false;
            }
            else
            {
                throw;
            }
        }
    }
    #endregion
}
