/*
 * Supplies the shared base for remote file wrappers: the abstract protocol operations, the log
 * file location and level, and three events. Derived wrappers pass Rebex
 * TransferProgressChangedEventArgs to the protected Raise overloads. Those overloads map the Rebex
 * transfer state and action into this program's progress arguments, then invoke the matching
 * event. The log level is stored as Rebex.LogLevel and cast on each get and set, so LoggingLevel
 * and Rebex levels correspond by numeric value.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Rebex;
using Rebex.IO;
using System;
using System.IO;

namespace Selmerel.Transfer.Workflow
{
    public abstract class RemoteFileWrapperBase : DisposableBase, IRemoteFileWrapper
    {
        /// <summary>
        /// Tag marks a wrapper as claimed, because the factory only reuses pooled wrappers whose
        /// Tag is null.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Defaults to a file named ftp.log under the system file path, built per instance when the
        /// wrapper is constructed. FtpWrapper reads its UNC form when logging is on.
        /// </summary>
        public FilePath LogFilePath { get; set; } = new FilePath(FilePath.Combine(JaldaLinContext.Paths.SystemFilePath, "ftp.log"), true);
        private LogLevel _LogLevel = Rebex.LogLevel.Off;

        /// <summary>
        /// Both directions are plain enum casts by number, e.g. setting LoggingLevel.Off stores the
        /// Rebex level that has Off's numeric value.
        /// </summary>
        public LoggingLevel LogLevel { get => (LoggingLevel)_LogLevel; set => _LogLevel = (Rebex.LogLevel)value; }
        public virtual bool IsAuthenticated => false;
        /// <summary>
        /// Settable here, but FtpWrapper overrides it with a read-only value taken from its
        /// protocol object. The factory skips any wrapper that reports true.
        /// </summary>
        public virtual bool IsInUse { get; set; }

        public abstract RemoteFileState State { get; }
        public abstract void Login(FtpConnectInfo info);

        public abstract void Connect(FtpConnectInfo info);
        public abstract void Disconnect();

        public abstract FtpFileStruct[] GetList(string path, string filter = null, bool includeSubdirectories = false);
        public abstract void GetFiles(string remotePath, string localPath);
        public abstract void GetFile(string remotePath, Stream writer);
        public abstract void PutFiles(string localPath, string remotePath);
        public abstract void PutFile(Stream stream, string remotePath);
        public abstract FtpFileStruct GetInfo(string remotePath);
        public abstract void PutFileUnique(string localPath, string remotePath);
        public abstract void Rename(string path, string newFileName);
        public abstract void RemoveDirectory(string path);
        public abstract void DeleteFile(string path);
        public abstract FtpConnectionState GetConnectionState();

        public abstract string[] GetFolderList(string path);
        public abstract string[] GetFileList(string path);

        public abstract void CreateDirectory(string remotePath);
        public abstract void DeleteFolder(string Path);
       
        #region events
        public event EventHandler<RemoteFileBatchTransferProgressEventArgs> BatchTransferProgress;
        public event EventHandler<FtpBatchTransferProblemDetectedEventArgs> BatchProblemDetected;
        public event EventHandler<RemoteFileTransferProgressEventArgs> TransferProgress;

        #endregion

        /// <summary>
        /// Returns an empty string unless a derived wrapper overrides it.
        /// </summary>
        public virtual string GetHomeDir()
        {
            return string.Empty;
        }

        /// <summary>
        /// Each Raise method uses a null-conditional invoke, so with no subscriber the call does
        /// nothing.
        /// </summary>
        protected void RaiseBatchTransferProgress(RemoteFileBatchTransferProgressEventArgs args)
        {
            BatchTransferProgress?.Invoke(this, args);
        }

        protected void RaiseBatchProblemDetected(FtpBatchTransferProblemDetectedEventArgs args)
        {
            BatchProblemDetected?.Invoke(this, args);
        }

        protected void RaiseTransferProgress(RemoteFileTransferProgressEventArgs args)
        {
            TransferProgress?.Invoke(this, args);
        }

        /// <summary>
        /// The direction decides which path is local. For a download, the target is local and the
        /// source is remote; for an upload or move, the target is remote and the source is local.
        /// For example, a download from /in/a.txt to C:\a.txt gives LocalPath C:\a.txt and
        /// RemotePath /in/a.txt. Finished is true only in the FileTransferred state.
        /// </summary>
        protected void RaiseTransferProgress(TransferProgressChangedEventArgs e)
        {
            var trArgs = new RemoteFileTransferProgressEventArgs(GetTransferState(e.TransferState, e.Action),
                    e.BytesTransferred)
            {
                BytesPerSecond = e.BytesPerSecond,
                BytesSinceLastEvent = e.BytesSinceLastEvent,
                Finished = e.TransferState == TransferProgressState.FileTransferred,
                LocalPath = e.Action == TransferAction.Download ? e.TargetPath : e.SourceItem.Path,
                RemotePath = e.Action is TransferAction.Upload or TransferAction.Move ? e.TargetPath : e.SourceItem.Path
            };

            RaiseTransferProgress(trArgs);
        }

        /// <summary>
        /// The path rule differs from the single-transfer overload. LocalPath is the source only
        /// for an upload, and RemotePath is the source only for a download, so for a move both
        /// paths become the target. A missing modification time becomes DateTime.MinValue, and the
        /// percentage is cast to int.
        /// </summary>
        protected void RaiseBatchTransferProgress(TransferProgressChangedEventArgs e)
        {
            var args = new RemoteFileBatchTransferProgressEventArgs
            {
                CurrentFileLength = e.SourceItem.Length,
                BytesTotal = e.BytesTotal,
                CurrentFileModified = e.SourceItem.LastWriteTime ?? DateTime.MinValue,
                FilesProcessed = e.FilesProcessed,
                FilesTotal = e.FilesTotal,
                FilesTransferred = e.FilesTransferred,
                LocalPath = e.Action == TransferAction.Upload ? e.SourceItem.Path : e.TargetPath,
                Operation = GetRemoteOperation(e.TransferState, e.Action),
                ProcessedPercentage = (int)e.CurrentFileProgressPercentage,
                RemotePath = e.Action == TransferAction.Download ? e.SourceItem.Path : e.TargetPath,
                State = GetTransferState(e.TransferState, e.Action)
            };

            RaiseBatchTransferProgress(args);
        }

        /// <summary>
        /// Depends only on the action. Upload and download map to their own states, and every other
        /// action, move included, maps to None; the progress state argument is not used.
        /// </summary>
        private FtpTransferState GetTransferState(TransferProgressState state, TransferAction action)
        {
            switch (action)
            {
                case TransferAction.Upload:
                    return FtpTransferState.Uploading;

                case TransferAction.Download:
                    return FtpTransferState.Downloading;

                default:
                    return FtpTransferState.None;
            }
        }

        /// <summary>
        /// Depends only on the progress state. Any state other than the three listed throws
        /// InvalidOperationException, so callers must filter states first, as FtpWrapper's handler
        /// does.
        /// </summary>
        private RemoteFileBatchTransferOperation GetRemoteOperation(TransferProgressState state, TransferAction action)
        {
            switch (state)
            {
                case TransferProgressState.DirectoryProcessing:
                    return RemoteFileBatchTransferOperation.DirectoryProcessingStarted;
                case TransferProgressState.FileTransferring:
                    return RemoteFileBatchTransferOperation.FileTransferStarting;
                case TransferProgressState.FileTransferred:
                    return RemoteFileBatchTransferOperation.FileTransferred;
                default:
                    throw new InvalidOperationException($"{state} was not an expected transfer progress state for this component.");
            }
        }
    }
}
