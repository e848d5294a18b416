/*
 * Web-info converter bound to FtpConnectInfo values.
 */
using System;
using Selmerel.Core;

namespace Selmerel.SchedulerUI
{
    public class FtpInfoConverter : WebInfoConverter
    {
        public override Type DataType => typeof(FtpConnectInfo);
    }
}
