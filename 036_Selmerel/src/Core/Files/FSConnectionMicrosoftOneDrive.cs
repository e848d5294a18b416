/*
 * OneDrive connection that only passes the connect info to the base constructor.
 */
namespace Selmerel.Core.Files
{
    public class FSConnectionMicrosoftOneDrive : FSConnectionBase
    {
        internal FSConnectionMicrosoftOneDrive(FtpConnectInfo info) : base(info)
        {
            var authentication = info.Authentication;
        }
    }
}
