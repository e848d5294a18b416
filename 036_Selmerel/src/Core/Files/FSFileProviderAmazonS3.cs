/*
 * Presents Amazon S3 as a file system in which the first path segment names a bucket and the rest
 * is an object key. Each operation casts the given connection to FSConnectionAmazonS3 and uses its
 * S3Client, and many call UpdateRegion first so the client matches the bucket's region.
 * GetItemsList pages through ListObjectsV2, and GetItemsInFolder and OnCreateItem turn the listed
 * objects into FSItems. Renames copy and then delete, and ObjectExists uses a metadata request in
 * which a 404 means absent. Calls to the SDK run synchronously through AsyncHelpers.RunAndResult,
 * except in OpenDirectStreamAsync.
 */
using Amazon.S3;
using Amazon.S3.Model;
using System.IO;
using Selmerel.Localization;

namespace Selmerel.Core.Files;

public class FSFileProviderAmazonS3 : FSFileProviderCloudBase
{
    /// <summary>
    /// S3 error code for a missing key. The copy, download and direct-stream paths compare
    /// AmazonS3Exception.ErrorCode with it to raise a not-found exception instead of the raw SDK
    /// error.
    /// </summary>
    private const string FileNotFoundErrorCode = "NoSuchKey";

    public override FSProviderType ProviderType
    {
        get { return FSProviderType.AmazonS3; }
    }

    /// <summary>
    /// Reads are served from the GetObject response body, while writes must go through UploadItem;
    /// PrepareDirectStreamRequest rejects any access other than Read.
    /// </summary>
    public override bool SupportsDirectRead => true;
    public override bool SupportsDirectWrite => false;

    protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
    {
        return new FSConnectionAmazonS3(connectInfo);
    }

    protected override void OnRename(IFSConnection connection, string path, string newPath)
    {
        var conn = connection as FSConnectionAmazonS3;
        var bpSource = GetBucketAndPath(path);
        var bpTarget = GetBucketAndPath(newPath);

        // A path that holds only a bucket name splits into an empty Path, so a bucket on either
        // side is refused before any request is sent.
        if (bpSource.Path.IsNullOrEmpty() || bpTarget.Path.IsNullOrEmpty())
        {
            throw new FSException(Localizable.Strings.CannotRenameABucket);
        }

        // The choice rests only on how CloudHelper.IsDirectory judges the source path; a file
        // source goes through CopyItem, with its overwrite check and its not-found translation.
        if (CloudHelper.IsDirectory(path))
        {
            RenameFolder(conn, bpSource, bpTarget);
        }
        else
        {
            RenameFile(connection, bpSource, bpTarget);
        }
    }

    private void RenameFile(IFSConnection connection, ContainerAndPath bucketAndPathSource, ContainerAndPath bucketAndPathTarget)
    {
        var conn = connection as FSConnectionAmazonS3;

        // The copy runs first and uses the default overWrite of false, so an existing target or a
        // failed copy throws before the source is deleted.
        CopyItem(connection, bucketAndPathSource, bucketAndPathTarget);

        var deleteRequest = new DeleteObjectRequest()
        {
            BucketName = bucketAndPathSource.Container,
            Key = bucketAndPathSource.Path,
        };

        AsyncHelpers.RunAndResult(() => conn.S3Client.DeleteObjectAsync(deleteRequest));
    }

