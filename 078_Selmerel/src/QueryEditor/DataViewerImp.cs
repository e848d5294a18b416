/*
 * Implements IDataViewer for the IDE: it opens files, query windows, table data and table schema
 * windows, and truncates tables. Table work goes through the DatabaseInfo's provider and through
 * QueryExecution. Files are either handed to the shell or opened as IDE documents with a file
 * context built from the selected flow document. OpenFile, TruncateTable, RunProgram and the
 * schema loaders show errors on the IDE form. The loaders catch only DbProviderException, and the
 * query and table-data methods catch nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.QueryEditor;

public class DataViewerImp : IDataViewer
{
    /// <summary>
    /// Returns null unless the selected IDE document is a persistable WPF document whose current
    /// instance is a flow document; otherwise the context pairs that flow document with the current
    /// server and the current user.
    /// </summary>
    public IFileContext GetFileContext()
    {
        if (IdeManager.Instance.SelectedDocument is not DocumentWindowPersistableBaseWPF document
            || document.CurrentInstance is not FlowDocument flowDocument)
            return null;

        return new FileContext(
            JaldaLinContext.Client.Servers.Current,
            flowDocument,
            UserInfo.CurrentUser);
    }

    /// <summary>
    /// Opens the file with the shell's associated application. Cloud paths are refused by throwing
    /// a localized message, which the same catch turns into an error box, so the caller never sees
    /// an exception.
    /// </summary>
    private static void RunProgram(string filePath)
    {
        try
        {
            if (CloudPath.IsCloudPath(filePath))
                throw new Exception(Localizable.Messages.OpeningCpPathsInThirdPartyApplicationIsNotSupported.Text);

            var process = new Process
            {
                StartInfo = new ProcessStartInfo(filePath)
                {
                    WindowStyle = ProcessWindowStyle.Normal,
                    UseShellExecute = true
                }
            };
            process.Start();
        }
        catch (Exception e)
        {
            InfoBoxInvoker.ShowError(IdeManager.Instance.Form, e);
        }
    }

    /// <summary>
    /// Only provider errors are caught and reported, giving null; any other exception reaches the
    /// caller.
    /// </summary>
    private static Table LoadSelectedTable(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        try
        {
            return dbInfo.GetProvider().GetTableSchema(tableInfo, dbInfo);
        }
        catch (DbProviderException dbEx)
        {
            InfoBoxInvoker.ShowError(IdeManager.Instance.Form, dbEx);
            return null;
        }
    }

    /// <summary>
    /// Same as LoadSelectedTable, but the schema call runs through AsyncHelpers.Start and is
    /// awaited.
    /// </summary>
    private static async Task<Table> LoadSelectedTableAsync(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        try
        {
            return await AsyncHelpers.Start(() => dbInfo.GetProvider().GetTableSchema(tableInfo, dbInfo));
        }
        catch (DbProviderException dbEx)
        {
            InfoBoxInvoker.ShowError(IdeManager.Instance.Form, dbEx);
            return null;
        }
    }

    public void ShowTableData(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        var execution = new QueryExecution(dbInfo, tableInfo);
        execution.Execute();
    }

    public async Task ShowTableDataAsync(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        var execution = new QueryExecution(dbInfo, tableInfo);
        await execution.ExecuteAsync();
    }

    /// <summary>
    /// The connection is opened and assigned before any query runs; with execute false, nothing is
    /// run after the connection is set up.
    /// </summary>
    public async Task CreateQueryWindowAsync(DatabaseInfo dbInfo, string name, string queryText, bool execute = true)
    {
        var execution = new QueryExecution(dbInfo, name, queryText);
        await execution.OpenAndAssignConnection(dbInfo);

        if (execute)
            await execution.ExecuteQueryAsync(queryText);
    }

    public void CreateQueryWindow(DatabaseInfo dbInfo, string name, string queryText, bool execute = true)
    {
        // The execute flag goes into the constructor, and nothing else is called on the new
        // instance here.
        new QueryExecution(dbInfo, name, queryText, execute);
    }

    public void OpenFile(string filePath, IFileContext context = null)
    {
        try
        {
            // The context is resolved before the path is checked and may still be null when no
            // flow document is selected.
            if (context is null)
                context = GetFileContext();

            if (string.IsNullOrEmpty(filePath) || !Common.IsFilePathValid(filePath))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.Thepathparametercontainsinvalidcharactersisemptyorcontainsonlywhitespaces.Text);
                return;
            }

            // File path is local and local file access is disallowed
            if (!JaldaLinContext.AllowLocalFiles && !CloudPath.IsCloudPath(filePath))
                throw new LocalFileAccessException(Localizable.Strings.LocalFileAccessNotAllowed);

            // The extension is lowercased before matching. For example, "Report.XLSX" gives
            // ".xlsx" and is opened by the shell, while ".sql" or any other unlisted extension
            // opens as an IDE document.
            var ext = FilePath.GetExtension(filePath).ToLower();
            switch (ext)
            {
                case ".xls":
                case ".mdb":
                case ".doc":
                case ".pdf":
                case ".xlsx":
                case ".xlsb":
                case ".docx":
                {
                    RunProgram(filePath);
                    break;
                }
                default:
                    IdeManager.Instance.CreateFileDocumentAndOpen(filePath, context);
                    break;
            }
        }
        catch (Exception e)
        {
            // Catches the local-file exception thrown above as well as failures while opening, and
            // reports them on the IDE form.
            InfoBoxInvoker.ShowError(IdeManager.Instance.Form, e);
        }
    }

    public void TruncateTable(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        try
        {
            // A table info without a database takes the connection's database before the provider
            // builds the truncate script.
            tableInfo.Database ??= dbInfo.Database;
            var script = dbInfo.GetProvider().GetTruncateTableScript(tableInfo);

            // The connection is opened only to run the script and is disposed right after; the
            // success message appears only if nothing threw.
            using (var con = dbInfo.CreateAndOpenConnection())
            {
                SqlCommandWithDescription.Run(dbInfo, script, string.Format(Localizable.Strings.TruncatingTableP0, tableInfo), TraceWriter.Null, con, null);
            }

            InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.TableP0WasTruncatedSuccessfully.Text,
                tableInfo.FullName));
        }
        catch (Exception e)
        {
            InfoBoxInvoker.ShowError(IdeManager.Instance.Form, e);
        }
    }

    public void ShowTableSchema(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        // Stops silently when the schema could not be loaded (the error was already shown) or when
        // no structure document was created.
        Table table = LoadSelectedTable(dbInfo, tableInfo);
        if (table == null)
            return;

        var tableStructureWindowUI = (DocumentWindowTableStructureWPF)IdeManager.Instance.CreateDocument(nameof(DocumentWindowTableStructureWPF), true);
        if (tableStructureWindowUI == null)
            return;

        // The window title joins the connection title and the table's full name with " - ".
        tableStructureWindowUI.Text = dbInfo.GetTitleConnectionInfo(false) + " - " + tableInfo.FullName;
        tableStructureWindowUI.SetGridData(table, dbInfo);
    }

    public async Task ShowTableSchemaAsync(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        Table table = await LoadSelectedTableAsync(dbInfo, tableInfo);
        if (table == null)
            return;

        var tableStructureWindowUI = (DocumentWindowTableStructureWPF)IdeManager.Instance.CreateDocument(nameof(DocumentWindowTableStructureWPF), true);
        if (tableStructureWindowUI == null)
            return;

        tableStructureWindowUI.Text = dbInfo.GetTitleConnectionInfo(false) + " - " + tableInfo.FullName;
        tableStructureWindowUI.SetGridData(table, dbInfo);
    }

    /// <summary>
    /// The browser window may be missing; nothing is shown then.
    /// </summary>
    public async Task ShowTableInDbBrowser(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        // This is a direct cast: null passes through to the check below, but a control of another
        // type would throw InvalidCastException.
        var browser = (DataSourceBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataSourceBrowser");
        if (browser != null)
            await browser.ShowTable(dbInfo, tableInfo);
    }

    public string CurrentlyOpenProject { get; set; }
}
