    /*
     * Serves files over HDFS through an HdfsWrapper. The info-taking constructor connects and logs
     * in immediately, while the parameterless one leaves that to OnCreateConnection.
     */
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.Transfer.Workflow;

    namespace Selmerel.Core.Files
    {
        internal class FSFileProviderHdfs : FSFileProviderFileProtocol
        {
            private FSConnectionHdfs connection;

            public FSFileProviderHdfs()
            {
                Remote = new HdfsWrapper(LoggingLevel.Verbose);
            }

            public FSFileProviderHdfs(FtpConnectInfo connectInfo)
            {
                Remote = new HdfsWrapper(LoggingLevel.Verbose);
                Remote.Connect(connectInfo);
                Remote.Login(connectInfo);
            }

            public override FSProviderType ProviderType => FSProviderType.Hdfs;

            protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
            {
                // Connects and logs in only when the wrapper is not already connected, so repeated
                // calls reuse the session; the new connection is also kept in the field.
                if (!Remote.GetConnectionState().Connected)
                {
                    Remote.Connect(connectInfo);
                    Remote.Login(connectInfo);
                }

                connection = new FSConnectionHdfs(connectInfo);
                return connection;
            }
            
        }
    }
