using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal abstract class TraceCommandBase : CommandBase
    {
        public TraceCommandBase()
        {
            Category = "Trace";
        }

        /// <summary>
        /// Resolves to null unless the context control is a grid whose direct parent is a
        /// GridLogControl, so every caller must tolerate null.
        /// </summary>
        protected GridLogControl LogControl =>
            (ContextControl as SelmerelDataGridView)?.Parent as GridLogControl;

        /// <summary>
        /// Null when no context control is set or it is not a grid.
        /// </summary>
        public SelmerelDataGridView Grid
        {
            get
            {
                if (ContextControl != null && ContextControl is SelmerelDataGridView)
                {
                    return (SelmerelDataGridView) ContextControl;
                }

                return null;
            }
        }
    }
}
