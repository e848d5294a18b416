/*
 * Implements the Azure file-share storage provider, where the first segment of a path names a
 * share and the rest is a directory or file path inside it. Operations cast the connection to the
 * access-key connection and go from the service client to share, directory and file clients. Async
 * SDK calls are run synchronously through AsyncHelpers. Listing converts each ShareFileItem into
 * an FSItem whose name sits under the shared connection prefix. Rename copies and then deletes,
 * and a recursive delete descends through DeleteItem and DeleteDirectory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Localization;
using Azure;
using Azure.Storage.Files.Shares;
using Azure.Storage.Files.Shares.Models;

namespace Selmerel.Core.Files
{
    public class FSFileProviderMicrosoftAzureFileShare : FSFileProviderMicrosoftAzure
    {
        public override FSProviderType ProviderType => FSProviderType.Azure;

        /// <summary>
        /// Both branches build the same access-key connection; the shared-access-signature branch
        /// first sets RootPath from the consumer secret, which the connection constructor also
        /// reads as the account key.
        /// </summary>
        protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
        {
            if (connectInfo.Authentication.AuthenticationMethod == AuthenticationMethod.SharedAccessSignature)
            {
                connectInfo.RootPath = connectInfo.Authentication.ConsumerSecret.Value;                
                return new FSConnectionMicrosoftAzureFileShareAccessKey(connectInfo);
            }

            return new FSConnectionMicrosoftAzureFileShareAccessKey(connectInfo);
        }
                
        /// <summary>
        /// FullName joins the shared connection prefix, the container and the item name, converted
        /// to platform separators; Name is the given key, or the file-name part of the item name
        /// when key is empty. Throws FSException if obj is not a ShareFileItem or the joined path
        /// cannot be converted.
        /// </summary>
        protected override FSItem OnCreateItem(object obj, IFSConnection connection, string key = "", bool isDirectory = false, string container = "")
        {
            if (obj is not ShareFileItem azureItem)
                throw new FSException(Localizable.Messages.FSShareItemNotFoundExceptionMessage.Text);

            var sharedConnectionPath = CloudPath.Join(new[]
            {
                UriPath.STR_Prot_Cp,
                connection.SharedConnectionName
            })!;

            string fullName = CloudPath.ConvertToPlatformPath(CloudPath.Join(new[]
                                  {
                                      sharedConnectionPath, container, azureItem.Name
                                  })) ?? throw new FSException(Localizable.Messages.FilePathIsInvalid.Text);
            string itemKey = string.IsNullOrEmpty(key) ? FilePath.GetFileName(azureItem.Name) : key;

            // For directories the last character of the full name is dropped before taking the
            // parent, so a trailing separator does not make the folder its own parent.
            return new FSItem
            {
                Name = itemKey,
                FullName = fullName,
                IsDirectory = isDirectory,
                Directory = isDirectory
                    ? Path.GetDirectoryName(fullName.RemoveLastChar())
                    : Path.GetDirectoryName(fullName),
                UpdateDtTm = azureItem.Properties.LastModified!.Value.DateTime,
                CreationTime = azureItem.Properties.CreatedOn!.Value.DateTime,
                LastAccessTime = azureItem.Properties.LastModified.Value.DateTime,
                Extension = isDirectory ? null : FilePath.GetExtension(itemKey)
            };
        }


        /// <summary>
        /// Renames by a server-side copy to the target followed by deleting the source, so source
        /// and target may lie in different shares or directories.
        /// </summary>
        protected override void RenameFile(FSConnectionMicrosoftAzure conn, ContainerAndPath bucketAndPathSource, ContainerAndPath bucketAndPathTarget)
        {
            var sourceFileClient = conn.AzureFileShareClient
                .GetShareClient(bucketAndPathSource.Container)
                .GetDirectoryClient(bucketAndPathSource.DirectoryName)
                .GetFileClient(bucketAndPathSource.File);

            var targetFileClient = conn.AzureFileShareClient
                    .GetShareClient(bucketAndPathTarget.Container)
                    .GetDirectoryClient(bucketAndPathTarget.DirectoryName)
                    .GetFileClient(bucketAndPathTarget.File);

            // StartCopyAsync only starts the copy, so the target is polled until the copy is no
            // longer pending, and the source is deleted only after the copy succeeded.
            _ = AsyncHelpers.RunAndResult(() => targetFileClient.StartCopyAsync(sourceFileClient.Uri));
            // Polls the target every 100 ms, and the loop ends only when the status leaves
            // Pending.
            var copyStatus = targetFileClient.GetProperties().Value.CopyStatus;
            while (copyStatus == CopyStatus.Pending)
            {
                Task.Delay(100).Wait();
                copyStatus = targetFileClient.GetProperties().Value.CopyStatus;
            }
            // Any final status other than Success raises FSException with the status name, and the
            // source is kept.
            if (copyStatus != CopyStatus.Success)
                throw new FSException(copyStatus.ToString());
            _ = AsyncHelpers.RunAndResult(() => sourceFileClient.DeleteIfExistsAsync());
        }

        /// <summary>
        /// The share named by the first path segment is created if it is missing and then checked
        /// again. The rest of the path, without the root, is passed to CreateDirectory.
        /// </summary>
        protected override void OnCreateFolder(IFSConnection connection, string folderPath)
        {
            var azureConnection = connection as FSConnectionMicrosoftAzureFileShareAccessKey;

            var containerName = GetBucketAndPath(folderPath).Container;

            var shareClient = azureConnection.AzureFileShareClient.GetShareClient(containerName);

            if (!shareClient.Exists())
            {
                var newShareClient = azureConnection.AzureFileShareClient.CreateShare(containerName).Value;

                if (!newShareClient.Exists())
                {
                    throw new FSException(string.Format(Localizable.Messages.ShareP0CouldNotBeCreated.Text, containerName));
                }
            }

            CreateDirectory(azureConnection.AzureFileShareClient, GetPathWithoutRoot(folderPath), containerName);
        }

        private void CreateDirectory(ShareServiceClient shareClient, string folderPath, string shareName)
        {
            // An empty or whitespace path means the folder is the share itself, so nothing more is
            // created.
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                return;
            }

            var directoryClient = shareClient
                               .GetShareClient(shareName)
                               .GetDirectoryClient(folderPath);

            // An existing directory is left as it is, so calling this twice is harmless.
            if (!directoryClient.Exists()) 
                directoryClient.Create();
        }

        /// <summary>
        /// Returns without error when the directory does not exist. With recursive set, every child
        /// is removed before the directory itself. Any failure, including one from a nested call,
        /// is rethrown as an FSException that carries only the message.
        /// </summary>
        protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bucketAndPath, bool recursive)
        {
            try
            {
                var conn = connection as FSConnectionMicrosoftAzureFileShareAccessKey;
                var directoryClient = GetFolderClient(bucketAndPath, conn);

                if (!directoryClient.Exists()) return;

                if (recursive)
                    DeleteDirectoryRecursively(bucketAndPath, directoryClient, conn);

                directoryClient.Delete();
            }
            catch (Exception e)
            {
                throw new FSException(e.Message);
            }
        }

        private void DeleteDirectoryRecursively(ContainerAndPath bucketAndPath, ShareDirectoryClient directoryClient,
            FSConnectionMicrosoftAzureFileShareAccessKey conn)
        {
            // Each entry goes to DeleteItem, which can call back into DeleteDirectory, so the
            // recursion is as deep as the directory tree.
            foreach (var item in directoryClient.GetFilesAndDirectories())
            {
                DeleteItem(bucketAndPath, conn, item);
            }
        }

        private void DeleteItem(ContainerAndPath bucketAndPath, FSConnectionMicrosoftAzureFileShareAccessKey conn,
            ShareFileItem item)
        {
            // The child's location is rebuilt by appending the entry name to the parent's full
            // path and parsing the result again into a container and a path.
            var currentPath = GetBucketAndPath(FilePath.Combine(bucketAndPath.FullPath, item.Name));

            if (item.IsDirectory)
                DeleteDirectory(conn, currentPath, recursive: true);
            else
                DeleteFile(conn, currentPath);
        }

        /// <summary>
        /// The file is addressed from the share's root directory using the whole in-share path, and
        /// a missing file is not an error. Connections of any other type are ignored without error.
        /// </summary>
        protected override void DeleteFile(IFSConnection connection, ContainerAndPath bucketAndPath)
        {
            if (connection is FSConnectionMicrosoftAzureFileShareAccessKey conn)
            {
                var directoryClient = conn.AzureFileShareClient
                    .GetShareClient(bucketAndPath.Container)
                    .GetRootDirectoryClient();

                var fileClient = directoryClient.GetFileClient(bucketAndPath.Path);

                fileClient.DeleteIfExists();
                AsyncHelpers.RunAndWait(() =>fileClient.DeleteIfExistsAsync());
            }
        }

        /// <summary>
        /// Both clients come from the source's share root, so the target's container is not used.
        /// Source existence is checked first; an existing target with overWrite false then throws.
        /// </summary>
        protected override void CopyItem(IFSConnection connection, ContainerAndPath bucketAndPathSource, ContainerAndPath bucketAndPathTarget, bool overWrite = false)
        {
            if (connection is FSConnectionMicrosoftAzureFileShareAccessKey conn)
            {
                ShareDirectoryClient directoryClient = conn.AzureFileShareClient
                    .GetShareClient(bucketAndPathSource.Container)
                    .GetRootDirectoryClient();

                var sourceFileClient = directoryClient.GetFileClient(bucketAndPathSource.Path);
                var targetFileClient = directoryClient.GetFileClient(bucketAndPathTarget.Path);

                var targetFileExists = targetFileClient.Exists();

                if (!sourceFileClient.Exists())
                    throw new FSException(string.Format(Localizable.Messages.FileP0NotFoundOrUnavailable.Text, bucketAndPathSource.File));

                if (targetFileExists && !overWrite)
                    throw new FSException(string.Format(Localizable
                        .Messages.FileP0AlreadyExistsAndOverriteIsNotAllowed.Text, bucketAndPathTarget.File));

                // The old target is removed before copying when overwriting. Unlike rename, this
                // only starts the copy and does not wait for it to finish.
                if (overWrite)
                    AsyncHelpers.RunAndWait(() =>targetFileClient.DeleteIfExistsAsync());

                AsyncHelpers.RunAndWait(() => targetFileClient.StartCopyAsync(sourceFileClient.Uri));
            }
        }

        /// <summary>
        /// Only a RequestFailedException with status 404 is mapped to a not-found error; other
        /// exceptions propagate unchanged.
        /// </summary>
        public override void DownloadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream writer)
        {
            try
            {
                var conn = connection as FSConnectionMicrosoftAzureFileShareAccessKey;
                // The directory client comes from GetDirectoryClient, and the file is then looked
                // up there by its name.
                var directoryClient = GetDirectoryClient(bucketAndPath, conn);
                var fileClient = directoryClient.GetFileClient(bucketAndPath.File);
                var download = fileClient.Download();

                AsyncHelpers.RunAndWait(() => download.Value.Content.CopyToAsync(writer));
            }
            catch (RequestFailedException e) when (e.Status == 404)
            {
                // The reported path uses the shared connection prefix and backslashes, the same
                // style as FullName on listed items.
                var path = UriPath.STR_Prot_Cp + connection.SharedConnectionName
                                               + bucketAndPath.FullPath.Replace('/', '\\');
                throw new FSDataNotFoundException(string.Format(Localizable.Messages.FileP0NotFoundOrUnavailable.Text, path), e);
            }
        }

        /// <summary>
        /// Files directly under the share root, or under a root-like path, use the root directory
        /// client; otherwise a client for the file's directory is returned.
        /// </summary>
        private static ShareDirectoryClient GetDirectoryClient(ContainerAndPath bucketAndPath,
            FSConnectionMicrosoftAzureFileShareAccessKey conn)
        {
            var shareClient = conn.AzureFileShareClient.GetShareClient(bucketAndPath.Container);
            // The directory still begins with the container, so IsRoot compares it with the
            // container name; for example, "share/" in container share counts as root.
            var directory = FilePath.GetDirectoryName(bucketAndPath.FullPath, true);

            if (!CloudHelper.IsRoot(directory) && !IsRoot(directory, bucketAndPath))
                return shareClient.GetDirectoryClient(GetPathWithoutRoot(bucketAndPath.DirectoryName));

            return shareClient.GetRootDirectoryClient();
        }

        /// <summary>
        /// Unlike GetDirectoryClient, this treats Path as the folder itself rather than taking its
        /// parent; a root path maps to the share's root directory.
        /// </summary>
        private static ShareDirectoryClient GetFolderClient(ContainerAndPath bucketAndPath,
            FSConnectionMicrosoftAzureFileShareAccessKey conn)
        {
            var shareClient = conn.AzureFileShareClient.GetShareClient(bucketAndPath.Container);

            return CloudHelper.IsRoot(bucketAndPath.Path)
                ? shareClient.GetRootDirectoryClient()
                : shareClient.GetDirectoryClient(bucketAndPath.Path);
        }

        /// <summary>
        /// True when the path, with every / and \ removed, equals the container name; for example,
        /// "/docs/" matches container docs.
        /// </summary>
        private static bool IsRoot(string path, ContainerAndPath bucketAndPath)
        {
            return path.Replace("/", "").Replace("\\", "") == bucketAndPath.Container;
        }

        /// <summary>
        /// Needs both a container and a path. The file is first created with reader.Length, so the
        /// stream must report its length, then filled from the stream, which is disposed
        /// afterwards. Any error becomes an FSException that keeps the original as its inner
        /// exception.
        /// </summary>
        public override void UploadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream reader)
        {            
            try
            {
                var conn = connection as FSConnectionMicrosoftAzureFileShareAccessKey;
                if (string.IsNullOrEmpty(bucketAndPath.Container)|| string.IsNullOrEmpty(bucketAndPath.Path))
                    throw new FSException(Localizable.Strings.ContainerOrPathMissing); 
                using (reader)
                {
                    var directoryClient = GetDirectoryClient(bucketAndPath, conn);
                    AsyncHelpers.RunAndWait(() =>directoryClient.GetFileClient(bucketAndPath.File).CreateAsync(reader.Length));
                    AsyncHelpers.RunAndWait(() =>directoryClient.GetFileClient(bucketAndPath.File).UploadAsync(reader));
                }
            }
            catch (Exception e)
            {
                throw new FSException(e.Message,e);
            }
        }
        
        public override bool DirectoryExists(IFSConnection connection, string path)
        {
            var conn = connection as FSConnectionMicrosoftAzureFileShareAccessKey;
            // The connection prefix is added before parsing, so the path can be given relative to
            // the connection.
            var bucketAndPath = GetBucketAndPath(AddPrefix(path, connection));

            var shareClient = conn?.AzureFileShareClient.GetShareClient(bucketAndPath.Container);

            // For a root path the share's existence decides the answer; otherwise the directory
            // inside the share is checked. If the connection is another type, the null-conditional
            // chain yields null and the result is false.
            if (CloudHelper.IsRoot(bucketAndPath.Path))
            {
                var exists = shareClient?.Exists();

                return exists != null && (bool)exists;
            }

            var directoryClient = shareClient?.GetDirectoryClient(bucketAndPath.Path);
            var directoryExists = directoryClient?.Exists();

            return directoryExists != null && (bool)directoryExists;

        }
        protected override IEnumerable<FSItem> GetItems(IFSConnection connection, ListOptions options)
        {
            var conn = connection as FSConnectionMicrosoftAzureFileShareAccessKey;
            var items = new List<FSItem>();

            // The trailing separator is removed and written back into options before parsing.
            options.FolderPath = RemoveLastCharIfFolder(options.FolderPath);
            var bucketAndPath = GetBucketAndPath(options.FolderPath);

            // A missing share gives an empty list; otherwise the folder's direct children are
            // listed, without descending further.
            if (conn is not null)
                if (!conn.AzureFileShareClient.GetShareClient(bucketAndPath.Container).Exists())
                    return items;

            items = GetFolderClient(bucketAndPath, conn)
                .GetFilesAndDirectories()
                .Select(item => ConvertAzureStorageItemToFSItem(item, connection))
                .ToList();

            return items;
        }

        protected override string[] GetContainersList(IFSConnection connection)
        {
            // Every share in the account counts as a container, and only the share names are
            // returned.
            string[] containers = (connection as FSConnectionMicrosoftAzureFileShareAccessKey).AzureFileShareClient.GetShares().Select(share => share.Name).ToArray();

            return containers;
        }
        
        /// <summary>
        /// Unlike OnCreateItem, FullName leaves out the container, no timestamps are set, and
        /// separators become backslashes. Directory is derived from that full name.
        /// </summary>
        private FSItem ConvertAzureStorageItemToFSItem(ShareFileItem azureItem, IFSConnection connection)
        {
            var sharedConnectionPath = CloudPath.Join(new[] { UriPath.STR_Prot_Cp, connection.SharedConnectionName }) ?? string.Empty;
            var fullName = CloudPath.Join(new[] { sharedConnectionPath, azureItem.Name })?.Replace('/', '\\');
            var itemKey = FilePath.GetFileName(azureItem.Name);

            return new FSItem
            {
                Name = itemKey,
                FullName = fullName,
                IsDirectory = azureItem.IsDirectory,
                Directory = FilePath.GetDirectoryName(fullName, true),
                Extension = azureItem.IsDirectory ? null : FilePath.GetExtension(itemKey)
            };
        }
    }
}
