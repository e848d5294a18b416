/*
 * Gives remote file system providers one shared front end: most public methods apply the
 * connection's root prefix, rectify the path, call an abstract On* hook that a subclass
 * implements, and wrap most failures in FSException. Connections come from the static
 * FsConnectionPool, which keys idle connections by FtpConnectInfo.Detail and calls
 * CreateConnectionForPool when none is free; FSConnectionBase.Close or Dispose returns a
 * connection through AddToPool once. Open and OpenAsync expose a remote file as a local temp-file
 * stream: the file is downloaded first where the mode needs its contents, and writing streams
 * upload the temp file back and delete it on close. The async methods mirror the sync ones, and
 * each On*Async hook defaults to running its sync counterpart on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static Selmerel.Localization.Localizable;

using CoreIO = Selmerel.Core.CPFileStream;


namespace Selmerel.Core.Files
{
    /// <summary>
    /// Subclasses implement the On* hooks for one provider type; the public methods here prepare
    /// paths and wrap errors around those hooks, so a hook usually receives a path that is already
    /// prefixed and rectified.
    /// </summary>
    public abstract class FSProvider : IFSProvider, IProvidesFileEvents, IFSProviderAsync
    {
        #region Properties
        /// <summary>
        /// Static, so one pool is shared by all provider instances and types; entries are kept
        /// apart only by the Detail string of each connect info.
        /// </summary>
        public static readonly FsConnectionPool ConnectionPool = new FsConnectionPool();

        /// <summary>
        /// When true and the connection has a RootPath, AddPrefix joins that root in front of the
        /// caller's path before any hook runs.
        /// </summary>
        public virtual bool UseRoot { get; set; } = true;
        public virtual bool UseCloudPath { get; set; } = true;
        /// <summary>
        /// Read only by the sync DeleteDirectory, which appends a trailing slash to the rectified
        /// path when this is true.
        /// </summary>
        public virtual bool IncludeForwardSlashForDirectory { get; set; } = true;

        public abstract FSProviderType ProviderType { get; }
        /// <summary>
        /// CreateConnectionForPool calls this and casts the result to FSConnectionBase, so
        /// returning any other connection type makes pool creation fail with an FSException.
        /// </summary>
        protected abstract IFSConnection OnCreateConnection(FtpConnectInfo connectInfo);

        /// <summary>
        /// Exceptions thrown by these hooks are wrapped in FSException by the calling public
        /// method, except FSDataNotFoundException from a download and FSFolderExistsException from
        /// folder creation, which are handled separately.
        /// </summary>
        protected abstract void OnDeleteDirectory(IFSConnection connection, string path, bool recursive = false);
        protected abstract void OnDeleteFile(IFSConnection connection, string path);
        protected abstract void OnUpload(IFSConnection connection, Stream reader, string remotePath);
        protected abstract void OnDownload(IFSConnection connection, Stream writer, string remotePath);
        protected abstract void OnRename(IFSConnection connection, string path, string newPath);
        protected abstract void OnCopy(IFSConnection sourceConnection, string sourcePath, string targetPath, bool overWrite = false);
        protected abstract IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options);
        protected abstract FSItem OnGetItem(IFSConnection connection, string path);
        protected abstract void OnCreateFolder(IFSConnection connection, string folderPath);

        public virtual bool SupportsCaseSensitiveFileSystem { get; } = false;
        public virtual bool CanRenameRootFolders { get; } = false;

        /// <summary>
        /// Both are false by default; the default OpenDirectStream goes through the temp-file based
        /// Open whatever these return.
        /// </summary>
        public virtual bool SupportsDirectRead => false;
        public virtual bool SupportsDirectWrite => false;

        protected virtual bool ShouldRectifyPath => true;

        /// <summary>
        /// Throws when either the consumer secret or the consumer key value is null or empty; both
        /// checks dereference Authentication and its credential objects, so those must be non-null.
        /// </summary>
        public virtual void CheckForEmptyCredential(FtpConnectInfo connectInfo)
        {
            if (string.IsNullOrEmpty(connectInfo.Authentication.ConsumerSecret.Value)
                || string.IsNullOrEmpty(connectInfo.Authentication.ConsumerKey.Value))
            {
                throw new FSException(Messages.PleaseProvideRequiredCredentials.Text);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Does not build a connection directly: the pool hands back an idle one with the same
        /// Detail if there is one, otherwise the provider from connectInfo.GetProvider() creates a
        /// new one.
        /// </summary>
        public IFSConnection CreateConnection(FtpConnectInfo connectInfo)
        {
            return ConnectionPool.Get(connectInfo);
        }
        /// <summary>
        /// With useCache false the pool is never taken from and a fresh connection is created;
        /// closing that connection still adds it to the pool.
        /// </summary>
        public IFSConnection CreateConnection(FtpConnectInfo connectInfo, bool useCache)
        {
            return ConnectionPool.Get(connectInfo, useCache);
        }
        /// <summary>
        /// Builds "&lt;ProviderType&gt;: " followed by the consumer key and the user name, each
        /// with ", " after it and each left out when null or empty; key "k1" and user "u1" give
        /// "&lt;ProviderType&gt;: k1, u1, ".
        /// </summary>
        public virtual string BuildString(FtpConnectInfo connectInfo)
        {
            var consumerKeyStr = !string.IsNullOrEmpty(connectInfo.Authentication.ConsumerKey.Value) ? $"{connectInfo.Authentication.ConsumerKey.Value}, " : string.Empty;
            var consumerSecretStr = string.IsNullOrEmpty(connectInfo.Authentication.UserName.Value) ? string.Empty : $"{connectInfo.Authentication.UserName.Value}, ";
            return $"{ProviderType}: {consumerKeyStr}{consumerSecretStr}";
        }


        /// <summary>
        /// Prefixing and rectifying run inside the try, so a failure there is wrapped in
        /// FSException along with any error from OnDeleteFile.
        /// </summary>
        public void DeleteFile(IFSConnection connection, string path)
        {
            try
            {
                path = CloudHelper.RectifyPath(AddPrefix(path, connection), PathType.Any);

                OnDeleteFile(connection, path);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }
        public void DeleteDirectory(IFSConnection connection, string path, bool recursive = false)
        {
            try
            {
                path = CloudHelper.RectifyPath(AddPrefix(path, connection), PathType.Any);

                // The slash is appended after rectifying, so OnDeleteDirectory receives it
                // whatever RectifyPath does with trailing separators.
                if(IncludeForwardSlashForDirectory)
                {
                    path += "/";
                }

                OnDeleteDirectory(connection, path, recursive);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// The folder is prefixed and rectified before the try, so errors there propagate
        /// unwrapped; the file name is joined on afterwards and the full path rectified again
        /// through the overridable RectifyPath.
        /// </summary>
        public void Upload(IFSConnection connection, string localPath, string remoteFolder, string remoteName = null)
        {
            string folder = AddPrefix(remoteFolder, connection);

            folder = RectifyPath(folder, PathType.Any);

            // A null, empty or whitespace remoteName keeps the local file's own name, so a local
            // "a.txt" is uploaded as "a.txt" inside remoteFolder.
            var remoteFileName = string.IsNullOrWhiteSpace(remoteName) ? FilePath.GetFileName(localPath) : remoteName;

            try
            {
                var remotePath = CloudHelper.Join(folder, remoteFileName);

                remotePath = (RectifyPath(remotePath, PathType.File));

                // The local file is opened read-only with FileShare.Read and disposed as soon as
                // OnUpload returns or throws, so the hook must finish reading before it returns.
                using (var fileData = CPFileStream.Create(localPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    OnUpload(connection, fileData, remotePath);
                }
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// The default is the temp-file copy made by Open; a subclass can override this to stream
        /// without a local copy.
        /// </summary>
        public virtual Stream OpenDirectStream(IFSConnection connection, string path, FileMode mode, FileAccess access)
        {
            return Open(connection, path, mode, access);
        }

        public virtual async Task<Stream> OpenDirectStreamAsync(IFSConnection connection, string path, FileMode mode, FileAccess access)
        {
            return await OpenAsync(connection, path, mode, access);
        }

        /// <summary>
        /// The localFolder check throws before any prefixing. A null localName falls back to the
        /// remote file name, but an empty string is used as given, because only ?? is applied here.
        /// </summary>
        public void Download(IFSConnection connection, string remotePath, string localFolder, string localName = null)
        {
            if (string.IsNullOrWhiteSpace(localFolder))
            {
                throw new FSException(Messages.LocalFolderMustBeProvided.Text);
            }

            string path = AddPrefix(remotePath, connection);

            path = RectifyPath(path, PathType.Any);

            var localFilePath = FilePath.Combine(localFolder, localName ?? FilePath.GetFileName(path));

            try
            {
                // The target directory is created first so that FileMode.Create can make the file
                // even when localFolder does not exist yet.
                FilePath.CreateDirectory(FilePath.GetDirectoryName(localFilePath, true));

                using (var writer = CPFileStream.Create(localFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    OnDownload(connection, writer, path);
                }
            }
            catch (Exception ex)
            {
                // Any failure removes the partly written local file; FSDataNotFoundException is
                // rethrown as is so callers such as Open can tell a missing remote file apart from
                // other errors.
                FilePath.DeleteFile(localFilePath);

                if (ex is FSDataNotFoundException)
                    throw;

                throw new FSException(ex);
            }
        }

        /// <summary>
        /// The default hands CloudHelper PathType.Any; the pathType parameter is there for
        /// overrides. Upload and Download go through this virtual, while most other methods call
        /// CloudHelper.RectifyPath directly.
        /// </summary>
        public virtual string RectifyPath(string remotePathWithPrefix, PathType pathType)
        {
            return CloudHelper.RectifyPath(remotePathWithPrefix, PathType.Any);
        }

        /// <summary>
        /// Returns without a remote call when the two strings are equal under string.Equals, which
        /// is ordinal and case-sensitive, so "a.txt" to "A.txt" still reaches OnRename.
        /// </summary>
        public void Rename(IFSConnection connection, string path, string newPath)
        {
            if (path.Equals(newPath))
                return;
            
            path = AddPrefix(path, connection);
            newPath = AddPrefix(newPath, connection);
            path = CloudHelper.RectifyPath(path, PathType.Any);
            newPath = CloudHelper.RectifyPath(newPath, PathType.Any);

            try
            {
                // AdjustPathForRename carries the source extension over when the new name has
                // none, so renaming "r/a.txt" to "r/b" sends "r/b" plus that extension to
                // OnRename.
                OnRename(connection, path, AdjustPathForRename(path, newPath));
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// Open with Read downloads the file first; OpenOrCreate with ReadWrite and Append with
        /// Write download it only if it exists; OpenOrCreate with Write starts empty. Every writing
        /// stream uploads the temp file back to path on close. Any other mode and access pair ends
        /// in the FSException further down.
        /// </summary>
        public Stream Open(IFSConnection connection, string path, FileMode mode, FileAccess access)
        {
            try
            {
                // One temp name serves the whole call; Download gets its directory and file name
                // separately, so it writes exactly this file.
                string tempFileName = TempFileManager.GetTempFileName("FSTemp");
                
                switch (mode)
                {
                    case FileMode.Open:
                        
                        if (access == FileAccess.Read)
                        {
                            OnFileActionPerformed?.Invoke(Messages.DownloadingFileFromRemoteLocation.Text);
                            Download(connection, path, FilePath.GetDirectoryName(tempFileName, true), FilePath.GetFileName(tempFileName));
                            OnFileActionPerformed?.Invoke(Messages.FileDownloadCompleted.Text);
                            // FileShare.None keeps the downloaded temp file locked to this one
                            // stream until it is closed.
                            return CoreIO.Create(new CPStreamOptions(tempFileName)
                            {
                                Mode = FileMode.Open,
                                Access = FileAccess.Read,
                                Share = FileShare.None,
                                PostCloseAction = item =>
                                {
                                    // On close the temp file is deleted unless
                                    // TenantContext.FilesCache reports path as cached, in which
                                    // case it is left where it is.
                                    if (!TenantContext.FilesCache.IsFileCached(path))
                                        FilePath.DeleteFile(item);
                                }
                            });
                        }
                        break;

                    // ReadWrite starts from the existing remote contents. Write skips the
                    // download, so the stream starts empty and closing it uploads only what was
                    // written.
                    case FileMode.OpenOrCreate:

                        if (access == FileAccess.ReadWrite)
                        {
                            // If the remote file is missing at download time, this falls back to an
                            // empty local file. Any other failure is reported to the caller.
                            try
                            {
                                if (FileExists(connection, path))
                                {
                                    Download(connection, path, FilePath.GetDirectoryName(tempFileName, true), FilePath.GetFileName(tempFileName));
                                }

                                return CreateStream(connection, path, tempFileName, mode, access);
                            }
                            catch (FSDataNotFoundException)
                            {
                                return CreateStream(connection, path, tempFileName, mode, access);
                            }
                        }
                        else if (access == FileAccess.Write)
                        {
                            return CreateStream(connection, path, tempFileName, mode, access);
                        }
                        break;

                    // The current contents are downloaded first so that new bytes land after them,
                    // and the whole file is uploaded again on close; with no remote file the temp
                    // file starts empty.
                    case FileMode.Append:
                        
                        if (access == FileAccess.Write)
                        {
                            if (FileExists(connection, path))
                            {
                                Download(connection, path, FilePath.GetDirectoryName(tempFileName, true), FilePath.GetFileName(tempFileName));
                            }

                            return CreateStream(connection, path, tempFileName, FileMode.Append, FileAccess.Write);
                        }
                        break;
                }

                // Reached by any unsupported pair, such as Open with Write; the catch below wraps
                // this FSException again with the CouldNotOpenFile message.
                throw new FSException(Strings.PleaseProvideValidFileOptions);
            }
            catch (Exception ex)
            {
                // FSDataNotFoundException passes through untouched; everything else, including the
                // exception above, becomes an FSException that keeps the original as its inner
                // exception.
                if (ex is FSDataNotFoundException)
                    throw;

                throw new FSException(string.Format(Messages.CouldNotOpenFile_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Checks whether the specified file exists in the specified remote connection.
        /// </summary>
        /// <param name="connection">The connection to check, locally or remotely.</param>
        /// <param name="path">The path to the checked file.</param>
        /// <returns>A bool dictating whether the file exists(true) or not(false)</returns>
        protected virtual bool FileExists(IFSConnection connection, string path)
        {
            // Lists the parent folder with the file name as the pattern and reports whether
            // anything came back. It goes through connection.Provider.GetList, which adds the root
            // prefix itself, so path must be passed here unprefixed and Provider must be set.
            return connection.Provider.GetList(connection, new ListOptions(FilePath.GetDirectoryName(path, true), FilePath.GetFileName(path))).Any();
        }

        protected virtual async Task<bool> FileExistsAsync(IFSConnection connection, string path)
        {
            // A null Provider, or one that does not implement IFSProviderAsync, gives
            // NotImplementedException.
            if (!(connection.Provider is IFSProviderAsync asyncProvider))
                throw new NotImplementedException();

            return (await asyncProvider.GetListAsync(connection,
                    new ListOptions(FilePath.GetDirectoryName(path, true), FilePath.GetFileName(path))))
                .Any();
        }


        /// <summary>
        /// Both paths are prefixed and rectified outside the try, so only OnCopy's errors are
        /// wrapped; with a single connection, source and target both sit under its root.
        /// </summary>
        public void Copy(IFSConnection connection, string sourcePath, string targetPath, bool overWrite = false)
        {
            sourcePath = AddPrefix(sourcePath, connection);
            targetPath = AddPrefix(targetPath, connection);
            sourcePath = CloudHelper.RectifyPath(sourcePath, PathType.Any);
            targetPath = CloudHelper.RectifyPath(targetPath, PathType.Any);

            try
            {
                OnCopy(connection, sourcePath, targetPath, overWrite);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// The prefixed and folder-rectified path is written back into options.FolderPath before
        /// OnGetList sees it. If OnGetList returns a lazily evaluated sequence, errors raised while
        /// the caller enumerates it escape this try unwrapped.
        /// </summary>
        public IEnumerable<FSItem> GetList(IFSConnection connection, ListOptions options)
        {
            var path = AddPrefix(options.FolderPath, connection);

            options.FolderPath = path;
            options.FolderPath = CloudHelper.RectifyPath(options.FolderPath, PathType.Folder);

            try
            {
                return OnGetList(connection, options);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// The path is only rectified and gets no root prefix, so item must already include any
        /// root.
        /// </summary>
        public FSItem GetItem(IFSConnection connection, string item)
        {
            item = CloudHelper.RectifyPath(item, PathType.Any);

            try
            {
                return OnGetItem(connection, item);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        public void CreateFolder(IFSConnection connection, string folderPath)
        {
            string path = AddPrefix(folderPath, connection);
            path = CloudHelper.RectifyPath(path, PathType.Folder);

            try
            {
                // An FSFolderExistsException from the hook is swallowed, so creating a folder that
                // already exists succeeds silently; other errors are wrapped.
                OnCreateFolder(connection, path);
            }
            catch (FSFolderExistsException)
            {
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// Updated to check if directory exists with large files in it
        /// </summary>
        /// <param name="connection">Cloud Connection</param>
        /// <param name="path">Folder Path</param>
        /// <returns>True if folder exists; false otherwise.</returns>
        public virtual bool DirectoryExists(IFSConnection connection, string path)
        {
            // OnGetList is called directly instead of GetList, so the path is prefixed but not
            // rectified and hook exceptions arrive unwrapped, which lets the
            // DirectoryNotFoundException catch below see them.
            try
            {
                var prefixedPath = AddPrefix(path, connection);
                var items = OnGetList(connection, new ListOptions(prefixedPath, "*")
                {
                    IncludeRoot = true,
                    OnlyDirectories = true
                });

                // True only if at least one returned item is a directory; an empty listing counts
                // as absent.
                return items.Any(item => item.IsDirectory);
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
            catch (FSException ex)
            {
                // Only the FolderNotFound code maps to false; any other FSException is rethrown
                // unchanged.
                if (ex.ErrorCode == ErrorCode.FolderNotFound)
                {
                    return false;
                }
                throw;
            }
        }

        /// <summary>
        /// Gets authorization URL from cloud provider
        /// </summary>
        /// <param name="connection">FS IFSConnection container connection information.</param>
        public virtual string GetAuthorizationURL(IFSConnection connection)
        {
            // FSConnectionBase's own GetAuthorizationURL, GetAccessToken and GetRefreshToken throw
            // NotImplementedException, so a connection type has to override them before these
            // provider calls can succeed.
            return connection.GetAuthorizationURL();
        }

        /// <summary>
        /// Gets access token from cloud provider
        /// </summary>
        /// <param name="connection">FS IFSConnection container connection information.</param>
        public virtual string GetAccessToken(IFSConnection connection)
        {
            return connection.GetAccessToken();
        }
        
        /// <summary>
        /// Gets refresh token from cloud provider
        /// </summary>
        /// <param name="connection">FS IFSConnection container connection information.</param>
        /// <param name="code">Code invoked from cloud provider</param>
        public virtual string GetRefreshToken(IFSConnection connection, string code)
        {
            return connection.GetRefreshToken(code);
        }

        /// <summary>
        /// Checks whether the current root folder can be modified 
        /// </summary>
        /// <param name="rootPath">Root path</param>
        /// <param name="currentPath">Current path</param>
        public virtual bool CanModifyRootFolder(string rootPath, string currentPath)
        {
            // A non-empty rootPath is joined after currentPath before counting; with an empty
            // rootPath, currentPath is used as is.
            if (!string.IsNullOrEmpty(rootPath))
            {
                currentPath = CloudPath.Join(currentPath, rootPath);
            }

            // Counts backslash-separated segments: "a\b\c" gives 3, so modification is allowed;
            // "a\b" gives 2 and is allowed only when CanRenameRootFolders is true.
            return currentPath.Split('\\').Count() > 2 || CanRenameRootFolders;
        }

        #endregion

        #region ConnectionManager

        /// <summary>
        /// FSConnectionBase calls this on Close or Dispose; Put adds without checking for
        /// duplicates, and FSConnectionBase guards against that with its interlocked counter.
        /// </summary>
        internal static void AddToPool(IFSConnection connection)
        {
            ConnectionPool.Put(connection);
        }

        /// <summary>
        /// The credentials in Authentication are copied onto connectInfo first, so
        /// OnCreateConnection sees them in UserName and Password; this changes the caller's
        /// connectInfo object.
        /// </summary>
        internal IFSConnection CreateConnectionForPool(FtpConnectInfo connectInfo)
        {
            try
            {
                connectInfo.UserName = connectInfo.Authentication.UserName;
                connectInfo.Password = connectInfo.Authentication.Password;
                var connection = OnCreateConnection(connectInfo);
                connection.SharedConnectionName = connectInfo.sharedConnectionName;
                // The cast requires OnCreateConnection to return an FSConnectionBase, otherwise
                // the InvalidCastException is wrapped as FSException; setting Provider is what
                // later lets FileExists call back into this provider.
                connection.Type = connectInfo.Type;
                ((FSConnectionBase)connection).Provider = this;
                return connection;
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }
        #endregion

        #region IProvidesFileEvents Implementation

        /// <summary>
        /// Optional callback raised around each download and upload by Open, OpenAsync and the
        /// close actions of writing streams; when it is null these messages are skipped.
        /// </summary>
        public IProvidesFileEvents.FileActionPerformed OnFileActionPerformed { get; set; }

		#endregion

        /// <summary>
        /// Returns path unchanged when UseRoot is off or RootPath is empty; otherwise root "r" and
        /// path "a/b.txt" become CloudPath.Join("r", "a/b.txt"). Open and FileExists pass raw paths
        /// down because the methods they call apply this themselves.
        /// </summary>
        protected virtual string AddPrefix(string path, IFSConnection connection)
        {
            if (!UseRoot || string.IsNullOrEmpty(connection.ConnectInfo.RootPath))
            {
                return path;
            }
            return CloudPath.Join(connection.ConnectInfo.RootPath, path);
        }
        
        /// <summary>
        /// Only whether the destination has an extension matters: a destination with any extension
        /// is kept as is, even if it differs from the source's.
        /// </summary>
        public string AdjustPathForRename(string sourcePath, string destinationPath)
        {
            string res = destinationPath;

            // If the destination has no extension, the source file's extension is appended to it.
            string sourceExt = FilePath.GetFileExtension(sourcePath).Trim();

            // Source "r/a.txt" with destination "r/b": the destination has no extension, so the
            // result is "r/b" followed by the source extension; if the source has none either, the
            // destination comes back unchanged.
            if (string.IsNullOrEmpty(FilePath.GetFileExtension(destinationPath).Trim()))
            {
                res = destinationPath + sourceExt;
            }

            return res;
        }

        /// <summary>
        /// Opens the temp file with the requested mode and access and no sharing. Read streams get
        /// no close action; all others upload the temp file to path on close and then delete it.
        /// </summary>
        private Stream CreateStream(IFSConnection connection, string path, string tempFile, FileMode mode, FileAccess access)
        {
            if (access == FileAccess.Read)
            {
                return CPFileStream.Create(new CPStreamOptions(tempFile)
                {
                    Mode = mode,
                    Access = access,
                    Share = FileShare.None
                });
            }
            else
            {
                return CPFileStream.Create(new CPStreamOptions(tempFile)
                {
                    Mode = mode,
                    Access = access,
                    Share = FileShare.None,
                    PostCloseAction = item =>
                    {
                        OnFileActionPerformed?.Invoke(Messages.UploadingFileToRemoteLoction.Text);
                        // path is the caller's unprefixed path, so Upload adds the root prefix; if
                        // the upload throws, the exception leaves the stream's close and the
                        // delete below does not run.
                        Upload(connection, tempFile, FilePath.GetDirectoryName(path, true), FilePath.GetFileName(path));
                        OnFileActionPerformed?.Invoke(Messages.FileUploadCompleted.Text);
                        FilePath.DeleteFile(item);
                    }
                });
            }
        }

        #region Async methods

        /// <summary>
        /// The pool lookup runs on a thread-pool thread, and any new connection comes from the sync
        /// CreateConnectionForPool, so its Provider is set.
        /// </summary>
        public async Task<IFSConnection> CreateConnectionAsync(FtpConnectInfo connectInfo)
        {
            return await Task.Run(() => CreateConnection(connectInfo));
        }

        public async Task<IFSConnection> CreateConnectionAsync(FtpConnectInfo connectInfo, bool useCache)
        {
            return await Task.Run(() => CreateConnection(connectInfo, useCache));
        }

        public virtual async Task<string> BuildStringAsync(FtpConnectInfo connectInfo)
        {
            return await Task.Run(() => BuildString(connectInfo));
        }
        
        /// <summary>
        /// Same prefix, rectify and wrap sequence as DeleteFile, awaiting OnDeleteFileAsync.
        /// </summary>
        public async Task DeleteFileAsync(IFSConnection connection, string path)
        {
            try
            {
                path = AddPrefix(path, connection);
                path = CloudHelper.RectifyPath(path, PathType.Any);

                await OnDeleteFileAsync(connection, path);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }
        
        /// <summary>
        /// Here the path is rectified as a folder and no trailing slash is appended, whatever
        /// IncludeForwardSlashForDirectory says.
        /// </summary>
        public async Task DeleteDirectoryAsync(IFSConnection connection, string path, bool recursive = false)
        {
            try
            {
                path = AddPrefix(path, connection);
                path = CloudHelper.RectifyPath(path, PathType.Folder);

                await OnDeleteDirectoryAsync(connection, path, recursive);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// Mirrors Upload; the local file stays open until the task from OnUploadAsync completes.
        /// </summary>
        public async Task UploadAsync(IFSConnection connection, string localPath, string remoteFolder, string remoteName = null)
        {
            string folder = AddPrefix(remoteFolder, connection);

            folder = RectifyPath(folder, PathType.Any);
            
            var remoteFileName = string.IsNullOrWhiteSpace(remoteName) ? FilePath.GetFileName(localPath) : remoteName;

            try
            {
                var remotePath = CloudHelper.Join(folder, remoteFileName);

                remotePath = (RectifyPath(remotePath, PathType.File));

                using (var fileData = CPFileStream.Create(localPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    await OnUploadAsync(connection, fileData, remotePath);
                }
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// Mirrors Download, deleting the local file on failure and letting FSDataNotFoundException
        /// through unwrapped, which OpenAsync relies on for its empty-file fallback.
        /// </summary>
        public async Task DownloadAsync(IFSConnection connection, string remotePath, string localFolder, string localName = null)
        {
            if (string.IsNullOrWhiteSpace(localFolder))
            {
                throw new FSException(Messages.LocalFolderMustBeProvided.Text);
            }

            string path = AddPrefix(remotePath, connection);

            path = RectifyPath(path, PathType.Any);

            var localFilePath = FilePath.Combine(localFolder, localName ?? FilePath.GetFileName(path));

            try
            {
                FilePath.CreateDirectory(FilePath.GetDirectoryName(localFilePath, true));
                using (var writer = CPFileStream.Create(localFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    await OnDownloadAsync(connection, writer, path);
                }
            }
            catch (Exception ex)
            {
                FilePath.DeleteFile(localFilePath);

                if (ex is FSDataNotFoundException)
                    throw;

                throw new FSException(ex);
            }
        }

        /// <summary>
        /// Same equality short cut as Rename, but newPath goes to OnRenameAsync without
        /// AdjustPathForRename, so no extension is carried over.
        /// </summary>
        public async Task RenameAsync(IFSConnection connection, string path, string newPath)
        {
            if (path.Equals(newPath))
                return;

            path = AddPrefix(path, connection);
            newPath = AddPrefix(newPath, connection);
            path = CloudHelper.RectifyPath(path, PathType.Any);
            newPath = CloudHelper.RectifyPath(newPath, PathType.Any);
            try
            {
                await OnRenameAsync(connection, path, newPath);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// Same mode and access table as Open, built on DownloadAsync and CreateStreamAsync.
        /// </summary>
        public async Task<Stream> OpenAsync(IFSConnection connection, string path, FileMode mode, FileAccess access)
        {
            try
            {
                string tempFile = TempFileManager.GetTempFileName("FSTemp");
                
                switch (mode)
                {
                    case FileMode.Open:
                        if (access == FileAccess.Read)
                        {
                            OnFileActionPerformed?.Invoke(Messages.DownloadingFileFromRemoteLocation.Text);
                            await DownloadAsync(connection, path, FilePath.GetDirectoryName(tempFile, true), FilePath.GetFileName(tempFile));
                            OnFileActionPerformed?.Invoke(Messages.FileDownloadCompleted.Text);
                            // This read stream's close action deletes the temp file without
                            // consulting the files cache.
                            return await CPFileStream.CreateAsync(new CPStreamOptions(tempFile)
                            {
                                Mode = FileMode.Open,
                                Access = FileAccess.Read,
                                Share = FileShare.None,
                                PostCloseAction = item => FilePath.DeleteFile(item)
                            });
                        }
                        break;

                    case FileMode.OpenOrCreate:

                        if (access == FileAccess.ReadWrite)
                        {
                            try
                            {
                                // A NotImplementedException from FileExistsAsync is not caught by
                                // the inner catch, so it ends up as the wrapped FSException
                                // further down.
                                if (await FileExistsAsync(connection, path))
                                {
                                    await DownloadAsync(connection, path, FilePath.GetDirectoryName(tempFile, true), FilePath.GetFileName(tempFile));
                                }
                                return await CreateStreamAsync(connection, path, tempFile, mode, access);
                            }
                            catch (FSDataNotFoundException)
                            {
                                return await CreateStreamAsync(connection, path, tempFile, mode, access);
                            }
                        }
                        else if (access == FileAccess.Write)
                        {
                            return await CreateStreamAsync(connection, path, tempFile, mode, access);
                        }
                        break;

                    case FileMode.Append:

                        if (access == FileAccess.Write)
                        {
                            if (await FileExistsAsync(connection, path))
                            {
                                await DownloadAsync(connection, path, FilePath.GetDirectoryName(tempFile, true), FilePath.GetFileName(tempFile));
                            }

                            return await CreateStreamAsync(connection, path, tempFile, FileMode.Append, FileAccess.Write);
                        }
                        break;
                }

                // Reached by any unsupported mode and access pair; the catch below wraps it again
                // with the CouldNotOpenFile message.
                throw new FSException(Strings.PleaseProvideValidFileOptions);
            }
            catch (Exception ex)
            {
                if (ex is FSDataNotFoundException)
                    throw;

                throw new FSException(string.Format(Messages.CouldNotOpenFile_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Mirrors Copy, awaiting OnCopyAsync.
        /// </summary>
        public async Task CopyAsync(IFSConnection connection, string sourcePath, string targetPath, bool overWrite = false)
        {
            sourcePath = AddPrefix(sourcePath, connection);
            targetPath = AddPrefix(targetPath, connection);
            sourcePath = CloudHelper.RectifyPath(sourcePath, PathType.Any);
            targetPath = CloudHelper.RectifyPath(targetPath, PathType.Any);
            try
            {
                await OnCopyAsync(connection, sourcePath, targetPath, overWrite);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// Mirrors GetList; a faulted task from the hook is wrapped, but errors from lazily
        /// enumerating the result are not.
        /// </summary>
        public async Task<IEnumerable<FSItem>> GetListAsync(IFSConnection connection, ListOptions options)
        {
            var path = AddPrefix(options.FolderPath, connection);

            options.FolderPath = path;
            options.FolderPath = CloudHelper.RectifyPath(options.FolderPath, PathType.Folder);
            
            try
            {
                return await OnGetListAsync(connection, options);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// Mirrors GetItem: rectified only, no root prefix.
        /// </summary>
        public async Task<FSItem> GetItemAsync(IFSConnection connection, string item)
        {
            item = CloudHelper.RectifyPath(item, PathType.Any);

            try
            {
                return await OnGetItemAsync(connection, item);
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// Mirrors CreateFolder, treating an existing folder as success.
        /// </summary>
        public async Task CreateFolderAsync(IFSConnection connection, string folderPath)
        {
            string path = AddPrefix(folderPath, connection);
            path = CloudHelper.RectifyPath(path, PathType.Folder);
            try
            {
                await OnCreateFolderAsync(connection, path);
            }
            catch (FSFolderExistsException)
            {
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }

        /// <summary>
        /// Mirrors DirectoryExists, calling the hook directly so its exceptions reach the catches
        /// below unwrapped.
        /// </summary>
        public virtual async Task<bool> DirectoryExistsAsync(IFSConnection connection, string path)
        {
            try
            {
                var prefixedPath = AddPrefix(path, connection);

                var items = await OnGetListAsync(connection, new ListOptions(prefixedPath, "*")
                {
                    IncludeRoot = true,
                    OnlyDirectories = true
                });

                return items.Any(item => item.IsDirectory);
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
            catch (FSException ex)
            {
                if (ex.ErrorCode == ErrorCode.FolderNotFound)
                {
                    return false;
                }
                throw;
            }
        }

        /// <summary>
        /// Runs the connection's sync method on a thread-pool thread; its exception surfaces when
        /// the task is awaited.
        /// </summary>
        public virtual async Task<string> GetAuthorizationURLAsync(IFSConnection connection)
        {
            return await Task.Run(connection.GetAuthorizationURL);
        }

        public virtual async Task<string> GetAccessTokenAsync(IFSConnection connection)
        {
            return await Task.Run(connection.GetAccessToken);
        }

        public virtual async Task<string> GetRefreshTokenAsync(IFSConnection connection, string code)
        {
            return await Task.Run(() => connection.GetRefreshToken(code));
        }
        #endregion

        #region Async ConnectionManager

        /// <summary>
        /// Async counterpart of CreateConnectionForPool, with the same credential copy and cast
        /// rule.
        /// </summary>
        internal async Task<IFSConnection> CreateConnectionForPoolAsync(FtpConnectInfo connectInfo)
        {
            try
            {
                connectInfo.UserName = connectInfo.Authentication.UserName;
                connectInfo.Password = connectInfo.Authentication.Password;
                var connection = await OnCreateConnectionAsync(connectInfo);
                connection.SharedConnectionName = connectInfo.sharedConnectionName;
                // This path sets ProviderAsync on the new connection rather than Provider.
                connection.Type = connectInfo.Type;
                ((FSConnectionBase)connection).ProviderAsync = this;
                return connection;
            }
            catch (Exception ex)
            {
                throw new FSException(ex);
            }
        }
        #endregion
        
        /// <summary>
        /// Async counterpart of CreateStream, with the same rule of uploading and deleting the temp
        /// file on close for any access other than Read.
        /// </summary>
        private async Task<Stream> CreateStreamAsync(IFSConnection connection, string path, string tempFile, FileMode mode, FileAccess access)
        {
            if (access == FileAccess.Read)
            {
                return await CPFileStream.CreateAsync(new CPStreamOptions(tempFile)
                {
                    Mode = mode,
                    Access = access,
                    Share = FileShare.None
                });
            }
            else
            {
                return await CPFileStream.CreateAsync(new CPStreamOptions(tempFile)
                {
                    Mode = mode,
                    Access = access,
                    Share = FileShare.None,
                    PostCloseAction = item =>
                    {
                        OnFileActionPerformed?.Invoke(Messages.UploadingFileToRemoteLoction.Text);
                        // PostCloseAction is a synchronous delegate, so the async upload is handed
                        // to AsyncHelpers.RunAndWait inside it instead of being awaited.
                        AsyncHelpers.RunAndWait(() => UploadAsync(connection, tempFile, FilePath.GetDirectoryName(path, true), FilePath.GetFileName(path)));
                        OnFileActionPerformed?.Invoke(Messages.FileUploadCompleted.Text);
                        FilePath.DeleteFile(item);
                    }
                });
            }
        }

        /// <summary>
        /// Each default async hook wraps its sync hook in Task.Run; a subclass with a native async
        /// API can override any one of them, and the public async methods then use that override.
        /// </summary>
        public virtual async Task<IFSConnection> OnCreateConnectionAsync(FtpConnectInfo connectInfo)
        {
            return await Task.Run(() => OnCreateConnection(connectInfo));
        }

        public virtual async Task OnUploadAsync(IFSConnection connection, Stream reader, string remotePath)
        {
            await Task.Run(() => OnUpload(connection, reader, remotePath));
        }

        public virtual async Task OnDownloadAsync(IFSConnection connection, Stream writer, string remotePath)
        {
            await Task.Run(() => OnDownload(connection, writer, remotePath));
        }

        public virtual async Task OnCopyAsync(IFSConnection connection, string sourcePath, string targetPath, bool overWrite = false)
        {
            await Task.Run(() => OnCopy(connection, sourcePath, targetPath, overWrite));
        }

        public virtual async Task OnDeleteFileAsync(IFSConnection connection, string path)
        {
            await Task.Run(() => OnDeleteFile(connection, path));
        }

        public virtual async Task OnDeleteDirectoryAsync(IFSConnection connection, string path, bool recursive = false)
        {
            await Task.Run(() => OnDeleteDirectory(connection, path, recursive));
        }

        public virtual async Task OnRenameAsync(IFSConnection connection, string path, string newPath)
        {
            await Task.Run(() => OnRename(connection, path, newPath));
        }

        public virtual async Task<IEnumerable<FSItem>> OnGetListAsync(IFSConnection connection, ListOptions options)
        {
            return await Task.Run(() => OnGetList(connection, options));
        }

        public virtual async Task<FSItem> OnGetItemAsync(IFSConnection connection, string path)
        {
            return await Task.Run(() => OnGetItem(connection, path));
        }

        public virtual async Task OnCreateFolderAsync(IFSConnection connection, string folderPath)
        {
            await Task.Run(() => OnCreateFolder(connection, folderPath));
        }

    }
}
