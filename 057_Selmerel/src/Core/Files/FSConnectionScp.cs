/*
 * Represents an SCP connection and tests it by connecting a new ScpWrapper with the info given at
 * construction, throwing a bare Exception when the wrapper does not report itself connected
 * afterwards.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using Newtonsoft.Json.Linq;

namespace Selmerel.Core.Files
{
    public class FSConnectionScp : FSConnectionBase
    {
        private readonly FtpConnectInfo connectInfo;

        internal FSConnectionScp(FtpConnectInfo info) : base(info)
        {
            connectInfo = info;
        }

        public override void TestConnection()
        {
            var scpClient = new ScpWrapper(LoggingLevel.Verbose);
            scpClient.Connect(connectInfo);
            if (!scpClient.GetConnectionState().Connected)
                throw new Exception();
        }
    }
}
