/*
 * Presents resource catalog artifacts from a transfer server proxy as a file source. Listing turns
 * each artifact the server returns into an FSItem. Downloading writes an artifact's XML, encoded
 * as bytes, to the caller's stream. The proxy is looked up again on every use of Server: on the
 * server side from the instance for the current tenant, otherwise from the client's current
 * server. Paths are used exactly as given, with no prefix and no rectifying.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Selmerel.Core.Files
{
    public class FSProviderCatalog : FSProvider
    {
        protected override bool ShouldRectifyPath => false;
        public override FSProviderType ProviderType => FSProviderType.ResourceCatalog;

        /// <summary>
        /// When no instance is found for the tenant name, the null-conditional makes Server null.
        /// </summary>
        private ITransferServerProxy Server => JaldaLinContext.IsServer
            ? JaldaLinContext.GetInstance(TenantContext.TenantName)?.Proxy
            : JaldaLinContext.Client.Servers.Current;

        protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
        {
            return new FSConnectionResourceCatalog(connectInfo);
        }

        protected override void OnDeleteDirectory(IFSConnection connection, string path, bool recursive = false)
        {

        }

        protected override void OnDeleteFile(IFSConnection connection, string path)
        {
        }

        protected override void OnUpload(IFSConnection connection, Stream reader, string remotePath)
        {

        }

        protected override void OnDownload(IFSConnection connection, Stream writer, string remotePath)
        {
            var xml = Server.GetArtifactXmlByPath(remotePath);
            // Encoding.Default is UTF-8 on .NET Core and later but the system ANSI code page on
            // .NET Framework, so the bytes written depend on the runtime.
            var fileBytes = Encoding.Default.GetBytes(xml);

            writer.Write(fileBytes);
        }

        protected override string AddPrefix(string path, IFSConnection connection)
        {
            return path;
        }

        protected override void OnRename(IFSConnection connection, string path, string newPath)
        {
        }

        protected override void OnCopy(IFSConnection sourceConnection, string sourcePath, string targetPath, bool overWrite = false)
        {
        }

        protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
        {
            // Every artifact the server returns is listed; folder, pattern and the other
            // ListOptions are not applied here.
            return Server.GetArtifacts().Select(CreateFSItem);
        }


        /// <summary>
        /// FullName and Name both take the artifact path, while the extension comes from the
        /// artifact's separate FilePath.
        /// </summary>
        private FSItem CreateFSItem(ResourceCatalogArtifact artifact)
        {
            return new FSItem
            {
                CreationTime = artifact.CreateDtTm,
                FullName = artifact.ArtifactPath,
                Name = artifact.ArtifactPath,
                Extension = FilePath.GetExtension(artifact.FilePath.Path),
                UpdateDtTm = artifact.UpdateDtTm,
                Length = artifact.SizeInBytes
            };
        }
        protected override FSItem OnGetItem(IFSConnection connection, string path)
        {
            return new FSItem { Name = "Test", Extension = FilePath.GetExtension(path) };
        }

        protected override void OnCreateFolder(IFSConnection connection, string folderPath)
        {
        }
    }

    /// <summary>
    /// Adds no members of its own; all connection behaviour comes from FSConnectionBase with the
    /// given connect info.
    /// </summary>
    public class FSConnectionResourceCatalog : FSConnectionBase
    {
        public FSConnectionResourceCatalog(FtpConnectInfo info) : base(info)
        {
        }
    }
}
