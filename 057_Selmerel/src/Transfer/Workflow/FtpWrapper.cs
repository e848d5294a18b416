/*
 * Adapts a Selmerel.Core FtpFileProtocol object to the RemoteFileWrapperBase contract, forwarding
 * each connection, listing and transfer call to one protocol instance created in the constructor.
 * The constructor sets up optional file logging and subscribes to the protocol's progress event.
 * The handler turns that event into either batch progress or per-block progress through the base
 * class. RemoteFileWrapperConnectionBase calls Connect and then Login with the same connect info,
 * and disposal goes straight to the protocol object.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Rebex;
using Rebex.IO;
using Rebex.Net;
using System;
using System.IO;

namespace Selmerel.Transfer.Workflow
{
    public class FtpWrapper : RemoteFileWrapperBase
    {
        /// <summary>
        /// The level goes through the base setter, which stores it as a Rebex.LogLevel, and is read
        /// back from there to decide whether to attach a log writer.
        /// </summary>
        public FtpWrapper(LoggingLevel logLevel = LoggingLevel.Off)
        {
            LogLevel = logLevel;
            FtpObject = new FtpFileProtocol();

            // Set the log writer for the files.
            if (LogLevel != LoggingLevel.Off)
                FtpObject.LogWriter = new FileLogWriter(LogFilePath.UncPath, (Rebex.LogLevel)LogLevel);

            // Enable including control connection send/receive operations in logging
            FtpObject.Settings.EnableControlConnectionFlushing = true;
            // These settings are applied whether or not logging was enabled above.
            FtpObject.Settings.EnableMultipleBlockingCalls = true;

            // The handler is subscribed once for the wrapper's lifetime, so listeners on the base
            // events see progress for every transfer made through this wrapper.
            FtpObject.TransferProgressChanged += FtpObject_TransferProgressChanged;
        }

        /// <summary>
        /// File-level states (transferring, transferred) become batch progress, and per-data-block
        /// states become single-transfer progress. Other states, such as directory processing, are
        /// dropped here. Because of that filter, the base operation mapping, which throws on
        /// unexpected states, only receives the two file states from this handler.
        /// </summary>
        private void FtpObject_TransferProgressChanged(object sender, FtpTransferProgressChangedEventArgs e)
        {
            if (e.TransferState is TransferProgressState.FileTransferring or TransferProgressState.FileTransferred)
                RaiseBatchTransferProgress(e);
            else if (e.TransferState == TransferProgressState.DataBlockProcessed)
                RaiseTransferProgress(e);
        }

        private Selmerel.Core.FtpFileProtocol FtpObject { get; }
        public override RemoteFileState State { get; }

        /// <summary>
        /// Both flags fall back to false if the protocol object is null. The factory reads IsInUse
        /// to skip wrappers that are busy.
        /// </summary>
        public override bool IsAuthenticated => FtpObject?.IsAuthenticated ?? false;
        public override bool IsInUse => FtpObject?.IsBusy ?? false;

        public override void Login(FtpConnectInfo info)
        {
            FtpObject.Login(info);
        }

        public override void Connect(FtpConnectInfo info)
        {
            FtpObject.Connect(info);
        }

        public override void Disconnect()
        {
            FtpObject.Disconnect();
        }

        public override FtpFileStruct[] GetList(string path, string filter = null, bool includeSubdirectories = false)
        {
            return FtpObject.GetList(path, filter ,includeSubdirectories);
        }

        public override void DeleteFolder(string Path)
        {
            FtpObject.DeleteFolder(Path);
        }

        public override void GetFiles(string remotePath, string localPath)
        {
            FtpObject.GetFiles(remotePath, localPath);
        }

        public override void GetFile(string remotePath, Stream writer)
        {
            FtpObject.GetFile(remotePath, writer);
        }

        public override void PutFiles(string localPath, string remotePath)
        {
            FtpObject.PutFiles(localPath, remotePath);
        }

        public override void PutFile(Stream stream, string remotePath)
        {
            FtpObject.PutFile(stream, remotePath);
        }

        public override FtpFileStruct GetInfo(string remotePath)
        {
            return FtpObject.GetInfo(remotePath);
        }

        public override void Rename(string path, string newFileName)
        {
            FtpObject.Rename(path, newFileName);
        }

        public override void DeleteFile(string path)
        {
            FtpObject.DeleteFile(path);
        }

        public override void RemoveDirectory(string path)
        {
            FtpObject.RemoveDirectory(path);
        }

        /// <summary>
        /// Always throws InvalidOperationException with a localized message. The HDFS wrappers
        /// throw other exception types for the same call.
        /// </summary>
        public override void PutFileUnique(string localPath, string remotePath)
        {
            throw new InvalidOperationException(Messages.PutFileUniqueIsNotSupportedWithThisProtocol.Text);
        }

        /// <summary>
        /// Only the connected flag comes from the protocol object; the second argument is always
        /// zero. The factory checks that flag to decide whether a pooled wrapper can be reused.
        /// </summary>
        public override FtpConnectionState GetConnectionState()
        {
            var state = new FtpConnectionState(
                FtpObject.IsConnected,
                0);

            return state;
        }

        /// <summary>
        /// Passes the disposing flag through to the protocol object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            FtpObject.Dispose(disposing);
        }

        public override void CreateDirectory(string remotePath)
        {
            FtpObject.CreateDirectory(remotePath);
        }

        public override string[] GetFolderList(string path)
        {
            return FtpObject.GetFolderList(path);
        }

        public override string[] GetFileList(string path)
        {
            return FtpObject.GetFileList(path);
        }
    }

}
