/*
 * Shared flow for commands that insert a DML snippet for a browsed table. PerformTableCommand
 * loads the table's schema from the provider and passes it to the subclass's ActivateSnippet.
 * Provider errors are shown instead of thrown.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal abstract class DbBrowserCommandAddDmlSnippet : DbBrowserTableCommandBase
{
    /// <summary>
    /// Subclasses pick the snippet kind; it runs only after the schema loaded without a
    /// DbProviderException.
    /// </summary>
    protected abstract void ActivateSnippet(Table table, IDbProvider provider);

    public DbBrowserCommandAddDmlSnippet()
    {
        Name = "Add";
    }

    public override bool Enabled
    {
        // Subclasses call GetEditor, which casts the selected document, so the command is enabled
        // only when that document is a query editor.
        get { return IsSqlEditorSelectedDocument; }
    }

    public override bool PopupEnabled
    {
        // The popup also needs the base condition and a provider that supports DDL.
        get
        { return base.PopupEnabled && IsSqlEditorSelectedDocument && DbInfo.GetProvider().SupportsDdl; }
    }

    protected override void PerformTableCommand(TableInfo tableInfo)
    {
        try
        {
            var provider = DbInfo.GetProvider();
            // Any DbProviderException from GetProvider, GetTableSchema or ActivateSnippet is
            // caught below and shown against Form.
            var table = provider.GetTableSchema(tableInfo, DbInfo);

            ActivateSnippet(table, provider);
        }
        catch (DbProviderException dbProviderException)
        {
            InfoBoxInvoker.ShowError(Form, dbProviderException);
        }
    }
}
