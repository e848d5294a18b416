/*
 * Binds a file-system connection to a remote file wrapper whose concrete type the caller chooses
 * and reflection creates. Opening runs the base open, then Connect and Login on the wrapper in
 * that order. Disposing disconnects the wrapper before the base cleanup runs.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using System;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow
{
    public class RemoteFileWrapperConnectionBase : FSConnectionBase
    {
        internal IRemoteFileWrapper Wrapper;

        public RemoteFileWrapperConnectionBase(FtpConnectInfo info, Type wrapperType) : base(info)
        {
            // The wrapper type needs a public constructor that accepts the log level as its single
            // argument; otherwise CreateInstance throws.
            Wrapper = (IRemoteFileWrapper)Activator.CreateInstance(wrapperType, info.LogLevel);
        }

        public override void Open()
        {
            base.Open();
            Wrapper.Connect(ConnectInfo);
            Wrapper.Login(ConnectInfo);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Wrapper?.Disconnect();
            }

            base.Dispose(disposing);
        }
    }
}
