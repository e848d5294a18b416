/*
 * Maps a file-system provider type to a provider instance. Each read of the indexer builds a new
 * provider object, except for the proxy type, which returns the proxy given to the two-argument
 * constructor. With the parameterless constructor that proxy is never assigned, so a Proxy request
 * yields null. The installation and licensing checks return true whatever name they receive.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using System.Diagnostics.CodeAnalysis;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow
{
    public class FSProviderManager : IFSProviderManager
    {
        public FSProviderManager()
        {
        }

        /// <summary>
        /// RemotingProxy is handed out as-is for FSProviderType.Proxy, so every caller asking for
        /// that type gets this same instance rather than a fresh object.
        /// </summary>
        public FSProviderManager(IFSProvider remotingProxy, bool isInProcServer)
        {
            IsInProcServer = isInProcServer;
            RemotingProxy = remotingProxy;
        }

        private IFSProvider RemotingProxy { get; }
        private bool IsInProcServer { get; }

        /// <summary>
        /// Returns true for any name, null included; the argument is not examined.
        /// </summary>
        public bool IsInstalled(string name)
        {
            bool result = true;

            return result;
        }

        /// <summary>
        /// Follows the same pattern as IsInstalled: every name, null included, counts as licensed.
        /// </summary>
        public bool IsLicensed(string name)
        {
            bool result = true;

            return result;
        }

        public IFSProvider this[FSProviderType type]
        {
            get
            {
                // On the ModelDesktop product type, Local and UNC requests return a local provider
                // before the switch is reached. The switch maps both types to that same provider,
                // so the result is identical either way.
                if (JaldaLinContext.ProductType == ProductType.ModelDesktop)
                {
                    if (type == FSProviderType.Local ||
                        type == FSProviderType.FileSystemProviderUnc)
                    {
                        return new FileSystemProviderLocal();
                    }
                }

                switch (type)
                {

                    // Each case constructs a new provider, so two reads of the same type give two
                    // distinct instances, and the caller holds the returned object.
                    case FSProviderType.AmazonS3:
                        return new FSFileProviderAmazonS3();
                    case FSProviderType.Sharepoint:
                        return new FSFileProviderSharepoint();
                    case FSProviderType.Azure:
                        return new FSFileProviderMicrosoftAzure();
                    case FSProviderType.AzureDataLake:
                        return new FSFileProviderMicrosoftAzureDataLake();                        
                    case FSProviderType.Dropbox:
                        return new FSFileProviderDropbox();
                    case FSProviderType.GoogleDrive:
                        return new FSFileProviderGoogleDrive();
                    case FSProviderType.GoogleCloudStorage:
                        return new FSFileProviderGoogleCloud();
                    case FSProviderType.GoogleDrive2:
                        return new FSFileProviderGoogleDrive2();
                    case FSProviderType.OneDrive:
                        return new FSFileProviderMicrosoftOneDrive();
                    case FSProviderType.CPServer:
                        return new FSFileProviderCPServer();
                    case FSProviderType.Tenant:
                        return new DataContracts.FSProviderTenant();
                    case FSProviderType.Ftp:
                        return new FSFileProviderFtp();
                    case FSProviderType.SSHFtp:
                        return new FSFileProviderSSHFtp();
                    case FSProviderType.Scp:
                        return new FSFileProviderScp();
                    case FSProviderType.Box:
                        // Box is a recognised type that is rejected with its own localized
                        // message, instead of reaching the generic unsupported-type error below.
                        throw new System.Exception(Messages.ProviderBoxIsNotSupported.Text);
                    // Local, UNC and portable-execution types all share the local file-system
                    // provider.
                    case FSProviderType.Local:
                    case FSProviderType.FileSystemProviderUnc:
                    case FSProviderType.PortableExecution:
                        return new FileSystemProviderLocal();
                    case FSProviderType.Proxy:
                        return RemotingProxy;
                    case FSProviderType.Smb:
                        return new FSFileProviderSmb();
                    // Data models and data sources both get a catalog provider, and the type is
                    // not passed to it.
                    case FSProviderType.DataModels:
                        return new FSProviderCatalog();
                    case FSProviderType.DataSources:
                        return new FSProviderCatalog();
                    case FSProviderType.AzureFileShare:
                        return new FSFileProviderMicrosoftAzureFileShare();
                }

                // Reached for any enum value without a case, including integers cast to
                // FSProviderType outside the defined set; the type is the message template's only
                // argument.
                throw new CPException(string.Format(Messages.UnsupportedFileSystemProviderP0.Text, type));
            }
        }
    }
}
