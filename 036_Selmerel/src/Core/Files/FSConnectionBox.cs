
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

    /// <summary>
    /// Ends the session with the Box service by closing the connection.
    /// </summary>
    public void CloseSession()
    {
        Close();
    }

    /// <summary>
    /// Returns the refresh token that the connection info holds for this session.
    /// </summary>
    public string GetRefreshToken()
    {
        return ConnectInfo.Authentication?.RefreshToken;
    }
}
