/*
 * Implements FSProvider operations by casting each connection to RemoteFileWrapperConnectionBase
 * and forwarding to its wrapper. Every connection passed in must be of that type, or the cast
 * throws InvalidCastException. Listings and single-item lookups convert wrapper entries into
 * FSItem objects, while copying and folder creation throw NotSupportedException.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer.Workflow
{
    public abstract class RemoteFileWrapperToFsProvider
        : FSProvider
    {
        protected override void OnUpload(IFSConnection connection, Stream reader, string remotePath)
        {
            ((RemoteFileWrapperConnectionBase)connection).Wrapper.PutFile(reader, remotePath);
        }

        protected override void OnDownload(IFSConnection connection, Stream writer, string remotePath)
        {
            ((RemoteFileWrapperConnectionBase)connection).Wrapper.GetFile(remotePath, writer);
        }

        /// <summary>
        /// Directory deletion is forwarded to the wrapper's DeleteFile, and the recursive flag is
        /// not passed on.
        /// </summary>
        protected override void OnDeleteDirectory(IFSConnection connection, string path,
            bool recursive = false)
        {
            ((RemoteFileWrapperConnectionBase)connection).Wrapper.DeleteFile(path);
        }

        protected override void OnRename(IFSConnection connection, string path, string newPath)
        {
            ((RemoteFileWrapperConnectionBase)connection).Wrapper.Rename(path, newPath);
        }

        protected override void OnCopy(IFSConnection sourceConnection, string sourcePath, string targetPath, bool overWrite = false)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Only the folder path from the options reaches the wrapper. Each entry's FullName is
        /// built from that folder.
        /// </summary>
        protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
        {
            return ((RemoteFileWrapperConnectionBase)connection).
                Wrapper.GetList(options.FolderPath).
                Select(item => CreateItem(item, options.FolderPath));
        }

        /// <summary>
        /// CreationTime and UpdateDtTm both take the entry's create time. FullName joins the folder
        /// and the entry name through FilePath.Combine.
        /// </summary>
        private static FSItem CreateItem(FtpFileStruct item, string folder)
        {
            return new()
            {
                Name = item.Name,
                Length = item.Size,
                CreationTime = item.CreateTime,
                UpdateDtTm = item.CreateTime,
                IsDirectory = item.IsDirectory,
                Owner = item.Owner,
                Group = item.Group,
                FullName = FilePath.Combine(folder, item.Name)
            };
        }

        /// <summary>
        /// The parent folder is derived from the requested path, so FullName is rebuilt from that
        /// parent and the name the wrapper reports.
        /// </summary>
        protected override FSItem OnGetItem(IFSConnection connection, string path)
        {
            return CreateItem(((RemoteFileWrapperConnectionBase)connection).Wrapper.GetInfo(path),FilePath.GetDirectoryName(path, true));
        }

        protected override void OnCreateFolder(IFSConnection connection, string folderPath)
        {
            throw new System.NotSupportedException();
        }
    }
}
