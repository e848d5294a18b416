/*
 * Extends the database browser contract with the selected tree node, deleting it, and refreshing
 * the selected table.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    public interface IDbBrowserControlTreeWPF : IDbBrowserControlWPF
    {
        TreeViewNodeViewModel SelectedNode { get; }

        void DeleteSelectedNode();
        void RefreshSelectedTable();
    }
}