    /// <summary>
    /// Moves every object under the source prefix. Existence is checked per object just before
    /// copying it, so a clash part-way through leaves earlier objects copied to the destination
    /// while the sources remain until the batch deletes.
    /// </summary>
    private void RenameFolder(FSConnectionAmazonS3 connection, ContainerAndPath source, ContainerAndPath destination)
    {
        // Every key under the source prefix, nested ones included, is gathered across all pages
        // before the first copy starts.
        var items = GetItemsList(connection, source, source.Path);

        var keysToDelete = new List<KeyVersion>();

        foreach (var obj in items)
        {
            var newPath = obj.Key.ReplacePath(source.Path, destination.Path);

            var copyRequest = new CopyObjectRequest()
            {
                SourceBucket = source.Container,
                DestinationBucket = destination.Container,
                SourceKey = obj.Key,
                DestinationKey = newPath
            };

            // Throwing here leaves the method before the delete loop, so this call removes no
            // source key.
            if (ObjectExists(connection, newPath, destination.Container))
            {
                
                throw new FSException(Localizable.Messages.FolderWithSameNameAlreadyExists.Text);
            }

            _ = AsyncHelpers.RunAndResult(() => connection.S3Client.CopyObjectAsync(copyRequest));

            // Deletes are collected and sent in batches of up to 1000 keys after all copies
            // succeed, so a failed copy never removes a source.
            keysToDelete.Add(new KeyVersion { Key = obj.Key });
        }

        // Each batch delete targets only the source bucket, which matches where every listed key
        // came from.
        foreach (var chunk in keysToDelete.Chunk(1000))
        {
            // For example, 2500 collected keys become three requests, holding 1000, 1000 and 500
            // keys.
            var batchRequest = new DeleteObjectsRequest()
            {
                BucketName = source.Container,
                Objects = chunk.ToList()
            };
            _ = AsyncHelpers.RunAndResult(() => connection.S3Client.DeleteObjectsAsync(batchRequest));
        }
    }

    protected override IEnumerable<FSItem> GetItems(IFSConnection connection, ListOptions options)
    {
        var conn = connection as FSConnectionAmazonS3;
        // The trimmed path is written back into the caller's options object, so the caller sees
        // the change after this call returns.
        options.FolderPath = RemoveLastCharIfFolder(options.FolderPath);

        // At the root, buckets are listed as the items instead of objects.
        if (CloudHelper.IsRoot(options.FolderPath))
        {
            return GetContainersItem(connection, options);
        }

        var bucketAndPath = GetBucketAndPath(options.FolderPath);

        // The listing is flat and recursive over the prefix; GetItemsInFolder then narrows it to
        // this folder according to options.
        var objects = GetItemsList(conn, bucketAndPath, bucketAndPath.Path);

        return GetItemsInFolder(objects, connection, bucketAndPath.Path, options);
    }

    protected override string[] GetContainersList(IFSConnection connection)
    {
        var conn = connection as FSConnectionAmazonS3;

        // No bucket is named here, so the client is used in its current region without calling
        // UpdateRegion.
        var response = AsyncHelpers.RunAndResult(() => conn.S3Client.ListBucketsAsync());
        var list = new List<string>();
        foreach (var item in response.Buckets)
        {
            list.Add(item.BucketName);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Creates a folder specified in BucketAndPath file.
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="folderPath"></param>
    /// <exception cref="Exception"></exception>
    protected override void OnCreateFolder(IFSConnection connection, string folderPath)
    {
        // A folder at the root would be a new bucket, so it is refused.
        FolderCreatePrecheck(folderPath, connection);

        var bucketAndPath = GetBucketAndPath(folderPath);
        var conn = connection as FSConnectionAmazonS3;

        // Discard an attempt to recreate an existing folder
        if (ObjectExists(conn, bucketAndPath.Path, bucketAndPath.Container))
        {
            throw new FSException(string.Format(Localizable.Messages.FolderP0AlreadyExists.Text, bucketAndPath.FullPath));
        }

        // The existence check above ran on the client's previous region; only the put follows the
        // switch.
        conn.UpdateRegion(bucketAndPath.Container);

        // The folder is stored as an object with no body at the folder's key.
        var request = new PutObjectRequest()
        {
            BucketName = bucketAndPath.Container,
            Key        = bucketAndPath.Path,
        };

        _ = AsyncHelpers.RunAndResult(() => conn.S3Client.PutObjectAsync(request));
    }

    protected override void DeleteFile(IFSConnection connection, ContainerAndPath bucketAndPath)
    {
        var conn = connection as FSConnectionAmazonS3;

        var request = new DeleteObjectRequest()
        {
            BucketName = bucketAndPath.Container,
            Key        = bucketAndPath.Path,
        };

        conn.UpdateRegion(bucketAndPath.Container);

        _ = AsyncHelpers.RunAndResult(() => conn.S3Client.DeleteObjectAsync(request));
    }

    /// <summary>
    /// Deletes both regular files, as well as those that used to represent folders, but were converted into regular empty files.
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="bucketAndPath"></param>
    /// <param name="recursive"></param>
    protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bucketAndPath, bool recursive)
    {
        var conn = connection as FSConnectionAmazonS3;

        // The listing switches to the bucket's region and pages through every object under the
        // prefix.
        var regularFiles = GetItemsList(conn, bucketAndPath, bucketAndPath.Path);

        // Each listed object is deleted with its own request, not in batches as in RenameFolder.
        foreach (var item in regularFiles)
        {
            _ = AsyncHelpers.RunAndResult(() => conn.S3Client.DeleteObjectAsync(new DeleteObjectRequest()
                                     { BucketName = bucketAndPath.Container, Key = item.Key }));
        }

        // Also deletes the key equal to the folder path itself, where OnCreateFolder puts the
        // folder's empty object.
        _ = AsyncHelpers.RunAndResult(() => conn.S3Client.DeleteObjectAsync(new DeleteObjectRequest()
                                 { BucketName = bucketAndPath.Container, Key = bucketAndPath.Path }));
    }

    public override void UploadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream reader)
    {
        var conn = connection as FSConnectionAmazonS3;

        conn.UpdateRegion(bucketAndPath.Container);

        // The using block disposes the caller's stream once the upload finishes, so the caller
        // must not use it afterwards.
        using (reader)
        {
            var putRequest = new PutObjectRequest
            {
                BucketName  = bucketAndPath.Container,
                Key         = bucketAndPath.Path,
                InputStream = reader
            };

            _ = AsyncHelpers.RunAndResult(() => conn.S3Client.PutObjectAsync(putRequest));
        }
    }

