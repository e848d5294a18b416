/*
 * Declares a disposable remote-file connection contract and its related enums. The contract covers
 * connecting and logging in with FtpConnectInfo, listing, transferring, renaming and deleting
 * remote items, and raising progress and problem events. State reports a RemoteFileState value,
 * and GetConnectionState reports an FtpConnectionState.
 */
using System;
using System.IO;
using System.Threading;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Timer = System.Timers.Timer;

namespace Selmerel.Transfer.Workflow
{
    public interface IRemoteFileWrapper : IDisposable
    {
        public object Tag { get; set; }

        public bool IsAuthenticated { get; }

        public RemoteFileState State { get; }

        public LoggingLevel LogLevel { get; set; }

        public bool IsInUse { get; }

        public void Login(FtpConnectInfo info);

        public void Connect(FtpConnectInfo info);

        public void Disconnect();

        /// <summary>
        /// filter defaults to null and includeSubdirectories defaults to false.
        /// </summary>
        public FtpFileStruct[] GetList(string path, string filter = null, bool includeSubdirectories = false);

        public void GetFiles(string remotePath, string localPath);

        /// <summary>
        /// The Stream variants write into, or read from, a Stream the caller supplies, whereas
        /// GetFiles and PutFiles take paths on both sides.
        /// </summary>
        public void GetFile(string remotePath, Stream writer);

        public void PutFiles(string localPath, string remotePath);

        public void PutFile(Stream stream, string remotePath);

        public FtpFileStruct GetInfo(string remotePath);

        public void PutFileUnique(string localPath, string remotePath);

        public void Rename(string path, string newFileName);

        public void RemoveDirectory(string path);

        public void DeleteFile(string path);

        public event EventHandler<RemoteFileBatchTransferProgressEventArgs> BatchTransferProgress;

        public event EventHandler<FtpBatchTransferProblemDetectedEventArgs> BatchProblemDetected;

        public event EventHandler<RemoteFileTransferProgressEventArgs> TransferProgress;

        public FtpConnectionState GetConnectionState();

        public string GetHomeDir();
    }

    /// <summary>
    /// Numbering starts at 1, so the members run from 1 to 12 and the zero default matches none of
    /// them.
    /// </summary>
    public enum RemoteFileBatchTransferOperation
    {
        HierarchyRetrievalStarted = 1,

        HierarchyRetrieved,

        HierarchyRetrievalFailed,

        FileProcessingStarted,

        FileTransferStarting,

        FileTransferred,

        FileSkipped,

        FileProcessingFailed,

        DirectoryProcessingStarted,

        DirectoryCreated,

        DirectorySkipped,

        DirectoryProcessingFailed,
    }

    public enum FileServerType
    {
        Any,
        FileServer,
        Email
    }

    /// <summary>
    /// Kinds of file-server action; DownloadFile comes first and so is the zero value.
    /// </summary>
    public enum FtpFileAction
    {
        DownloadFile,
        UploadFile,
        Rename,
        RemoveDirectory,
        DeleteFile,
        UploadFileWithUniqueName,
        GetFileList,
        ChangeDirectory,
        DownloadDeleteHttp,
        DownloadMulti,
        Exists,
        GetRemoteFileNames,
        LocalDirList,
        MakeRemoteDir,
        RemoteDirList,
        Remove,
        UploadMulti
    }

    public enum FtpTransferState
    {
        None,
        Uploading,
        Downloading
    }
}
