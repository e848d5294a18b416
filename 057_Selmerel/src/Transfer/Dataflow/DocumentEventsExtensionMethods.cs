/*
 * Treats a document event as a run when it carries the Running, Preview or either regression flag;
 * combined values count too.
 */
using System.Runtime.CompilerServices;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    public static class DocumentEventsExtensionMethods
    {
        public static bool IsRunning(this DocumentEvents documentEvent)
        {
            return documentEvent.HasFlag(DocumentEvents.Running) ||
                   documentEvent.HasFlag(DocumentEvents.Preview) ||
                   documentEvent.HasFlag(DocumentEvents.RegressionBaseline) ||
                   documentEvent.HasFlag(DocumentEvents.RegressionCurrent);
        }
    }
}
