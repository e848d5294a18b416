/*
 * Supplies the store operations for providers derived from this class. Deleting, copying,
 * renaming, uploading, downloading and folder creation each throw before the connection is read.
 * Listing and connection creation are not overridden here and come from FSFileProviderCloudBase or
 * the derived provider.
 */
using System;

namespace Selmerel.Core.Files
{
    /// <summary>
    /// Base of the Drive and OneDrive providers, whose connections hold only the connection info:
    /// as in the Dropbox provider, every store operation throws NotImplementedException.
    /// </summary>
    public abstract class FSFileProviderHierarchy : FSFileProviderCloudBase
    {
        /// <summary>
        /// recursive is not read, because the method throws immediately.
        /// </summary>
        protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bucketAndPath, bool recursive)
        {
            throw new NotImplementedException();
        }

        protected override void DeleteFile(IFSConnection connection, ContainerAndPath bucketAndPath)
        {
            throw new NotImplementedException();
        }

        protected override void CopyItem(IFSConnection connection, ContainerAndPath bucketAndPathSource, ContainerAndPath bucketAndPathTarget,
            bool overWrite = false)
        {
            throw new NotImplementedException();
        }

        protected override void OnRename(IFSConnection connection, string path, string newPath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The stream argument is not touched or disposed here, unlike in the Cloud Storage upload.
        /// </summary>
        public override void UploadItem(IFSConnection connection, ContainerAndPath bucketAndPath, System.IO.Stream reader)
        {
            throw new NotImplementedException();
        }

        public override void DownloadItem(IFSConnection connection, ContainerAndPath bucketAndPath, System.IO.Stream writer)
        {
            throw new NotImplementedException();
        }

        protected override void OnCreateFolder(IFSConnection connection, string folderPath)
        {
            throw new NotImplementedException();
        }
    }
}
