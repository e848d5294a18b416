/*
 * Maps file-system operations onto cloud object storage: the first path segment names a bucket or
 * container, and the rest names an object key. Each operation first checks that the connection is
 * an Amazon S3 or Microsoft Azure one and splits the path with GetBucketAndPath. It then sets the
 * S3 bucket region and calls the connection's data storage through dynamic binding. Folders are
 * not stored as entities of their own: they exist as names ending in a forward slash, and listings
 * rebuild them by splitting object names that share a prefix. Rename is built from a copy followed
 * by a delete.
 */
using static Selmerel.Localization.Localizable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selmerel.Core.Files
{
    public partial class FSFileProviderBuckets : FSFileProviderCloudBase
    {
        /// <summary>
        /// Rename is a copy on the storage side followed by deleting the source. If the copy
        /// throws, the delete is never reached and the source stays in place. The region is set
        /// from the source bucket only.
        /// </summary>
        protected override void OnRename(IFSConnection connection, string path, string newPath)
        {
            dynamic conn = GetConnectionObject(connection);
            var bucketAndPath = GetBucketAndPath(path);
            var bucketAndPathNew = GetBucketAndPath(newPath);

            // An empty Path means the path names a bucket itself, which this method refuses to
            // move.
            if (string.IsNullOrEmpty(bucketAndPath.Path) || string.IsNullOrEmpty(bucketAndPathNew.Path))
            {
                throw new FSException(Strings.CannotRenameABucket);
            }

            SetBucketRegion(connection, bucketAndPath.Container);

            conn.CopyObject(
                conn.DataStorage, 
                bucketAndPath.Container,
                bucketAndPath.Path, 
                bucketAndPathNew.Container, 
                bucketAndPathNew.Path,
                conn.SecurityHandler);
            conn.DataStorage.DeleteObject(bucketAndPath.Container, bucketAndPath.Path);

        }

        /// <summary>
        /// This is a lazy iterator, so nothing here runs until the caller enumerates it. That
        /// includes the connection type check and the trim of options.FolderPath, and the trim
        /// writes back into the caller's options object.
        /// </summary>
        protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
        {
            dynamic conn = GetConnectionObject(connection);
            // Drops the final character of a directory path so that GetBucketAndPath and the
            // prefix match in GetItemsInFolder see the folder without its trailing slash. The root
            // path is left intact.
            if (!CloudHelper.IsRoot(options.FolderPath) && CloudHelper.IsDirectory(options.FolderPath))
            {
                options.FolderPath = options.FolderPath.Substring(0, options.FolderPath.Length - 1);
            }

            // At root, each bucket or container is reported as a directory and filtered only by
            // the wildcard; CheckListOptions is not applied to these entries.
            if (CloudHelper.IsRoot(options.FolderPath))
            {
                var buckets = GetBucketList(conn);
                foreach (var bucket in buckets)
                {
                    if (CloudHelper.MatchesWildcard(bucket, options.Pattern))
                    {
                        yield return new FSItem()
                        {
                            Name = bucket,
                            IsDirectory = true,
                            FullName = CloudHelper.Join(true, options.FolderPath, bucket)
                        };
                    }
                }
            }
            else
            {
                var ds = conn.DataStorage;
                var bucketAndPath = GetBucketAndPath(options.FolderPath);
                var objs = new SBDataStorage.TElDataStorageObjectList();
                SetBucketRegion(connection, bucketAndPath.Container);

                // The whole container is listed, and narrowing to the requested folder happens in
                // memory in GetItemsInFolder.
                ds.List(bucketAndPath.Container, objs);

                if (options.Recursive)
                {
                    foreach (var item in GetItemsInFolder(objs, bucketAndPath.Path, true))
                    {
                        if (CloudHelper.MatchesWildcard(item.Name, options.Pattern) && options.CheckListOptions(item))
                        {
                            yield return item;
                        }
                    }
                }
                else
                {
                    var items = GetItemsInFolder(objs, bucketAndPath.Path, false);
                    foreach (FSItem item in items)
                    {
                        if (CloudHelper.MatchesWildcard(item.Name, options.Pattern) && options.CheckListOptions(item))
                        {
                            yield return item;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Region selection applies to S3 connections only; for Azure this does nothing.
        /// </summary>
        private void SetBucketRegion(IFSConnection connection, string bucketName)
        {
            if (connection is FSConnectionAmazonS3 conn)
            {
                conn.SetBucketRegion(bucketName);
            }
        }

        /// <summary>
        /// Reached through dynamic dispatch from OnGetList. Any connection other than S3 or Azure
        /// throws.
        /// </summary>
        private string[] GetBucketList(IFSConnection conn)
        {
            if (conn is FSConnectionAmazonS3 s3Conn)
            {
                return s3Conn.DataStorage.ListBuckets();
            }
            else if (conn is FSConnectionMicrosoftAzure azureConn)
            {
                return azureConn.DataStorage.ListContainers();
            }

            throw new FSException(Strings.WrongConnectionType);
        }

        protected override FSItem OnGetItem(IFSConnection connection, string path)
        {
            dynamic conn = GetConnectionObject(connection);
            var bucketAndPath = GetBucketAndPath(path);
            var dataStorage = conn.DataStorage;
            SetBucketRegion(connection, bucketAndPath.Container);

            // Uses FullPath rather than Path. The acquired object is disposed after CreateItem has
            // built the item from it.
            using (var obj = dataStorage.AcquireObject(bucketAndPath.Container, bucketAndPath.FullPath))
            {
                return CreateItem(obj);
            }
        }

        protected override void OnCreateFolder(IFSConnection connection, string folderPath)
        {
            // Creating at root is refused on Azure, and the refusal is a plain Exception rather
            // than FSException.
            FolderCreatePrecheck(folderPath, connection);

            var bucketAndPath = GetBucketAndPath(folderPath);
            dynamic conn = GetConnectionObject(connection);
            SetBucketRegion(connection, bucketAndPath.Container);

            // Existence is checked on the name without a slash. The folder is then recorded as an
            // object named Path plus a forward slash.
            if (conn.DataStorage.ObjectExists(bucketAndPath.Container, bucketAndPath.Path))
            {
                throw new FSException(
                    string.Format(Messages.FolderP0AlreadyExists.Text, bucketAndPath.FullPath));
            }

            conn.DataStorage.CreateObject(
                bucketAndPath.Container,
                bucketAndPath.Path + CloudConstants.ForwardSlashString);
        }

        private void FolderCreatePrecheck(string folder, IFSConnection connection)
        {
            if (CloudHelper.IsRoot(folder) && connection is FSConnectionMicrosoftAzure)
            {
                throw new Exception(Strings.CreationOfBucketsIsntAllowed);
            }
        }

        protected override void DeleteItem(IFSConnection connection, ContainerAndPath bucketAndPath)
        {
            dynamic conn = GetConnectionObject(connection);
            SetBucketRegion(connection, bucketAndPath.Container);

            // For a directory, every object listed under its path as a prefix is deleted first,
            // and the path's own object is deleted afterwards.
            if (CloudHelper.IsDirectory(bucketAndPath.Path))
            {
                var objs = conn.DataStorage.List(bucketAndPath.Container, bucketAndPath.Path, int.MaxValue);
                for(int i = 0; i < objs.Length; i++)
                {
                    conn.DataStorage.DeleteObject(bucketAndPath.Container, objs[i]);
                }
            }

            conn.DataStorage.DeleteObject(bucketAndPath.Container, bucketAndPath.Path);
        }

        protected override void CopyItem(
            IFSConnection connection,
            ContainerAndPath bucketAndPathSource,
            ContainerAndPath bucketAndPathTarget)
        {
            dynamic conn = GetConnectionObject(connection);
            SetBucketRegion(connection, bucketAndPathSource.Container);

            conn.CopyObject(
                conn.DataStorage, bucketAndPathSource.Container, bucketAndPathSource.Path,
                bucketAndPathTarget.Container, bucketAndPathTarget.Path,
                conn.SecurityHandler);
        }
        
        /// <summary>
        /// The writer stream is filled but not disposed here, so the caller keeps ownership of it.
        /// </summary>
        protected override void DownloadItem(
            IFSConnection connection, 
            ContainerAndPath bucketAndPath,
            Stream writer)
        {
            dynamic conn = GetConnectionObject(connection);
            SetBucketRegion(connection, bucketAndPath.Container);

            conn.DataStorage.ReadObject(bucketAndPath.Container, bucketAndPath.Path, writer);
        }

        protected override void UploadItem(
            IFSConnection connection, 
            ContainerAndPath bucketAndPath,
            Stream reader)
        {
            dynamic conn = GetConnectionObject(connection);
            SetBucketRegion(connection, bucketAndPath.Container);

            // Unlike DownloadItem, this method takes ownership of the stream and disposes it once
            // the write finishes or throws.
            using (reader)
            {
                conn.DataStorage.WriteObject(
                    bucketAndPath.Container, 
                    bucketAndPath.Path, 
                    reader,
                    conn.SecurityHandler);
            }
        }

        /// <summary>
        /// Narrows a flat container listing down to one folder, as an iterator. Example with folder
        /// "docs" and objects "docs/", "docs/a.txt", "docs/sub/b.txt" and "other/x": "other/x"
        /// fails the prefix test, and "docs/" trims to an empty name and is skipped. "a.txt" comes
        /// out as a file, and "sub" comes out as a directory because its remainder still contains a
        /// slash.
        /// </summary>
        protected IEnumerable<FSItem> GetItemsInFolder(
            SBDataStorage.TElDataStorageObjectList objs,
            string folder,
            bool recursive)
        {
            var items = new List<FSItem>();

            for (int i = 0; i < objs.Count; i++)
            {
                var obj = objs.Objects[i];
                // A null object gives a null path, which the parts check below skips.
                string objPath = obj?.Name;
                FSItem item;

                if (!string.IsNullOrEmpty(folder) && !string.IsNullOrEmpty(objPath))
                {
                    // The length test guards the Substring below. The prefix includes the slash,
                    // so "docsX/a" does not match folder "docs".
                    if (objPath.Length <= folder.Length || !objPath.StartsWith(folder + CloudConstants.ForwardSlashString))
                    {
                        continue;
                    }

                    // Recursive mode yields every object under the prefix directly, without
                    // trimming or deduplication, and marks directories by IsDirectory on the full
                    // name.
                    if (recursive)
                    {
                        yield return CreateItem(
                            obj, 
                            objPath?.Split('/')[0], 
                            obj.Name, 
                            CloudHelper.IsDirectory(objPath));
                        continue;
                    }

                    // Strips "folder/" so that the first segment of the remainder is the immediate
                    // child's name.
                    objPath = objPath.Substring(folder.Length + 1);
                }

                // With an empty folder, the full object name is split, so the first segment is a
                // top-level name in the bucket.
                var parts = objPath?.Split('/');
                if (string.IsNullOrEmpty(parts?[0]))
                {
                    continue;
                }

                // More than one segment means the object lies deeper, so the entry stands for a
                // subfolder.
                item = CreateItem(obj,
                    parts[0],
                    obj.Name,
                    parts.Length > 1);

                // Several objects under the same subfolder produce the same name. items.Contains
                // relies on FSItem's equality to drop the repeats.
                if (items.Contains(item))
                {
                    continue;
                }

                yield return item;
                items.Add(item);
            }
        }

        /// <summary>
        /// Accepts only S3 and Azure connections and returns the same instance. Callers store it as
        /// dynamic, so members such as DataStorage and CopyObject bind at run time to the concrete
        /// type.
        /// </summary>
        private IFSConnection GetConnectionObject(IFSConnection connection)
        {
            object obj = null;
            if (connection is FSConnectionAmazonS3 objAmazon)
            {
                obj = objAmazon;
            }
            else if (connection is FSConnectionMicrosoftAzure microsoftAzure)
            {
                obj = microsoftAzure;
            }

            if (obj == null)
            {
                throw new FSException(Strings.WrongConnectionType);
            }

            return (IFSConnection)obj;
        }
    }
}
