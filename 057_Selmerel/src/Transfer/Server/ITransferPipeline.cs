/*
 * Internal pipeline contract: queue untyped tasks, expose a TraceWriter, raise unhandled
 * exceptions and stop.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    internal interface ITransferPipeline
    {
        TraceWriter TraceWriter { get; }
        void Enqueue(object task);
        void RaiseUnhandledException(UnhandledErrorEventArgs e);
        void Stop();
    }
}
