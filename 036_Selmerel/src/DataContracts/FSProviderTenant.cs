/*
 * A provider that passes every operation through to another provider. Each call unwraps the
 * FSConnectionTenant made by OnCreateConnection into its inner provider and inner connection, then
 * runs the same operation there. The tenant itself adds no file logic.
 */
using Selmerel.Core.Files;
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public class FSProviderTenant : FSFileProviderCloudBase
    {
        public override FSProviderType ProviderType => FSProviderType.Tenant;
        protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo) => new FSConnectionTenant(connectInfo);
        protected override void OnRename(IFSConnection connection, string path, string newPath)
            => GetUnderlyingProvider(connection).Rename(GetUnderlyingConnection(connection), path, newPath);
        protected override FSItem OnGetItem(IFSConnection connection, string path)
            => GetUnderlyingProvider(connection).GetItem(GetUnderlyingConnection(connection), path);
        protected override void OnCreateFolder(IFSConnection connection, string folderPath)
            => GetUnderlyingProvider(connection).CreateFolder(GetUnderlyingConnection(connection), folderPath);
        /// <summary>
        /// Delete and copy pass on only the Path of each ContainerAndPath; the container part does
        /// not reach the inner provider.
        /// </summary>
        protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bbucketAndPathp, bool recursive)
             => GetUnderlyingProvider(connection).DeleteDirectory(GetUnderlyingConnection(connection), bbucketAndPathp.Path, recursive);
        protected override void DeleteFile(IFSConnection connection, ContainerAndPath bucketAndPath)
            => GetUnderlyingProvider(connection).DeleteFile(GetUnderlyingConnection(connection), bucketAndPath.Path);
        protected override void CopyItem(IFSConnection connection, ContainerAndPath bucketAndPathSource, ContainerAndPath bucketAndPathTarget, bool overWrite = false)
            => GetUnderlyingProvider(connection).Copy(GetUnderlyingConnection(connection), bucketAndPathSource.Path, bucketAndPathTarget.Path, overWrite);
        /// <summary>
        /// Download and upload pass the whole ContainerAndPath. They need the inner provider to be
        /// an FSFileProviderCloudBase; otherwise the cast gives null and the call throws
        /// NullReferenceException.
        /// </summary>
        public override void DownloadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream writer)
            => (GetUnderlyingProvider(connection) as FSFileProviderCloudBase).DownloadItem(GetUnderlyingConnection(connection), bucketAndPath, writer);
        public override void UploadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream reader)
            => (GetUnderlyingProvider(connection) as FSFileProviderCloudBase).UploadItem(GetUnderlyingConnection(connection), bucketAndPath, reader);
        /// <summary>
        /// The connection must be one created by OnCreateConnection. Any other IFSConnection makes
        /// the as cast yield null, and the call then fails with NullReferenceException.
        /// </summary>
        private IFSProvider GetUnderlyingProvider(IFSConnection connection) => (connection as FSConnectionTenant).GetUnderlyingProvider();
        private IFSConnection GetUnderlyingConnection(IFSConnection connection) => (connection as FSConnectionTenant).UnderlyingConnection;
    }
}
