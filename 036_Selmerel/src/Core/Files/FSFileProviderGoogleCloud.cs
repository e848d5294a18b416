/*
 * Implements the file-provider operations for Google Cloud Storage on top of the StorageClient
 * held by the connection. GetBucketAndPath splits a path into a bucket and an object name. At the
 * root the listing shows buckets; below it, objects are listed by name prefix and turned into
 * FSItems relative to the folder. Folders are empty objects with a folder content type. Renames
 * copy each object and then delete the source. The operations cast the connection to
 * FSConnectionGoogleCloudStorage, so it must have come from OnCreateConnection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Localization;
using Google;
using Google.Api.Gax;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Services;
using Google.Apis.Storage.v1;
using Google.Apis.Storage.v1.Data;
using Google.Cloud.Storage.V1;
using Object = Google.Apis.Storage.v1.Data.Object;

namespace Selmerel.Core.Files;

public class FSFileProviderGoogleCloud : FSFileProviderCloudBase
{
    public override FSProviderType ProviderType => FSProviderType.GoogleCloudStorage;
    public override bool CanRenameRootFolders => false;

    /// <summary>
    /// Rejects settings that lack the field each sign-in method needs before any connection is
    /// made. Service account needs the key file path, OAuth needs the access token, and bearer
    /// token needs the project id plus both tokens. Other methods are not checked.
    /// </summary>
    public override void CheckForEmptyCredential(FtpConnectInfo connectInfo)
    {
        //1st condition
        var isServiceAccountCredentialEmpty =
            connectInfo.Authentication.AuthenticationMethod == AuthenticationMethod.ServiceAccount
            && string.IsNullOrEmpty(connectInfo.Authentication.FilePath);

        //2nd condition
        var isApplicationCredentialsFileNotUploaded =
            connectInfo.Authentication.AuthenticationMethod == AuthenticationMethod.OauthV2
            && string.IsNullOrEmpty(connectInfo.Authentication.AccessToken);

        //3rd condition
        var isAccessTokenInputEmpty =
            connectInfo.Authentication.AuthenticationMethod == AuthenticationMethod.BearerToken
            && (string.IsNullOrEmpty(connectInfo.Authentication.ProjectId)
                || string.IsNullOrEmpty(connectInfo.Authentication.AccessToken)
                || string.IsNullOrEmpty(connectInfo.Authentication.RefreshToken));

        if (isServiceAccountCredentialEmpty || isApplicationCredentialsFileNotUploaded || isAccessTokenInputEmpty)
        {
            throw new FSException(Localizable.Messages.PleaseProvideRequiredCredentials.Text);
        }
    }

    /// <summary>
    /// Example: OauthV2 with consumer key 'k' and project 'p' gives 'GoogleCloudStorage: OauthV2-k,
    /// p'. Without a consumer key, the 'k, ' part is left out.
    /// </summary>
    public override string BuildString(FtpConnectInfo connectInfo)
    {
        var consumerKey = !string.IsNullOrEmpty(connectInfo.Authentication.ConsumerKey.Value)
            ? connectInfo.Authentication.ConsumerKey.Value + ", "
            : string.Empty;

        return $"{ProviderType}: {connectInfo.Authentication.AuthenticationMethod}-{consumerKey}{connectInfo.Authentication.ProjectId}";
    }


    /// <summary>
    /// Chooses the connection variant from the authentication method. Any other method gets the
    /// base type, whose client stays unset.
    /// </summary>
    protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
    {
        if (connectInfo.Authentication.AuthenticationMethod == AuthenticationMethod.ServiceAccount)
        {
            return new FSConnectionGoogleCloudStorageServiceAccount(connectInfo);
        }

        if (connectInfo.Authentication.AuthenticationMethod == AuthenticationMethod.BearerToken)
        {
            return new FSConnectionGoogleCloudStorageAccessToken(connectInfo);
        }

        if (connectInfo.Authentication.AuthenticationMethod == AuthenticationMethod.OauthV2)
        {
            return new FSConnectionGoogleCloudStoragOAuthAccount(connectInfo);
        }


        return new FSConnectionGoogleCloudStorage(connectInfo);
    }


    /// <summary>
    /// Copies one object on the server, possibly into another bucket, with default copy options.
    /// </summary>
    protected override void CopyItem(IFSConnection connection, ContainerAndPath bucketAndPathSource,
        ContainerAndPath bucketAndPathTarget, bool overWrite = false)
    {
        var conn = (FSConnectionGoogleCloudStorage)connection;
        conn.Client.CopyObject(bucketAndPathSource.Container, bucketAndPathSource.Path, bucketAndPathTarget.Container,
            bucketAndPathTarget.Path, null);
    }

    /// <summary>
    /// Deletes each object listed under the path prefix, one request per object, without reading
    /// recursive.
    /// </summary>
    protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bucketAndPath, bool recursive)
    {
        var conn = (FSConnectionGoogleCloudStorage)connection;
        // The listing is paged lazily while the loop below runs.
        var objects = conn.Client.ListObjects(bucketAndPath.Container, bucketAndPath.Path);

        foreach (var item in objects)
        {
            conn.Client.DeleteObject(item.Bucket, item.Name);
        }
    }

    protected override void DeleteFile(IFSConnection connection, ContainerAndPath bucketAndPath)
    {
        var conn = (FSConnectionGoogleCloudStorage)connection;
        conn.Client.DeleteObject(bucketAndPath.Container, bucketAndPath.Path);
    }

    /// <summary>
    /// Any failure during the download, not only a missing object, surfaces as
    /// FSDataNotFoundException.
    /// </summary>
    public override void DownloadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream writer)
    {
        var conn = (FSConnectionGoogleCloudStorage)connection;
        try
        {
            conn.Client.DownloadObject(bucketAndPath.Container, bucketAndPath.Path, writer);
        }
        catch (Exception exc)
        {
            throw new FSDataNotFoundException(exc.Message, exc);
        }
    }


    protected override void OnCreateFolder(IFSConnection connection, string folderPath)
    {
        var conn = (FSConnectionGoogleCloudStorage)connection;
        var bucketAndPath = GetBucketAndPath(folderPath);

        try
        {
            // The folder counts as existing if any object shares its prefix. Otherwise an empty
            // object with the folder content type is uploaded to represent it.
            if (!conn.Client.ListObjects(bucketAndPath.Container, bucketAndPath.Path).Any())
                conn.Client.UploadObject(
                    bucketAndPath.Container,
                    bucketAndPath.Path,
                    "application/vnd.google-apps.folder",
                    new MemoryStream());
            else
            {
                // For a path ending in a separator, GetParent drops only that separator, so the
                // folder's own name appears in the message. This FSException is then caught by the
                // general handler below and rewrapped with the same message.
                throw new FSException(string.Format(Localizable.Messages.FolderP0AlreadyExists.Text,
                    Directory.GetParent(bucketAndPath.FullPath).Name));
            }
        }
        catch (GoogleApiException exc)
        {
            throw new FSException(exc.Error.Message, exc);
        }
        catch (Exception exc)
        {
            throw new FSException(exc.Message, exc);
        }
    }

    protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
    {
        var conn = (FSConnectionGoogleCloudStorage)connection;
        // The folder path is normalized before the root test and the prefix handling.
        options.FolderPath = RemoveLastCharIfFolder(options.FolderPath);

        IEnumerable<FSItem> itemsList;

        // At the root the entries are buckets, built by the base class's GetContainersItem.
        if (CloudHelper.IsRoot(options.FolderPath))
        {
            itemsList = GetContainersItem(connection, options);
        }
        else
        {
            try
            {
                //convert given path to bucketAndPath object that contains container/bucket and path
                var bucketAndPath = GetBucketAndPath(options.FolderPath);
                // GetItemsList reads the whole listing eagerly, so listing errors are raised
                // inside this try. The listing covers all levels under the prefix, and
                // GetItemsInFolder then reduces it to this folder's view.
                var cloudItemsList = GetItemsList(conn, bucketAndPath, bucketAndPath.Path);
                itemsList = GetItemsInFolder(cloudItemsList, connection, bucketAndPath.Path, options);
            }
            catch (GoogleApiException exc)
            {
                throw new FSException(exc.Error.Message, exc);
            }
            catch (TokenResponseException exc)
            {
                throw new FSException(exc.Error.ErrorDescription, exc);
            }
        }

        // This method is an iterator, so filtering runs lazily as the caller enumerates. Each item
        // must match the wildcard pattern and pass the remaining list options.
        foreach (var fsItem in itemsList)
        {
            if (!CloudHelper.MatchesWildcard(fsItem.Name, options.Pattern))
                continue;

            if (!options.CheckListOptions(fsItem))
                continue;

            yield return fsItem;
        }
    }

    /// <summary>
    /// Turns full object names into names relative to the folder and passes each one to
    /// CreateItemList. The same directories list is passed to every call.
    /// </summary>
    private IEnumerable<FSItem> GetItemsInFolder(IEnumerable<Object> gcpItems,
        IFSConnection connection, string path, ListOptions options)
    {
        var directories = new List<FSItem>();

        foreach (var gcpItem in gcpItems)
        {
            var db = gcpItem?.Name;
            // Strips the folder prefix plus one separator: with path 'docs', the name
            // 'docs/a/b.txt' becomes 'a/b.txt'. Names outside the folder are skipped.
            if (CheckIfPathsNotEmpty(db, path))
            {
                if (CheckPathNotInFolder(db, path))
                    continue;

                db = db.Substring(path.Length + 1);
            }

            // tokens[0] is the first segment below the folder. The folder's own marker 'docs/'
            // reduces to an empty name and is dropped unless IncludeRoot is set.
            var tokens = db?.Split('/');

            if (string.IsNullOrEmpty(tokens?[0]) && !options.IncludeRoot) continue;

            var filteredItem = CreateItemList(gcpItem, db, tokens, connection, options.Recursive, directories);

            foreach (var item in filteredItem)
            {
                yield return item;
            }
        }
    }

    protected override FSItem CreateItem(object obj, IFSConnection connection, string key = "", bool isDirectory = false,
        string container = "")
    {
        var file = (Object)obj;
        // FullName is protocol, connection name, bucket and object name joined, with backslashes.
        // For example, bucket 'b' and object 'x/y.txt' end in '\b\x\y.txt'.
        var baseName = CloudPath.Join(UriPath.STR_Prot_Cp, connection.SharedConnectionName);
        var directory = CloudPath.Join(baseName, file.Bucket, file.Name);

        // For a directory, the trailing separator is removed before GetDirectoryName, so the
        // parent is returned rather than the folder itself. The update, creation and access times
        // all take the object's creation time.
        var fsItem = new FSItem
        {
            Name = key,
            Length = (long)file.Size,
            FullName = directory.Replace('/', '\\'),
            Directory = isDirectory ? Path.GetDirectoryName(
                StringExtensionMethods.RemoveLastChar(directory.Replace('/', '\\'))) :
                Path.GetDirectoryName(directory.Replace('/', '\\')),
            UpdateDtTm = file.TimeCreated.Value,
            IsDirectory = isDirectory,
            CreationTime = file.TimeCreated.Value,
            LastAccessTime = file.TimeCreated.Value,
            Extension = !isDirectory ? FilePath.GetExtension(key) : null
        };

        return fsItem;
    }

    /// <summary>
    /// Reads the full listing for the prefix into a list, so every page is fetched before
    /// returning. Both callers pass the bucket path in place of the default '/'.
    /// </summary>
    private List<Object?> GetItemsList(FSConnectionGoogleCloudStorage conn, ContainerAndPath bucketAndPath,
        string prefix = "/")
    {
        var storageObjects = conn.Client.ListObjects(bucketAndPath.Container, prefix);

        var cloudItemsList = new List<Object?>();

        foreach (var gcpItem in storageObjects)
        {
            cloudItemsList.Add(gcpItem);
        }

        return cloudItemsList;
    }

    /// <summary>
    /// Returns the bucket names of the connection's project, which form the root level.
    /// </summary>
    protected override string[] GetContainersList(IFSConnection connection)
    {
        var conn = (FSConnectionGoogleCloudStorage)connection;

        var storageObjects = conn.Client.ListBuckets(conn.ProjectId);

        var containers = new List<string>();

        foreach (var obj in storageObjects)
        {
            containers.Add(obj.Name);
        }

        // return container names
        return containers.ToArray();
    }

    protected override void OnRename(IFSConnection connection, string path, string newPath)
    {
        var conn = (FSConnectionGoogleCloudStorage)connection;
        var bucketAndPathSource = GetBucketAndPath(path);
        var bucketAndPathTarget = GetBucketAndPath(newPath);

        // An empty object path means the source or the target is a bucket itself, and buckets
        // cannot be renamed.
        if (string.IsNullOrEmpty(bucketAndPathSource.Path) || string.IsNullOrEmpty(bucketAndPathTarget.Path))
        {
            throw new FSException(Localizable.Strings.CannotRenameABucket);
        }

        // Whether the source is a folder is decided by CloudHelper.IsDirectory on the source path.
        if (CloudHelper.IsDirectory(path))
        {
            RenameFolder(conn, bucketAndPathSource, bucketAndPathTarget);
        }
        else
        {
            RenameFile(connection, bucketAndPathSource, bucketAndPathTarget);
        }
    }

    /// <summary>
    /// Copy, then delete. If the copy fails the source is untouched; if the delete fails, both
    /// objects remain.
    /// </summary>
    private void RenameFile(IFSConnection connection, ContainerAndPath bucketAndPathSource,
        ContainerAndPath bucketAndPathTarget)
    {
        var conn = (FSConnectionGoogleCloudStorage)connection;
        CopyItem(connection, bucketAndPathSource, bucketAndPathTarget);
        DeleteFile(conn, bucketAndPathSource);
    }

    private void RenameFolder(FSConnectionGoogleCloudStorage conn, ContainerAndPath bucketAndPathSource,
        ContainerAndPath bucketAndPathTarget)
    {
        // All objects under the old prefix are read into a list before any copy, so objects
        // created by the loop are not visited again.
        var items = GetItemsList(conn, bucketAndPathSource, bucketAndPathSource.Path);
        var path = bucketAndPathSource.Path;
        var newPath = bucketAndPathTarget.Path;

        foreach (var obj in items)
        {
            // Only the leading old path in the name is swapped for the new one.
            bucketAndPathTarget.Path = newPath + obj.Name.Substring(path.Length);
            // The same two ContainerAndPath objects are changed on each pass, so the caller's
            // instances end up holding the last object's paths. For example, 'old/' to 'new/'
            // turns 'old/x/a.txt' into 'new/x/a.txt'.
            bucketAndPathSource.Path = obj.Name;
            CopyItem(conn, bucketAndPathSource, bucketAndPathTarget);
            DeleteFile(conn, bucketAndPathSource);
        }
    }

    /// <summary>
    /// The incoming stream is disposed whether or not the upload succeeds. A null content type is
    /// passed to the library.
    /// </summary>
    public override void UploadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream reader)
    {
        var conn = (FSConnectionGoogleCloudStorage)connection;
        try
        {
            using (reader)
            {
                conn.Client.UploadObject(bucketAndPath.Container, bucketAndPath.Path, null, reader);
            }
        }
        catch (Exception exc)
        {
            // The error is rethrown as an FSException with newlines replaced by spaces and no
            // inner exception.
            throw new FSException(exc.Message.Replace('\n', ' '));
        }
    }
}
