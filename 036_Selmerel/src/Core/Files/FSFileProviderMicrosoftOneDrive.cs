/*
 * Registers OneDrive as a hierarchical provider type and creates its connection from the connect
 * info; everything else comes from the base class.
 */
namespace Selmerel.Core.Files
{
    public class FSFileProviderMicrosoftOneDrive : FSFileProviderHierarchy
    {
        public override FSProviderType ProviderType => FSProviderType.OneDrive;

        protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
        {
            return new FSConnectionMicrosoftOneDrive(connectInfo);
        }
    }
}
