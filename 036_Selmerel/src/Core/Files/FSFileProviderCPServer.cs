/*
 * Sends each file operation of the CPServer provider to a remote server rather than touching
 * storage itself. Each override fills a dictionary of named parameters and builds the endpoint
 * address from an operation name through UriTemplates.BuildUri. It then hands both to the
 * connection's Helper, together with that connection's ServerConnectionProperties. Connections
 * come from OnCreateConnection as FSConnectionCPServer, and every call casts to that type, so a
 * connection of any other type raises InvalidCastException. Path normalization runs locally in
 * RectifyPath, and DirectoryExists turns not-found failures into false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.DataContracts;
using Selmerel.Localization;

using Selmerel.Core.Files;

namespace Selmerel.Core.Files;

/// <summary>
/// This is the implementation of the CloudPortal's Managed File Transfer solution's server.
/// </summary>
public class FSFileProviderCPServer : FSProvider
{
    /// <summary>
    /// Gets the type of the provider.
    /// </summary>
    public override FSProviderType ProviderType => FSProviderType.CPServer;

    /// <summary>
    /// Invoked when copying a file from source to target.
    /// </summary>
    protected override void OnCopy(IFSConnection sourceConnection, string sourcePath, string targetPath, bool overWrite = false)
    {
        // The source path travels as TargetFilePath and the target as TargetDestinationPath, the
        // same keys OnRename uses; the cast is applied to the source connection.
        var parameters = new Dictionary<string, object>();
        parameters.Add("TargetFilePath", sourcePath);
        parameters.Add("TargetDestinationPath", targetPath);

        var url = UriTemplates.BuildUri("CopyFile");
        ((FSConnectionCPServer)sourceConnection).Helper.PostFileAction(url,  parameters, ((FSConnectionCPServer)sourceConnection).ServerConnectionProperties);
    }

    /// <summary>
    /// Returns a new server connection object.
    /// </summary>
    protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
    {
        return new FSConnectionCPServer(connectInfo);
    }

    protected override void OnCreateFolder(IFSConnection connection, string folderPath)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("TargetDestinationPath", folderPath);
        var url = UriTemplates.BuildUri("CreateFolder");

        ((FSConnectionCPServer)connection).Helper.PostFileAction(url,  parameters, ((FSConnectionCPServer)connection).ServerConnectionProperties);
    }

    protected override void OnDownload(IFSConnection connection, System.IO.Stream writer, string remotePath)
    {
        // Blocks the calling thread until the stream download finishes; GetAwaiter().GetResult()
        // rethrows a failure as its original exception rather than wrapped in an
        // AggregateException.
        var parameters = new Dictionary<string, object>();
        parameters.Add("TargetFilePath", remotePath);
        var url = UriTemplates.BuildUri("DownloadFile");

        ((FSConnectionCPServer)connection).Helper.GetFileByStream(url, writer, ((FSConnectionCPServer)connection).ServerConnectionProperties, parameters).GetAwaiter().GetResult();
    }

    protected override FSItem OnGetItem(IFSConnection connection, string path)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("TargetFilePath", path);
        // Lookups and listings also send SharedConnectionName and RootPath, which none of the
        // write operations here include.
        parameters.Add("SharedConnectionName", connection.SharedConnectionName);
        parameters.Add("RootPath", connection.ConnectInfo.RootPath);

        var url = UriTemplates.BuildUri("GetFileItem");

        return ((FSConnectionCPServer)connection).Helper.Get<FSItem>(url, ((FSConnectionCPServer)connection).ServerConnectionProperties, parameters);
    }

    protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("SharedConnectionName", connection.SharedConnectionName);
        parameters.Add("RootPath", connection.ConnectInfo.RootPath);

        var url = UriTemplates.BuildUri("GetFileList");
        
        // ListOptions is passed to Post as its own argument, separate from the named parameters,
        // and the response is read back as a sequence of FSItem.
        return ((FSConnectionCPServer)connection).Helper.Post<IEnumerable<FSItem>, ListOptions>(url, ((FSConnectionCPServer)connection).ServerConnectionProperties, options, parameters);
    }

    protected override void OnRename(IFSConnection connection, string path, string newPath)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("TargetFilePath", path);
        parameters.Add("TargetDestinationPath", newPath);

        var url = UriTemplates.BuildUri("RenameFile");
        ((FSConnectionCPServer)connection).Helper.PostFileAction(url,  parameters, ((FSConnectionCPServer)connection).ServerConnectionProperties);
    }

    protected override void OnUpload(IFSConnection connection, System.IO.Stream reader, string remotePath)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("TargetFilePath", remotePath);
        var url = UriTemplates.BuildUri("UploadFile");

        ((FSConnectionCPServer)connection).Helper.PostFileStream(url, reader, ((FSConnectionCPServer)connection).ServerConnectionProperties, parameters);
    }

    protected override void OnDeleteDirectory(IFSConnection connection, string path, bool recursive = false)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("TargetFilePath", path);
        // bool.ToString() sends the flag as the text "True" or "False".
        parameters.Add("RecursiveAction", recursive.ToString());

        var url = UriTemplates.BuildUri("DeleteFolder");
        ((FSConnectionCPServer)connection).Helper.DeleteFileAction(url,  parameters, ((FSConnectionCPServer)connection).ServerConnectionProperties);
    }

    protected override void OnDeleteFile(IFSConnection connection, string path)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("TargetFilePath", path);

        var url = UriTemplates.BuildUri("DeleteFile");
        ((FSConnectionCPServer)connection).Helper.DeleteFileAction(url,  parameters, ((FSConnectionCPServer)connection).ServerConnectionProperties);
    }

    public override void CheckForEmptyCredential(FtpConnectInfo connectInfo)
    {
        // Throws FSException with the localized required-credentials message when the access token
        // or the URL is null or empty; Authentication itself must not be null, or this check
        // throws NullReferenceException.
        if (String.IsNullOrEmpty(connectInfo.Authentication.AccessToken) || String.IsNullOrEmpty(connectInfo.Url) ||
            String.IsNullOrEmpty(connectInfo.Port.ToString()))
        {
            throw new FSException(Localizable.Messages.PleaseProvideRequiredCredentials.Text);
        }
    }

    public override string RectifyPath(string path, PathType pathType)
    {
        // A lone separator of either kind is the root and always comes back as "/".
        if (path is CloudConstants.BackSlashString or CloudConstants.ForwardSlashString)
        {
            return CloudConstants.ForwardSlashString;
        }

        //Default behavior for UNC paths
        if (path.IsUnc())
        {
            // UNC paths return before the slash swap below, so they keep their backslashes.
            return path;
        }

        // Example: docs\report.txt becomes docs/report.txt.
        path = path.Replace('\\', '/');

        switch (pathType)
        {
            // For a file, a path that IsDirectory reports as a folder loses its last character.
            // For a folder, '/' is appended when IsDirectory is false, so "docs" becomes "docs/".
            // Any other path type passes through unchanged.
            case PathType.File when path.IsDirectory():
                path = path.Substring(0, path.Length - 1);
                break;
            case PathType.Folder:
            {
                if (!path.IsDirectory())
                {
                    path += '/';
                }

                break;
            }
        }

        return path;
    }

    public override bool DirectoryExists(IFSConnection connection, string path)
    {
        try
        {
            // The path goes through AddPrefix for this connection first, because OnGetItem sends
            // whatever path it receives straight to the server.
            path = AddPrefix(path, connection);
            return OnGetItem(connection, path) != null;
        }
        catch (DirectoryNotFoundException)
        {
            return false;
        }
        catch (FSException ex)
        {
            // Only the FolderNotFound code means absent; any other FSException, and any exception
            // type not caught here, reaches the caller.
            if (ex.ErrorCode == ErrorCode.FolderNotFound)
            {
                return false;
            }
            else
            {
                throw;
            }
        }
        
    }
}
