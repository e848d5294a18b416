/*
 * A top tree node for one cloud connection. It carries a CloudConnection built from the connection
 * info and name, which child nodes find through GetConnection. The node is labelled with the name
 * followed by the provider description in parentheses, and its icon is chosen by provider type.
 */
using Selmerel.BaseControls;
using Selmerel.Core.Files;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class TreeNodeCloudConnectionWPF : TreeNodeFileBrowserWPF
    {
        /// <summary>
        /// Descendant nodes build their full paths and file nodes take their connection info from
        /// this object.
        /// </summary>
        public readonly CloudConnection Connection;

        /// <summary>
        /// For example, a connection named "Sales" whose provider description is "Amazon S3" shows
        /// as "Sales (Amazon S3)". BuildFullPath replaces this label with the bare name.
        /// </summary>
        public TreeNodeCloudConnectionWPF(FtpConnectInfo info, string connectionName, TreeViewWPF treeView) : base(connectionName + " (" +info.ProviderType.GetDescription() + ")", treeView)
        {
            Connection = new CloudConnection
            {
                WebInfo = info,
                SharedConnectionName = connectionName
            };

            ImageKey = GetImageKey(info.ProviderType);
        }

        /// <summary>
        /// The connection node itself can never be renamed.
        /// </summary>
        public override bool RenameAllowed => false;

        /// <summary>
        /// Every provider type without its own case, including ones added later, falls back to
        /// "Cloud". TransferServer and LocalFileSystem share the server drive icon.
        /// </summary>
        protected string GetImageKey(FSProviderType providerType)
        {
            switch (providerType)
            {
                case FSProviderType.AmazonS3:
                    return Localizable.Images.AmazonS3;
                case FSProviderType.Sharepoint:
                    return Localizable.Images.Sharepoint;
                case FSProviderType.Azure:
                    return Localizable.Images.Azure;
                case FSProviderType.AzureDataLake:
                    return Localizable.Images.AzureDataLake;
                case FSProviderType.Box:
                    return "BoxIcon";
                case FSProviderType.Ftp:
                    return Localizable.Images.FtpCloud;
                case FSProviderType.SSHFtp:
                    return Localizable.Images.SftpIcon;
                case FSProviderType.Dropbox:
                    return "DropboxIcon";
                case FSProviderType.GoogleDrive:
                    return "GoogleDriveIcon";
                case FSProviderType.GoogleCloudStorage:
                    return Localizable.Images.GoogleCloudPlatform;
                case FSProviderType.OneDrive:
                    return "OneDriveIcon";
                case FSProviderType.ResourceCatalog:
                    return "Catalog";
                case FSProviderType.Filesystem:
                    return Localizable.Images.CPServer;
                case FSProviderType.Local:
                    return Localizable.Images.ThisPCIcon;
                case FSProviderType.TransferServer:
                case FSProviderType.LocalFileSystem:
                    return Localizable.Images.ServerDriveIcon;
                default:
                    return "Cloud";
            }
        }
    }
}
