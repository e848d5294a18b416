/*
 * Represents an HDFS connection: the constructor adds the configured port to a Url that has none,
 * and TestConnection connects a new HdfsWrapper and lists "/", so any failure surfaces as an
 * exception.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using Newtonsoft.Json.Linq;

namespace Selmerel.Core.Files
{
    public class FSConnectionHdfs : FSConnectionBase
    {
        internal FSConnectionHdfs(FtpConnectInfo info) : base(info)
        {

            // Only Urls longer than eight characters are examined. The first seven are skipped,
            // and a remainder with no colon gets the port appended; for example, "abcdefghost"
            // with port 9000 becomes "abcdefghost:9000".
            if(ConnectInfo.Url.Length > 8)
            {
                var url = ConnectInfo.Url.Substring(7);
                if(!url.Contains(value: ":"))
                {
                    ConnectInfo.Url = $"{info.Url}:{info.Port}";

                }

            }

        }

        public override void TestConnection()
        {
            var ftpClient = new HdfsWrapper(LoggingLevel.Verbose);
            var connectinfo = new FtpConnectInfo(ConnectInfo);
            ftpClient.Connect(connectinfo);
            ftpClient.GetList("/", null, false);
        }
    }
}
