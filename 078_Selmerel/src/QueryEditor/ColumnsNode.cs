/*
 * Folder node that lists a table's columns as ColumnNode children, rebuilt from the Table held by
 * TableComponentNode each time Fill runs.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

public class ColumnsNode : TableComponentNode
{
    public ColumnsNode(Table table, TreeViewBaseWPF treeView) :
        base(Localization.Localizable.DbBrowser.Columns, table, treeView)
    {
        ImageKey = Strings.Folder;
    }

    public override void Fill(DatabaseInfo dbInfo)
    {
        if (Table == null) return;

        TreeItems.Clear();
        foreach (TableColumn column in Table.Columns)
        {
            // Columns can be edited for every provider type except the one singled out here;
            // NodeSorter orders them by Sequence.
            var columnNode = new ColumnNode(column, TreeView,
                dbInfo.DataProvider != DataProviderType.Snowflake) { ImageKey = Strings.Column };
            Add(columnNode);
        }
    }
}
