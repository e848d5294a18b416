/*
 * Hands out remote file wrappers, reusing a pooled one for the same connect info when it can.
 * Pooled entries live in the runtime context's shared connection manager, keyed by the connect
 * info's string form. Without a context nothing is pooled, and each call creates a new wrapper.
 * Lookup and storing happen together under the factory's lock.
 */
using System.Collections.Concurrent;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow
{
    public class RemoteFileWrapperFactory
    {
        private readonly object _Locker = new();

        public RemoteFileWrapperFactory(IFlowRuntimeContext context = null)
        {
            Context = context;
        }

        protected IFlowRuntimeContext Context { get; private set; }

        private BlockingCollection<RemoteFileWrapperConnectionInfoEntry> Connections =>
            Context?.SharedRemoteFileConnectionManager.Connections;

        public IRemoteFileWrapper GetWrapper(FtpConnectInfo info, bool forceNew = false)
        {
            lock (_Locker)
            {
                IRemoteFileWrapper wrapper = GetExistingWrapper(info);

                // The non-short-circuit OR evaluates both sides. A new wrapper is created when no
                // reusable one exists or when forceNew is set. It is added to the pool even if an
                // entry with the same key already exists, so one key can hold several entries.
                if ((wrapper == null) | forceNew)
                {
                    wrapper = GetNewWrapper(info);
                    StoreWrapper(info, wrapper);
                }

                return wrapper;
            }
        }

        private void StoreWrapper(FtpConnectInfo info, IRemoteFileWrapper wrapper)
        {
            if (Context == null)
            {
                return;
            }

            Connections.Add(new RemoteFileWrapperConnectionInfoEntry(info.ToString(), wrapper));
        }

        /// <summary>
        /// A pooled entry qualifies only if its key matches, its Tag is null, it is not in use, and
        /// it still reports connected and not disposed. The first qualifying entry in collection
        /// order wins.
        /// </summary>
        private IRemoteFileWrapper GetExistingWrapper(FtpConnectInfo info)
        {
            if (Context == null)
            {
                return null;
            }

            RemoteFileWrapperConnectionInfoEntry r = Connections.FirstOrDefault(r=>
                r.Key == info.ToString() &&
                r.RemoteWrapperObject.Tag == null &&
                !r.RemoteWrapperObject.IsInUse &&
                IsWrapperStillValid(r.RemoteWrapperObject));

            return r?.RemoteWrapperObject;
        }

        private bool IsWrapperStillValid(IRemoteFileWrapper wrapper)
        {
            return wrapper.GetConnectionState().Connected && wrapper.State != RemoteFileState.Disposed;
        }

        /// <summary>
        /// The wrapper is chosen by the runtime type of the details, tested in order. Only the
        /// FTPS, SFTP and SCP wrappers receive the log level, and any other details type throws
        /// TransferException.
        /// </summary>
        private static IRemoteFileWrapper GetNewWrapper(FtpConnectInfo info)
        {
            if (info.Details is FtpsProtocolDetails)
                return new FtpWrapper(info.Details.LogLevel);
        
            if (info.Details is SftpProtocolDetails)
                return new SSHFtpWrapper(info.Details.LogLevel, info.Details.DisableSftp4);

            if (info.Details is ScpProtocolDetails)
                return new ScpWrapper(info.Details.LogLevel);

            if (info.Details is HdfsProtocolDetails)
                return new HdfsWrapper();

            throw new TransferException(Messages.FTPNotSupportedForThisConnectionType.Text);
        }
    }
}
