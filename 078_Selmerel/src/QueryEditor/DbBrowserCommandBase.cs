/*
 * Base for the data source browser commands. Its properties read the current selection (database,
 * table, index, key, column, view) from the browser control and return null when no control
 * exists. It also reaches the IDE's browser window and selected editor. Shared helpers cover
 * connection prompts, schema loading with error display, building a table-to-file export dataflow,
 * and persisting saved connections.
 */
using System.Windows;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Dataprep;
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Index = Selmerel.Core.Index;

namespace Selmerel.QueryEditor;

public abstract class DbBrowserCommandBase : QueryEditorCommandBase
{
    /// <summary>
    /// Static, so one filter view is shared by every command instance; the filter command compares
    /// its own view with it to report Checked.
    /// </summary>
    public static SourceView FilterView;

    /// <summary>
    /// Enabled and PopupEnabled both require a browser control; subclasses narrow or override this.
    /// </summary>
    public override bool Enabled
    {
        get { return DbBrowserControl != null; }
    }

    public override bool PopupEnabled
    {
        get { return DbBrowserControl != null; }
    }

    /// <summary>
    /// These selection accessors yield null without a browser control or without a matching
    /// selected node, so callers test for null before use.
    /// </summary>
    protected DatabaseInfo DbInfo
    {
        get { return DbBrowserControl?.DbInfo; }
    }

    protected TableInfo SelectedTable
    {
        get { return DbBrowserControl?.SelectedTable; }
    }

    protected Index SelectedIndex
    {
        get { return DbBrowserControl?.SelectedIndex; }
    }

    protected ForeignKey SelectedForeignKey
    {
        get { return DbBrowserControl?.SelectedForeignKey; }
    }

    protected Table TableForSelectedNode
    {
        get { return DbBrowserControl?.SelectedTableStructure; }
    }

    protected TableColumn SelectedColumn
    {
        get { return DbBrowserControl?.SelectedColumn; }
    }

    protected TableInfo SelectedView
    {
        get { return DbBrowserControl?.SelectedView; }
    }

    /// <summary>
    /// Subclasses check this before GetEditor, whose cast expects a query editor document.
    /// </summary>
    public bool IsSqlEditorSelectedDocument => IdeManager.Instance.SelectedDocument is DocumentWindowQueryEditorWPF;

    public EntityCacheInfo SelectedCacheInfo => DbBrowserControl?.SelectedCacheInfo;

    /// <summary>
    /// Looks the browser up by the dockable window key on each access; the explicit cast throws if
    /// that window holds another control type.
    /// </summary>
    public DataSourceBrowserControlWPF DataSourceBrowserControl => (DataSourceBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataSourceBrowser");

    public DocumentWindowQueryEditorWPF GetEditor()
    {
        return (DocumentWindowQueryEditorWPF)IdeManager.Instance.SelectedDocument;
    }

    /// <summary>
    /// Builds a fresh connection dialog per call; includeDatabaseName decides whether it asks for a
    /// database.
    /// </summary>
    protected override DatabaseInfo GetDbInfo(bool includeDatabaseName)
    {
        var ui = new ConnectionInfoUIWPF() { AskForDatabaseName = includeDatabaseName };
        return ui.GetDbInfo();
    }

    /// <summary>
    /// Returns the loaded schema, or null after showing the provider error, so callers only need a
    /// null check.
    /// </summary>
    protected Table LoadSelectedTable(TableInfo tableInfo)
    {
        try
        {
            return DbInfo.GetProvider().GetTableSchema(tableInfo, DbInfo);
        }
        catch (DbProviderException ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }

        return null;
    }

    /// <summary>
    /// Creates a two-step dataflow named Export_ plus the table name, with a source reading the
    /// table and a file destination placed after it.
    /// </summary>
    protected DataflowDocument BuildExportTableToFileDataflow(TableInfo tableInfo, string filePath)
    {
        var dataflow = new DataflowDocument();

        dataflow.Name = $"Export_{tableInfo.Name}";

        var sourceAction = DynamicActionBuilder.CreateDbSource(DbInfo, tableInfo);
        dataflow.AddAction(sourceAction);

        // A delimited path gets a CSV destination, and any other file type gets an Excel
        // destination.
        var destAction = filePath.GetFileType() == FileType.Delimited ? 
            DynamicActionBuilder.CreateEmptyCsvDestination(filePath) : DynamicActionBuilder.CreateEmptyExcelDestination(filePath);

        // Blocks on the insert task so the returned dataflow already contains the linked
        // destination.
        dataflow.InsertAction(destAction, sourceAction.Name, DropAction.InsertAfter).Wait();

        return dataflow;
    }

    /// <summary>
    /// Stores the browser's current data sources under the DbBrowserSavedConnections key in the
    /// user context.
    /// </summary>
    protected void SaveConnectionsToInitFile()
    {
        JaldaLinContext.Client.UserContext.SerializeAndDeposit("DbBrowserSavedConnections", new DbBrowserSavedConnections(DataSourceBrowserControl.GetDataSources()));
    }
}
