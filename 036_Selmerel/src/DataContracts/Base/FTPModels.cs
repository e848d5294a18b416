/*
 * Two FtpConnectInfo variants: the tenant one builds its file-system connection by wrapping itself
 * in FSConnectionTenant, and the null one adds nothing to the base.
 */
using System.ServiceModel;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.Base
{
    public class TenantFtpConnectInfo : FtpConnectInfo
    {
        public IFSConnection CreateConnection()
        {
            return new FSConnectionTenant(this);
        }
    }

    public class NullFtpConnectInfo : FtpConnectInfo
    {
    }
}
