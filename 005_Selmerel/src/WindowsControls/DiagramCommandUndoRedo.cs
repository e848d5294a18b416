/*
 * Abstract diagram command base that carries a public CommandCount field starting at one.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public abstract class DiagramCommandUndoRedo : DiagramCommandBase
    {
        public int CommandCount = 1;

        protected DiagramCommandUndoRedo()
        {
        }
    }
}
