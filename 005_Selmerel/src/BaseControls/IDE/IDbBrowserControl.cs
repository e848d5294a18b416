using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.BaseControls.IDE
{
    /// <summary>
    /// A view that browses a database (the tree or the data model diagram) and tells what is
    /// selected in it.
    /// </summary>
    public interface IDbBrowserControl
    {
        DatabaseInfo DbInfo { get; }
        TableInfo SelectedTable { get; }
        EntityCacheInfo SelectedCacheInfo { get; }
        Selmerel.Core.Index SelectedIndex { get; }
        ForeignKey SelectedForeignKey { get; }
        TableColumn SelectedColumn { get; }
        TableInfo SelectedView { get; }
        Table SelectedTableStructure { get; }
        TreeNodeCollection EntityNodeCollection { get; }
    }

    /// <summary>
    /// A database browser that is a tree: gives its selected node.
    /// </summary>
    public interface IDbBrowserControlTree
    {
        TreeNode SelectedNode { get; }
    }
}
