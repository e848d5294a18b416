/*
 * Running dataflow pipeline contract exposing its runtime context, document, settable error state
 * and cancellation token, plus a call to push monitoring updates.
 */
using System;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public interface IDataflowPipeline : IProcessor, IDisposable
    {
        IFlowRuntimeContext Context { get; }

        DataflowDocument Document { get; }

        ErrorInfo ErrorInfo { get; set; }
        bool IsTerminating { get; }

        CancellationToken Cancel { get; }

        void UpdateMonitoringInfo(DataflowMonitoringInfo info);
    }
}