    /// <summary>
    /// With overWrite false, an existing target key makes the copy throw; RenameFile relies on that
    /// default.
    /// </summary>
    protected override void CopyItem(IFSConnection connection, ContainerAndPath bucketAndPathSource, ContainerAndPath bucketAndPathTarget, bool overWrite = false)
    {
        try
        {
            var conn = connection as FSConnectionAmazonS3;

            // Discard an attempt to overwrite an existing file, unless asked for
            if (ObjectExists(conn, bucketAndPathTarget.Path, bucketAndPathTarget.Container) && !overWrite)
            {
                throw new FSException(String.Format(Localizable.Messages.FileWithNameP0AlreadyExists.Text, bucketAndPathTarget.Path));
            }

            var request = new CopyObjectRequest()
            {
                SourceBucket = bucketAndPathSource.Container,
                SourceKey = bucketAndPathSource.Path,
                DestinationBucket = bucketAndPathTarget.Container,
                DestinationKey = bucketAndPathTarget.Path
            };

            _ = AsyncHelpers.RunAndResult(() => conn.S3Client.CopyObjectAsync(request));
        }
        catch (AggregateException exception)
        {
            // If we're here after a rename since we're treating file sources as if they were folders, we
            // need to treat an error in a neater manner here.

            if (exception.FindFirstNonWrapper() is AmazonS3Exception awsEx && awsEx.ErrorCode == FileNotFoundErrorCode)
            {
                // NoSuchKey means the source key is missing, so the message names the source path,
                // not the target.
                throw new FSException(String.Format(Localizable.Strings.File0DoesNotExist, bucketAndPathSource.Path));
            }

            // Any other error is rethrown as is, keeping its stack trace.
            throw;
        }
    }

    /// <summary>
    /// A successful metadata request means the object exists. A 404 AmazonS3Exception, whether
    /// thrown directly or found as the first non-wrapper inside an AggregateException, means it
    /// does not. Any other error propagates.
    /// </summary>
    private bool ObjectExists(FSConnectionAmazonS3 conn, string fileKey, string bucketName)
    {
        void CheckForAmazonException(Exception ex)
        {
            if (ex is AmazonS3Exception amazonException)
            {
                ThrowIfNot404(amazonException);
                return;
            }

            if (ex is AggregateException aggEx)
            {
                CheckForAmazonException(aggEx.FindFirstNonWrapper());
                return;
            }

            // Errors not from S3, such as network failures, are rethrown instead of being reported
            // as absent.
            throw ex;
        }

        void ThrowIfNot404(AmazonS3Exception aex)
        {
            if (aex.StatusCode != System.Net.HttpStatusCode.NotFound)
            {
                throw aex;
            }
        }

        try
        {
            AsyncHelpers.RunAndResult(() => conn.S3Client.GetObjectMetadataAsync(bucketName, fileKey));
            return true;
        }
        catch (Exception ex)
        {
            CheckForAmazonException(ex);
            return false;
        }
    }

