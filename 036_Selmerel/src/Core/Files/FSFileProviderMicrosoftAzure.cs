/*
 * Implements an Azure Blob Storage file-system provider that turns container-and-path addresses
 * into blob operations. The root level lists containers, GetBucketAndPath splits deeper paths into
 * a container and a blob path, and folders are virtual: '/' name prefixes plus the empty marker
 * blob that OnCreateFolder uploads. Most operations come in a synchronous and an asynchronous form
 * with matching checks. Listing, existence, property and stream calls, and the asynchronous copy,
 * build a BlobContainerClient per call from the connection's ConnectionString; downloads, uploads,
 * deletes and synchronous copies use legacy references from the connection's BlobClient. Listings
 * pass from GetItems through ListBlobsHierarchy into GetItemsInFolder, and renames are a copy
 * followed by a delete of the source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Localization;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using DateTime=System.DateTime;
using UriBuilder=System.UriBuilder;
using DirectoryInfo=System.IO.DirectoryInfo;
using File=System.IO.File;
using FileInfo=System.IO.FileInfo;
using FileMode=System.IO.FileMode;
using FileStream=System.IO.FileStream;
using Guid=System.Guid;
using Path=System.IO.Path;

namespace Selmerel.Core.Files
{
    /// <summary>
    /// A file system provider that allows interacting with blobs stored on Microsoft azure.
    /// </summary>
    public class FSFileProviderMicrosoftAzure : FSFileProviderCloudBase
    {
        /// <summary>
        /// Fixed capability values: Azure blob names are case sensitive, and blob content can be
        /// streamed straight in and out through OpenDirectStream.
        /// </summary>
        public override FSProviderType ProviderType => FSProviderType.Azure;
        public override bool SupportsCaseSensitiveFileSystem => true;
        public override bool SupportsDirectRead => true;
        public override bool SupportsDirectWrite => true;

        /// <summary>
        /// Establishes a connection to the Azure cloud service.
        /// </summary>
        /// <param name="connectInfo">The client's Azure credentials required to establish the connection.</param>
        /// <returns>The established connection to Azure.</returns>
        protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
        {
            // check if we are using a shared access signature for authentication
            if (connectInfo.Authentication.AuthenticationMethod ==
                AuthenticationMethod.SharedAccessSignature)
            {
                // we add the uri and the sas according to the requirements of this library
                connectInfo.RootPath = connectInfo.Authentication.ConsumerSecret.Value;

                // The SAS branch overwrites RootPath on the caller's connectInfo with the secret's
                // value before building the connection, so the change stays on that object;
                // BlobExists and GetFileInfo later prepend RootPath whenever it is non-empty.
                return new FSConnectionMicrosoftAzureBlobStorageSAS(connectInfo);
            }

            // Any authentication method other than SharedAccessSignature falls through to the
            // access-key connection.
            return new FSConnectionMicrosoftAzureBlobStorageAccessKey(connectInfo);
        }

        public override async Task<IFSConnection> OnCreateConnectionAsync(FtpConnectInfo connectInfo)
        {
            // Connection creation has no asynchronous work of its own, so the synchronous builder
            // runs on a thread-pool thread.
            return await Task.Run(() => OnCreateConnection(connectInfo));
        }

        /// <summary>
        /// Creates a unified file system item from the given Azure Blob Item.
        /// </summary>
        /// <param name="obj">The blob item from which to create a file system item.</param>
        /// <param name="connection">The connection through which the blob item can be accessed.</param>
        /// <param name="key">The blob key.</param>
        /// <param name="isDirectory">Value indicating if the blob is a directory.</param>
        /// <returns>The unified file system item built from the specified Azure blob item.</returns>
        protected override FSItem OnCreateItem(object obj, IFSConnection connection, string key = "",
            bool isDirectory = false, string container = "")
        {
            // obj may be a BlobHierarchyItem from a hierarchical listing or a bare BlobItem; a
            // hierarchy item that wraps a blob is unwrapped, while one that only carries a Prefix
            // leaves blob null.
            var blobObj = obj as BlobHierarchyItem;
            var blob = blobObj != null ? blobObj.Blob : obj as BlobItem;

            string name = blob?.Name;
            // A null blob means a virtual folder: a Prefix such as "docs/reports/" becomes the
            // name "docs/reports" once the trailing slash is trimmed. If obj is neither type, name
            // stays null.
            if (blob == null)
            {
                var dirInfo = obj as BlobHierarchyItem;
                if (dirInfo != null) name = dirInfo.Prefix.TrimEnd('/');
            }

            // The full name joins the protocol prefix, the connection's shared name, the container
            // and the blob name, then converts the result to platform separators.
            string absolutePath = CloudPath.Join(UriPath.STR_Prot_Cp, connection.SharedConnectionName);
            string fullName = CloudPath.ConvertToPlatformPath(CloudPath.Join(absolutePath, container, name));
            string fileName = FilePath.GetFileName(name);
            // An empty file name yields null instead of an item; GetItemsInFolder skips null items
            // before yielding.
            if (string.IsNullOrEmpty(fileName)) return null;

            // Virtual folders get length 0. For a directory, RemoveLastChar drops the last
            // character of fullName before the parent directory is taken.
            var info = new FSItem
            {
                Name = fileName,
                Length = blob != null ? blob.Properties.ContentLength.Value : 0,
                FullName = fullName,
                IsDirectory = isDirectory,
                Directory = isDirectory
                    ? Path.GetDirectoryName(StringExtensionMethods.RemoveLastChar(fullName))
                    : Path.GetDirectoryName(fullName),
            };
            
            // All times come from the listed blob's properties. LastAccessTime and LastWriteTime
            // both reuse LastModified, and virtual folders get default(DateTime) for every time
            // value.
            info.UpdateDtTm = blob != null ? blob.Properties.LastModified.Value.DateTime : new DateTime();
            info.Secured = blob != null && (bool)blob.Properties.ServerEncrypted;
            info.CreationTime = blob != null ? blob.Properties.CreatedOn.Value.DateTime : new DateTime();
            info.LastAccessTime = blob != null ? blob.Properties.LastModified.Value.DateTime : new DateTime();
            info.Extension = isDirectory ? null : Path.GetExtension(fileName);
            // Exists is true only for a blob entry not flagged as deleted, so prefix entries
            // report false.
            info.Exists = blob != null && !blob.Deleted;
            info.LastWriteTime = blob != null ? blob.Properties.LastModified.Value.DateTime : new DateTime();

            return info;
        }

        /// <summary>
        /// Gets a list of Azure items that can be accessed in this  cloud service file system meeting
        /// a certain condition.
        /// </summary>
        /// <param name="connection">Establishes the connection to the Azure service.</param>
        /// <param name="options">Represents different options for listing Azure blobs.</param>
        /// <returns>A list of Azure items.</returns>
        protected override IEnumerable<FSItem> GetItems(IFSConnection connection, ListOptions options)
        {
            // The connection is cast to FSConnectionMicrosoftAzure so its ConnectionString can
            // build the container client.
            var connectionMicrosoftAzure = connection as FSConnectionMicrosoftAzure;
            options.FolderPath = RemoveLastCharIfFolder(options.FolderPath);

            IEnumerable<FSItem> list;
            // At the root there is no container to list inside, so the result is the set of
            // containers. Below the root, the container and blob prefix come from
            // GetBucketAndPath.
            if (CloudHelper.IsRoot(options.FolderPath))
            {
                list = GetContainersItem(connection, options);
            }
            else
            {
                var bucketAndPath = GetBucketAndPath(options.FolderPath);
                var containerClient = new BlobContainerClient(connectionMicrosoftAzure.ConnectionString,
                    bucketAndPath.Container);

                // The listing is one level deep with '/' as the delimiter, so subfolders arrive as
                // prefix entries rather than as their contents. options is passed so that
                // OnlyDirectories decides whether a trailing slash is added to the prefix.
                var list2 = ListBlobsHierarchy(containerClient, bucketAndPath.Path, false, options);

                list = GetItemsInFolder(list2, connection, bucketAndPath.Path, options,
                    bucketAndPath.Container);
            }

            return list;
        }

        protected override async Task<IEnumerable<FSItem>> GetItemsAsync(IFSConnection connection,
            ListOptions options)
        {
            // Same flow as GetItems, except that the async listing is fully collected before
            // GetItemsInFolder runs.
            var connectionMicrosoftAzure = connection as FSConnectionMicrosoftAzure;
            options.FolderPath = RemoveLastCharIfFolder(options.FolderPath);
            
            IEnumerable<FSItem> list;
            if (CloudHelper.IsRoot(options.FolderPath))
            {
                list = await GetContainersItemAsync(connection, options);
            }
            else
            {
                var bucketAndPath = GetBucketAndPath(options.FolderPath);
                var containerClient = new BlobContainerClient(connectionMicrosoftAzure.ConnectionString,
                    bucketAndPath.Container);
                list = GetItemsInFolder(await ListBlobsHierarchyAsync(containerClient, bucketAndPath.Path, false, options),
                    connection, bucketAndPath.Path, options, container: bucketAndPath.Container);
            }

            return list;
        }

        protected override string[] GetContainersList(IFSConnection connection)
        {
            // Pages through every container in the account synchronously and keeps only the names.
            var containers = (connection as FSConnectionMicrosoftAzure).BlobServiceClient.GetBlobContainers().Select(i => i.Name);
            return containers.ToArray();
        }

        protected override async Task<string[]> GetContainersListAsync(IFSConnection connection)
        {
            var connection2 = connection as FSConnectionMicrosoftAzure;
            var containers = new List<string>();
        
            // Each page is awaited in turn, and every container name is buffered before the array
            // is returned.
            await foreach (var container in connection2.BlobServiceClient.GetBlobContainersAsync())
            {
                containers.Add(container.Name);
            }
        
            return containers.ToArray();
        }
        /// <summary>
        /// Fetches the list of blobs within a container.
        /// </summary>
        /// <param name="container">A reference to the container to access.</param>
        /// <returns>A list of the blobs that belong to the specified container.</returns>
        public static List<IListBlobItem> ListBlobs(CloudBlobContainer container)
        {
            // Legacy-SDK listing: each segmented call returns one page and a continuation token.
            // The loop blocks on every call and stops when the service returns no token, so the
            // whole result ends up in memory.
            BlobContinuationToken blobContinuationToken = null;
            var results = new List<IListBlobItem>();

            do
            {
                var response =
                    AsyncHelpers.RunAndResult(() => container.ListBlobsSegmentedAsync(blobContinuationToken)
                    );
                blobContinuationToken = response.ContinuationToken;
                results.AddRange(response.Results);
            } while (blobContinuationToken != null); // Keep looping unless we've fetched all blobs.

            return results;
        }

        /// <summary>
        /// Fetches the list of blobs within a container by hierarchy.
        /// </summary>
        /// <param name="containerClient">A reference to the container client to access.</param>
        /// <param name="prefix">blob name prefix</param>
        /// <param name="fetchAll">fetch all blobs</param>
        /// <param name="options">listing options</param>
        /// <returns>A list of blob items that belong to the specified container by hierarchy.</returns>
        public IEnumerable<BlobHierarchyItem> ListBlobsHierarchy(BlobContainerClient containerClient,
            string prefix = null,
            bool fetchAll = false, ListOptions options = null)
        {
            try
            {
                // With a null delimiter the service returns a flat listing of every blob whose
                // name starts with prefix, at any depth, and no prefix entries. DeleteDirectory
                // and RenameFolder rely on this to reach nested blobs.
                if (fetchAll)
                {
                    return containerClient.GetBlobsByHierarchy(BlobTraits.None, BlobStates.None, null, prefix);
                }

                // use '/' suffix to treat the specified path like a directory that we wish to list next
                string endingKeyword = CloudConstants.ForwardSlashString;
                // The slash is added only when options is given and OnlyDirectories is false; a
                // null options makes the comparison false. Example: prefix "docs" becomes "docs/",
                // which lists what is inside docs. Left as "docs", the listing returns entries at
                // the parent level whose names start with docs, such as the "docs/" prefix or a
                // "docs" marker blob.
                if (!string.IsNullOrEmpty(prefix) && !prefix.EndsWith(endingKeyword) &&
                    options?.OnlyDirectories == false)
                {
                    prefix += endingKeyword;
                }

                // using "/" as delimiter will make azure treat this list operation as if / is the separator between folders.
                return containerClient.GetBlobsByHierarchy(BlobTraits.None, BlobStates.None, endingKeyword, prefix);
            }
            catch (RequestFailedException e) when (e.Status == 404)
            {
                // A 404 means the container does not exist and is reported with the localized
                // not-found message. Every other failure is wrapped in FSException with its
                // message flattened to one line.
                throw new FSException(Localizable.Messages.CloudContainerNotFoundExceptionMessage.Text, e);
            }
            catch (Exception ex)
            {
                throw new FSException(ex.Message.Replace("\n", string.Empty), ex);
            }
        }

        private async Task<List<BlobHierarchyItem>> ListBlobsHierarchyAsync(BlobContainerClient containerClient,
            string prefix = null,
            bool fetchAll = false, ListOptions options = null)
        {
            try
            {
                // Same selection rules as ListBlobsHierarchy, but every page is awaited inside the
                // try. Service failures during paging are therefore mapped to FSException here,
                // and the caller receives a complete list.
                if (fetchAll)
                {
                    var result = new List<BlobHierarchyItem>();
                    await foreach (var listBlobItems in containerClient.GetBlobsByHierarchyAsync(BlobTraits.None, BlobStates.None, null, prefix, default))
                    {
                        result.Add(listBlobItems);
                    }

                    return result;
                }

                string endingKeyword = CloudConstants.ForwardSlashString;
                if (!string.IsNullOrEmpty(prefix) && !prefix.EndsWith(endingKeyword))
                {
                    if (options?.OnlyDirectories == false)
                    {
                        prefix += endingKeyword;
                    }
                }

                var resultWithDelimiter = new List<BlobHierarchyItem>();
                await foreach (var listBlobItems in containerClient.GetBlobsByHierarchyAsync(BlobTraits.None, BlobStates.None, endingKeyword,
                                   prefix, default))
                {
                    resultWithDelimiter.Add(listBlobItems);
                }

                return resultWithDelimiter;
            }
            catch (RequestFailedException e) when (e.Status == 404)
            {
                throw new FSException(Localizable.Messages.CloudContainerNotFoundExceptionMessage.Text, e);
            }
            catch (Exception ex)
            {
                throw new FSException(ex.Message.Replace("\n", string.Empty), ex);
            }
        }

        private static IEnumerable<BlobItem> ListBlobsByHierarchyImp(BlobContainerClient containerClient, string prefix)
        {
            // Yields item.Blob for each one-level entry; a prefix entry has no Blob, so each
            // virtual folder comes out as null.
            var items = containerClient.GetBlobsByHierarchy(BlobTraits.None, BlobStates.None, "/", prefix);
            foreach (var item in items)
            {
                yield return item.Blob;
            }
        }
        protected override bool FileExists(IFSConnection connection, string path)
        {
            // The path is split into its directory and file name so that the check can go through
            // the ListOptions-based BlobExists, which applies RootPath.
            var options = new ListOptions(FilePath.GetDirectoryName(path, true),
                FilePath.GetFileName(path));
            return this.BlobExists(connection, options);
        }
        
        protected override async Task<bool> FileExistsAsync(IFSConnection connection, string path)
        {
            var options = new ListOptions(FilePath.GetDirectoryName(path, true),
                FilePath.GetFileName(path));
            return await this.BlobExistsAsync(connection, options);
        }

        public bool BlobExists(IFSConnection connection, ListOptions options)
        {
            // ConnectInfo may be null, in which case no RootPath is applied and FolderPath is used
            // as given.
            var conn = connection as FSConnectionMicrosoftAzure;

            string absolutePath;
            // When RootPath is set it is prepended before the container is split off, so
            // FolderPath is treated as relative to it.
            if (!string.IsNullOrEmpty(conn.ConnectInfo?.RootPath))
            {
                absolutePath = Path.Combine(conn.ConnectInfo.RootPath, options.FolderPath);
            }
            else
            {
                absolutePath = options.FolderPath;
            }

            var (container, path) = GetBucketAndPath(absolutePath);
            var containerClient = new BlobContainerClient(conn.ConnectionString, container);
            // FileName is preferred and Pattern is the fallback. Path.Combine uses the OS
            // separator, so on Windows "docs" and "a.txt" give docs\a.txt, which the next line
            // turns into the blob name "docs/a.txt".
            string blobPath = Path.Combine(path, options.FileName ?? options.Pattern);
            blobPath = blobPath.Replace(Path.DirectorySeparatorChar, '/'); // Azure does not use the OS separator
            return this.BlobExists(containerClient, blobPath);
        }

        public async Task<bool> BlobExistsAsync(IFSConnection connection, ListOptions options)
        {
            // Mirrors BlobExists, with the single existence request awaited.
            var conn = connection as FSConnectionMicrosoftAzure;

            string absolutePath;
            if (!string.IsNullOrEmpty(conn.ConnectInfo?.RootPath))
            {
                absolutePath = Path.Combine(conn.ConnectInfo.RootPath, options.FolderPath);
            }
            else
            {
                absolutePath = options.FolderPath;
            }

            var (container, path) = GetBucketAndPath(absolutePath);
            var containerClient = new BlobContainerClient(conn.ConnectionString, container);
            string blobPath = Path.Combine(path, options.FileName ?? options.Pattern);
            blobPath = blobPath.Replace(Path.DirectorySeparatorChar, '/'); // Azure does not use the OS separator
            return await this.BlobExistsAsync(containerClient, blobPath);
        }
        
         public FileSystemInfo GetFileInfo(IFSConnection connection, ListOptions options)
        {
            // Resolves the container and blob name the same way as BlobExists, then reads the
            // blob's properties; the resulting BlobFileInfo is returned through its FileSystemInfo
            // base.
            var conn = connection as FSConnectionMicrosoftAzure;

            string absolutePath;
            if (!string.IsNullOrEmpty(conn.ConnectInfo?.RootPath))
            {
                absolutePath = Path.Combine(conn.ConnectInfo.RootPath, options.FolderPath);
            }
            else
            {
                absolutePath = options.FolderPath;
            }

            var (container, path) = GetBucketAndPath(absolutePath);
            var containerClient = new BlobContainerClient(conn.ConnectionString, container);
            string blobPath = Path.Combine(path, options.FileName ?? options.Pattern);
            blobPath = blobPath.Replace(Path.DirectorySeparatorChar, '/'); // Azure does not use the OS separator
            return this.GetFileInfo(containerClient, blobPath);
        }
        
        public async Task<FileSystemInfo> GetFileInfoAsync(IFSConnection connection, ListOptions options)
        {
            var conn = connection as FSConnectionMicrosoftAzure;

            string absolutePath;
            if (!string.IsNullOrEmpty(conn.ConnectInfo?.RootPath))
            {
                absolutePath = Path.Combine(conn.ConnectInfo.RootPath, options.FolderPath);
            }
            else
            {
                absolutePath = options.FolderPath;
            }

            var (container, path) = GetBucketAndPath(absolutePath);
            var containerClient = new BlobContainerClient(conn.ConnectionString, container);
            string blobPath = Path.Combine(path, options.FileName ?? options.Pattern);
            blobPath = blobPath.Replace(Path.DirectorySeparatorChar, '/'); // Azure does not use the OS separator
            return await this.GetFileInfoAsync(containerClient, blobPath);
        }

        private BlobFileInfo GetFileInfo(BlobContainerClient containerClient, string blobName)
        {
            // GetBlobClient builds a client without calling the service. GetProperties is the
            // first request, so a missing blob surfaces there as a 404.
            var blobClient = containerClient.GetBlobClient(blobName);

            Azure.Storage.Blobs.Models.BlobProperties props;
            try
            {
                props = blobClient.GetProperties().Value; // One request to get metadata/properties
            }
            catch (RequestFailedException ex) when (ex.Status == 404)
            {
                // Only a 404 becomes FileNotFoundException naming the blob and container; other
                // service errors propagate as RequestFailedException.
                throw new FileNotFoundException($"Blob '{blobName}' not found in '{containerClient.Name}'.", ex);
            }

            // fullPath is the blob's URI, not a container-relative path. Length, modified time,
            // content type and metadata all come from the one properties response.
            return new BlobFileInfo(
                fullPath: blobClient.Uri.ToString(),
                length: props.ContentLength,
                lastModifiedUtc: props.LastModified,
                contentType: props.ContentType,
                metadata: props.Metadata
            );
        }
        private async Task<BlobFileInfo> GetFileInfoAsync(BlobContainerClient containerClient, string blobName)
        {
            // Same as GetFileInfo with the properties request awaited; a 404 likewise becomes
            // FileNotFoundException.
            var blobClient = containerClient.GetBlobClient(blobName);

            Azure.Storage.Blobs.Models.BlobProperties props;
            try
            {
                props = (await blobClient.GetPropertiesAsync()).Value; // One request to get metadata/properties
            }
            catch (RequestFailedException ex) when (ex.Status == 404)
            {
                throw new FileNotFoundException($"Blob '{blobName}' not found in '{containerClient.Name}'.", ex);
            }

            return new BlobFileInfo(
                fullPath: blobClient.Uri.ToString(),
                length: props.ContentLength,
                lastModifiedUtc: props.LastModified,
                contentType: props.ContentType,
                metadata: props.Metadata
            );
        }
        
        public bool BlobExists(BlobContainerClient containerClient, string blobName)
        {
            // Exists sends one request about the blob and downloads no content.
            return containerClient.GetBlobClient(blobName).Exists();
        }

        private async Task<bool> BlobExistsAsync(BlobContainerClient containerClient, string blobName)
        {
            return await containerClient.GetBlobClient(blobName).ExistsAsync();
        }

        /// <summary>
        /// Opens a file that resides in the Azure cloud as a simple stream.
        /// </summary>
        /// <param name="connection">The cloud connection to connect through.</param>
        /// <param name="path">The path to the desired file.</param>
        /// <param name="mode">Indicates whether the file hat to created or opened.</param>
        /// <param name="access">Indicates whether to read or write to this file.</param>
        /// <returns>The opened file stream.</returns>
        public override Stream OpenDirectStream(IFSConnection connection, string path, FileMode mode,
            FileAccess access)
        {
            // AddPrefix applies the connection's prefix to path before it is split into container
            // and blob path; no request is sent until a stream is opened.
            var folderPath = this.AddPrefix(path, connection);
            var bucketAndPath = GetBucketAndPath(folderPath);

            var containerClient1 = new BlobContainerClient((connection as FSConnectionMicrosoftAzure).ConnectionString,
                bucketAndPath.Container);
            var blobClient = containerClient1.GetBlobClient((bucketAndPath.Path));

            try
            {
                if (access == FileAccess.Read)
                {
                    // A 404 raised while opening the read stream is mapped below to
                    // FSDataNotFoundException.
                    return blobClient.OpenRead();
                }
                else if (access == FileAccess.Write || access == FileAccess.ReadWrite)
                {
                    // A block blob write stream only supports overwriting, so every mode but
                    // Append opens with overwrite. Append passes false, which the client refuses
                    // rather than replacing the blob's content.
                    return blobClient.OpenWrite(mode != FileMode.Append);
                }

                // FileAccess defines only Read, Write and ReadWrite, so this line is reached only
                // for a value outside the enum. The exception filter below lets this exception
                // pass through unwrapped.
                throw new ArgumentOutOfRangeException(nameof(access), access,
                    Localizable.Strings.PleaseProvideValidFileOptions);
            }
            catch (RequestFailedException ex) when (ex.Status == 404)
            {
                // The 404 case reports the full container path. An exception thrown inside one
                // catch clause is not caught by a later clause of the same try, so this one is not
                // wrapped again.
                throw new FSDataNotFoundException(
                    string.Format(Localizable.Messages.FileP0NotFoundOrUnavailable.Text, bucketAndPath.FullPath), ex);
            }
            catch (Exception ex) when (ex is not FSException and not ArgumentOutOfRangeException)
            {
                // Exceptions already of type FSException or ArgumentOutOfRangeException keep their
                // type; anything else is wrapped with the original message in the localized text.
                throw new FSException(string.Format(Localizable.Messages.CouldNotOpenFile_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Asynchronously opens a file that resides in the Azure cloud as a simple stream.
        /// </summary>
        /// <param name="connection">The cloud connection to connect through.</param>
        /// <param name="path">The path to the desired file.</param>
        /// <param name="mode">Indicates whether the file hat to created or opened.</param>
        /// <param name="access">Indicates whether to read or write to this file.</param>
        /// <returns>The opened file stream.</returns>
        public override async Task<Stream> OpenDirectStreamAsync(IFSConnection connection, string path, FileMode mode,
            FileAccess access)
        {
            // Same path resolution and access-to-mode mapping as OpenDirectStream, with the open
            // calls awaited.
            var folderPath = this.AddPrefix(path, connection);
            var bucketAndPath = GetBucketAndPath(folderPath);

            var containerClient1 = new BlobContainerClient((connection as FSConnectionMicrosoftAzure).ConnectionString,
                bucketAndPath.Container);
            var blobClient = containerClient1.GetBlobClient((bucketAndPath.Path));

            try
            {
                if (access == FileAccess.Read)
                {
                    return await blobClient.OpenReadAsync();
                }

                if (access == FileAccess.Write || access == FileAccess.ReadWrite)
                {
                    // Append again maps to overwrite false, as in OpenDirectStream.
                    return await blobClient.OpenWriteAsync(mode != FileMode.Append);
                }

                throw new ArgumentOutOfRangeException(nameof(access), access,
                    Localizable.Strings.PleaseProvideValidFileOptions);
            }
            catch (RequestFailedException ex) when (ex.Status == 404)
            {
                throw new FSDataNotFoundException(
                    string.Format(Localizable.Messages.FileP0NotFoundOrUnavailable.Text,
                        bucketAndPath.FullPath), ex);
            }
            catch (Exception ex) when (ex is not FSException and not ArgumentOutOfRangeException)
            {
                throw new FSException(string.Format(Localizable.Messages.CouldNotOpenFile_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Copies a file from the cloud to a local destination specified by a stream.
        /// </summary>
        /// <param name="connection">The connection to the cloud storage.</param>
        /// <param name="bucketAndPath">The cloud path to the source file.</param>
        /// <param name="writer">The destination stream to write the file content.</param>
        /// <exception cref="FSDataNotFoundException">Thrown when the file is not found in cloud storage.</exception>
        public override void DownloadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream writer)
        {
            try
            {
                // Downloads go through the legacy SDK via conn.BlobClient, not the
                // BlobContainerClient used for listing.
                var conn = connection as FSConnectionMicrosoftAzure;
                CloudBlobContainer container = conn.BlobClient.GetContainerReference(bucketAndPath.Container);
                CloudBlob cloudBlockBlob = container.GetBlobReference(bucketAndPath.Path);

                // The event starts with a size of 0; its fields are filled in only after the
                // blob's properties are known.
                var fileEvent = new Selmerel.Events.FileEvents.DownloadEvent(bucketAndPath.Path, 0)
                    { Started = DateTime.UtcNow };
                // FetchAttributes loads LastModified and Length. It is the first request, so a
                // missing blob fails here with BlobNotFound before anything is written to writer.
                AsyncHelpers.RunAndWait(() => cloudBlockBlob.FetchAttributesAsync());
                var lastModified = cloudBlockBlob.Properties.LastModified;

                // Check cached local version
                if (lastModified.HasValue)
                {
                    // The cache is looked up by blob path and LastModified, so a blob changed on
                    // the server misses the cache and is downloaded again. On a cache hit whose
                    // copy succeeds, the method returns early and raises no event.
                    var cachedTempFile =
                        TenantContext.FilesCache.GetTempFile(bucketAndPath.Path, lastModified.Value);
                    // CopyFileToStream returns false when the cached file cannot be read because
                    // of an IOException, and execution then falls through to the remote download.
                    if (cachedTempFile != null && CopyFileToStream(cachedTempFile, writer))
                        return;

                    fileEvent.LastModified = lastModified.Value;
                    // BytesRead takes the blob's reported length rather than counting bytes during
                    // the download; without a LastModified it stays as constructed.
                    fileEvent.BytesRead = cloudBlockBlob.Properties.Length;
                }


                // Download from remote
                AsyncHelpers.RunAndWait(() => cloudBlockBlob.DownloadToStreamAsync(writer));
                // When the target is a local file, its last write time is set to the blob's
                // LastModified (default(DateTime) if there is none), and the file path is recorded
                // on the event.
                if (writer is FileStream fileStream)
                {
                    File.SetLastWriteTime(fileStream.Name, lastModified?.DateTime ?? default);
                    fileEvent.TempFilePath = fileStream.Name;
                }

                fileEvent.Ended = DateTime.UtcNow;
                // The event is raised only after a remote download completes; any exception before
                // this point skips it.
                JaldaLinContext.EventManager.RaiseEvent(fileEvent);
            }
            catch (StorageException ex)
            {
                // The error path is built for display: protocol prefix, shared connection name,
                // then the full path with every '/' turned into '\', so box/docs/a.txt becomes
                // box\docs\a.txt after the prefix.
                var path = UriPath.STR_Prot_Cp + connection.SharedConnectionName +
                           bucketAndPath.FullPath.Replace('/', '\\');

                // Only the service error code BlobNotFound is translated; every other storage
                // error is thrown again.
                if (ex.RequestInformation.ErrorCode.Equals("BlobNotFound"))
                    throw new FSDataNotFoundException(
                        string.Format(Localizable.Messages.FileP0NotFoundOrUnavailable.Text, path), ex);

                throw ex;
            }
        }

        protected override async Task DownloadItemAsync(IFSConnection connection, ContainerAndPath bucketAndPath,
            Stream writer)
        {
            try
            {
                // Same sequence as DownloadItem with each storage call awaited: fetch attributes,
                // try the cache, download, stamp the file time, raise the event.
                var connection2 = connection as FSConnectionMicrosoftAzure;
        
                var container = connection2.BlobClient.GetContainerReference(bucketAndPath.Container);

                CloudBlob cloudBlockBlob = container.GetBlobReference(bucketAndPath.Path);
                var fileEvent = new Selmerel.Events.FileEvents.DownloadEvent(bucketAndPath.Path, 0)
                    { Started = DateTime.UtcNow };
                await cloudBlockBlob.FetchAttributesAsync();
                var lastModified = cloudBlockBlob.Properties.LastModified;

                // Check cached local version
                if (lastModified.HasValue)
                {
                    var cachedTempFile =
                        TenantContext.FilesCache.GetTempFile(bucketAndPath.Path, lastModified.Value);
                    // A cache hit returns before the event is raised, as in the synchronous path.
                    if (cachedTempFile != null && await CopyFileToStreamAsync(cachedTempFile, writer))
                        return;

                    fileEvent.LastModified = lastModified.Value;
                    fileEvent.BytesRead = cloudBlockBlob.Properties.Length;
                }


                // Download from remote
                await cloudBlockBlob.DownloadToStreamAsync(writer);
                if (writer is FileStream fileStream)
                    File.SetLastWriteTime(fileStream.Name, lastModified?.DateTime ?? default);

                fileEvent.Ended = DateTime.UtcNow;
                JaldaLinContext.EventManager.RaiseEvent(fileEvent);
            }
            catch (StorageException ex)
            {
                var path = UriPath.STR_Prot_Cp + connection.SharedConnectionName +
                           bucketAndPath.FullPath.Replace('/', '\\');
                if (ex.RequestInformation.ErrorCode.Equals("BlobNotFound"))
                    throw new FSDataNotFoundException(
                        string.Format(Localizable.Messages.FileP0NotFoundOrUnavailable.Text, path), ex);

                throw;
            }
        }
        
        private static bool CopyFileToStream(string sourcePath, Stream destinationStream)
        {
            // Validate input parameters
            ArgumentNullException.ThrowIfNull(sourcePath, nameof(sourcePath));
            ArgumentNullException.ThrowIfNull(destinationStream, nameof(destinationStream));

            // Check if the source file exists
            if (!File.Exists(sourcePath))
            {
                // A missing cache file throws FileNotFoundException from outside the try, so it
                // reaches the caller; only an IOException raised while opening or copying turns
                // into false.
                throw new FileNotFoundException("File not found: " + sourcePath);
            }

            try
            {
                // Open the source file and copy its content to the destination stream
                using (var sourceStream = new FileStream(sourcePath, FileMode.Open, FileAccess.Read,
                           FileShare.Read | FileShare.Write | FileShare.Delete))
                {
                    // The share flags allow other handles to keep writing to or deleting the
                    // cached file during the read. An open by another process therefore blocks the
                    // copy only if that process denies sharing.
                    sourceStream.CopyTo(destinationStream);
                    destinationStream.Flush();
                    return true;
                }
            }
            catch (IOException)
            {
                // Handle the case where the file is locked by another process or locked for writing
                return false;
            }
        }

        public static async Task<bool> CopyFileToStreamAsync(string sourceFilePath, Stream destinationStream)
        {
            // Validate input parameters
            ArgumentNullException.ThrowIfNull(sourceFilePath, nameof(sourceFilePath));
            ArgumentNullException.ThrowIfNull(destinationStream, nameof(destinationStream));

            // Check if the source file exists
            if (!File.Exists(sourceFilePath))
            {
                throw new FileNotFoundException("File not found: " + sourceFilePath);
            }

            try
            {
                // Open the source file and copy its content to the destination stream
                await using var sourceFileStream = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete, bufferSize: 81920, useAsync: true);
                // The source is opened for asynchronous I/O with an 81920-byte buffer, and the
                // destination is flushed after the copy so buffered data reaches it before true is
                // returned.
                await sourceFileStream.CopyToAsync(destinationStream);
                await destinationStream.FlushAsync();  // Ensure all data is flushed
                return true;
            }
            catch (IOException)
            {
                // Handle the case where the file is locked by another process or locked for writing
                return false;
            }
        }

        /// <summary>
        /// Uploads a file configured with a stream into the Azure cloud service.
        /// </summary>
        /// <param name="connection">Connection to the cloud service.</param>
        /// <param name="bucketAndPath">The object that contains destination container and target path.</param>
        /// <param name="reader">The file to upload represented by a stream.</param>
        /// <exception cref="FSException">Invalid path or container is not supported.</exception>
        public override void UploadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream reader)
        {
            // The upload runs through the legacy BlobClient of the connection.
            var connection2 = connection as FSConnectionMicrosoftAzure;
            // A container with an empty blob path would target the container itself, so it is
            // refused before the stream is touched.
            if (!string.IsNullOrEmpty(bucketAndPath.Container) && string.IsNullOrEmpty(bucketAndPath.Path))
                throw new FSException(Localizable.Strings.ContainerMissingFromCPPath);
            var fileEvent = new Selmerel.Events.FileEvents.UploadEvent(bucketAndPath.Path) { Started = DateTime.UtcNow };
            // The using block disposes reader whether or not the upload succeeds, so the caller
            // must not use the stream afterwards.
            using (reader)
            {
                var container = connection2.BlobClient.GetContainerReference(bucketAndPath.Container);
                CloudBlockBlob cloudBlockBlob = container.GetBlockBlobReference(bucketAndPath.Path);
                // The upload blocks until it completes. Ended is stamped inside the using block,
                // and the event is raised only after a successful upload because an exception
                // skips both.
                AsyncHelpers.RunAndWait(() => cloudBlockBlob.UploadFromStreamAsync(reader));
                fileEvent.Ended = DateTime.UtcNow;
            }

            JaldaLinContext.EventManager.RaiseEvent(fileEvent);
        }

        /// <summary>
        /// Asynchronously uploads a file configured with a stream into the Azure cloud service.
        /// </summary>
        /// <param name="connection">Connection to the cloud service.</param>
        /// <param name="bucketAndPath">The object that contains destination container and target path.</param>
        /// <param name="reader">The file to upload represented by a stream.</param>
        /// <exception cref="FSException">Invalid path or container is not supported.</exception>
        protected override async Task UploadItemAsync(IFSConnection connection, ContainerAndPath bucketAndPath,
            Stream reader)
        {
            // Same checks, disposal of reader and event timing as UploadItem, with the upload
            // awaited.
            var connection2 = connection as FSConnectionMicrosoftAzure;
            if (!string.IsNullOrEmpty(bucketAndPath.Container) && string.IsNullOrEmpty(bucketAndPath.Path))
                throw new FSException(Localizable.Strings.ContainerMissingFromCPPath);
            var fileEvent = new Selmerel.Events.FileEvents.UploadEvent(bucketAndPath.Path) { Started = DateTime.UtcNow };

            using (reader)
            {
                var container = connection2.BlobClient.GetContainerReference(bucketAndPath.Container);

                CloudBlockBlob cloudBlockBlob = container.GetBlockBlobReference(bucketAndPath.Path);

                await cloudBlockBlob.UploadFromStreamAsync(reader);
                fileEvent.Ended = DateTime.UtcNow;
            }

            JaldaLinContext.EventManager.RaiseEvent(fileEvent);
        }

        protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bucketAndPath,
            bool recursive)
        {
            // The legacy container reference performs the deletes, while the newer container
            // client performs the listing.
            FSConnectionMicrosoftAzure conn = connection as FSConnectionMicrosoftAzure;

            var container = AsyncHelpers.RunSyn(() => conn.BlobClient.GetContainerReference(bucketAndPath.Container));
            var containerClient = new BlobContainerClient(conn.ConnectionString, bucketAndPath.Container);
            // fetchAll true gives a flat listing of every blob under the path at any depth; null
            // blobs are filtered out and only names are kept. The query is lazy, so listing
            // requests run as the loop advances.
            var list = this.ListBlobsHierarchy(containerClient, bucketAndPath.Path, true).Select(blobItem =>
                blobItem.Blob).Where(blob => blob != null).Select(blob => blob.Name);
            foreach (var path in list)
            {
                DeleteBlob(container, path);
            }

            // The blob named exactly by the path is deleted last. This removes the empty marker
            // blob that OnCreateFolder uploads, and DeleteIfExists makes a missing one harmless.
            DeleteBlob(container, bucketAndPath.Path);
        }

        protected override async Task DeleteDirectoryAsync(IFSConnection connection, ContainerAndPath bucketAndPath,
            bool recursive)
        {
            var conn = connection as FSConnectionMicrosoftAzure;

            var container = conn.BlobClient.GetContainerReference(bucketAndPath.Container);
            var containerClient = new BlobContainerClient(conn.ConnectionString, bucketAndPath.Container);

            // The async listing is collected in full before any delete starts.
            var list = await this.ListBlobsHierarchyAsync(containerClient, bucketAndPath.Path, true);
            var paths = list.Select(blobItem => blobItem.Blob).Where(blob => blob != null).Select(blob => blob.Name);
            foreach (var path in paths)
            {
                await DeleteBlobAsync(container, path);
            }

            await DeleteBlobAsync(container, bucketAndPath.Path);
        }

        protected override void DeleteFile(IFSConnection connection, ContainerAndPath bucketAndPath)
        {
            FSConnectionMicrosoftAzure conn = connection as FSConnectionMicrosoftAzure;
            CloudBlobContainer container = conn.BlobClient.GetContainerReference(bucketAndPath.Container);
            // DeleteIfExists means deleting a missing file succeeds without error; the returned
            // existence flag is not used here.
            this.DeleteBlob(container, bucketAndPath.Path);
        }

        protected override async Task DeleteFileAsync(IFSConnection connection, ContainerAndPath bucketAndPath)
        {
            FSConnectionMicrosoftAzure conn = connection as FSConnectionMicrosoftAzure;
            CloudBlobContainer container = conn.BlobClient.GetContainerReference(bucketAndPath.Container);
            await this.DeleteBlobAsync(container, bucketAndPath.Path);
        }

        // ------------------------------------ Other  ------------------------
        protected override void OnRename(IFSConnection connection, string path, string newPath)
        {
            FSConnectionMicrosoftAzure conn = connection as FSConnectionMicrosoftAzure;
            // Both paths must resolve to a blob path inside a container, because a bare container
            // cannot be renamed.
            var bucketAndPathSource = GetBucketAndPath(path);
            var bucketAndPathTarget = GetBucketAndPath(newPath);
            if (string.IsNullOrEmpty(bucketAndPathSource.Path) || string.IsNullOrEmpty(bucketAndPathTarget.Path))
            {
                throw new FSException(Localizable.Strings.CannotRenameABucket);
            }

            // Whether the rename handles a folder or a file is decided from the source path alone.
            if (CloudHelper.IsDirectory(path))
            {
                RenameFolder(conn, bucketAndPathSource, bucketAndPathTarget);
                return;
            }

            RenameFile(conn, bucketAndPathSource, bucketAndPathTarget);
        }

        public override async Task OnRenameAsync(IFSConnection connection, string path, string newPath)
        {
            FSConnectionMicrosoftAzure conn = connection as FSConnectionMicrosoftAzure;
            // Same checks and folder-or-file dispatch as OnRename, with the rename awaited.
            var bucketAndPathSource = GetBucketAndPath(path);
            var bucketAndPathTarget = GetBucketAndPath(newPath);
            if (string.IsNullOrEmpty(bucketAndPathSource.Path) || string.IsNullOrEmpty(bucketAndPathTarget.Path))
            {
                throw new FSException(Localizable.Strings.CannotRenameABucket);
            }

            if (CloudHelper.IsDirectory(path))
            {
                await RenameFolderAsync(conn, bucketAndPathSource, bucketAndPathTarget);
                return;
            }

            await RenameFileAsync(conn, bucketAndPathSource, bucketAndPathTarget);
        }

        protected virtual void RenameFile(FSConnectionMicrosoftAzure conn, ContainerAndPath bucketAndPathSource,
            ContainerAndPath bucketAndPathTarget)
        {
            // CopyBlob throws if the source is missing or a blob already sits at the target, so a
            // refused copy never reaches the delete. On success it returns true and the source is
            // then removed.
            var canBeDeleted = CopyBlob(conn, bucketAndPathSource, bucketAndPathTarget);
            CloudBlobContainer container = conn.BlobClient.GetContainerReference(bucketAndPathSource.Container);
            CloudBlob blob = container.GetBlobReference(bucketAndPathSource.Path);
            // The existence check and the delete both block on legacy SDK calls.
            if (AsyncHelpers.RunAndResult(() => blob.ExistsAsync()) && canBeDeleted)
                AsyncHelpers.RunAndResult(() => blob.DeleteIfExistsAsync());
        }

        protected virtual async Task RenameFileAsync(FSConnectionMicrosoftAzure conn,
            ContainerAndPath bucketAndPathSource,
            ContainerAndPath bucketAndPathTarget)
        {
            // The async rename copies with overwrite set to true, so an existing blob at the
            // target is deleted and replaced before the source is removed.
            await CopyItemAsync(conn, bucketAndPathSource, bucketAndPathTarget, true);
            CloudBlobContainer container = conn.BlobClient.GetContainerReference(bucketAndPathSource.Container);
            CloudBlob blob = container.GetBlobReference(bucketAndPathSource.Path);
            if (await blob.ExistsAsync())
            {
                await blob.DeleteIfExistsAsync();
            }
        }

        protected virtual void RenameFolder(FSConnectionMicrosoftAzure conn, ContainerAndPath bucketAndPathSource,
            ContainerAndPath bucketAndPathTarget)
        {
            // Source and target use legacy container references for copy and delete, while the
            // flat listing uses the newer client.
            var containerSource = conn.BlobClient.GetContainerReference(bucketAndPathSource.Container);
            var cloudBlockBlobClientSource = new BlobContainerClient(conn.ConnectionString, bucketAndPathSource.Container);

            var containerTarget = conn.BlobClient.GetContainerReference(bucketAndPathTarget.Container);

            // fetchAll true lists every blob under the source path at any depth, with no prefix
            // entries.
            var list = this.ListBlobsHierarchy(cloudBlockBlobClientSource, bucketAndPathSource.Path, true).Select(blobItem =>
                blobItem.Blob);

            foreach (var blob in list)
            {
                // ReplacePath maps each blob name from the source folder onto the target folder.
                var pathTarget = blob.Name.ReplacePath(bucketAndPathSource.Path, bucketAndPathTarget.Path);
                var sourceBlob = containerSource.GetBlobReference(blob.Name);
                if (AsyncHelpers.RunAndResult(() => sourceBlob.ExistsAsync()))
                {
                    // a blob already at the target path would be overwritten
                    var destinationBlob = containerTarget.GetBlobReference(pathTarget);
                    // An existing target blob stops the whole move with an FSException; blobs
                    // already moved earlier in the loop stay at the target.
                    if (AsyncHelpers.RunAndResult(() => destinationBlob.ExistsAsync()))
                    {
                        throw new FSException(Localizable.Messages.FolderWithSameNameAlreadyExists.Text);
                    }
                    
                    // CopyFile waits for the server copy to finish and throws on failure, so the
                    // source blob is deleted only after a successful copy.
                    CopyFile(sourceBlob, destinationBlob);
                    AsyncHelpers.RunAndResult(() => sourceBlob.DeleteIfExistsAsync());
                }
            }

            // Whatever is left under the source path, including the source folder's marker blob,
            // is removed at the end.
            DeleteDirectory(conn, bucketAndPathSource, recursive: true);
        }

        protected virtual async Task RenameFolderAsync(FSConnectionMicrosoftAzure conn,
            ContainerAndPath bucketAndPathSource,
            ContainerAndPath bucketAndPathTarget)
        {
            var containerSource = conn.BlobClient.GetContainerReference(bucketAndPathSource.Container);
            var cloudBlockBlobClientSource = new BlobContainerClient(conn.ConnectionString, bucketAndPathSource.Container);

            var containerTarget = conn.BlobClient.GetContainerReference(bucketAndPathTarget.Container);

            var list = await this.ListBlobsHierarchyAsync(cloudBlockBlobClientSource, bucketAndPathSource.Path, true);
            // With no delimiter every listed item carries a Blob, so names are read without the
            // null filter used in DeleteDirectory.
            var paths = list.Select(blobItem => blobItem.Blob).Select(blob => blob.Name);
            foreach (var path in paths)
            {
                var pathTarget = path.ReplacePath(bucketAndPathSource.Path, bucketAndPathTarget.Path);
                // Each blob name is joined with its container before being parsed again through
                // GetBucketAndPath.
                var source = GetBucketAndPath(CloudPath.Join(bucketAndPathSource.Container, path));
                var destination = GetBucketAndPath(CloudPath.Join(bucketAndPathTarget.Container, pathTarget));
                // RenameFileAsync copies with overwrite, so here an existing target blob is
                // replaced rather than refused.
                await this.RenameFileAsync(conn, source, destination);
            }

            // Removes whatever remains under the source path, including its marker blob.
            await this.DeleteDirectoryAsync(conn, bucketAndPathSource, true);
        }
        

        private void CopyFile(CloudBlob sourceBlob, CloudBlob destinationBlob)
        {
            // StartCopyAsync only starts the server-side copy. The returned copy id is not used;
            // the loop below follows the destination's CopyState instead.
            var error = AsyncHelpers.RunAndResult(()=>destinationBlob.StartCopyAsync(sourceBlob.Uri));

            // Poll until copy is done (StartCopyAsync is async)
            while (destinationBlob.CopyState.Status == Microsoft.WindowsAzure.Storage.Blob.CopyStatus.Pending)
            {
                // Each pass sleeps 100 ms on the calling thread, then refetches attributes so that
                // CopyState reflects the service's latest status.
                Task.Delay(100).Wait();
                AsyncHelpers.RunAndWait(() => destinationBlob.FetchAttributesAsync());
            }

            // Any final status other than Success, such as Failed or Aborted, is thrown with the
            // service's description, or with the status name when there is no description.
            if (destinationBlob.CopyState.Status != Microsoft.WindowsAzure.Storage.Blob.CopyStatus.Success)
            {
                throw new FSException(destinationBlob.CopyState.StatusDescription ??
                                      destinationBlob.CopyState.Status.ToString());
            }
        }

        protected override async Task CopyItemAsync(IFSConnection connection, ContainerAndPath bucketAndPathSource,
            ContainerAndPath bucketAndPathTarget, bool overWrite = false)
        {
            var conn = connection as FSConnectionMicrosoftAzure;
            // Both containers are reached through the newer SDK, using clients built from the
            // connection string.
            var srcCloudBlockBlobClient = new BlobContainerClient(conn.ConnectionString, bucketAndPathSource.Container);
            var destinationCloudBlockBlobClient = new BlobContainerClient(conn.ConnectionString, bucketAndPathTarget.Container);
            var sourceBlobClient = srcCloudBlockBlobClient.GetBlobClient(bucketAndPathSource.Path);
            var destBlobClient = destinationCloudBlockBlobClient.GetBlobClient(bucketAndPathTarget.Path);

            // The source must exist. An existing target is refused unless overWrite is set, in
            // which case it is deleted before the copy starts.
            if (!await sourceBlobClient.ExistsAsync())
                throw new FSException(string.Format(Localizable.Messages.FileP0NotFoundOrUnavailable.Text, bucketAndPathSource.Path));
            if (await destBlobClient.ExistsAsync() && !overWrite)
                throw new FSException(
                    string.Format(Localizable.Messages.FileP0AlreadyExistsAndOverriteIsNotAllowed.Text,
                        bucketAndPathTarget.Path));
            if (overWrite)
                await destBlobClient.DeleteIfExistsAsync();

            // StartCopyFromUriAsync only starts a server-side copy, so this method waits for it to
            // complete before returning. RenameFileAsync deletes the source right after.
            var copyOperation = await destBlobClient.StartCopyFromUriAsync(sourceBlobClient.Uri);
            await copyOperation.WaitForCompletionAsync();
            // WaitForCompletionAsync polls the copy operation until it ends. The properties are
            // then read to confirm the final status, and anything other than Success fails with
            // the service's description.
            var properties = (await destBlobClient.GetPropertiesAsync()).Value;
            if (properties.CopyStatus != Azure.Storage.Blobs.Models.CopyStatus.Success)
                throw new FSException(properties.CopyStatusDescription ?? properties.CopyStatus.ToString());
        }

        protected override void OnCreateFolder(IFSConnection connection, string folderPath)
        {
            var conn = connection as FSConnectionMicrosoftAzure;
            // The folder is represented by a zero-length blob named by the path inside the
            // container.
            var bucketAndPath = GetBucketAndPath(folderPath);
            var containerClient = new BlobContainerClient(conn.ConnectionString, bucketAndPath.Container);
            // With no options the listing keeps the path as given. Any entry at the parent level
            // whose name starts with it therefore counts as an existing folder: a "docs" marker
            // blob, blobs under "docs/", or even a "docs2" blob.
            if (this.ListBlobsHierarchy(containerClient, bucketAndPath.Path).Any())
            {
                throw new FSException(string.Format(Localizable.Strings.FolderP0AlreadyExist, folderPath));
            }

            CloudBlobContainer container = conn.BlobClient.GetContainerReference(bucketAndPath.Container);
            CloudBlockBlob cloudBlockBlob = container.GetBlockBlobReference(bucketAndPath.Path);
            // An empty temporary file is created and uploaded to produce a blob with no content;
            // the temporary file is deleted after the upload.
            string path = TempFileManager.GetTempFileName(Guid.NewGuid().ToString());
            FilePath.Create(path).Close();
            AsyncHelpers.RunAndWait(() => cloudBlockBlob.UploadFromFileAsync(path));
            FilePath.DeleteFile(path);
        }

        public override async Task OnCreateFolderAsync(IFSConnection connection, string folderPath)
        {
            var conn = connection as FSConnectionMicrosoftAzure;
            var bucketAndPath = GetBucketAndPath(folderPath);
            var containerClient = new BlobContainerClient(conn.ConnectionString, bucketAndPath.Container);
            // Same existence rule as OnCreateFolder, with the listing awaited in full.
            var existing = await this.ListBlobsHierarchyAsync(containerClient, bucketAndPath.Path);
            if (existing.Any())
            {
                throw new FSException(string.Format(Localizable.Strings.FolderP0AlreadyExist, folderPath));
            }

            var blobClient = containerClient.GetBlobClient(bucketAndPath.Path);
            string path = TempFileManager.GetTempFileName(Guid.NewGuid().ToString());
            FilePath.Create(path).Close();
            // Overwrite true makes the upload replace any blob already at the path.
            await blobClient.UploadAsync(path, true);
            FilePath.DeleteFile(path);
        }

        protected override void CopyItem(IFSConnection connection, ContainerAndPath bucketAndPathSource,
            ContainerAndPath bucketAndPathTarget, bool overWrite = false)
        {
            var conn = connection as FSConnectionMicrosoftAzure;
            // Delegates to CopyBlob, which throws if the source is missing or if the target exists
            // and overWrite is false.
            CopyBlob(conn, bucketAndPathSource, bucketAndPathTarget, overWrite);
        }

        private bool CopyBlob(FSConnectionMicrosoftAzure connection, ContainerAndPath bucketAndPathSource,
            ContainerAndPath bucketAndPathTarget, bool overWrite = false)
        {
            var srcContainer = connection.BlobClient.GetContainerReference(bucketAndPathSource.Container);
            var destinationContainer = connection.BlobClient.GetContainerReference(bucketAndPathTarget.Container);
            CloudBlob blob = srcContainer.GetBlobReference(bucketAndPathSource.Path);
            // The source must exist; this check is a blocking request.
            if (!AsyncHelpers.RunAndResult(() => blob.ExistsAsync())) // does file exist
                throw new FSException(
                    string.Format(Localizable.Messages.FileP0NotFound.Text, bucketAndPathSource.Path));
            CloudBlob blobCopy = destinationContainer.GetBlobReference(bucketAndPathTarget.Path);
            // With overWrite true an existing target is not removed first; the server copy
            // replaces its content.
            if (AsyncHelpers.RunAndResult(() => blobCopy.ExistsAsync()) && !overWrite)
                throw new FSException(
                    string.Format(Localizable.Messages.FileWithNameP0AlreadyExists.Text, bucketAndPathTarget.Path));

            // CopyFile blocks until the server copy finishes. The method returns true only after
            // success, because failures throw.
            CopyFile(blob, blobCopy);

            return true;
        }

        // Deletes the blob
        private bool DeleteBlob(CloudBlobContainer container, string path)
        {
            CloudBlob cloudBlockBlob = container.GetBlobReference(path);
            // Returns whether a blob existed and was deleted; a missing blob gives false rather
            // than an error.
            var existed = AsyncHelpers.RunAndResult(() => cloudBlockBlob.DeleteIfExistsAsync());
            return existed;
        }

        // Asynchronously deletes the blob
        private async Task<bool> DeleteBlobAsync(CloudBlobContainer container, string path)
        {
            var cloudBlockBlob = container.GetBlobReference(path);
            var existed = await cloudBlockBlob.DeleteIfExistsAsync();
            return existed;
        }

        /// <summary>
        /// Builds a collection of the directories and files located in a specific folder.
        /// </summary>
        /// <param name="blobItems">The collections of items to search from.</param>
        /// <param name="connection">The connection object to connect through.</param>
        /// <param name="folder">The selected folder.</param>
        /// <param name="options">An object that contains various listing options.</param>
        /// <param name="container">containerName if using containers</param>
        protected IEnumerable<FSItem> GetItemsInFolder(IEnumerable<BlobHierarchyItem> blobItems,
            IFSConnection connection,
            string folder, ListOptions options,
            string container = null)
        {
            // directories is shared by every CreateItemList call in this listing, so anything one
            // entry adds is visible when later entries are processed.
            var directories = new List<FSItem>();

            // The method is an iterator: nothing runs until the caller enumerates, and items are
            // produced one source entry at a time.
            foreach (var hierarchyItem in blobItems)
            {
                // Blob entries supply their name and prefix entries supply their prefix, such as
                // "docs/reports/".
                string path = hierarchyItem?.Blob?.Name ?? hierarchyItem?.Prefix;
                if (CheckIfPathsNotEmpty(path, folder))
                {
                    if (CheckPathNotInFolder(path, folder)) continue;

                    // The folder and its separator are cut off. Example: folder "docs" with path
                    // "docs/a.txt" leaves "a.txt"; with path "docs/" the remainder is empty, so
                    // the full path is kept.
                    var substring = path.Substring(folder.Length + 1);
                    if (!string.IsNullOrWhiteSpace(substring))
                        path = substring;
                }

                // Splitting on '/' keeps empty segments: "reports/" gives ["reports", ""], and a
                // name beginning with '/' gives an empty first segment.
                var pathFolders = path?.Split(Path.AltDirectorySeparatorChar);

                // An entry whose first segment is empty is kept only when IncludeRoot is set.
                if (!string.IsNullOrEmpty(pathFolders?[0]) || options.IncludeRoot)
                {
                    var items = CreateItemList(hierarchyItem, path,
                        pathFolders, connection, options.Recursive, directories, container);

                    foreach (var item in items)
                    {
                        // Null items are dropped here, so callers never receive them.
                        if (item != null)
                            yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a connection string from the given path.
        /// </summary>
        /// <param name="connectInfo">The path to the cloud service.</param>
        public override string BuildString(FtpConnectInfo connectInfo)
        {
            // Each non-empty part is followed by ", ". Example: ConsumerKey "k" and UserName
            // "acct" give "AzureBlobStorage: k, acct, ", and with both empty the result is
            // "AzureBlobStorage: ".
            string key = !string.IsNullOrEmpty(connectInfo.Authentication.ConsumerKey.Value) ?
                connectInfo.Authentication.ConsumerKey.Value + ", " : string.Empty;

            string accountName = string.IsNullOrEmpty(connectInfo.Authentication.UserName.Value) ?
                string.Empty : connectInfo.Authentication.UserName.Value + ", ";

            return "AzureBlobStorage: " + key + accountName;
        }

        /// <summary>
        /// This wrapper and the one below run the synchronous method on a thread-pool thread.
        /// </summary>
        public override async Task<string> BuildStringAsync(FtpConnectInfo connectInfo) =>
            await Task.Run(() => BuildString(connectInfo));

        public override async Task<FSItem> OnGetItemAsync(IFSConnection connection, string path) =>
            await Task.Run(() => OnGetItem(connection, path));

        public string[] GetContainers(IFSConnection connection)
        {
            // Public access to the synchronous container listing, which returns every container in
            // the account by name.
            return GetContainersList(connection);
        }
    }
}
