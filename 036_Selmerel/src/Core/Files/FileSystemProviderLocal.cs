/*
 * Carries out the provider operations directly on the local file system. Each operation that takes
 * a path first runs it through MakePathCompatible, then acts through FilePath, CPFileStream or
 * DirectoryInfo. Lookups and listings turn FileSystemInfo objects into FSItem records via
 * CreateFSItem, whose FullName is rewritten only for an FSConnectionCPServer. Listing the root
 * returns the machine's drives instead of a folder's contents.
 */
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core.Files;

public class FileSystemProviderLocal : FSProvider
{
    public override FSProviderType ProviderType => FSProviderType.Ftp;
    public override bool CanRenameRootFolders => false;
    public override bool UseCloudPath => false;

    /// <summary>
    /// Ownership of reader passes to this method: the stream is disposed after its content is
    /// copied into the created file.
    /// </summary>
    protected override void OnUpload(IFSConnection connection, Stream reader, string remotePath)
    {
        remotePath = MakePathCompatible(remotePath);

        using var fileStream = CPFileStream.CreateWrite(remotePath);
        using var streamReader = reader;
        streamReader.CopyTo(fileStream);
    }

    /// <summary>
    /// Mirrors OnUpload: the caller's writer is filled from the file and then disposed.
    /// </summary>
    protected override void OnDownload(IFSConnection connection, Stream writer, string remotePath)
    {
        remotePath = MakePathCompatible(remotePath);

        using var fileStream = CPFileStream.CreateRead(remotePath);
        using var streamWriter = writer;
        fileStream.CopyTo(streamWriter);
    }

    protected override void OnCopy(IFSConnection sourceConnection, string sourcePath, string targetPath,
        bool overWrite = false)
    {
        sourcePath = MakePathCompatible(sourcePath);
        targetPath = MakePathCompatible(targetPath);

        FilePath.Copy(sourcePath, targetPath, overWrite);
    }

    protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
    {
        return new FSConnectionLocal(connectInfo);
    }

    protected override void OnCreateFolder(IFSConnection connection, string folderPath)
    {
        folderPath = MakePathCompatible(folderPath);

        // An existing folder raises an FSException with a localized message instead of counting as
        // success.
        if (FilePath.DirectoryExists(folderPath))
            throw new FSException(string.Format(Strings.FolderP0AlreadyExist, folderPath));

        FilePath.CreateDirectory(folderPath);
    }

    protected override void OnDeleteDirectory(IFSConnection connection, string path, bool recursive = false)
    {
        path = MakePathCompatible(path);

        FilePath.DeleteDirectory(path, recursive);
    }

    protected override void OnDeleteFile(IFSConnection connection, string path)
    {
        path = MakePathCompatible(path);

        FilePath.DeleteFile(path);
    }

    protected override FSItem OnGetItem(IFSConnection connection, string path)
    {
        path = MakePathCompatible(path);

        // Files and directories both go through CreateFSItem.
        if (FilePath.FileExists(path))
            return CreateFSItem(new FileInfo(path), connection);

        if (FilePath.DirectoryExists(path))
            return CreateFSItem(new DirectoryInfo(path), connection);

        throw new FSException(string.Format(Messages.PathP0DoesNotExist.Text, path));
    }

    /// <summary>
    /// Maps file-system metadata to an FSItem with UTC times. Directories get Length 0 and an empty
    /// Extension, because only FileInfo has a length.
    /// </summary>
    public FSItem CreateFSItem(FileSystemInfo info, IFSConnection connection)
    {
        return new FSItem
        {
            CreationTime = info.CreationTimeUtc,
            UpdateDtTm = info.LastWriteTimeUtc,
            Name = info.Name,
            FullName = GetFullName(info, connection),
            IsDirectory = info.Attributes.HasFlag(FileAttributes.Directory),
            Length = (info as FileInfo)?.Length ?? 0,
            Extension = info is DirectoryInfo ? string.Empty : FilePath.GetExtension(info.Name)
        };

        // A local connection keeps the native full path; only an FSConnectionCPServer rewrites it
        // into its CP-protocol form.
        static string GetFullName(FileSystemInfo info, IFSConnection connection)
        {
            if (connection is not FSConnectionCPServer server)
            {
                return info.FullName;
            }

            return server.BuildFullName(info);
        }
    }

    protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
    {
        options.FolderPath = MakePathCompatible(options.FolderPath);
        // An empty or root folder means the drive list on Windows. On other systems the path is
        // first set to a double forward slash, and the second check decides whether that still
        // counts as root.
        if (options.FolderPath == string.Empty || CloudHelper.IsRoot(options.FolderPath))
        {
            if (!JaldaLinContext.IsWindows)
                options.FolderPath = $"{CloudConstants.ForwardSlash}{CloudConstants.ForwardSlash}";
        }

        if (options.FolderPath == string.Empty || CloudHelper.IsRoot(options.FolderPath))
            return GetLogicalDrives();

        var searchOption = options.Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

        // With IncludeRoot, the folder itself comes first, then every entry matching "*.*".
        // Pattern and IncludeDirectories are not applied on this branch.
        if (options.IncludeRoot)
        {
            var dirInfo = new DirectoryInfo(options.FolderPath);

            return new[] { dirInfo }
                .Concat(dirInfo.EnumerateFileSystemInfos("*.*", searchOption))
                .Select(info => CreateFSItem(info, connection));
        }

        // CreateFSItem runs lazily as the sequence is enumerated, and directories are dropped
        // unless IncludeDirectories is set.
        return new DirectoryInfo(options.FolderPath)
            .EnumerateFileSystemInfos(options.Pattern, searchOption)
            .Select(info => CreateFSItem(info, connection))
            .Where(x => !x.IsDirectory || options.IncludeDirectories);
    }

    IEnumerable<FSItem> GetLogicalDrives()
    {
        foreach (var drive in DriveInfo.GetDrives())
        {
            yield return new FSItem
            {
                Name = drive.Name.Split(CloudConstants.BackSlash)[0],
                IsDirectory = true,
                FullName = drive.Name,
            };
        }
    }

    protected override void OnRename(IFSConnection connection, string path, string newPath)
    {
        path = MakePathCompatible(path);
        newPath = MakePathCompatible(newPath);

        // The adjusted target is used in both the file and the directory branch, and a file at
        // path is checked before a directory.
        newPath = AdjustPathForRename(path, newPath);

        if (FilePath.FileExists(path))
        {
            RenameFile(path, newPath);
            return;
        }

        if (FilePath.DirectoryExists(path))
        {
            RenameDirectory(path, newPath);
            return;
        }

        throw new FSException(string.Format(Strings.File0DoesNotExist, path));
    }

    /// <summary>
    /// An existing target is refused with an FSException that names only the file part, so nothing
    /// is overwritten.
    /// </summary>
    private void RenameFile(string oldName, string newName)
    {
        if (FilePath.FileExists(newName))
        {
            var newFileName = FilePath.GetFileName(newName);
            throw new FSException(string.Format(Strings.FileP0AlreadyExists, newFileName));
        }

        FilePath.Move(oldName, newName);
    }

    private void RenameDirectory(string oldName, string newName)
    {
        if (FilePath.DirectoryExists(newName))
        {
            var dirName = Path.GetDirectoryName(newName);
            throw new FSException(string.Format(Strings.FolderP0AlreadyExist, dirName));
        }

        FilePath.MoveDirectory(oldName, newName);
    }

    /// <summary>
    /// On Windows a leading forward slash is dropped unless the path is UNC, so "/C:/data" becomes
    /// "C:/data". On other systems that slash marks the file-system root, so the path is returned
    /// unchanged. A null path throws at StartsWith.
    /// </summary>
    private string MakePathCompatible(string path)
    {
        if (path.StartsWith(CloudConstants.ForwardSlashString) && !path.IsUnc())
        {
            if (!JaldaLinContext.IsWindows)
                return path;

            path = path[1..];
        }

        return path;
    }
}