    public override Stream OpenDirectStream(IFSConnection connection, string path, 
        FileMode mode, FileAccess access)
    {
        // PrepareDirectStreamRequest resolves the path, switches the region and rejects writes
        // before any GetObject call.
        var (conn, request, bucketAndPath) = PrepareDirectStreamRequest(connection, path, access);

        try
        {
            var response = AsyncHelpers.RunAndResult(() => conn.S3Client.GetObjectAsync(request));

            // The returned stream is the live response body; the caller reads and disposes it.
            return response.ResponseStream;
        }
        catch (AmazonS3Exception ex) when (ex.ErrorCode == FileNotFoundErrorCode)
        {
            throw CreateFileNotFoundException(connection, bucketAndPath, ex);
        }
    }

    public override async Task<Stream> OpenDirectStreamAsync(IFSConnection connection, string path,
        FileMode mode, FileAccess access)
    {
        var (conn, request, bucketAndPath) = PrepareDirectStreamRequest(connection, path, access);

        try
        {
            // Awaited directly instead of through AsyncHelpers, so the calling thread is not
            // blocked while the request runs.
            var response = await conn.S3Client.GetObjectAsync(request);

            return response.ResponseStream;
        }
        catch (AmazonS3Exception ex) when (ex.ErrorCode == FileNotFoundErrorCode)
        {
            throw CreateFileNotFoundException(connection, bucketAndPath, ex);
        }
    }

    private (FSConnectionAmazonS3 conn, GetObjectRequest request, ContainerAndPath bucketAndPath) PrepareDirectStreamRequest(
        IFSConnection connection, string path, FileAccess access)
    {
        // Here the raw path gets AddPrefix before it is split, unlike operations that already
        // receive a ContainerAndPath.
        var fullPath = AddPrefix(path, connection);
        var bucketAndPath = GetBucketAndPath(fullPath);

        (connection as FSConnectionAmazonS3).UpdateRegion(bucketAndPath.Container);
        var conn = (connection as FSConnectionAmazonS3)!;

        // This check comes after UpdateRegion, so even a rejected write first queries the bucket's
        // region.
        if (access != FileAccess.Read)
        {
            throw new NotSupportedException("Amazon S3 does not support direct streaming writes. Use the standard upload method instead.");
        }

        var request = new GetObjectRequest
        {
            BucketName = bucketAndPath.Container,
            Key = bucketAndPath.Path
        };

        return (conn, request, bucketAndPath);
    }

    /// <summary>
    /// Creates a FSDataNotFoundException with standardized error message for S3 files
    /// </summary>
    private FSDataNotFoundException CreateFileNotFoundException(IFSConnection connection, ContainerAndPath bucketAndPath, AmazonS3Exception ex)
    {
        // The message path joins UriPath.STR_Prot_Cp, the shared connection name and the full
        // bucket path, then converts them to platform form, the same way DownloadItem builds its
        // path inline.
        var platformSpecificPath = CloudPath.ConvertToPlatformPath(
            UriPath.STR_Prot_Cp + connection.SharedConnectionName + bucketAndPath.FullPath);
        return new FSDataNotFoundException(
            string.Format(Localizable.Messages.FileP0NotFoundOrUnavailable.Text, platformSpecificPath),
            ex);
    }

