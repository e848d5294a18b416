/*
 * Node for one database on a server. Fill replaces its children with table, view and system table
 * folders, and each folder loads its own items later. GetDbInfoForNode reads DatabaseName so
 * queries below this node target this database.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

public class DatabaseNode : CompositeNode
{
    public string DatabaseName;

    public DatabaseNode(string databaseName, TreeViewBaseWPF treeView) : base(databaseName, treeView)
    {
        DatabaseName = databaseName;
        ImageKey = Strings.Database;
    }

    public override string PopupMenuName => "DatabaseNodeMenu";

    public override void Fill(DatabaseInfo dbInfo)
    {
        TreeItems.Clear();
        Add(new TablesNode(TreeView));
        Add(new ViewsNode(TreeView));
        Add(new SystemTablesNode(TreeView));
    }
}
