/*
 * View-model base for the database browser's tree nodes: it attaches NodeSorter to its child
 * collection view, offers edit hooks and a Fill step for subclasses, and finds the connection info
 * a node should use. Refresh asks GetSelectedNodeDbInfo for that info, passes it to Fill and
 * clears NeedsRefresh. The info comes from walking up ParentNode to the nearest server or database
 * node, which returns a copy of the tree's DatabaseInfo. A database node also sets its own
 * database name and clears the schema.
 */
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public class BaseNode : TreeViewNodeViewModel
{
    protected bool _AllowsEdit;

    /// <summary>
    /// The sort is set on the default view of TreeItems, so the displayed child order comes from
    /// NodeSorter, whatever order Add is called in.
    /// </summary>
    public BaseNode(string text, TreeViewBaseWPF treeView) : base(text, default(string), treeView)
    {
        ((ListCollectionView)CollectionViewSource.GetDefaultView(TreeItems)).CustomSort = new NodeSorter();
    }

    public bool AllowsEdit
    {
        get => _AllowsEdit;
        set => _AllowsEdit = value;
    }

    public virtual string PopupMenuName => string.Empty;
    public bool NeedsRefresh { get; set; }

    public virtual void Refresh()
    {
        var dbInfo = GetSelectedNodeDbInfo();
        if (dbInfo == null) return;
        Fill(dbInfo);
        NeedsRefresh = false;
    }

    public virtual void HandleBeforeEdit(RenameNodeEventArgs e)
    {
        ConfirmEdit(true);
    }

    public virtual void HandleAfterEdit(RenameNodeEventArgs e)
    {
    }

    public virtual void Fill(DatabaseInfo dbInfo)
    {
    }

    public DatabaseInfo GetSelectedNodeDbInfo()
    {
        return GetDbInfoForNode(this);
    }

    private DatabaseInfo GetDbInfoForNode(TreeViewNodeViewModel node)
    {
        var dbInfo = (TreeView as DbBrowserControlTreeWPF).TreeDbInfo;

        // Null also comes back when the walk reaches a node with no parent before meeting a server
        // or database node.
        if (node is not BaseNode || dbInfo == null)
        {
            return null;
        }

        bool isDbOrServer;

        if (node is DatabaseNode || node is ServerNode)
        {
            isDbOrServer = true;
        }
        else
        {
            isDbOrServer = false;
        }

        if (isDbOrServer)
        {
            var newInfo = new DatabaseInfo(dbInfo);
            if (node is DatabaseNode dbNode)
            {
                newInfo.Database = dbNode.DatabaseName;
                newInfo.Schema = null;
            }

            return newInfo;
        }

        if (node.ParentNode != null)
        {
            return GetDbInfoForNode(node.ParentNode);
        }

        return null;
    }
}