    public override void DownloadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream writer)
    {
        try
        {
            var conn = connection as FSConnectionAmazonS3;

            conn.UpdateRegion(bucketAndPath.Container);

            var request = new GetObjectRequest
            {
                BucketName = bucketAndPath.Container,
                Key = bucketAndPath.Path,
            };

            var response = AsyncHelpers.RunAndResult(() => conn.S3Client.GetObjectAsync(request));
            // The response body is disposed after copying, while writer stays open for the caller.
            using var responseStream = response.ResponseStream;
            responseStream.CopyTo(writer);
        }
        catch (AmazonS3Exception ex)
        {
            var platformSpecificPath = CloudPath.ConvertToPlatformPath(UriPath.STR_Prot_Cp + connection.SharedConnectionName + bucketAndPath.FullPath);

            // Only NoSuchKey becomes FSDataNotFoundException; any other S3 error is rethrown.
            if (ex.ErrorCode.Equals(FileNotFoundErrorCode))
            {
                throw new FSDataNotFoundException(string.Format(Localizable.Messages.FileP0NotFoundOrUnavailable.Text, platformSpecificPath), ex);
            }

            throw ex;
        }
    }

    private void FolderCreatePrecheck(string folder, IFSConnection connection)
    {
        // A root-level folder would be a bucket. It is refused with a plain Exception, not an
        // FSException.
        if (CloudHelper.IsRoot(folder) && connection as FSConnectionAmazonS3 != null)
        {
            throw new Exception(Localizable.Strings.CreationOfBucketsIsntAllowed);
        }
    }

    /// <summary>
    /// An empty prefix would list the whole bucket, but each caller passes the container's own
    /// Path. FetchOwner is set because OnCreateItem reads Owner.DisplayName.
    /// </summary>
    private List<S3Object> GetItemsList(FSConnectionAmazonS3 conn, ContainerAndPath bucketAndPath, string prefix = "")
    {
        var request = new ListObjectsV2Request()
        {
            BucketName = bucketAndPath.Container,
            FetchOwner = true,
            Prefix = prefix
        };

        var objects = new List<S3Object>();

        conn.UpdateRegion(bucketAndPath.Container);
        ListObjectsV2Response result;

        do
        {
            // Pages repeat while IsTruncated is true, and each NextContinuationToken feeds the
            // next request. For example, 2500 keys arrive in pages of at most 1000, and a null
            // IsTruncated also ends the loop.
            result = AsyncHelpers.RunAndResult(() => conn.S3Client.ListObjectsV2Async(request));

            // A null object list for a page adds nothing.
            if(result.S3Objects is not null)
                objects.AddRange(result.S3Objects);

            request.ContinuationToken = result.NextContinuationToken;
        } while (result.IsTruncated is true);

        return objects;
    }

    /// <summary>
    /// Yields items lazily. For folder "docs", the key "docs/a/b.txt" loses the folder and one
    /// separator to give "a/b.txt", which is split into "a" and "b.txt". The same directories list
    /// is passed to every CreateItemList call.
    /// </summary>
    protected IEnumerable<FSItem> GetItemsInFolder(List<S3Object> objects, IFSConnection connection,
                                                   string folder, ListOptions options)
    {
        var directories = new List<FSItem>();

        foreach (var obj in objects)
        {
            var path = obj?.Key;

            if (CheckIfPathsNotEmpty(path, folder))
            {
                if (CheckPathNotInFolder(path, folder)) continue;

                path = path.Substring(folder.Length + 1);

                // The folder's own key, such as "docs/", leaves an empty remainder and is skipped.
                if (string.IsNullOrEmpty(path)) continue;
            }

            var parts = path?.Split('/');

            // A key whose first part is empty, such as one that begins with '/', is listed only
            // when IncludeRoot is set.
            if (!string.IsNullOrEmpty(parts?[0]) || options.IncludeRoot)
            {
                var items = CreateItemList(obj, path, parts, connection, options.Recursive, directories);
            
                foreach (var item in items)
                {
                    yield return item;
                }
            }
        }
    }

    protected override FSItem OnCreateItem(object obj, IFSConnection connection, string key = "", bool isDirectory = false,
                                           string container = "")
    {
        var item = obj as S3Object;
        var rootPath = CloudPath.Join(UriPath.STR_Prot_Cp, connection.SharedConnectionName);
        // FullName joins the protocol root, the connection name, the bucket and the key; Directory
        // is the parent of that platform path.
        var path = CloudPath.ConvertToPlatformPath(CloudPath.Join(rootPath, item.BucketName, item.Key));
        // The name is the last segment of the key unless the caller passes key.
        var itemKey = string.IsNullOrEmpty(key) ? FilePath.GetFileName(item.Key) : key;

        // S3 supplies only LastModified, so it fills the update, creation and access times; a
        // missing value becomes default(DateTime), and a missing Size becomes 0. Folders get no
        // extension.
        return new FSItem
        {
            Name = itemKey,
            Length = item.Size ?? 0,
            FullName = path,
            UpdateDtTm = item.LastModified ?? default,
            Directory = Path.GetDirectoryName(path),
            IsDirectory = isDirectory,
            Owner = item.Owner.DisplayName,
            CreationTime = item.LastModified ?? default,
            LastAccessTime = item.LastModified ?? default,
            Extension = isDirectory ? null : FilePath.GetExtension(itemKey)
        };
    }
}
