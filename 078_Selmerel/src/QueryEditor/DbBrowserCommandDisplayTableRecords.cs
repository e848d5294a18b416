/*
 * Shows a table's rows by running a QueryExecution built from the connection and table. A
 * synchronous and an asynchronous path both exist, and both set the viewing-data flag first.
 */
using Selmerel.Core;
using System.Threading.Tasks;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandDisplayTableRecords : DbBrowserTableCommandBase
{
    public DbBrowserCommandDisplayTableRecords()
    {
        Name = "DisplayTableRecords";
        Descriptor = Commands.DbBrowserCommandDisplayTableRecords;
        // Marks the command as asynchronous so that the async table path exists for it.
        IsAsync = true;
    }

    protected override void PerformTableCommand(TableInfo tableInfo)
    {
        // The flag is set before execution starts on both paths.
        JaldaLinContext.IsViewingData = true;
        var qe = new QueryExecution(DbInfo, tableInfo);
        qe.Execute();
    }

    protected override async Task PerformTableCommandAsync(TableInfo tableInfo)
    {
        JaldaLinContext.IsViewingData = true;
        var qe = new QueryExecution(DbInfo, tableInfo);
        await qe.ExecuteAsync();
    }
}
