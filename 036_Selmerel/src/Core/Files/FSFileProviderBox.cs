using Selmerel.Core.Extensions;
using Selmerel.Core.Network.Sftp;

namespace Selmerel.Core.Files;

/// <summary>
/// Names its connection type only; all file operations come from the base class.
/// </summary>
public class FSFileProviderBox : FSFileProviderCloudBase
{
    public override FSProviderType ProviderType => FSProviderType.Box;
    

    protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
    {
        return new FSConnectionBox(connectInfo);
    }
}
