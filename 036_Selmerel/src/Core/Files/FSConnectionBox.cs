using Selmerel.Core.Network.Sftp;

namespace Selmerel.Core.Files;

public class FSConnectionBox : FSConnectionBase
{
    /// <summary>
    /// Reads the authentication settings without using them.
    /// </summary>
    internal FSConnectionBox(FtpConnectInfo info)
        : base(info)
    {
        var authentication = this.ConnectInfo.Authentication;
    }
}
