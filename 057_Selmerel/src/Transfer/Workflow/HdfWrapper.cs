/*
 * Declares two HDFS-named wrappers on the RemoteFileWrapperBase contract; neither performs network
 * work. Their connection, transfer and rename members either return at once or throw.
 * HdfsWrapperNotUsed reports Ready, returns empty listings, and routes multi-file uploads through
 * a private per-file PutFile with an empty body. HdfsWrapper is what the wrapper factory creates
 * for HDFS details; its listing is null, so its folder and file name lists come out empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow
{
    public class HdfsWrapperNotUsed : RemoteFileWrapperBase
    {
        /// <summary>
        /// The log level is stored through the base property; no member of this class reads it.
        /// </summary>
        public HdfsWrapperNotUsed(LoggingLevel logLevel = LoggingLevel.Off)
        {
            LogLevel = logLevel;
        }

        public override RemoteFileState State => RemoteFileState.Ready;

        public override void Login(FtpConnectInfo info)
        {
        }

        public override void Connect(FtpConnectInfo info)
        {
        }

        public override void Disconnect()
        {
        }

        /// <summary>
        /// Returns an empty array rather than null, so callers can enumerate the result without a
        /// null check.
        /// </summary>
        public override FtpFileStruct[] GetList(string path, string filter = null, bool includeSubdirectories = false)
        {
            return Array.Empty<FtpFileStruct>();
        }

        public override void GetFiles(string remotePath, string localPath)
        {
        }

        /// <summary>
        /// A directory path uploads each file that FilePath.GetFiles returns for it, one by one;
        /// any other path is treated as a single file. Only AggregateException is wrapped in
        /// TransferException, and every other exception passes through unchanged.
        /// </summary>
        public override void PutFiles(string localPath, string remotePath)
        {
            try
            {
                if (FilePath.DirectoryExists(localPath, null))
                {
                    string[] files = FilePath.GetFiles(localPath, null);

                    foreach (string file in files)
                    {
                        PutFile(file, remotePath);
                    }
                }
                else
                {
                    PutFile(localPath, remotePath);
                }
            }
            catch(AggregateException e)
            {
                throw new TransferException(e);
            }
        }

        /// <summary>
        /// This path-based overload is private and separate from the stream-based PutFile override,
        /// which throws; it returns without doing anything.
        /// </summary>
        private void PutFile(string filePath, string remotePath)
        {
        }

        /// <summary>
        /// Throws TransferException here, whereas HdfsWrapper throws NotSupportedException for the
        /// same call.
        /// </summary>
        public override void PutFileUnique(string localPath, string remotePath)
        {
            throw new TransferException(Messages.PutFileUniqueIsNotSupportedForThisProtocol.Text);
        }

        public override void Rename(string path, string newFileName)
        {
        }

        public override void RemoveDirectory(string path)
        {
        }

        /// <summary>
        /// File deletion is routed to RemoveDirectory, which returns without action, so the call
        /// completes without error for any path.
        /// </summary>
        public override void DeleteFile(string path)
        {
            RemoveDirectory(path);
        }

        /// <summary>
        /// Returns null instead of a connection state object.
        /// </summary>
        public override FtpConnectionState GetConnectionState()
        {
            return null;
        }

        public override void GetFile(string remotePath, Stream writer)
        {
            throw new NotSupportedException();
        }

        public override void PutFile(Stream stream, string remotePath)
        {
            throw new NotSupportedException();
        }

        public override FtpFileStruct GetInfo(string remotePath)
        {
            throw new NotSupportedException();
        }

        public override void CreateDirectory(string remotePath)
        {
            throw new NotSupportedException();
        }

        public override void DeleteFolder(string Path)
        {
            throw new NotSupportedException();
        }

        public override string[] GetFolderList(string path)
        {
            throw new NotSupportedException();
        }

        public override string[] GetFileList(string path)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The wrapper factory returns this class for HDFS protocol details. Its constructor ignores
    /// the logging level, and most members return without action.
    /// </summary>
    class HdfsWrapper : RemoteFileWrapperBase
    {
        public HdfsWrapper(LoggingLevel loggingLevel = LoggingLevel.Off)
        {
        }

        public override RemoteFileState State => RemoteFileState.Ready;

        public override void Connect(FtpConnectInfo info)
        {
            
        }

        public override void DeleteFile(string path)
        {
        }

        public override void Disconnect()
        {
        }

        /// <summary>
        /// Always reports not connected, so the factory's validity check rejects any stored
        /// instance. As a result, each GetWrapper call for the same details creates and stores
        /// another new HdfsWrapper.
        /// </summary>
        public override FtpConnectionState GetConnectionState()
        {
            return new FtpConnectionState(false, 0);
        }

        public override void GetFiles(string remotePath, string localPath)
        {
        }

        public override void GetFile(string remotePath, Stream writer)
        {
        }

        /// <summary>
        /// Returns null; the name-list methods below substitute an empty array for it.
        /// </summary>
        public override FtpFileStruct[] GetList(string path, string filter = null, bool includeSubdirectories = false)
        {
            return null;
        }

        public override void Login(FtpConnectInfo info)
        {
        }

        public override void PutFiles(string localPath, string remotePath)
        {
        }

        public override void PutFile(Stream stream, string remotePath)
        {
        }

        public override FtpFileStruct GetInfo(string remotePath)
        {
            throw new NotSupportedException();
        }

        public override void PutFileUnique(string localPath, string remotePath)
        {
            throw new NotSupportedException();
        }

        public override void RemoveDirectory(string path)
        {
        }

        public override void Rename(string path, string newFileName)
        {
        }
        
        public override void CreateDirectory(string remotePath)
        {
        }

        public override void DeleteFolder(string Path)
        {
        }

        /// <summary>
        /// Keeps only entries flagged as directories, in listing order; GetFileList keeps the rest.
        /// With GetList returning null, both methods produce empty arrays.
        /// </summary>
        public override string[] GetFolderList(string path)
        {
            var list = GetList(path) ?? Array.Empty<FtpFileStruct>();

            List<string> folders = new();
            foreach (var item in list)
            {
                if (item.IsDirectory)
                {
                    folders.Add(item.Name);
                }
            }

            return folders.ToArray();
        }

        public override string[] GetFileList(string path)
        {
            var list = GetList(path) ?? Array.Empty<FtpFileStruct>();

            List<string> files = new();
            foreach (var item in list)
            {
                if (!item.IsDirectory)
                {
                    files.Add(item.Name);
                }
            }

            return files.ToArray();
        }
    }
}
