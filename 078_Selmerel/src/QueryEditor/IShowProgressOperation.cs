/*
 * Long operation contract: Start, Cancel with CancelRequested, and Progress events raised from a
 * message with format arguments.
 */
using System;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public interface IShowProgressOperation
    {
        string Description { get; }
        bool CancelRequested { get; }
        event EventHandler<ProgressEventArgs> Progress;
        void Cancel();
        void Start();
        void RaiseProgressEvent(string message, params object[] args);
    }
}
