/*
 * File context that holds named FTP connection infos, an optional user and a server component
 * host, each supplied by the caller.
 */
using Selmerel.Core;

namespace Selmerel.MultitenantLandlordService
{
    /// <summary>
    /// This is a very simple IFileContext.
    /// </summary>
    public class SimpleFileContext : IFileContext, IHasServerComponentHost
    {
        /// <summary>
        /// The connection collection starts empty and has no setter, so it can be added to but
        /// never replaced.
        /// </summary>
        public SimpleFileContext(UserInfo userInfo = null)
        {
            FileConnectionInfos = new FileConnectionInfos();
            UserInfo = userInfo;
        }

        public IServerComponentHost Host { get; set; }

        public FileConnectionInfos FileConnectionInfos { get; }

        public void AddFileConnectionInfo(string key, FtpConnectInfo info)
        {
            FileConnectionInfos.Add(key, info);
        }

        public UserInfo UserInfo { get; set; }
    }
}
