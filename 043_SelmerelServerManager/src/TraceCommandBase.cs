using Selmerel.IDE;
using Selmerel.Services;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Base class for commands of the "Trace" category.
    /// </summary>
    abstract class TraceCommandBase : CommandBase
    {
        /// <summary>
        /// Every trace command gets the "Trace" category without setting it itself.
        /// </summary>
        public TraceCommandBase()
        {
            Category = "Trace";
        }

        /// <summary>
        /// Returns the current <see cref="LogControlBase"/>, if any.
        /// </summary>
        protected LogControlBase LogControl => (ContextControl as TransferControls.TraceMessageListControl)?.Parent as LogControlBase;
    }
}
