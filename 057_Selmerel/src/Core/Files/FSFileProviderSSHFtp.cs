/*
 * Serves files through an SSHFtpWrapper shared per connection Detail via FileClientCache.
 * CheckAndConnect runs under a lock shared by all instances of this class. It adopts or registers
 * a cached wrapper, disconnects one older than 60 seconds, then connects and logs in if needed.
 * FSConnectionSSHFtp tests its info with a separate wrapper after moving the Authentication
 * credentials into place.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Core.Files
{
    public class FSFileProviderSSHFtp : FSFileProviderFileProtocol
    {
        /// <summary>
        /// Static, so cache lookups and wrapper swaps of every instance of this class run one at a
        /// time; it is separate from the FTP provider's lock.
        /// </summary>
        static readonly object _Locker = new object();
        private FSConnectionSSHFtp connection;

        public override FSProviderType ProviderType
        {
            get { return FSProviderType.SSHFtp; }
        }

        private bool RequiredRefresh
        {
            get
            {
                // Stale after more than 60 seconds; for example, a session opened 75 s ago gets
                // disconnected and rebuilt.
                return DateTime.Now.Subtract(ConnectionTime).TotalSeconds > 60;
            }
        }

        private DateTime ConnectionTime { get; set; } = DateTime.Now;

        public FSFileProviderSSHFtp()
        {
            Remote = new SSHFtpWrapper(LoggingLevel.Verbose, false);
        }

        protected override void CheckAndConnect(IFSConnection connection, bool useCache = false)
        {
            // Requires an FSConnectionSSHFtp: any other type yields null here, and reading Detail
            // then throws NullReferenceException.
            var conn = connection as FSConnectionSSHFtp;
            var key = conn.ConnectInfo.Detail;
            lock (_Locker)
            {

                if (useCache)
                {
                    ConnectionTime = DateTime.Now;
                    if (FileClientCache.TryGetValue(key, out var client))
                    {
                        // A cache hit replaces this instance's wrapper with the shared one and
                        // inherits its age, so staleness is judged per cached session rather than
                        // per provider.
                        Remote = client.Remote;
                        ConnectionTime = (client as FSFileProviderSSHFtp).ConnectionTime;
                    }
                    else
                    {
                        FileClientCache.TryAdd(key, this);
                    }

                    if (RequiredRefresh)
                    {
                        Remote.Disconnect();
                        (FileClientCache[key] as FSFileProviderSSHFtp).ConnectionTime = DateTime.Now;
                    }
                }

                // Login runs for every unauthenticated wrapper, but Connect runs only when the
                // state reports it is not connected.
                if (!Remote.IsAuthenticated)
                {
                    if (!Remote.GetConnectionState().Connected)
                    {
                        Remote.Disconnect();
                        Remote.Connect(conn.ConnectInfo);
                    }

                    Remote.Login(conn.ConnectInfo);

                }
            }
        }

        protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
        {
            return new FSConnectionSSHFtp(connectInfo);
        }
    }



    public class FSConnectionSSHFtp : FSConnectionBase
    {
        private readonly FtpConnectInfo connectInfo;

        internal FSConnectionSSHFtp(FtpConnectInfo info) : base(info)
        {
            connectInfo = info;
        }

        public override void TestConnection()
        {
            var ftpclient = new SSHFtpWrapper(LoggingLevel.Verbose, false);
            if (ftpclient.GetConnectionState().Connected)
            {
                ftpclient.Disconnect();
            }

            // Authentication's UserName and Password are assigned onto the stored info before
            // Connect and Login, and they stay there afterwards.
            connectInfo.UserName = connectInfo.Authentication.UserName;
            connectInfo.Password = connectInfo.Authentication.Password;


            ftpclient.Connect(connectInfo);
            ftpclient.Login(connectInfo);
            if (!ftpclient.GetConnectionState().Connected)
                throw new Exception();
            ftpclient.Disconnect();
        }
    }

}
