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
        /// GridLogControlWPF, so every caller must tolerate null.
        /// </summary>
        protected GridLogControlWPF LogControl =>
            (ContextControl as SelmerelDataGridWpf)?.Parent as GridLogControlWPF;

        /// <summary>
        /// Null when no context control is set or it is not a grid.
        /// </summary>
        public SelmerelDataGridWpf Grid
        {
            get
            {
                if (ContextControl != null && ContextControl is SelmerelDataGridWpf)
                {
                    return (SelmerelDataGridWpf) ContextControl;
                }

                return null;
            }
        }
    }
}
