
/*
 * Pairs the Drive provider type with a connection that stores only the connection info. Its store
 * operations are inherited from FSFileProviderHierarchy.
 */
namespace Selmerel.Core.Files;

public class FSFileProviderGoogleDrive : FSFileProviderHierarchy
{
    public override FSProviderType ProviderType => FSProviderType.GoogleDrive;

    protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
    {
        return new FSConnectionGoogleDrive(connectInfo);
    }
}

public class FSConnectionGoogleDrive : FSConnectionBase
{
    internal FSConnectionGoogleDrive(FtpConnectInfo info) : base(info)
    {
    }
}
