/*
 * Disposable processor that is told of end of input, along with the actions completed before it,
 * and that raises TaskCompleted.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IAsyncProcessor : IProcessor, IDisposable
    {
        void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete);

        event EventHandler<ProcessorEventArgs> TaskCompleted;
    }
}
