/*
 * Drops the selected column. The provider builds a drop-column script, and an empty script shows a
 * not-supported message naming the provider type. On success the selected table node is refreshed.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandDropColumn : DbBrowserCommandColumnBase
{
    public DbBrowserCommandDropColumn()
    {
        Name = "DropColumn";
        Descriptor = Commands.DbBrowserCommandDropColumn;
    }

    protected override void PerformColumnCommand(Table table, TableColumn column)
    {
        var provider = DbInfo.GetProvider();

        try
        {
            // Asks for a script covering one column; the method takes an array of names.
            var script = provider.GetDropColumnScript(table, new[] { column.Name });
            // A blank script is how the provider reports that it cannot drop columns.
            if (string.IsNullOrWhiteSpace(script))
            {
                InfoBoxWPF.ShowError(string.Format(Messages.TheOperationIsNotSupportedByP0Provider.Text,
                    provider.ProviderType.GetDescription()));
                return;
            }

            provider.ExecuteNonQuery(script, DbInfo);
            // Refreshes only after the statement ran; a DbProviderException skips this and is
            // shown below.
            DbBrowserControlTree?.RefreshSelectedTable();
        }
        catch (DbProviderException ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
