    /*
     * Serves files over SCP. Each OnCreateConnection copies the Authentication credential values
     * into the connect info, connects and logs in the provider's ScpWrapper, and wraps the info in
     * an FSConnectionScp.
     */
    using Selmerel.Core;
    using Selmerel.Transfer.Workflow;

    namespace Selmerel.Core.Files
    {
        internal class FSFileProviderScp : FSFileProviderFileProtocol
        {
            private FSConnectionScp connection;

            public FSFileProviderScp()
            {
                Remote = new ScpWrapper(LoggingLevel.Verbose);
            }

            public override FSProviderType ProviderType => FSProviderType.Scp;

            protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
            {
                // The values are set on the existing UserName and Password objects, so the
                // caller's info is changed in place before the wrapper sees it.
                connectInfo.UserName.Value = connectInfo.Authentication.UserName.Value;
                connectInfo.Password.Value = connectInfo.Authentication.Password.Value;
                Remote.Connect(connectInfo);
                Remote.Login(connectInfo);

                connection = new FSConnectionScp(connectInfo);
                return connection;
            }
            
        }
    }
