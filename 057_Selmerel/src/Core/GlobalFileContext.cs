using Selmerel.Core;
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
    /// <summary>
    /// File context passed when loading flow documents for lineage; reading FileConnections always
    /// throws, and added connection info is not kept.
    /// </summary>
    public class GlobalFileContext : IFileContext
    {
        public Dictionary<string, FtpConnectInfo> FileConnections
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public void AddFileConnectionInfo(string key, FtpConnectInfo info)
        {
            
        }
    }
}
