/*
 * Preview variant of the dataflow pipeline that names the previewed action, reports progress and
 * returned records through events, and can be stopped.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public interface IPreviewPipeline : IDataflowPipeline, IProcessor, IDisposable
    {
        string PreviewActionName { get; }
        event EventHandler<ProgressEventArgs> Progress;
        event EventHandler<ReturnRecordEventArgs> ReturnRecord;
        void Stop();
    }
}
