/*
 * Base for commands on a selected table column. Perform reads the selected column and its table
 * and passes both to PerformColumnCommand, doing nothing if either is missing.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal abstract class DbBrowserCommandColumnBase : DbBrowserCommandBase
{
    protected abstract void PerformColumnCommand(Table table, TableColumn column);

    public DbBrowserCommandColumnBase()
    {
        Name = "ColumnBase";
    }

    public override bool Enabled
    {
        get { return SelectedColumn != null; }
    }

    public override bool PopupEnabled
    {
        // Not offered for flat-file sources or providers without DDL support.
        get { return DbInfo.DataProvider != DataProviderType.FlatFile &&
            DbInfo.GetProvider().SupportsDdl; }
    }

    protected override void Perform()
    {
        var col = SelectedColumn;
        var table = TableForSelectedNode;
        // Both values are read once here so the subclass gets a consistent pair.
        if (col == null || table == null)
            return;

        PerformColumnCommand(table, col);
    }
}
