/*
 * Serves files over FTP by sharing one FtpWrapper per connection Detail across provider instances.
 * CheckAndConnect runs under a process-wide lock. It either adopts a cached provider's wrapper or
 * registers itself in FileClientCache, drops sessions older than 60 seconds, and then connects and
 * logs in when the wrapper is not authenticated. FSConnectionFtp tests its info with a throwaway
 * client.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Core.Files
{
    public class FSFileProviderFtp : FSFileProviderFileProtocol
    {
        /// <summary>
        /// Static, so cache updates and wrapper sharing are serialized across every instance of
        /// this class.
        /// </summary>
        static readonly object _Locker = new object();


        public override FSProviderType ProviderType
        {
            get {return FSProviderType.Ftp; }
        }

        private bool RequiredRefresh
        {
            get
            {
               // True once more than 60 seconds have passed since ConnectionTime; for example, 61
               // s old is stale, while exactly 60 s is not.
               return DateTime.Now.Subtract(ConnectionTime).TotalSeconds > 60;
            }
        }

        private DateTime ConnectionTime { get; set; } = DateTime.Now;

        public FSFileProviderFtp()
        {
            Remote = new FtpWrapper(LoggingLevel.Verbose);
        }

        protected override void CheckAndConnect(IFSConnection connection, bool useCache = false)
        {
            // A direct cast, so a connection of any other type throws InvalidCastException.
            var conn = (FSConnectionFtp)connection;
            var key = conn.ConnectInfo.Detail;
            lock (_Locker)
            {

                if (useCache)
                {
                    // Resetting the time first means a freshly registered provider is never stale;
                    // a cache hit then overwrites it with the cached provider's time.
                    ConnectionTime = DateTime.Now;
                    if (FileClientCache.TryGetValue(key, out var client))
                    {
                        Remote = client.Remote;
                        ConnectionTime = ((FSFileProviderFtp)client).ConnectionTime;
                    }
                    else
                    {
                        FileClientCache.TryAdd(key, this);
                    }

                    // On a cache hit older than 60 seconds, the shared wrapper is disconnected and
                    // the cached entry's clock restarts, which leaves reconnecting and logging in
                    // to the checks below.
                    if (RequiredRefresh)
                    {
                        Remote.Disconnect();
                        ((FSFileProviderFtp)FileClientCache[key]).ConnectionTime = DateTime.Now;
                    }
                }

                // An authenticated wrapper is reused as is; an unauthenticated but connected
                // wrapper only gets Login.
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
            return new FSConnectionFtp(connectInfo);
        }
    }



    public class FSConnectionFtp : FSConnectionBase
    {
        private readonly FtpConnectInfo connectInfo;

        internal FSConnectionFtp(FtpConnectInfo info) : base(info)
        {
			connectInfo = info;
        }

        /// <summary>
        /// Uses its own wrapper, so a test never touches cached sessions; it passes only if Connect
        /// and Login finish and the state reports connected.
        /// </summary>
        public override void TestConnection()
        {
            var ftpclient = new FtpWrapper(LoggingLevel.Verbose);
            if (ftpclient.GetConnectionState().Connected)
            {
                ftpclient.Disconnect();
            }
            ftpclient.Connect(connectInfo);
            ftpclient.Login(connectInfo);
            if (!ftpclient.GetConnectionState().Connected)
                throw new Exception();
            ftpclient.Disconnect();
        }
    }
}
