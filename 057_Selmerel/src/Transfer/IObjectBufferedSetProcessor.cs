/*
 * Set processor that is told when input ends, with the completed preceding actions and whether end
 * of input is complete, and raises TaskCompleted events.
 */
using Selmerel.Core;
using System;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    public interface IObjectBufferedSetProcessor : IObjectSetProcessor
    {
        void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete);
        event EventHandler<ObjectProcessorEventArgs> TaskCompleted;
    }
}
