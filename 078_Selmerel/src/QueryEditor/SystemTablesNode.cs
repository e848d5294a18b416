/*
 * Folder of system tables. When the tree has a schema level and a table names a schema, the table
 * goes under that schema's node, which is created the first time that schema appears.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class SystemTablesNode : TableObjectsNode
{
    public SystemTablesNode(TreeViewBaseWPF treeView) :
        base(Localization.Localizable.DbBrowser.SystemTables, TableObjectTypes.SystemTable, treeView)
    {
    }

    protected override void AddNode(TableInfo tableInfo)
    {
        if (TreeView != null && ((DbBrowserControlTreeWPF) TreeView).HasSchemaDimension &&
            !string.IsNullOrEmpty(tableInfo.Schema))
        {
            var schemaNode = GetSchemaNode(tableInfo.Schema);
            if (schemaNode == null)
            {
                schemaNode = new TableSchemaNode(tableInfo.Schema, TreeView);
                // The placeholder child is removed from the new schema node so it holds only the
                // tables added here.
                schemaNode.TreeItems.Clear();
                Add(schemaNode);
            }

            schemaNode.Add(new SystemTableNode(tableInfo, TreeView));
        }
        else
        {
            Add(new SystemTableNode(tableInfo, TreeView));
        }
    }
}
