/*
 * Internal flow process extending IProcess with completion state, trace writer and helper,
 * outbound parameter updates and exception raising.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

internal interface IFlowProcessBase:IProcess
{
    void UpdateOutboundParameters();
    bool IsCompleted { get; }
    IRtTraceWriter ApiTraceWriter { get; set; }
    TraceHelper TraceHelper { get; }
    void RaiseUnhandledException(UnhandledErrorEventArgs args);
    void ReaderSetProcessorClosing();
}
