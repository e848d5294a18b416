/*
 * Hosts a dockable browser panel that stacks collapsible panes for database connections, file
 * connections, project sources and the resource catalog in TablePanel, one row per pane. At any
 * time at most one pane is selected; its row fills the free space and holds its tree, while the
 * other rows shrink to their headers. The toolbar is rebuilt from the type of the selected tree,
 * and saved connections are restored from the user context once a server is current. Copy, paste,
 * upload and download commands move files between the local disk and the selected file tree
 * through CloudFileManager, showing a cancellable progress form and reporting failures to the IDE
 * output window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;
using Selmerel.IDE;
using System.Windows.Threading;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.BaseControls.Progress;
using Selmerel.Dataprep;
using Selmerel.ServerManager;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using Application = System.Windows.Application;

namespace Selmerel.QueryEditor;

public partial class DataSourceBrowserControlWPF : BaseDockableControlWithBannerWPF, ISupportsDataBrowsing, IDisposable
{
    /// <summary>
    /// Key under which the saved database and file connections are read back from the user context
    /// in RestoreConnections.
    /// </summary>
    private const string SavedConnections = "DbBrowserSavedConnections";
    /// <summary>
    /// Every occurrence of this text is removed from database pane titles by RemovePortNumber.
    /// </summary>
    private const string _DefaultFileConnectionPort = "8080";
    /// <summary>
    /// Catalog panes are found again by this exact Text when a refresh event arrives, so the
    /// visible server name goes into ScriptLabel instead.
    /// </summary>
    private const string _CatalgoPanelName = "Resource Catalog";
    /// <summary>
    /// Set only around the AddDataSource call in GetTableNode, so that a selection change raised
    /// meanwhile skips the row resizing in TablePanel_SelectionChanged.
    /// </summary>
    private bool _Refresh;
    public bool ShowingProjectSources;
    public bool ShowingCatalogSources;
    private readonly DataSourceCatalogTreeRefreshEventHandler dataSourceCatalogTreeRefreshEvent;
    /// <summary>
    /// Read by ShowTable to re-select a pane after the table lookup.
    /// </summary>
    private int CurrentSelectedPaneIndex;
    public RepositoryMonitorController CatalogMonitorRefreshEventHandler;
    private IFileContext _fileContext;
    private IOutputWindow _OutputWindow;
    private string _errorCategory;

    public IFileContext FileContext
    {
        // Resolved on first access and cached; later reads return the same context.
        get { return _fileContext ??= JaldaLinContext.Client.ResourceCatalogContext; }
    }

    /// <summary>
    /// FormShowProgressTextWPF: Start Form which displays cloud actions feedback to user 
    /// </summary>
    private FormShowProgressTextWPF ProgressForm = new FormShowProgressTextWPF(null);

    /// <summary>
    /// Holds the sharedConnectionName of each file pane created here, so
    /// CheckDuplicateConnectionName can answer without scanning the panes; disconnect paths remove
    /// names again.
    /// </summary>
    public List<string> CurrentlyOpenFileConnectionNames = new List<string>();

    /// <summary>
    /// Wires up events, builds the default panes and starts the timer; in design mode only the XAML
    /// is loaded.
    /// </summary>
    public DataSourceBrowserControlWPF()
    {
        InitializeComponent();

        if (DesignMode)
        {
            return;
        }

        TablePanel.OnSelectionChanged += TablePanel_SelectionChanged;
        IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;
        Loaded += DataSourceBrowserControl_Load;

        SetupToolbar();

        // Runs on a worker thread; AddDefaultFileConnection hands the pane creation back to the UI
        // dispatcher at background priority.
        Task.Run(AddDefaultFileConnection);

        // Always show project sources
        ShowProjectSources(false);

        // The catalog pane is added here only when the catalog item is licensed and
        // ShowingCatalogSources is already set.
        if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Catalog") && ShowingCatalogSources)
        {
            ShowCatalogSources(false);
        }

        dataSourceCatalogTreeRefreshEvent = DataSourceCatalogTreeRefreshEventHandler.GetInstance();
        dataSourceCatalogTreeRefreshEvent.DataSourceBrowserRefreshCatalogTreeEvent +=
            DataSourceCatalogTreeRefreshEvent_DataSourceBrowserRefreshCatalogTreeEvent;

        // Subscribe catalog change event
        CatalogMonitorRefreshEventHandler = RepositoryMonitorController.GetInstance();
        // Catalog file changes arrive through this event and end in the catalog tree refresh
        // below.
        CatalogMonitorRefreshEventHandler.OnChange += TableMonitorRefreshLogic_OnChange;
        // Starts the async tree population without blocking the constructor; errors are caught
        // inside PopulateTreeAsync.
        Populate();

        Timer.Start();
        // Every tick re-evaluates which toolbar command links are enabled.
        Timer.Tick += Timer_Tick;
    }

    private async void Populate()
    {
        await PopulateTreeAsync();
    }

    /// <summary>
    /// Finds the first pane that is a ResourceCatalogPaneWPF titled with the catalog name and
    /// refreshes its tree; with no such pane nothing happens.
    /// </summary>
    private async void DataSourceCatalogTreeRefreshEvent_DataSourceBrowserRefreshCatalogTreeEvent()
    {
        ResourceCatalogPaneWPF resourceCatalogPaneWpf = null;
        foreach (var control in TablePanel.Children)
        {
            if (control is ResourceCatalogPaneWPF paneWpf && paneWpf.Text == _CatalgoPanelName)
            {
                resourceCatalogPaneWpf = paneWpf;
                break;
            }
        }

        if (resourceCatalogPaneWpf == null) return;

        await resourceCatalogPaneWpf.Tree.RefreshAsync();
    }

    // When file change event published in change monitor, refresh catalog panel
    private void TableMonitorRefreshLogic_OnChange()
    {
        // Routed through InvokeOnUiThreadIfRequired because the handler walks TablePanel.Children,
        // which belongs to the UI thread.
        this.InvokeOnUiThreadIfRequired(DataSourceCatalogTreeRefreshEvent_DataSourceBrowserRefreshCatalogTreeEvent);
    }

    private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
    {
        // If the selected document is a dataprep, activate the DataSourceBrowser window
        if (IdeManager.Instance.SelectedDocument is DocumentWindowDataprepWPF)
        {
            DockWindows.Activate("DataSourceBrowser", true);
        }
    }

    public IDataSourceTree SelectedControlTree
    {
        // Returns the tree of the selected pane; callers must expect null when no pane is selected
        // or the pane has no tree.
        get { return TablePanel.GetTree(TablePanel.SelectedPane); }
    }

    /// <summary>
    /// Restores saved connections, then refreshes the selected tree, skipping everything when no
    /// server is current or the application is shutting down.
    /// </summary>
    private async Task PopulateTreeAsync()
    {
        try
        {
            // This occurs when the designer opens, but the user has not yet selected a server.
            if (JaldaLinContext.Client.Servers.Current == null) return;

            if (JaldaLinContext.TerminationRequested) return;

            // Restoring only queues pane creation on the dispatcher, so the panes may not exist
            // yet when the refresh below runs.
            RestoreConnections();

            if (SelectedControlTree == null) return;

            await SelectedControlTree?.RefreshAsync();
        }
        catch (Exception ex)
        {
            // Any failure in restoring or refreshing is shown to the user instead of escaping the
            // async void callers.
            InfoBoxWPF.ShowError(ex);
        }
    }

    private async void DataSourceBrowserControl_Load(object sender, EventArgs e)
    {
        // Each connectivity change of the server list repopulates the trees, so connections are
        // restored once a server becomes available.
        JaldaLinContext.Client.Servers.ServerConnectivityStateChanged += async (_, _) =>
        {
            await PopulateTreeAsync();
        };
    }

    private void RestoreConnections()
    {
        // A missing or differently typed stored value yields null and nothing is restored.
        var savedEntries = JaldaLinContext.Client.UserContext.RetrieveAndDeserialize(SavedConnections, typeof(DbBrowserSavedConnections)) as DbBrowserSavedConnections;
        if (savedEntries != null)
        {
            AddDataSources(savedEntries.DbInfos.ToArray());
            // Database sources are queued before file sources; each call only schedules work on
            // the dispatcher.
            AddFileSources(savedEntries.FtpInfos.ToArray());
        }
    }

    public bool CheckDuplicateConnectionName(string sharedConnectionName)
    {
        // Compares with the list's default string equality, so names differing only in case count
        // as distinct.
        return CurrentlyOpenFileConnectionNames.Contains(sharedConnectionName);
    }

    public delegate void AddSourceDelegate(DatabaseInfo dbInfo);

    /// <summary>
    /// Resizes rows so the selected pane fills the space and carries its tree while all others
    /// collapse to their headers, then rebuilds the toolbar.
    /// </summary>
    private void TablePanel_SelectionChanged(int selectedpane)
    {
        if (!_Refresh && SelectedControlTree != null)
        {
            // Counts only IDataSourcePane children, so i is the pane's position among panes and is
            // used as its row index.
            var i = 0;
            for (int counter = 0; counter < TablePanel.Children.Count; counter++)
            {
                if (TablePanel.Children[counter] is IDataSourcePane pane)
                {
                    if (selectedpane == i)
                    {
                        // For example, with three panes and selectedpane 1, row 1 gets a star
                        // height and its tree, rows 0 and 2 become Auto and drop their trees.
                        TablePanel.RowDefinitions[selectedpane].Height = new GridLength(1, GridUnitType.Star);
                        pane.AddTree();
                    }
                    else
                    {
                        TablePanel.RowDefinitions[i].Height = GridLength.Auto;
                        pane.RemoveTree();
                    }

                    i++;
                }
            }
        }
        else if (!_Refresh && SelectedControlTree == null)
        {
            // With no selected tree every row collapses to its header.
            foreach (var row in TablePanel.RowDefinitions)
            {
                row.Height = GridLength.Auto;
            }
        }

        SetupToolbar();
    }

    /// <summary>
    /// Clears and refills the toolbar for the selected tree's type; the checks run in order and the
    /// first matching type wins, with the general browser toolbar as fallback.
    /// </summary>
    private void SetupToolbar()
    {
        Toolbar.CommandLinks.Clear();
        var ide = IdeManager.Instance;
        var standardBuilder = new StandardToolbarBuilder();
        if (SelectedControlTree is DbBrowserControlTreeWPF)
        {
            standardBuilder.BuildDatabaseConnectionToolbar(Toolbar);
        }
        else if (SelectedControlTree is DataSourceTreeBaseWPF)
        {
            standardBuilder.BuildProjectSourceToolbar(Toolbar);
        }
        else if (SelectedControlTree is FileBrowserTreeWPF tree)
        {
            standardBuilder.BuildFileConnectionToolbar(Toolbar);
            // File trees also get their context menu from the same builder, so it matches the
            // toolbar commands.
            tree.FileBrowserContextMenu = standardBuilder.BuildFileConnectionPopupMenu();
        }
        else if (SelectedControlTree is ResourceCatalogTreeWPF)
        {
            standardBuilder.BuildResourceCatalogToolbar(Toolbar);
        }
        else
        {
            standardBuilder.BuildDataSourceBrowserToolBar(Toolbar);
        }

        Toolbar.BarManager = ide.BarManager;
        // The IDE keeps this toolbar as its only one, replacing any other registered toolbar.
        ide.ToolBars.Clear();
        ide.ToolBars.Add(Toolbar);
        Toolbar.Invalidate();
    }

    /// <summary>
    /// Handles a click on a pane header, found by its Text among the four pane types; without a
    /// break the last pane with that title wins.
    /// </summary>
    private async void PaneOnRaiseEventOnTileSelected(string name)
    {
        UIElement pane = null;
        foreach (var control in TablePanel.Children)
        {
            if (control is ResourceCatalogPaneWPF paneWpf && paneWpf.Text == name)
            {
                pane = paneWpf;
            }
            else if (control is DbSourcePaneWPF dbPane && dbPane.Text == name)
            {
                pane = dbPane;
            }
            else if (control is FileSourcePaneWPF filePane && filePane.Text == name)
            {
                pane = filePane;
            }
            else if (control is ProjectSourcePaneWPF projectPane && projectPane.Text == name)
            {
                pane = projectPane;
            }
        }

        if (pane != null)
        {
            // Toggles the selection: clicking the selected pane at child index 2 sets -1 and
            // collapses it, while clicking any other pane selects its index.
            TablePanel.SelectedPane = TablePanel.SelectedPane == TablePanel.Children.IndexOf(pane)
                ? -1
                : TablePanel.Children.IndexOf(pane);
        }
    }

    /// <summary>
    /// Does nothing when no pane is selected; a file tree first rebuilds its view from its
    /// connection list, then every selected tree reloads.
    /// </summary>
    public async Task RefreshDataSource()
    {
        if (TablePanel.SelectedPane != -1)
        {
            if (SelectedControlTree is FileBrowserTreeWPF tree)
            {
                await tree.RefreshViewAsync(tree.FileBrowserHandler.FileContext.FileConnectionInfos);
            }

            await SelectedControlTree.RefreshAsync(true);
        }
    }

    /// <summary>
    /// Upload command. Executes Upload action on selected CloudFileBrowserTree
    /// </summary>
    public async Task UploadCommand(string[] filesToUpload)
    {
        // Calls from other threads are re-run on the UI thread; InvokeAsync yields a task that
        // wraps the command's own task, hence the double await.
        if (!Dispatcher.CheckAccess())
        {
            await await Dispatcher.InvokeAsync(() => UploadCommand(filesToUpload));
            return;
        }

        // Uploads go to the folder selected in the file tree, or the parent folder of a selected
        // file; with nothing selected this is an empty string.
        var destinationFolder = GetSelectedDirectory();

        CancellationTokenSource cancellationToken = null;

        try
        {
            cancellationToken = new CancellationTokenSource();
            ShowProgressWindow(cancellationToken);

            var cloudFileManager = new CloudFileManager();
            foreach (var path in filesToUpload)
            {
                var targetPath = CloudPath.Combine(destinationFolder, Path.GetFileName(path));

                // A path equal to a known server host is not copied; the user is told and the loop
                // moves on to the next path.
                if (JaldaLinContext.Client.Servers.Exists(f => f.Host == path))
                {
                    MessageBox.Show(Localizable.Controls.CantPasteServer_Header, Localizable.Controls.CantPasteServer_Body);
                    continue;
                }

                // Directories are uploaded as whole folders, anything else as a single file.
                if (Directory.Exists(path))
                {
                    await cloudFileManager.UploadFolder(path, targetPath, null, cancellationToken.Token);
                }
                else
                {
                    await cloudFileManager.UploadFile(path, targetPath, null, cancellationToken.Token);
                }
            }

            // Sends a cancellation that comes in after the last item into the cancellation branch
            // too, so the tree is refreshed and partial results are reported.
            cancellationToken.Token.ThrowIfCancellationRequested();
        }
        catch (OperationCanceledException e)
        {
            OperationCanceledByUserException foldersCopyException = null;

            // Partial copy counts are only trusted when the exception is
            // OperationCanceledByUserException and this token was actually cancelled.
            if (e is OperationCanceledByUserException && cancellationToken is { IsCancellationRequested: true }) foldersCopyException = e as OperationCanceledByUserException;

            await SelectedControlTree.RefreshAsync(true);

            if (foldersCopyException?.CopiedFiles > 0)
            {
                // For example, cancelling after 3 of 10 files reports 3 and 10 through the
                // PartialCopyFinished text; with 0 copied no message appears.
                InfoBoxWPF.Show(string.Format(Localizable.Controls.PartialCopyFinished, foldersCopyException.CopiedFiles, foldersCopyException.TotalFiles));
            }
        }
        catch (Exception ex)
        {
            // The progress form is closed before the error box opens; the call in finally then
            // returns early because the form is already closed.
            HideProgressWindow();
            InitializeOutputWindow("Copy Error");
            AddErrorLogToOutputWindow(ex);

            InfoBoxWPF.ShowError($"{Localizable.Controls.DataSourceBrowserControlWPF_FileCopyError}{Environment.NewLine}Error: {ex.Message}");
        }
        finally
        {
            HideProgressWindow();
        }
    }

    /// <summary>
    /// Closes any earlier progress form before opening a new one, so the visible form always holds
    /// the token of the running operation.
    /// </summary>
    private void ShowProgressWindow(CancellationTokenSource cancellationToken)
    {
        HideProgressWindow();

        ProgressForm = new FormShowProgressTextWPF(cancellationToken);
        ProgressForm.Show();
    }

    private void HideProgressWindow()
    {
        // Safe to call repeatedly; a form that is already closed is left alone.
        if (ProgressForm is null || ProgressForm.IsClosed) return;

        ProgressForm.Close();
    }

    /// <summary>
    /// Paste command. Executes Upload folder action on selected Folder in local directory tree
    /// </summary>
    public async Task UploadFolderCommand(string folderToUpload)
    {
        // Marshals to the UI thread the same way as UploadCommand.
        if (!Dispatcher.CheckAccess())
        {
            await await Dispatcher.InvokeAsync(async () => await UploadFolderCommand(folderToUpload));
            return;
        }

        // A path with no parent, such as a drive root, is not uploaded.
        var parentDirectory = Directory.GetParent(folderToUpload);

        if (parentDirectory != null)
        {
            await UploadFiles(new []{ folderToUpload }, GetSelectedDirectory());
        }
    }

    /// <summary>
    /// Turns the selected file tree node into a folder path: a file node yields its directory, a
    /// folder node its own path, and anything else an empty string.
    /// </summary>
    private string GetSelectedDirectory()
    {
        if (SelectedControlTree is FileBrowserTreeWPF tree)
        {
            if (tree.SelectedItem is TreeNodeFileBrowserWPF node)
            {
                return node is TreeNodeFileWPF ? CloudPath.GetDirectoryName(node.FullPath) : node.FullPath;
            }
        }

        return String.Empty;
    }

    /// <summary>
    /// Downloads the selection into downloadDir; remote folders with contents are expanded into
    /// their direct entries, every other case downloads the selected path as one item.
    /// </summary>
    public async Task DownloadCommand(string downloadDir)
    {
        if (!Dispatcher.CheckAccess())
        {
            await await Dispatcher.InvokeAsync(() => DownloadCommand(downloadDir));
            return;
        }

        var sourceDir = GetSelectedDirectory();
        // IsDirectory is evaluated on the path itself, so an empty selection still produces an
        // item.
        var sourceObject = new FSItem { FullName = sourceDir, IsDirectory = sourceDir.IsDirectory() };

        var selectedNode = (SelectedControlTree as FileBrowserTreeWPF)?.SelectedNode as TreeNodeFileBrowserWPF;
        if (selectedNode is null)
        {
            await DownloadFiles(new[] { sourceObject }, downloadDir);
            return;
        }

        // Local file system node, copy file(s) using regular manner.
        if (selectedNode.GetConnection()?.GetProvider() is FileSystemProviderLocal)
        {
            await DownloadFiles(new[] { sourceObject }, downloadDir);
            return;
        }

        // A missing handler or listing gives an empty list, which falls back to the single-item
        // download.
        var files = selectedNode.FileBrowserHandler?.GetList(selectedNode.FullPath)?.ToList() ?? [];
        if (files.Count == 0)
        {
            await DownloadFiles(new[] { sourceObject }, downloadDir);
            return;
        }

        // For example, a remote folder with two files and a subfolder becomes three FSItems, each
        // keeping its own directory flag.
        var filesToCopy = files.Select(location => new FSItem { FullName = location.FullName, IsDirectory = location.IsDirectory }).ToList();

        await DownloadFiles(filesToCopy.ToArray(), downloadDir);
    }

    /// <summary>
    /// Pastes the clipboard's file drop list, but only while the DataSourceBrowser window has
    /// focus; any other clipboard content gives an empty list.
    /// </summary>
    public async Task Paste(string destinationFolder)
    {
        if (!Dispatcher.CheckAccess())
        {
            await await Dispatcher.InvokeAsync(() => Paste(destinationFolder));
            return;
        }

        if (!IdeManager.Instance.IsDockableWindowFocused("DataSourceBrowser"))
            return;

        var copiedFilesCollection = Clipboard.ContainsFileDropList()
            ? Clipboard.GetFileDropList().OfType<string>().ToArray()
            : [];

        var destinationNodeName = CloudPath.GetDirectoryName(destinationFolder);
        // Stops the whole paste if any copied path has the same parent directory as the
        // destination, so nothing is copied onto itself.
        if (copiedFilesCollection.Any(sourcePath => string.Equals(CloudPath.GetDirectoryName(sourcePath), destinationNodeName)))
        {
            MessageBox.Show(Localizable.Controls.CannotCopyCutPasteSameFolder, JaldaLinContext.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        // When the destination's parent is not the file browser root name, the clipboard items are
        // downloaded there as plain files; otherwise they are uploaded into destinationFolder.
        if (destinationNodeName != "My-File-Browser")
        {
            await DownloadFiles(copiedFilesCollection.Select(file => new FSItem { FullName = file, IsDirectory = false }).ToArray(), destinationNodeName);
            return;
        }

        await UploadFiles(copiedFilesCollection, destinationFolder);
    }

    /// <summary>
    /// Uploads each path into destinationFolder with the same server-host check, progress form,
    /// cancellation reporting and error logging as UploadCommand.
    /// </summary>
    private async Task UploadFiles(string[] copiedFileCollection, string destinationFolder)
    {
        CancellationTokenSource cancellationToken = null;

        try
        {
            cancellationToken = new CancellationTokenSource();
            ShowProgressWindow(cancellationToken);

            var cloudFileManager = new CloudFileManager();
            foreach (var sourcePath in copiedFileCollection)
            {
                var targetPath = CloudPath.Combine(destinationFolder, Path.GetFileName(sourcePath));

                if (JaldaLinContext.Client.Servers.Exists(f => f.Host == sourcePath))
                {
                    MessageBox.Show(Localizable.Controls.CantPasteServer_Header, Localizable.Controls.CantPasteServer_Body);
                    continue;
                }

                if (Directory.Exists(sourcePath))
                {
                    await cloudFileManager.UploadFolder(sourcePath, targetPath, null, cancellationToken.Token);
                }
                else
                {
                    await cloudFileManager.UploadFile(sourcePath, targetPath, null, cancellationToken.Token);
                }
            }

            cancellationToken.Token.ThrowIfCancellationRequested();
        }
        catch (OperationCanceledException e)
        {
            OperationCanceledByUserException foldersCopyException = null;

            if (e is OperationCanceledByUserException && cancellationToken is { IsCancellationRequested: true }) foldersCopyException = e as OperationCanceledByUserException;

            await SelectedControlTree.RefreshAsync(true);

            if (foldersCopyException?.CopiedFiles > 0)
            {
                InfoBoxWPF.Show(string.Format(Localizable.Controls.PartialCopyFinished, foldersCopyException.CopiedFiles, foldersCopyException.TotalFiles));
            }
        }
        catch (Exception ex)
        {
            HideProgressWindow();
            InitializeOutputWindow("Copy Error");
            AddErrorLogToOutputWindow(ex);

            InfoBoxWPF.ShowError($"{Localizable.Controls.DataSourceBrowserControlWPF_FileCopyError}{Environment.NewLine}Error: {ex.Message}");
        }
        finally
        {
            HideProgressWindow();
        }
    }

    /// <summary>
    /// Hands the whole item array to one DownloadAsync call, so cancellation and errors are
    /// reported once for the batch.
    /// </summary>
    private async Task DownloadFiles(FSItem[] copiedFilesCollection, string destinationFolder)
    {
        CancellationTokenSource cancellationToken = null;
        try
        {
            cancellationToken = new CancellationTokenSource();
            ShowProgressWindow(cancellationToken);

            var cloudFileManager = new CloudFileManager();
            await cloudFileManager.DownloadAsync(destinationFolder, copiedFilesCollection, cancellationToken.Token);
        }
        catch (OperationCanceledException e)
        {
            OperationCanceledByUserException foldersCopyException = null;

            if (e is OperationCanceledByUserException && cancellationToken is { IsCancellationRequested: true }) foldersCopyException = e as OperationCanceledByUserException;

            // The selected tree is refreshed after a cancellation so it shows whatever was copied
            // before it stopped.
            await SelectedControlTree.RefreshAsync(true);

            if (foldersCopyException?.CopiedFiles > 0)
            {
                InfoBoxWPF.Show(string.Format(Localizable.Controls.PartialCopyFinished, foldersCopyException.CopiedFiles, foldersCopyException.TotalFiles));
            }
        }
        catch (Exception ex)
        {
            HideProgressWindow();
            InitializeOutputWindow("Copy Error");
            AddErrorLogToOutputWindow(ex);

            InfoBoxWPF.ShowError($"{Localizable.Controls.DataSourceBrowserControlWPF_FileCopyError}{Environment.NewLine}Error: {ex.Message}");
        }
        finally
        {
            HideProgressWindow();
        }
    }

    private void InitializeOutputWindow(string category)
    {
        // The output window can be absent, so setup uses null-conditional calls;
        // AddErrorLogToOutputWindow must run only after this method and skips logging when it is
        // absent.
        _OutputWindow = IdeManager.Instance.OutputWindow;
        _errorCategory = category;

        _OutputWindow?.ChangeOutputType(category);
        _OutputWindow?.Clear(category);
    }

    private void AddErrorLogToOutputWindow(Exception ex)
    {
        // Without an output window the error is shown only through the message box shown by the
        // caller.
        if (_OutputWindow == null) return;

        _OutputWindow.MakeActive(_errorCategory);
        // The deep exception details serve as both the logged text and the trace item's message,
        // with the exception kept in ErrorInfo.
        var traceItem = new TraceItem
        {
            Message = ex.GetDetailsDeep(),
            Severity = TraceSeverity.Error,
            ErrorInfo = new ErrorInfo(ex)
        };

        _OutputWindow.Add(_errorCategory, ex.GetDetailsDeep(), traceItem, TraceSeverity.Error);
    }

    /// <summary>
    /// Only database and file trees can be disconnected, and only while a pane is selected.
    /// </summary>
    public bool IsDisconnectEnabled()
    {
        var isEnabled = TablePanel.SelectedPane > -1 && TablePanel.Children.Count > 0;
        if (isEnabled)
        {
            isEnabled = SelectedControlTree switch
            {
                DbBrowserControlTreeWPF or FileBrowserTreeWPF => true,
                _ => false
            };
        }

        return isEnabled;
    }

    public bool IsRefreshEnabled()
    {
        return TablePanel.SelectedPane > -1 && TablePanel.Children.Count > 0;
    }

    public void DisconnectDataSource(string connectionName)
    {
        // Removes the first file pane whose connection name matches, ignoring case; blank names
        // and unknown names change nothing.
        if (string.IsNullOrWhiteSpace(connectionName)) return;

        for (var i = 0; i < TablePanel.Children.Count; i++)
        {
            if (TablePanel.Children[i] is FileSourcePaneWPF pane &&
                pane.FtpInfo.sharedConnectionName.Equals(connectionName, StringComparison.OrdinalIgnoreCase))
            {
                CurrentlyOpenFileConnectionNames.Remove(connectionName);
                TablePanel.RemoveRow(i);
                ResetToolBarAndPaneSelection();
                return;
            }
        }
    }

    public void DisconnectDataSource()
    {
        // Removes the selected pane whatever its type, after dropping its file connection name
        // from the open list.
        if (TablePanel.SelectedPane > -1)
        {
            RemoveEntryFromCurrentlyOpenConnections();
            TablePanel.RemoveRow(TablePanel.SelectedPane);
            ResetToolBarAndPaneSelection();
        }
    }

    private void RemoveEntryFromCurrentlyOpenConnections()
    {
        if (TablePanel.Children[TablePanel.SelectedPane] is FileSourcePaneWPF pane)
        {
            CurrentlyOpenFileConnectionNames.Remove(pane.FtpInfo.sharedConnectionName);
        }
    }

    public void RemoveAllFileConnections()
    {
        try
        {
            // Every file pane except the one named CloudStorage is disconnected; the list is taken
            // first so rows can be removed while iterating.
            var paneToDisconnect = TablePanel.Children.OfType<FileSourcePaneWPF>().Where(pane => pane.FtpInfo?.sharedConnectionName != "CloudStorage").ToList();

            foreach (var pane in paneToDisconnect)
            {
                CurrentlyOpenFileConnectionNames.Remove(pane.FtpInfo?.sharedConnectionName);
                
                // The index is looked up just before each removal; a pane no longer among the
                // children is skipped.
                var index = TablePanel.Children.IndexOf(pane);
                
                if (index >= 0)
                {
                    TablePanel.RemoveRow(index);
                }
            }
            
            ResetToolBarAndPaneSelection();
        }
        catch (Exception ex)
        {
            // A failure part way stops the loop and shows the error; panes removed so far stay
            // removed.
            InfoBoxWPF.ShowError(ex);
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        Toolbar.Text = Localizable.Controls.DbBrowserControl_toolBarBrowser_Text;
    }

    public void AddDataSources(DatabaseInfo[] dbInfos)
    {
        // Each item only queues AddDataSource on the UI dispatcher, so panes are created on the UI
        // thread in no guaranteed order.
        Parallel.ForEach(dbInfos, item =>
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                AddDataSource(item, false);
            }));
        });
    }

    /// <summary>
    /// Selects an existing pane with the same connection detail instead of adding a duplicate;
    /// otherwise a new pane is appended.
    /// </summary>
    public void AddDataSource(DatabaseInfo dbInfo, bool makeCurrent = false)
    {
        try
        {
            var pane = GetExistingPane(dbInfo);
            if (pane != -1)
            {
                TablePanel.SelectedPane = pane;
            }
            else
            {
                CreateNewPanel(dbInfo, makeCurrent);
            }
        }
        catch (DbProviderException dbException)
        {
            InfoBoxWPF.ShowError(dbException);
        }
    }

    private void CreateNewPanel(DatabaseInfo dbInfo, bool makeCurrent = false)
    {
        var num = TablePanel.RowCount;
        // The title is the file name when the detail is a valid file path, then has the default
        // port text removed, for example "host:8080/db" becomes "host:/db".
        var name = RemovePortNumber(GetAccessFileWithoutPath(dbInfo.GetDetail()));
        var pane = new DbSourcePaneWPF { Text = name, ScriptLabel = name, IsExpanded = makeCurrent };
        pane.AddDataSource(dbInfo);
        pane.RaiseEventOnTileSelected += PaneOnRaiseEventOnTileSelected;
        pane.RaiseEventOnCollapseTile += Pane_RaiseEventOnCollapseTile;
        TablePanel.AddRow(pane, num);
        TablePanel.RowCount = num + 1;
        // The new row is selected only when makeCurrent is set; otherwise it is added collapsed.
        if (makeCurrent) TablePanel.SelectedPane = num;
    }

    /// <summary>
    /// Returns the child index of the database pane whose connection detail matches, or -1; panes
    /// whose detail throws DbProviderException are passed over.
    /// </summary>
    private int GetExistingPane(DatabaseInfo dbInfo)
    {
        var currentRow = 0;
        for (var counter = 0; counter < TablePanel.Children.Count; counter++)
        {
            if (TablePanel.Children[counter] is DbSourcePaneWPF pane)
            {
                try
                {
                    if (pane.Tree.DbInfo.GetDetail() == dbInfo.GetDetail())
                    {
                        return currentRow;
                    }
                }
                catch (DbProviderException)
                {
                    continue;
                }
            }

            currentRow++;
        }

        return -1;
    }

    /// <summary>
    /// Collapsing any pane clears the selection, whatever the pane's name.
    /// </summary>
    private void Pane_RaiseEventOnCollapseTile(string name)
    {
        TablePanel.SelectedPane = -1;
        SetupToolbar();
    }

    private string GetAccessFileWithoutPath(string fullPath)
    {
        // Null or empty input yields an empty string; a value that is not a valid file path, such
        // as a server connection string, is returned unchanged.
        if (string.IsNullOrEmpty(fullPath))
        {
            return String.Empty;
        }

        if (!Common.IsFilePathValid(fullPath)) return fullPath;

        return FilePath.GetFileName(fullPath);
    }

    public DatabaseInfo[] GetDataSources()
    {
        var dbInfos = new List<DatabaseInfo>();
        for (var counter = 0; counter < TablePanel.Children.Count; counter++)
        {
            // Only panes that have both content and a tree contribute a connection.
            if (TablePanel.Children[counter] is DbSourcePaneWPF { Content: not null, Tree: not null } pane)
            {
                dbInfos.Add(pane.Tree.DbInfo);
            }
        }

        return dbInfos.ToArray();
    }

    /// <summary>
    /// Opens the connection for the database if needed, selects the table's node when found, and
    /// brings the browser window forward; a null table does nothing.
    /// </summary>
    public async Task ShowTable(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        if (tableInfo == null) return;
        var tableNode = await GetTableNode(dbInfo, tableInfo);
        // The node is set only when the selected tree is a database tree and the lookup found a
        // TableNode.
        if (SelectedControlTree is DbBrowserControlTreeWPF tree && tree != null && tableNode != null)
        {
            (SelectedControlTree as DbBrowserControlTreeWPF).SelectedNode = tableNode;
        }

        TablePanel.SelectedPane = CurrentSelectedPaneIndex;

        IdeManager.Instance.ActivateDockableWindow("DataSourceBrowser");
    }

    private async Task<TableNode> GetTableNode(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        // AddDataSource may select a pane; with _Refresh set, TablePanel_SelectionChanged skips
        // its resizing during this call.
        _Refresh = true;
        AddDataSource(dbInfo, true);
        _Refresh = false;
        // The pane is looked up again because AddDataSource either reused an existing pane or
        // created a new one.
        var pane = GetExistingPane(dbInfo);
        if (!(TablePanel.GetTree(pane) is DbBrowserControlTreeWPF))
        {
            return null;
        }

        if (tableInfo == null)
        {
            return null;
        }

        // The lookup is done on the currently selected tree, which must be a database tree;
        // otherwise null is returned.
        return SelectedControlTree is DbBrowserControlTreeWPF
            ? await ((DbBrowserControlTreeWPF)SelectedControlTree).GetNodeForTableInfo(dbInfo, tableInfo) as TableNode
            : null;
    }

    public void ShowProjectSources(bool makeCurrent = true)
    {
        try
        {
            var name = "Project Sources";
            var num = TablePanel.RowCount;
            var pane = new ProjectSourcePaneWPF { Text = name, ScriptLabel = name };
            pane.AddDataSource();
            pane.RaiseEventOnTileSelected += PaneOnRaiseEventOnTileSelected;
            pane.RaiseEventOnCollapseTile += Pane_RaiseEventOnCollapseTile;
            TablePanel.AddRow(pane, num);
            // The assignment stores num before the increment and the next line adds one, so
            // RowCount ends as the old count plus one.
            TablePanel.RowCount = num++;
            TablePanel.RowCount++;
            ShowingProjectSources = true;
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    /// <summary>
    /// Removes project source panes and clears the flag, then revalidates the selection and
    /// toolbar.
    /// </summary>
    public void HideProjectSources()
    {
        for (int i = 0; i < TablePanel.Children.Count; i++)
        {
            if (TablePanel.Children[i] is ProjectSourcePaneWPF)
            {
                TablePanel.RemoveRow(i);
                ShowingProjectSources = false;
                ResetToolBarAndPaneSelection();
            }
        }
    }

    /// <summary>
    /// Clears the selection when it points past the last row or at a row that is collapsed to Auto
    /// height, then rebuilds the toolbar.
    /// </summary>
    private void ResetToolBarAndPaneSelection()
    {
        if (TablePanel.SelectedPane >= TablePanel.RowCount ||
            TablePanel.SelectedPane >= 0 &&
            TablePanel.RowDefinitions[TablePanel.SelectedPane].Height == GridLength.Auto)
        {
            TablePanel.SelectedPane = -1;
        }

        SetupToolbar();
    }

    public SharedActionNode GetSelectedNode()
    {
        // Only DataSourceTreeBaseWPF trees have shared action nodes; other trees yield null.
        var tree = SelectedControlTree as DataSourceTreeBaseWPF;
        if (tree == null) return null;
        return tree.SelectedNode as SharedActionNode;
    }

    public TreeNodeResourceCatalogArtifact GetSelectedArtifact()
    {
        return null;
    }
    
    public ProjectSourcePaneWPF GetProjectSourcePane()
    {
        // Calls from other threads block until the UI thread has searched the children.
        if (!Dispatcher.CheckAccess())
        {
            return Dispatcher.Invoke(GetProjectSourcePane);
        }

        // Returns the first project source pane, or null when project sources are hidden.
        for (var i = 0; i < TablePanel.Children.Count; i++)
        {
            if (TablePanel.Children[i] is ProjectSourcePaneWPF pane)
            {
                return pane;
            }
        }

        return null;
    }

    public void EditSharedAction()
    {
        // Indexes Children by SelectedPane without a range check, so a pane must be selected
        // before this is called.
        if (TablePanel.Children[TablePanel.SelectedPane] is ProjectSourcePaneWPF pane)
        {
            var sp = pane.GetSelectedNode()?.FilePath;
            // The file opens only when the selected node has a path and the project controller
            // reports that file as present.
            if (!string.IsNullOrEmpty(sp) && IdeManager.Instance.ProjectController.FileExists(sp))
            {
                JaldaLinContext.Client.DataViewer.OpenFile(sp);
            }
        }
    }

    public void RefreshProjectSources()
    {
        if (TablePanel.Children[TablePanel.SelectedPane] is ProjectSourcePaneWPF pane)
        {
            pane.RefreshTree();
        }
    }

    /// <summary>
    /// Picks the built-in file connection: a local one outside cloud deployments, or the
    /// CloudStorage entry of the current server's cloud context when it is present and not a
    /// NullFtpConnectInfo.
    /// </summary>
    public void AddDefaultFileConnection()
    {
        FtpConnectInfo targetConnection = null;

        if (!JaldaLinContext.IsCloudDeployment)
        {
            targetConnection = new FtpConnectInfo
            {
                sharedConnectionName = "Local",
                ProviderType = FSProviderType.Local
            };
        }
        else
        {
            var cloudFileContext = new CloudResourceContext(JaldaLinContext.Client.Servers.Current);
            var cloudConnection =  cloudFileContext.FileConnectionInfos.Values.FirstOrDefault
            (ci
                => ci.sharedConnectionName == "CloudStorage");
            
            if (cloudConnection != null && cloudConnection is not NullFtpConnectInfo)
                targetConnection = cloudConnection;
        }

        if (targetConnection != null)
        {
            // Called from a worker thread by the constructor, so the pane is created synchronously
            // on the UI thread at background priority.
            Application.Current.Dispatcher.Invoke(() =>
            {
                AddFileSource(targetConnection, false);
            }, DispatcherPriority.Background);
        }
    }

    /// <summary>
    /// True only in a cloud deployment when the selected pane is a file pane named CloudStorage; a
    /// missing or out-of-range selection gives false.
    /// </summary>
    public bool IsDefaultCloudConnection()
    {
        if (!JaldaLinContext.IsCloudDeployment)
            return false;

        if (TablePanel?.Children == null || TablePanel.SelectedPane < 0 || TablePanel.SelectedPane >= TablePanel.Children.Count)
            return false;

        if (TablePanel.Children[TablePanel.SelectedPane] is not FileSourcePaneWPF pane)
            return false;

        return pane.FtpInfo.sharedConnectionName == "CloudStorage";
    }


    /// <summary>
    /// Returns the child index of the file pane whose connection detail matches, or -1; any
    /// exception while reading a pane's detail passes over that pane.
    /// </summary>
    private int GetExistingPane(FtpConnectInfo ftpInfo)
    {
        var currentRow = 0;
        for (var counter = 0; counter < TablePanel.Children.Count; counter++)
        {
            if (TablePanel.Children[counter] is FileSourcePaneWPF pane)
            {
                try
                {
                    if (pane.FtpInfo.Detail == ftpInfo.Detail)
                    {
                        return currentRow;
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }

            currentRow++;
        }

        return -1;
    }

    private string RemovePortNumber(string connectionDetails)
    {
        return connectionDetails.Replace(_DefaultFileConnectionPort,string.Empty);
    }

    private void CreateNewPanel(FtpConnectInfo ftpInfo, bool isExpanded = false)
    {
        // The title is built from provider type, consumer key and optional root path, for example
        // "Local: key (/data)", or "Local: key" when there is no root path.
        var serverBMProvider = ftpInfo.Authentication.ConsumerKey.Value;
        var rootPath = ftpInfo.RootPath;
        var domainPath = ftpInfo.ProviderType + ": " + serverBMProvider;

        if (!string.IsNullOrEmpty(rootPath))
        {
            domainPath += $" ({rootPath})";
        }

        var num = TablePanel.RowCount;
        var name = domainPath;
        var pane = new FileSourcePaneWPF { Text = name, ScriptLabel = name, IsExpanded = isExpanded };
        pane.AddDataSource(ftpInfo, isExpanded);

        // Registers the connection in the shared file context under its name; TryAdd keeps an
        // entry that already exists under that name.
        FileContext?.FileConnectionInfos?.TryAdd(ftpInfo.sharedConnectionName, ftpInfo);
        pane.RaiseEventOnTileSelected += PaneOnRaiseEventOnTileSelected;
        pane.RaiseEventOnCollapseTile += Pane_RaiseEventOnCollapseTile;
        
        // The name is recorded so CheckDuplicateConnectionName and the disconnect methods can
        // track this pane.
        CurrentlyOpenFileConnectionNames.Add(ftpInfo.sharedConnectionName);
        TablePanel.AddRow(pane, num);
        TablePanel.RowCount = num++;
        TablePanel.RowCount++;
    }

    public void AddFileSources(FtpConnectInfo[] ftpInfos)
    {
        // As with AddDataSources, each connection is only queued on the dispatcher, and order is
        // not guaranteed.
        Parallel.ForEach(ftpInfos, item =>
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                AddFileSource(item, false);
            }));
        });
    }

    /// <summary>
    /// Reuses and selects a pane with the same connection detail, otherwise creates one; only
    /// DbProviderException is caught here.
    /// </summary>
    public void AddFileSource(FtpConnectInfo ftpInfo, bool isExpanded = false)
    {
        try
        {
            var pane = GetExistingPane(ftpInfo);
            if (pane != -1)
            {
                TablePanel.SelectedPane = pane;
            }
            else
            {
                CreateNewPanel(ftpInfo, isExpanded);
            }
        }
        catch (DbProviderException dbException)
        {
            InfoBoxWPF.ShowError(dbException);
        }
    }

    public FtpConnectInfo[] GetFileSources()
    {
        var ftpInfos = new List<FtpConnectInfo>();
        for (var counter = 0; counter < TablePanel.Children.Count; counter++)
        {
            // Only file panes that have both content and a tree contribute a connection.
            if (TablePanel.Children[counter] is FileSourcePaneWPF { Content: not null, Tree: not null } pane)
            {
                ftpInfos.Add(pane.FtpInfo);
            }
        }

        return ftpInfos.ToArray();
    }

    public void ShowCatalogSources(bool makeCurrent = true)
    {
        try
        {
            // A catalog pane that already exists is selected instead of adding a second one.
            var pane = GetExistingPane<ResourceCatalogPaneWPF>();
            if (pane != -1)
            {
                TablePanel.SelectedPane = pane;
                return;
            }

            CreateNewCatalogPanel();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    public void HideCatalogSources()
    {
        for (int i = 0; i < TablePanel.Children.Count; i++)
        {
            if (TablePanel.Children[i] is ResourceCatalogPaneWPF)
            {
                TablePanel.RemoveRow(i);
                ShowingCatalogSources = false;
                ResetToolBarAndPaneSelection();
            }
        }
    }

    /// <summary>
    /// Returns the child index of the first child of type T, or -1 when there is none.
    /// </summary>
    private int GetExistingPane<T>()
    {
        var currentRow = 0;
        for (var counter = 0; counter < TablePanel.Children.Count; counter++)
        {
            if (TablePanel.Children[counter] is T)
            {
                return currentRow;
            }

            currentRow++;
        }

        return -1;
    }

    private void CreateNewCatalogPanel()
    {
        // Without a current server no catalog pane is created and the flag stays unchanged.
        if (JaldaLinContext.Client.Servers.Current == null) return;

        var name = _CatalgoPanelName;
        var num = TablePanel.RowCount;
        var serverName = JaldaLinContext.Client.Servers.Current.Name;
        var pane = new ResourceCatalogPaneWPF { Text = name, ScriptLabel = name + " (" + serverName + ")" };
        pane.AddDataSource();
        pane.RaiseEventOnTileSelected += PaneOnRaiseEventOnTileSelected;
        pane.RaiseEventOnCollapseTile += Pane_RaiseEventOnCollapseTile;
        TablePanel.AddRow(pane, num);
        TablePanel.RowCount = num++;
        TablePanel.RowCount++;
        ShowingCatalogSources = true;
    }

    public void BrowseCloudFile(string fullPath)
    {
        // Selects and expands the first file source pane, then navigates its tree to the path.
        for (var i = 0; i < TablePanel.Children.Count; i++)
        {
            if (TablePanel.Children[i] is FileSourcePaneWPF pane)
            {
                if (TablePanel.SelectedPane != i)
                {
                    TablePanel.SelectedPane = i;
                }

                pane.IsExpanded = true;
                break;
            }
        }

        if (SelectedControlTree is not FileBrowserTreeWPF tree) return;

        // After substitution the path is split on backslashes, for example "a\\b\\c.txt" becomes
        // the segments a, b and c.txt; a null path browses with no segments.
        fullPath = CloudPath.SubstitutePath(fullPath);
        tree.BrowseTo(fullPath?.Split('\\') ?? []);
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        // Re-evaluates which command links are enabled, since availability depends on the selected
        // pane and node.
        IdeManager.Instance.RefreshEnabledDisabled(Toolbar.CommandLinks);
    }

    public void Dispose()
    {
        // Stops the timer and detaches its handler.
        Timer.Stop();
        Timer.Tick -= Timer_Tick;
    }
}
