/*
 * Dropbox provider built on FSFileProviderCloudBase; OnCreateConnection supplies an
 * FSConnectionDropbox. Its store operations throw NotImplementedException. The base's
 * OnDeleteFile, OnCopy and OnUpload invalidate TenantContext.FilesCache entries before calling
 * them, so those entries are cleared before the exception surfaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.DataContracts;

namespace Selmerel.Core.Files;

public class FSFileProviderDropbox : FSFileProviderCloudBase
{
    public override FSProviderType ProviderType => FSProviderType.Dropbox;

    protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
    {
        return new FSConnectionDropbox(connectInfo);
    }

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
    /// OnGetList and OnGetItem are overridden directly, so neither the base's GetItems-and-filter
    /// path nor its parent-folder lookup is used for this provider.
    /// </summary>
    protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
    {
        throw new NotImplementedException();
    }

    public override void UploadItem(IFSConnection connection, ContainerAndPath bucketAndPath, System.IO.Stream reader)
    {
        throw new NotImplementedException();
    }

    public override void DownloadItem(IFSConnection connection, ContainerAndPath bucketAndPath, System.IO.Stream writer)
    {
        throw new NotImplementedException();
    }

    protected override FSItem OnGetItem(IFSConnection connection, string path)
    {
        throw new NotImplementedException();
    }

    protected override void OnCreateFolder(IFSConnection connection, string folderPath)
    {
        throw new NotImplementedException();
    }
}
