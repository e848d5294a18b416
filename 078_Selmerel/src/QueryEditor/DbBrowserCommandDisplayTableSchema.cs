/*
 * Opens a table's structure in a new document window. The schema is loaded through the base
 * helper, and the window is titled with connection info and the table's full name.
 */
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandDisplayTableSchema : DbBrowserTableCommandBase
{
    public DbBrowserCommandDisplayTableSchema()
    {
        Name = "DisplayTableSchema";
        Descriptor = Commands.DbBrowserCommandDisplayTableSchema;
    }

    protected override void PerformTableCommand(TableInfo tableInfo)
    {
        var table = LoadSelectedTable(tableInfo);
        // A null schema means the error was already shown, so no window is created.
        if (table == null) return;

        var doc = (DocumentWindowTableStructureWPF)IdeManager.Instance.CreateDocument("DocumentWindowTableStructureWPF", true);
        // Stops without error when the IDE returns no document.
        if (doc == null) return;

        doc.Text = $"{GetTitleConnectionInfo(DbInfo)} - {tableInfo.FullName}";
        doc.SetGridData(table, DbInfo);
    }
}
