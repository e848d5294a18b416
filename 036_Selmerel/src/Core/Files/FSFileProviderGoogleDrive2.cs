/*
 * Works with Google Drive through the Drive v3 DriveService held by the connection. The connection
 * constructor runs the web authorization broker synchronously and builds the service, and the
 * operations then cast to this connection to reach Service. Drive addresses items by id, so most
 * operations first resolve a slash-separated path with NavigateToFile or NavigateToFolder. These
 * query by name and use Verify to check the path's other segment names against the results.
 * Listing pages through results using the next-page token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Download;
using Google.Apis.Services;
using Selmerel.Localization;
using File = Google.Apis.Drive.v3.Data.File;

namespace Selmerel.Core.Files;

public class FSConnectionGoogleDrive2 : FSConnectionBase
{
    #region Fields

    private const string GoodleDriveAppKey = "YOUR_GOOGLE_DRIVE_CLIENT_ID";

    private const string GoogleDriveAppSecret = "YOUR_GOOGLE_DRIVE_CLIENT_SECRET";

    public DriveService Service;

    /// <summary>
    /// Both the per-file scope and the full Drive scope are requested.
    /// </summary>
    private static readonly string[] Scopes = 
        [DriveService.Scope.DriveFile, DriveService.Scope.Drive];

    #endregion

    #region Construction

    public FSConnectionGoogleDrive2(FtpConnectInfo info) : base(info)
    {
        // Runs the async setup synchronously, because a constructor cannot await. Service is set
        // once this returns.
        var result = AsyncHelpers.Run<bool>(InitializeConnection, default).Result;
    }

    private async Task<bool> InitializeConnection()
    {
        // The broker may ask for consent interactively. The credential is stored under the user id
        // 'user' in the broker's data store.
        var credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
            new ClientSecrets {ClientId = GoodleDriveAppKey, ClientSecret = GoogleDriveAppSecret}, Scopes, "user", System.Threading.CancellationToken.None
        );

        Service = new DriveService(new BaseClientService.Initializer
        {
            HttpClientInitializer = credential,
            ApplicationName = "Lorlavia"
        });
        return true;
    }

    #endregion

    #region Overrides

    public override void TestConnection()
    {
    }

    #endregion
}

public class FSFileProviderGoogleDrive2 : FSFileProviderCloudBase
{
    public override FSProviderType ProviderType => FSProviderType.GoogleDrive;

    protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
    {
        return new FSConnectionGoogleDrive2(connectInfo);
    }

    protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
    {
        var conn = (FSConnectionGoogleDrive2)connection;
        var request = conn.Service.Files.List();
        var folderId = string.Empty;

        // The root, given as empty or '/', is queried through the 'root' alias. Trashed items are
        // excluded at both levels.
        if (options.FolderPath == "/" || string.IsNullOrEmpty(options.FolderPath))
        {
            request.Q = "'root' in parents and trashed = false";
        }
        else
        {
            // get folder id
            var folder = NavigateToFolder(connection, options.FolderPath);
            if (folder == null)
            {
                // A folder path that NavigateToFolder cannot resolve raises
                // DirectoryNotFoundException.
                throw new DirectoryNotFoundException(options.FolderPath);
            }
            folderId = folder.Id;
            request.Q = "'" + folderId + "' in parents and trashed = false";
            // Only id, name and mimeType are requested, and CreateItem reads nothing beyond name
            // and mimeType.
            request.Fields = "nextPageToken, files(id, name, mimeType)";
        }

        // Each page is yielded as it arrives. The loop ends when Drive returns no next-page token.
        do
        {
            var result = request.Execute();

            foreach (var file in result.Files)
            {
                yield return CreateItem(file);
            }

            request.PageToken = result.NextPageToken;
        } while (!string.IsNullOrEmpty(request.PageToken));
    }

    public override void DownloadItem(IFSConnection connection, ContainerAndPath bp, Stream writer)
    {
        var service = ((FSConnectionGoogleDrive2)connection).Service;
        var file = NavigateToFile(connection, bp.FullPath);
        if (file == null)
        {
            throw new FSDataNotFoundException(string.Format(Localizable.Messages.FileP0NotFoundOrUnavailable.Text, bp.FullPath), null);
        }

        var progress = service.Files.Get(file.Id).DownloadWithStatus(writer);
        // A Failed download status becomes an IOException that carries the library's exception.
        if (progress.Status == DownloadStatus.Failed)
        {
            throw new IOException("Download failed: " + bp.FullPath, progress.Exception);
        }
    }

    public override void UploadItem(IFSConnection connection, ContainerAndPath bp, Stream reader)
    {
        var service = ((FSConnectionGoogleDrive2)connection).Service;

        // Only the name from bp.File is sent, with no parent folder.
        var fileMetaData = new File {Name = bp.File};

        var request = service.Files.Create(fileMetaData, reader, "image/jpeg");
        request.Fields = "id";
        request.Upload();
    }

    protected override void DeleteFile(IFSConnection connection, ContainerAndPath bp)
    {
        var service = ((FSConnectionGoogleDrive2)connection).Service;
        // The file is resolved by path first and then deleted by its id.
        var file = NavigateToFile(connection, bp.FullPath);

        service.Files.Delete(file.Id).Execute();
    }

    /// <summary>
    /// Drive removes a folder together with everything in it, whatever recursive says.
    /// </summary>
    protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bp, bool recursive)
    {
        var service = ((FSConnectionGoogleDrive2)connection).Service;
        var folder = NavigateToFolder(connection, bp.FullPath);

        service.Files.Delete(folder.Id).Execute();
    }

    /// <summary>
    /// The copy takes the target's file name; like an upload, it is placed at the Drive root.
    /// </summary>
    protected override void CopyItem(IFSConnection connection, ContainerAndPath bpSource, ContainerAndPath bpTarget,
        bool overWrite = false)
    {
        var service = ((FSConnectionGoogleDrive2)connection).Service;
        var file = NavigateToFile(connection, bpSource.FullPath);

        service.Files.Copy(new File {Name = bpTarget.File}, file.Id).Execute();
    }

    /// <summary>
    /// Renames in place: only the last segment of newPath is used.
    /// </summary>
    protected override void OnRename(IFSConnection connection, string path, string newPath)
    {
        var service = ((FSConnectionGoogleDrive2)connection).Service;
        var item = CloudHelper.IsDirectory(path) ? NavigateToFolder(connection, path) : NavigateToFile(connection, path);

        service.Files.Update(new File {Name = FilePath.GetFileName(RemoveLastCharIfFolder(newPath))}, item.Id).Execute();
    }

    /// <summary>
    /// Like an upload, the folder is created at the Drive root.
    /// </summary>
    protected override void OnCreateFolder(IFSConnection connection, string folderPath)
    {
        var service = ((FSConnectionGoogleDrive2)connection).Service;
        var folder = new File
        {
            Name = FilePath.GetFileName(RemoveLastCharIfFolder(folderPath)),
            MimeType = "application/vnd.google-apps.folder"
        };

        service.Files.Create(folder).Execute();
    }

    /// <summary>
    /// Only the name and the directory flag are filled in. A folder is recognized by the Drive
    /// folder MIME type.
    /// </summary>
    private FSItem CreateItem(File file)
    {
        return new FSItem
        {
            Name = file.Name,
            IsDirectory = file.MimeType == "application/vnd.google-apps.folder",
        };
    }

    /// <summary>
    /// Backslashes are escaped before quotes, so the backslashes added for quotes are not doubled.
    /// For example, O'Brien becomes O\'Brien and a\b becomes a\\b. A null value stays null.
    /// </summary>
    private static string EscapeQueryValue(string value)
    {
        return value?.Replace("\\", "\\\\").Replace("'", "\\'");
    }

    /// <summary>
    /// Queries every item with the file's name plus every folder. It returns the first result named
    /// like the last path segment whose earlier segments pass Verify, or null if none does.
    /// </summary>
    private File NavigateToFile(IFSConnection connection, string filePath)
    {
        var conn = (FSConnectionGoogleDrive2)connection;
        var request = conn.Service.Files.List();
        request.Q = "name = '" + EscapeQueryValue(FilePath.GetFileName(filePath)) + "' or mimeType = 'application/vnd.google-apps.folder'";
        request.Fields = "files(id, name)";

        var result = request.Execute();

        // Example: '/a/b/c.txt' splits into ['', 'a', 'b', 'c.txt']. Verify starts at index 2
        // ('b') and stops at 1, so in this example only 'b' is checked.
        var tokens = filePath.Split('/');

        for (var i = 0; i < result.Files.Count; i++)
        {
            if (tokens[tokens.Length - 1] == result.Files[i].Name &&
                Verify(result.Files, tokens, tokens.Length - 2))
            {
                return result.Files[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Expects a folder path ending in '/'. The last character is dropped before taking the name,
    /// and tokens[Length-2] is the folder name. For '/a/b/', the tokens are ['', 'a', 'b', ''], the
    /// name is 'b', and Verify starts at 1, which returns true at once.
    /// </summary>
    private File NavigateToFolder(IFSConnection connection, string filePath)
    {
        var conn = (FSConnectionGoogleDrive2)connection;
        var request = conn.Service.Files.List();
        request.Q = "name = '" + EscapeQueryValue(FilePath.GetFileName(filePath.Substring(0, filePath.Length - 1))) + "' or mimeType = 'application/vnd.google-apps.folder'";
        request.Fields = "files(id, name)";


        var result = request.Execute();
        var tokens = filePath.Split('/');

        for (var i = 0; i < result.Files.Count; i++)
        {
            if (tokens[tokens.Length - 2] == result.Files[i].Name &&
                Verify(result.Files, tokens, tokens.Length - 3))
            {
                return result.Files[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Walks down from index, requiring each segment name to appear somewhere in files, and returns
    /// true once index reaches 1 or lower. Segments 0 and 1 are never checked, and only presence in
    /// the result list is tested, not parent links.
    /// </summary>
    private bool Verify(IList<File> files, string[] tokens, int index)
    {
        if (index <= 1)
        {
            return true;
        }

        for (var i = 0; i < files.Count; i++)
        {
            if (tokens[index] == files[i].Name)
            {
                return Verify(files, tokens, index = index - 1);
            }
        }

        return false;
    }
}
