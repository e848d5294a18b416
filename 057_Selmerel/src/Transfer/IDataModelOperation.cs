/*
 * Contract for a described, cancellable data model operation that is started on request and
 * reports progress through an event raised with a message and arguments.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface IDataModelOperation
{
    string Description { get; }

    event EventHandler<ProgressEventArgs> Progress;

    void Cancel();

    void Start();

    bool CancelRequested { get; }

    void RaiseProgressEvent(string message, params object[] args);
}
