/*
 * Folder of user tables that groups them by schema when the tree has a schema level.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class TablesNode : TableObjectsNode
{
    public TablesNode(TreeViewBaseWPF treeView) :
        base(Localization.Localizable.DbBrowser.Tables, TableObjectTypes.Table, treeView)
    {
        TableObjectTpes = TableObjectTypes.Table;
    }

    protected override void AddNode(TableInfo tableInfo)
    {
        var provider = ((DbBrowserControlTreeWPF) TreeView).DbInfo.DataProvider;
        var dbProvider = ((DbBrowserControlTreeWPF) TreeView).DbInfo.GetProvider();
        // For the provider type singled out here, dimension and fact entries are left out of this
        // folder.
        if (provider == DataProviderType.Snowflake)
        {
            if (tableInfo.DimensionType == DimensionType.Dimension || tableInfo.DimensionType == DimensionType.Fact)
                return;
        }

        if (TreeView != null && ((DbBrowserControlTreeWPF) TreeView).HasSchemaDimension &&
            !string.IsNullOrEmpty(tableInfo.Schema))
        {
            var schemaNode = GetSchemaNode(tableInfo.Schema);
            if (schemaNode == null)
            {
                schemaNode = new TableSchemaNode(tableInfo.Schema, TreeView);
                schemaNode.TreeItems.Clear();
                Add(schemaNode);
            }

            schemaNode.Add(new TableNode(tableInfo, TreeView));
        }
        else
        {
            // Only tables added without a schema node take their editability from the provider's
            // rename support. Tables under a schema keep TableNode's default of editable.
            Add(new TableNode(tableInfo, TreeView) { AllowsEdit = dbProvider.SupportsTableRename });
        }
    }
}
