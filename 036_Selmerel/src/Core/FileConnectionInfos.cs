/*
 * Dictionary of FTP connection infos keyed by connection name. Its indexer hides the base one:
 * reading "Local" or "SERVER" builds a new info on each read instead of using stored entries,
 * while other names use the base lookup and throw KeyNotFoundException when missing.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
    public class FileConnectionInfos : Dictionary<string, FtpConnectInfo>
    {
        public FileConnectionInfos()
        { }

        public FileConnectionInfos(Dictionary<string, FtpConnectInfo> source):base(source)
        { }

        public new FtpConnectInfo this[string connectionName]
        {
            get
            {
                return connectionName switch
                {
                    "Local" => FtpConnectInfo.BuildLocalConnectInfo(),
                    "SERVER" => FtpConnectInfo.BuildForServer(),
                    _ => base[connectionName]
                };
            }
            set { base[connectionName] = value; }
        }
    }

}
