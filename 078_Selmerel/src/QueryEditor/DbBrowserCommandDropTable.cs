/*
 * Drops the selected table after confirming. The provider first checks that the table exists.
 * Tables with change data capture get a specific confirmation and have CDC disabled before the
 * DROP TABLE statement. The node is removed from the browser only if the drop succeeds.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandDropTable : DbBrowserTableCommandBase
{
    public DbBrowserCommandDropTable()
    {
        Name = "DropTable";
        Descriptor = Commands.DbBrowserCommandDropTable;
    }

    public override bool PopupEnabled
    {
        get
        {
            // Hidden for flat-file sources and for providers without DDL support.
            return DbInfo.DataProvider != DataProviderType.FlatFile &&
                DbInfo.GetProvider().SupportsDdl;
        }
    }

    protected override void PerformTableCommand(TableInfo tableInfo)
    {
        var provider = DbInfo.GetProvider();
        try
        {
            // A missing table shows a message and ends the command before any confirmation.
            if (!provider.DoesTableExist(DbInfo, tableInfo))
            {
                InfoBoxInvoker.ShowMessage(Form, string.Format(Messages.TableP0DoesNotExist.Text, tableInfo.FullName));
                return;
            }
        }
        catch (DbProviderException ex)
        {
            InfoBoxWPF.ShowError(ex);
        }

        // For CDC tables the CDC prompt replaces the generic confirmation, and CDC is disabled
        // before the table is dropped.
        if (tableInfo.IsCdcEnabled)
        {
            if (!IsConfirmed(Form, string.Format(Messages.CdcIsEnabledActionWillDropAuditTable.Text, tableInfo.FullName)))
                return;

            var opts = new CdcProviderOptions { Table = tableInfo, DbInfo = DbInfo };
            var cdcProvider = provider.CreateCdcProvider(opts);
            try
            {
                // If disabling fails, the error is shown but execution still goes on to the drop.
                cdcProvider.DisableTableCdc();
            }
            catch (DbProviderException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
        else if (!IsConfirmed(Form, $"Are you sure you want to drop table <{tableInfo.FullName}>"))
            return;

        // GreenplumOdbc builds the name from the whole TableInfo and connection; other providers
        // build it from schema and table name.
        var tableName = provider.ProviderType == DataProviderType.GreenplumOdbc ? provider.BuildTableName(tableInfo, DbInfo) :
            provider.BuildTableName(tableInfo.Schema, tableInfo.Name);

        // The statement uses whatever quoting BuildTableName applied to the name.
        var dropTableScript = $"DROP TABLE {tableName}";
        try
        {
            provider.ExecuteNonQuery(dropTableScript, DbInfo);
            // Removes the tree node only after the statement succeeds.
            DbBrowserControlTree?.DeleteSelectedNode();
        }
        catch (DbProviderException dbProviderException)
        {
            InfoBoxInvoker.ShowError(Form, dbProviderException);
        }
    }
}
