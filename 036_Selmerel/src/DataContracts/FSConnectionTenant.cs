/*
 * Builds its inner connection once, at construction, from the connect info. The matching provider
 * is looked up from ConnectInfo again on every call.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
namespace Selmerel.DataContracts
{
    public class FSConnectionTenant : FSConnectionBase
    {
        public readonly IFSConnection UnderlyingConnection;
        public FSConnectionTenant(FtpConnectInfo info) : base(info)
        {
            UnderlyingConnection = info.CreateConnection();
        }
        public IFSProvider GetUnderlyingProvider()
        {
            return ConnectInfo.GetProvider();
        }
    }
}
