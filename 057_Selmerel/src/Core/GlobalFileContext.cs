using Selmerel.Core;
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
    /// <summary>
    /// File context passed when loading flow documents for lineage; reading FileConnectionInfos always
    /// throws, and added connection info is not kept.
    /// </summary>
    public class GlobalFileContext : IFileContext
    {
        public FileConnectionInfos FileConnectionInfos
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IServerComponentHost Host { get; set; }

        public void AddFileConnectionInfo(string key, FtpConnectInfo info)
        {
            
        }
    }
}
