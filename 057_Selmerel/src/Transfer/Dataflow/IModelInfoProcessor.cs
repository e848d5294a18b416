/*
 * Render receives the completed preceding actions and an end-of-input flag; OnGraphAssigned raises
 * a string argument.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public interface IModelInfoProcessor : IProcessor
    {
        void Render(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete);

        event EventHandler<string> OnGraphAssigned;
    }
}
