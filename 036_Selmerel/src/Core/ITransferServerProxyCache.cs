/*
 * Adds to IServerProxyCache<T> an embedded blocking proxy built from a server object, client start
 * and stop, and an unhandled-error event.
 */
using System;

namespace Selmerel.Core;

public interface ITransferServerProxyCache<T> : IServerProxyCache<T>, IDisposable
{
    ITransferServerProxy Embedded { get; }

    ITransferServerProxy AddEmbedded(object server);

    event EventHandler<UnhandledErrorEventArgs> UnhandledException;

    void StartClient();

    void StopClient();
}
