using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class LayoutGridCommandBase : CommandBase
    {
        protected LayoutGridCommandBase()
        {
            Category = "LayoutGrid";
        }

        /// <summary>
        /// Casts the context control, so this command family only works when invoked from a
        /// SelmerelDataGridView.
        /// </summary>
        protected SelmerelDataGridView LayoutGrid
        {
            get { return (SelmerelDataGridView)ContextControl; }
        }
    }
}
