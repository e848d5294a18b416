/*
 * Provides a WPF file and folder picker for cloud connections, with a tree, a list, a combo box
 * for typed or recent paths and a file-type filter combo. The tree and list share one
 * CachedFileBrowserHandler, and the list control holds the current directory and the filter that
 * this control exposes as its own. Toolbar buttons call the public Command methods, and a
 * dispatcher timer keeps their enabled state current. OkClickedAsync turns the typed text or the
 * list selection into a path according to FileUsage and reports it through
 * OnPathSelectionFinalised. Uploads and downloads run on the UI thread behind a cancellable
 * progress window and write their results to the IDE output window.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Progress;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace Selmerel.WindowsControls
{
    public partial class FilePathBrowserControlWPF : BaseUserControlWPF, IFilePathBrowserControl
    {
        /// <summary>
        /// Gets two images in the constructor, and only outside design mode.
        /// </summary>
        private readonly Dictionary<string, ImageSource> _ImageList = new();
        /// <summary>
        /// Started in the constructor; each tick re-evaluates the enabled state of both toolbars'
        /// command links.
        /// </summary>
        private readonly DispatcherTimer Timer;
        private WPFToolbar toolbarLeft;
        /// <summary>
        /// Set by InitializeOutputWindow at the start of each transfer and then used by the success
        /// and error reporting. Either may still be unset before the first transfer.
        /// </summary>
        private IOutputWindow _OutputWindow;
        private string _errorCategory;
        /// <summary>
        /// Starts as a window bound to a default token. ShowProgressWindow replaces it for each
        /// transfer, and HideProgressWindow checks IsClosed so a window is never closed twice.
        /// </summary>
        private FormShowProgressTextWPF ProgressForm = new(default);
        private IFileContext _FileContext;
        /// <summary>
        /// Assign through the FileBrowserHandler property so the tree and list controls receive the
        /// same handler.
        /// </summary>
        private CachedFileBrowserHandler _FileBrowserHandler;
        public string DirectoryDefaultTag = Localizable.Strings.GeneralDirectory;
        /// <summary>
        /// True while the code itself refills or clears the combo boxes, so their change handlers
        /// ignore those changes instead of acting on them as user input.
        /// </summary>
        private bool _Refreshing;
        /// <summary>
        /// Key in the user context defaults. RightPaneToggleCommand stores a bool string there and
        /// RestoreRightPaneState reads it.
        /// </summary>
        private const string RightPaneStateDefault = "FileBrowserToggleRightPane";
        /// <summary>
        /// Key for the tree column width. OK and Cancel store it, and RestoreDefaultSize reads it
        /// back as an integer.
        /// </summary>
        private const string SplitContainerStateDefault = "FileBrowserSplitContainer";

        public delegate void FilePathChanged();

        private delegate void NoParamDelegate();

        public delegate void SelectionFinalised(string finalPath);

        /// <summary>
        /// A delegate field rather than an event. It receives the final chosen path, either from a
        /// double-click finalisation in the list or from OkClickedAsync.
        /// </summary>
        public SelectionFinalised OnPathSelectionFinalised;

        public FilePathBrowserControlWPF()
        {
            // Must run first because every named control used below is created here.
            InitializeComponent();
            Timer = new DispatcherTimer();
            // Must be assigned before RegisterEvents, which subscribes to this handler's events.
            // The setter also hands the handler to the tree and list controls.
            FileBrowserHandler = new CachedFileBrowserHandler();
            RegisterEvents();

            // Icon lookup and toolbar building happen only at run time.
            if (!DesignMode)
            {
                _ImageList.Add("Cloud", IconManager.GetImage(Localizable.Images.ServerDriveIcon));
                _ImageList.Add(Localizable.Images.ThisPCIcon, IconManager.GetImage(Localizable.Images.ThisPCIcon));
                BuildToolbar();
                SetListStyle();
                BuildRightToolbar();
            }

            Timer.Tick += Timer_Tick;
            // Started after the toolbars exist, because Timer_Tick reads both toolbars'
            // CommandLinks.
            Timer.Start();
            // Re-applies the stored pane visibility and loads the recent-path entries before the
            // control is shown.
            RestoreRightPaneState();
            FillRecentCombo();

            Loaded += FilePathBrowserControlWPF_Loaded;
        }

        private void FilePathBrowserControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Deferred to Loaded priority so the path combo box gets focus after the visual tree
            // has finished loading.
            Dispatcher.BeginInvoke(new Action(() => comboBoxFilePath.Focus()), DispatcherPriority.Loaded);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Recomputes which commands are enabled on every tick, so flags such as
            // BackButtonEnabled follow the current directory without explicit notifications.
            IdeManager.Instance.RefreshEnabledDisabled(toolbarLeft.CommandLinks);
            IdeManager.Instance.RefreshEnabledDisabled(toolbarRight.CommandLinks);
        }

        /// <summary>
        /// Decides whether a path passes the current filter. With no filter, an empty filter or any
        /// "*" entry, everything passes. Otherwise the lower-cased extension must end some filter
        /// entry without regard to case, so "*.txt" accepts "a.TXT" whether the extension comes
        /// back as "txt" or ".txt". A path with no extension fails.
        /// </summary>
        private bool MatchesFileTypeFilter(string filePath)
        {
            if (FileTypeFilter == null || FileTypeFilter.Length == 0 ||
                FileTypeFilter.Any(filter => filter == "*"))
            {
                return true;
            }

            var extension = FilePath.GetExtension(filePath)?.ToLower();

            if (string.IsNullOrWhiteSpace(extension))
            {
                return false;
            }

            return FileTypeFilter.Any(filter =>
                filter.EndsWith(extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Rebuilds the recent-path combo from the MRU list under MruTag. Each entry's description
        /// with RemoveCPIfLocalPath applied becomes the shown key, and the original description
        /// becomes the value.
        /// </summary>
        private void FillRecentCombo()
        {
            // Suppresses comboBoxFilePath_SelectedIndexChanged while the items are replaced.
            _Refreshing = true;

            var MRUlist = JaldaLinContext.UserContext.Personalizer.MruManager.GetListForDisplay(MruTag);
            var uniqueAndSupportedItems = new Dictionary<string, string>();

            foreach (var item in MRUlist)
            {
                var key = PathAndConnection.RemoveCPIfLocalPath(item.Description);

                // The first description wins when two reduce to the same key. Entries that fail
                // the current file-type filter are dropped.
                if (!uniqueAndSupportedItems.ContainsKey(key) && MatchesFileTypeFilter(key))
                {
                    uniqueAndSupportedItems.Add(key, item.Description);
                }
            }

            if (uniqueAndSupportedItems.Count != 0)
            {
                comboBoxFilePath.DisplayMemberPath = "Key";
                comboBoxFilePath.SelectedValuePath = "Value";
                comboBoxFilePath.ItemsSource =
                    new ObservableCollection<KeyValuePair<string, string>>(uniqueAndSupportedItems);
                // Leaves no recent entry selected, so the user's typed text is not overwritten.
                comboBoxFilePath.SelectedIndex = -1;
            }
            else
            {
                comboBoxFilePath.ItemsSource = null;
            }

            _Refreshing = false;
        }

        /// <summary>
        /// Wires the list, handler and filter events. File and folder finalisation share one
        /// handler. Paste, deletion and drag-drop completion refresh the view and clear
        /// TaskInProgress, while rename completion only refreshes.
        /// </summary>
        private void RegisterEvents()
        {
            fileBrowserListControl1.OnFileSelectionFinalised += fileBrowserListControl_PathSelectionFinalised;
            fileBrowserListControl1.OnFolderSelectionFinalised += fileBrowserListControl_PathSelectionFinalised;
            fileBrowserListControl1.OnDeletionComplete += fileBrowserListControl_OnDeletionComplete;
            fileBrowserListControl1.OnPasteComplete += fileBrowserListControl_OnPasteComplete;
            fileBrowserListControl1.onDragDropComplete += fileBrowserListControl_onDragDropComplete;
            fileBrowserListControl1.OnRenameComplete += fileBrowserListControl_onRenameComplete;
            FileBrowserHandler.OnPathUpdated += FileBrowserHandler_OnPathUpdated;
            FileBrowserHandler.OnDirectoryUpdatedAsync += FileBrowserHandler_OnDirectoryUpdated;
            fileBrowserListControl1.OnSelectedItemChanged += fileBrowserListControl_SelectedItemChanged;
            comboBoxFilter.OnFilterUpdated += comboBoxFilter_SelectedIndexChanged;
        }

        /// <summary>
        /// Converts the stored view description back to a CustomView value through EnumProcessor
        /// and applies it to the list.
        /// </summary>
        private void SetListStyle()
        {
            var view = JaldaLinContext.UserContext.Retrieve("FilePathBrowserDefaultIconShape");
            fileBrowserListControl1.ListStyle =
                (Selmerel.UserInterface.Interfaces.FileBrowser.CustomView)EnumProcessor.GetValueForDescription(typeof(Selmerel.UserInterface.Interfaces.FileBrowser.CustomView), view);
        }

        /// <summary>
        /// Creates the left toolbar only once and docks it at the top of the tree panel. The
        /// builder then fills it on every call, so a second call reuses the same toolbar instance.
        /// </summary>
        private void BuildToolbar()
        {
            if (toolbarLeft == null)
            {
                toolbarLeft = (WPFToolbar)SelmerelToolbar.CreateInstance();
                TreePanel.Children.Insert(0, toolbarLeft);
                DockPanel.SetDock(toolbarLeft, Dock.Top);
            }

            FilePathBrowserToolBarBuilder Builder = new FilePathBrowserToolBarBuilder();
            Builder.BuildLeftToolbar(toolbarLeft, this);
        }

        private void BuildRightToolbar()
        {
            FilePathBrowserToolBarBuilder Builder = new FilePathBrowserToolBarBuilder();
            Builder.BuildRightToolbar(toolbarRight, this);
        }

        /// <summary>
        /// Reloads the current directory in both views. When called from another thread, it re-runs
        /// itself through Dispatcher.Invoke, which blocks the caller until the refresh is done.
        /// </summary>
        public void RefreshCommand()
        {
            if (!Dispatcher.CheckAccess())
            {
                NoParamDelegate action = RefreshCommand;
                Dispatcher.Invoke(action);

                return;
            }

            // Clearing the cache first makes the list and tree read the directory again instead of
            // reusing stored listings.
            FileBrowserHandler.ClearCache();
            fileBrowserListControl1.UpdateCurrentList(CurrentDirectory);
            filebrowserTreeControl1.RefreshNode(CurrentDirectory);
        }

        /// <summary>
        /// Downloads every selected list item, folders with their contents, into downloadDir.
        /// </summary>
        public async Task DownloadCommand(string downloadDir)
        {
            if (!Dispatcher.CheckAccess())
            {
                await await Dispatcher.InvokeAsync(() => DownloadCommand(downloadDir));
                return;
            }

            // The selection at the moment of the call is what gets downloaded.
            var selectedItems = fileBrowserListControl1.SelectedItems;

            var bgWorker = new CloudFileManager(null, null, FileContext);

            // One token source is shared by the progress window and every transfer, so cancelling
            // in the window stops the remaining items.
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            ShowProgressWindow(cancellationTokenSource);
            Cursor = System.Windows.Input.Cursors.Wait;
            // Clears this category in the output window, so only this run's messages appear there.
            InitializeOutputWindow(Localizable.DocDesc.FileBrowser.OutputWindow);
            try
            {
                await bgWorker.DownloadAsync(downloadDir, selectedItems, cancellationTokenSource.Token);

                // Reached only when DownloadAsync completes without throwing. The status, the
                // activated category and a message naming the target folder are added in that
                // order.
                IdeManager.Instance.ShowStatus(_OutputWindow ?? default, Localizable.Messages.DownloadSuccessful.Text);
                _OutputWindow?.MakeActive(_errorCategory);

                _OutputWindow?.Add(_errorCategory,
                    string.Format(Localizable.Messages.DownloadSuccessfulP0.Text, downloadDir));
            }
            catch (Exception ex)
            {
                IdeManager.Instance.ShowStatus(_OutputWindow, Localizable.Messages.DownloadFailed.Text);
                AddErrorLogToOutputWindow(ex);
            }
            finally
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                HideProgressWindow();
            }

            cancellationTokenSource.Dispose();
        }

        /// <summary>
        /// Uploads one local folder and its contents into CurrentDirectory, using the same
        /// progress, cancellation and output-window flow as DownloadCommand.
        /// </summary>
        public async Task UploadFolderCommand(string folderToUpload)
        {
            if (!Dispatcher.CheckAccess())
            {
                // The outer await matters: awaiting the dispatcher operation alone would complete
                // when the upload starts rather than when it ends.
                await await Dispatcher.InvokeAsync(() => UploadFolderCommand(folderToUpload));
                return;
            }

            var bgWorker = new CloudFileManager(null, null, FileContext);

            var cancellationTokenSource = new CancellationTokenSource();
            ShowProgressWindow(cancellationTokenSource);
            Cursor = System.Windows.Input.Cursors.Wait;
            InitializeOutputWindow(Localizable.DocDesc.FileBrowser.OutputWindow);

            try
            {
                // The folder is passed as a single FSItem marked as a directory, with
                // CurrentDirectory as the target.
                await bgWorker.UploadAsync(new[] { new FSItem { FullName = folderToUpload, IsDirectory = true } }, CurrentDirectory,
                    cancellationTokenSource.Token);

                IdeManager.Instance.ShowStatus(_OutputWindow ?? default, Localizable.Messages.UploadSuccessful.Text);
                _OutputWindow?.MakeActive(_errorCategory);
                _OutputWindow?.Add(_errorCategory,
                    string.Format(Localizable.Messages.UploadSuccessfulP0.Text, folderToUpload));
            }
            catch (Exception ex)
            {
                IdeManager.Instance.ShowStatus(_OutputWindow, Localizable.Messages.UploadFailed.Text);
                AddErrorLogToOutputWindow(ex);
            }
            finally
            {
                // Runs in finally, so the list also shows whatever was uploaded before a failure
                // or cancellation.
                RefreshCommand();
                Cursor = System.Windows.Input.Cursors.Arrow;
                HideProgressWindow();
            }

            // Leaves the handler cache empty after the refresh, so the next listing is read again.
            FileBrowserHandler.ClearCache();
        }

        /// <summary>
        /// Uploads each file under its own name into CurrentDirectory.
        /// </summary>
        public async Task UploadCommand(string[] filesToUpload)
        {
            if (!Dispatcher.CheckAccess())
            {
                await await Dispatcher.InvokeAsync(() => UploadCommand(filesToUpload));
                return;
            }

            var bgWorker = new CloudFileManager(null, null, FileContext);

            var cancellationTokenSource = new CancellationTokenSource();
            ShowProgressWindow(cancellationTokenSource);
            Cursor = System.Windows.Input.Cursors.Wait;
            InitializeOutputWindow(Localizable.DocDesc.FileBrowser.OutputWindow);

            try
            {
                // Each local path becomes a non-directory FSItem uploaded into CurrentDirectory.
                await bgWorker.UploadAsync(filesToUpload.Select(file => new FSItem { FullName = file, IsDirectory = false }), CurrentDirectory,
                    cancellationTokenSource.Token);

                IdeManager.Instance.ShowStatus(_OutputWindow ?? default, Localizable.Messages.UploadSuccessful.Text);
                _OutputWindow?.MakeActive(_errorCategory);
                // The success message lists each file by its FSItem Name, joined with ", ".
                _OutputWindow?.Add(_errorCategory,
                    string.Format(Localizable.Messages.UploadSuccessfulP0.Text,
                        string.Join(", ", filesToUpload
                            .Select(file => new FSItem { FullName = file, IsDirectory = false })
                            .Select(x => x.Name))));
            }
            catch (Exception ex)
            {
                IdeManager.Instance.ShowStatus(_OutputWindow, Localizable.Messages.UploadFailed.Text);
                AddErrorLogToOutputWindow(ex);
            }
            finally
            {
                RefreshCommand();
                Cursor = System.Windows.Input.Cursors.Arrow;
                HideProgressWindow();
            }

            FileBrowserHandler.ClearCache();
        }

        /// <summary>
        /// Closes any earlier progress window, then opens one bound to the given token source, so
        /// its cancel button cancels the transfer that shares that source.
        /// </summary>
        private void ShowProgressWindow(CancellationTokenSource cancellationToken)
        {
            HideProgressWindow();
            ProgressForm = new FormShowProgressTextWPF(cancellationToken);
            ProgressForm.Show();
        }

        /// <summary>
        /// Does nothing when no window exists or it is already closed.
        /// </summary>
        private void HideProgressWindow()
        {
            if (ProgressForm == null || ProgressForm.IsClosed)
            {
                return;
            }

            ProgressForm.Close();
        }

        /// <summary>
        /// Takes the IDE's current output window and clears the given category for a new run. When
        /// the IDE has no output window, the switch and the clear are skipped.
        /// </summary>
        private void InitializeOutputWindow(string category)
        {
            _OutputWindow = IdeManager.Instance.OutputWindow;
            _errorCategory = category;
            _OutputWindow?.ChangeOutputType(category);
            _OutputWindow?.Clear(category);
        }

        /// <summary>
        /// Writes the exception's full details as an error entry under the category stored by
        /// InitializeOutputWindow, so it must come after that call.
        /// </summary>
        private void AddErrorLogToOutputWindow(Exception ex)
        {
            _OutputWindow.MakeActive(_errorCategory);
            TraceItem traceItem = new TraceItem
            {
                Message = ex.GetDetailsDeep(),
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            };
            _OutputWindow.Add(_errorCategory, ex.GetDetailsDeep(), traceItem, TraceSeverity.Error);
        }

        /// <summary>
        /// Forgets the client's resource catalog context, collapses and deselects the tree, and
        /// blanks the path label. The list is left as it is.
        /// </summary>
        public void RefreshTree()
        {
            JaldaLinContext.Client.ResourceCatalogContext = null;
            filebrowserTreeControl1.CollapseAll();
            filebrowserTreeControl1.DeselectAll();
            labelCurrentPath.Text = string.Empty;
        }

        /// <summary>
        /// Navigates both views to a cloud path. Paths that are not cloud paths, or that fail the
        /// handler's path and connection test, are ignored silently.
        /// </summary>
        public void SetFilePath(string filePath)
        {
            try
            {
                if (!CloudPath.IsCloudPath(filePath) || !_FileBrowserHandler.TestPathAndConnection(filePath))
                {
                    return;
                }

                // Parsed as a Uri so that LocalPath gives the path part that the tree navigates
                // by.
                var path = new Uri(filePath);
                labelCurrentPath.Text = PathAndConnection.RemoveCPIfLocalPath(filePath, FileContext);
                // With tree nodes already loaded, the tree browses straight to the path. Otherwise
                // the path is stored as InitialDirectory for when the tree fills.
                if (filebrowserTreeControl1.TreeView1?.Nodes is { Count: > 0 })
                {
                    filebrowserTreeControl1.BrowseTo(path.LocalPath);
                }
                else
                {
                    filebrowserTreeControl1.InitialDirectory = path.LocalPath;
                }

                fileBrowserListControl1.UpdateCurrentList(filePath);
            }
            catch (Exception e)
            {
                // Any failure, such as a string that the Uri constructor rejects, is shown in an
                // error box instead of propagating.
                InfoBoxWPF.ShowError(e);
            }
        }

        /// <summary>
        /// Performs the same checks and tree handling as SetFilePath, but awaits the list update.
        /// </summary>
        public async Task SetFilePathAsync(string filePath)
        {
            try
            {
                if (!CloudPath.IsCloudPath(filePath) || !_FileBrowserHandler.TestPathAndConnection(filePath))
                {
                    return;
                }

                var path = new Uri(filePath);
                labelCurrentPath.Text = PathAndConnection.RemoveCPIfLocalPath(filePath, FileContext);
                if (filebrowserTreeControl1.TreeView1?.Nodes is { Count: > 0 })
                {
                    filebrowserTreeControl1.BrowseToAsync(path.LocalPath);
                }
                else
                {
                    filebrowserTreeControl1.InitialDirectory = path.LocalPath;
                }

                await fileBrowserListControl1.UpdateCurrentListAsync(filePath);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        /// <summary>
        /// Reports whether the list panel is currently shown.
        /// </summary>
        public bool GetSplitContainerPanelStatus()
        {
            return ListPanel.IsVisible;
        }

        /// <summary>
        /// Flips the list panel's visibility, then stores the tree panel's visibility under
        /// RightPaneStateDefault. RestoreRightPaneState passes that stored value to
        /// ToggleRightPane.
        /// </summary>
        public void RightPaneToggleCommand()
        {
            ToggleRightPane(!ListPanel.IsVisible);
            JaldaLinContext.UserContext.DepositDefault(RightPaneStateDefault, TreePanel.IsVisible.ToString());
        }

        /// <summary>
        /// Creates a subfolder of CurrentDirectory after asking the user for a name. It returns
        /// without doing anything when there is no current directory or the current directory is
        /// neither a root nor has a parent.
        /// </summary>
        public async Task CreateFolderCommandAsync()
        {
            if (!IsOnRootDirectoryOrHasParentDirectory)
            {
                return;
            }

            if (string.IsNullOrEmpty(CurrentDirectory))
            {
                return;
            }

            // The provider for the current path decides whether the location under this root may
            // be modified. Otherwise the user gets an error and nothing is created.
            if (!PathAndConnection.GetProvider(CurrentDirectory, FileContext).CanModifyRootFolder(
                    PathAndConnection.GetRootPath(CurrentDirectory, FileContext),
                    CurrentDirectory))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.CreatingFolderNotAllowed.Text);

                return;
            }

            var folderName = Selmerel.BaseControls.Web_Connection_Dialogs.Provider.FormNewFolderWPF.Execute(
                PathAndConnection.RemoveCPIfLocalPath(CurrentDirectory, FileContext));

            // An empty result from the dialog means nothing is created. A given name is trimmed,
            // joined to the current directory, and followed by a refresh so the new folder
            // appears.
            if (!string.IsNullOrEmpty(folderName))
            {
                await FileBrowserHandler.CreateFolderAsync(CloudPath.Join(true,
                    [CurrentDirectory, folderName.Trim()]));
                RefreshCommand();
            }
        }

        /// <summary>
        /// Opens the shared connection dialog when ButtonAddConnectionEnabled allows it. Otherwise
        /// it shows one of two errors, chosen by whether the selected document's FileType equals
        /// the ReportModel DocWinStr.
        /// </summary>
        public void AddConnectionCommand()
        {
            if (!ButtonAddConnectionEnabled)
            {
                if (IdeManager.Instance.SelectedDocument?.FileType?.Equals(
                        Localizable.DocDesc.ReportModel.DocWinStr) == true)
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.ToCreateANewCloudConnectionInRMAProjectShouldBeOpen
                        .Text);
                    return;
                }

                InfoBoxWPF.ShowError(Localizable.Messages.ToCreateANewCloudConnectionAProjectShouldBeOpen.Text);

                return;
            }

            AddWebConnection();
        }

        /// <summary>
        /// Moves the list up one level by dropping the last segment of CurrentDirectory. For
        /// example, "X\A\B" splits into three parts and becomes "X\A". A path with fewer than two
        /// parts stays where it is.
        /// </summary>
        public void BackButtonCommand()
        {
            if (!BackButtonEnabled)
                return;
            string[] pathParts = CurrentDirectory.Split(Path.DirectorySeparatorChar);
            if (pathParts.Length < 2)
                return;
            string prevDir = pathParts.SkipFromEnd(1).ToDelimitedString(Path.DirectorySeparatorChar.ToString());
            fileBrowserListControl1.UpdateCurrentList(prevDir);
            fileBrowserListControl1.UpdateCurrentPathLabel(prevDir);
        }

        public void ForwardBackButtonCommand()
        {
            fileBrowserListControl1.ForwardCommand();
        }

        /// <summary>
        /// Hiding the list lets the tree panel span all three grid columns. Showing the list
        /// returns the tree to a single column.
        /// </summary>
        private void ToggleRightPane(bool enable)
        {
            ListPanel.Visibility = !enable ? Visibility.Collapsed : Visibility.Visible;
            Grid.SetColumnSpan(TreePanel, enable ? 1 : 3);
        }

        /// <summary>
        /// Applies the stored pane state. When no value is stored, or the value is not a valid
        /// bool, the layout stays unchanged.
        /// </summary>
        private void RestoreRightPaneState()
        {
            var userContext = JaldaLinContext.UserContext;

            if (userContext.IndexOfDefault(RightPaneStateDefault) == -1)
            {
                return;
            }

            if (bool.TryParse(userContext[RightPaneStateDefault].Value, out var result))
            {
                ToggleRightPane(result);
            }
        }

        /// <summary>
        /// Restores the tree column width from the stored string. A stored "250" gives a 250-pixel
        /// column, while a value int.TryParse rejects, such as "250.5" or "*", leaves the width as
        /// it is.
        /// </summary>
        public void RestoreDefaultSize()
        {
            if (JaldaLinContext.UserContext.IndexOfDefault(SplitContainerStateDefault) == -1)
            {
                return;
            }

            if (int.TryParse(JaldaLinContext.UserContext[SplitContainerStateDefault].Value, out var result))
            {
                TreeColumn.Width = new(result);
            }
        }

        /// <summary>
        /// Runs when the handler reports a new directory. The label shows the path with
        /// RemoveCPIfLocalPath applied, and the typed name is cleared. The handler expects a Task,
        /// and all of this work is synchronous, so a completed task is returned.
        /// </summary>
        private Task FileBrowserHandler_OnDirectoryUpdated(string path)
        {
            try
            {
                labelCurrentPath.Text = PathAndConnection.RemoveCPIfLocalPath(path, FileContext);
                comboBoxFilePath.Text = string.Empty;
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows CurrentDirectory rather than the reported path, so the label follows the list
        /// control's own state.
        /// </summary>
        private void FileBrowserHandler_OnPathUpdated(string path)
        {
            try
            {
                labelCurrentPath.Text = PathAndConnection.RemoveCPIfLocalPath(CurrentDirectory, FileContext);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        /// <summary>
        /// Handles a file or folder chosen directly in the list. In Write mode the user must
        /// confirm overwriting the existing item, and answering No cancels. Otherwise the path
        /// reported is the selected item's name joined to CurrentDirectory.
        /// </summary>
        private void fileBrowserListControl_PathSelectionFinalised()
        {
            if (FileUsage == FileUsage.Write &&
                InfoBoxWPF.ShowYesNo(string.Format(Localizable.Messages.FileAlreadyExistsP0.Text,
                    fileBrowserListControl1.GetSingleSelectedItem().Name)) ==
                System.Windows.MessageBoxResult.No)
            {
                return;
            }

            OnPathSelectionFinalised?.Invoke(
                CloudPath.Join(CurrentDirectory, fileBrowserListControl1.GetSingleSelectedItem().Name));
        }

        /// <summary>
        /// After a paste, reloads the view and clears the list's busy flag.
        /// </summary>
        private void fileBrowserListControl_OnPasteComplete()
        {
            RefreshCommand();
            fileBrowserListControl1.TaskInProgress = false;
        }

        private void fileBrowserListControl_OnDeletionComplete()
        {
            RefreshCommand();
            fileBrowserListControl1.TaskInProgress = false;
        }

        private void fileBrowserListControl_onDragDropComplete()
        {
            RefreshCommand();
            fileBrowserListControl1.TaskInProgress = false;
        }

        private void fileBrowserListControl_onRenameComplete()
        {
            // Rename completion only refreshes the view; TaskInProgress is left untouched.
            RefreshCommand();
        }

        /// <summary>
        /// Copies a chosen recent entry into the editable text. Changes made during FillRecentCombo
        /// or while the selection is being cleared are ignored.
        /// </summary>
        private void comboBoxFilePath_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing || comboBoxFilePath.SelectedItem == null)
            {
                return;
            }

            // Items are the KeyValuePairs set by FillRecentCombo, and the Value is the original
            // MRU description, not the shortened key that is shown.
            var selectedPath = ((KeyValuePair<string, string>)comboBoxFilePath.SelectedItem).Value;

            // Deferred through BeginInvoke so the text is set after the combo box finishes its own
            // selection change.
            Dispatcher.BeginInvoke(new Func<string>(() => comboBoxFilePath.Text = selectedPath));
        }

        /// <summary>
        /// Mirrors the list selection into the path combo box. The recent selection is cleared
        /// under _Refreshing so that clearing it does not write a recent path back into the text.
        /// </summary>
        private void fileBrowserListControl_SelectedItemChanged()
        {
            try
            {
                _Refreshing = true;
                comboBoxFilePath.SelectedIndex = -1;
                comboBoxFilePath.SelectedItem = null;
                FSItem item = fileBrowserListControl1.GetSingleSelectedItem();
                comboBoxFilePath.Text = item.Name;
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
            finally
            {
                _Refreshing = false;
            }
        }

        /// <summary>
        /// Applies a new filter from the filter combo and reloads the current directory with it.
        /// The recent-path combo is then refilled so its entries match the new filter too.
        /// </summary>
        private void comboBoxFilter_SelectedIndexChanged(string[] filter)
        {
            if (_Refreshing)
            {
                return;
            }

            FileTypeFilter = filter;

            // With no current directory, the filter is stored but nothing is reloaded.
            if (string.IsNullOrEmpty(CurrentDirectory))
            {
                return;
            }

            fileBrowserListControl1.UpdateCurrentList(CurrentDirectory);
            FillRecentCombo();
        }

        private void AddWebConnection()
        {
            AddSharedConnection();
        }

        /// <summary>
        /// Records a path in the recent list under MruTag, using it as both the key and the
        /// description. Empty paths are skipped.
        /// </summary>
        public void AddToMru(string path)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(MruTag))
            {
                return;
            }

            JaldaLinContext.UserContext.AddMruInstance(MruTag, path, path);
        }

        /// <summary>
        /// Shows the connection dialog modally, then has the handler reload its connections
        /// whatever the dialog's result.
        /// </summary>
        private void AddSharedConnection()
        {
            var connectionForm = new FormAddSharedActionCloudConnectionWPF(FileContext);
            connectionForm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            connectionForm.ShowDialog();

            FileBrowserHandler.RefreshConnections();
        }

        public void UpdateListStyle(Selmerel.UserInterface.Interfaces.FileBrowser.CustomView view)
        {
            fileBrowserListControl1.ListStyle = view;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // In folder mode the label names a folder instead of a file.
            if (IsDirectory)
            {
                labelFileName.Content = Localizable.Strings.FolderLabel;
                return;
            }

            labelFileName.Content = Localizable.Strings.FileName;
        }

        /// <summary>
        /// The list control owns the current directory, and every path decision in this control
        /// reads it from there.
        /// </summary>
        public string CurrentDirectory => fileBrowserListControl1.CurrentDirectory;

        /// <summary>
        /// Stored on the list control, which applies it when listing and is also what
        /// MatchesFileTypeFilter reads.
        /// </summary>
        private string[] FileTypeFilter
        {
            get => fileBrowserListControl1.FileTypeFilter;
            set => fileBrowserListControl1.FileTypeFilter = value;
        }

        /// <summary>
        /// Shared by FillRecentCombo and AddToMru, so recent entries are written and read under the
        /// same tag.
        /// </summary>
        private static string MruTag => "RecentCloudPaths";

        /// <summary>
        /// Setting the handler hands it to the tree and list as well, so all three share one cache
        /// and one connection list.
        /// </summary>
        internal CachedFileBrowserHandler FileBrowserHandler
        {
            get => _FileBrowserHandler;
            set
            {
                _FileBrowserHandler = value;
                filebrowserTreeControl1.FileBrowserHandler = value;
                fileBrowserListControl1.FileBrowserHandler = value;
            }
        }

        /// <summary>
        /// Folder-only mode disables the filter combo, since file types do not apply to folders.
        /// </summary>
        public bool IsDirectory
        {
            get => fileBrowserListControl1.OnlyDirectories;
            set
            {
                fileBrowserListControl1.OnlyDirectories = value;
                comboBoxFilter.IsEnabled = !value;
            }
        }

        public FileType PriorityFileType { get; set; }

        /// <summary>
        /// Fills the filter combo using the current IsDirectory value and selects the first entry.
        /// Setting IsDirectory afterwards does not refill it.
        /// </summary>
        public FileType[] FileTypes
        {
            set
            {
                comboBoxFilter.Fill(value, IsDirectory);
                comboBoxFilter.SelectedIndex = 0;
            }
        }

        public FileType[] SelectedFileType
        {
            set { comboBoxFilter.CurrentValue = value; }
        }

        public FileUsage FileUsage { get; set; }

        /// <summary>
        /// True only when a file context is set and the IDE has a current project path.
        /// </summary>
        public bool ButtonAddConnectionEnabled
        {
            get
            {
                if (FileContext == null)
                {
                    return false;
                }

                return IdeManager.Instance?.ProjectController?.CurrentProjectPath != null;
            }
        }

        /// <summary>
        /// Also hands the context to the file browser handler, which the constructor has already
        /// created.
        /// </summary>
        public IFileContext FileContext
        {
            get => _FileContext;
            set
            {
                _FileContext = value;
                FileBrowserHandler.FileContext = value;
            }
        }

        public string[] SelectedFilePaths => fileBrowserListControl1.SelectedItems.Select(item => item.FullName)
            .ToArray();

        public event FilePathChanged OnFilePathChanged;

        /// <summary>
        /// BackButtonEnabled and IsCurrentDirectorySet give the same result, since both come down
        /// to HasParentDirectory.
        /// </summary>
        public bool BackButtonEnabled => CanGoBack();

        /// <summary>
        /// Forward is enabled only while the list control has forward history.
        /// </summary>
        public bool ForwardButtonEnabled => fileBrowserListControl1.GetForwardItemCount() > 0;

        /// <summary>
        /// Folder creation uses this to require a current directory that is either a root or has a
        /// parent.
        /// </summary>
        public bool IsOnRootDirectoryOrHasParentDirectory
        {
            get
            {
                return HasParentDirectory() || IsOnRootDirectory();
            }
        }

        public bool IsCurrentDirectorySet => HasParentDirectory();

        private bool CanGoBack()
        {
            return HasParentDirectory();
        }

        /// <summary>
        /// Splits the path without its Cp part on the platform separator. For example,
        /// "Conn\Folder" gives two parts and returns true, while "Conn" gives one part and returns
        /// false. An empty current directory returns false.
        /// </summary>
        private bool HasParentDirectory()
        {
            if (string.IsNullOrEmpty(CurrentDirectory))
            {
                return false;
            }

            return PathAndConnection.GetPathWithoutCp(CurrentDirectory)
                .Split(Path.DirectorySeparatorChar)
                .Length > 1;
        }

        /// <summary>
        /// Splits on a literal backslash. A single part, such as "Conn", means the view is at a
        /// root.
        /// </summary>
        private bool IsOnRootDirectory()
        {
            if (string.IsNullOrEmpty(CurrentDirectory))
            {
                return false;
            }

            return PathAndConnection.GetPathWithoutCp(CurrentDirectory)
                .Split(@"\")
                .Length == 1;
        }

        /// <summary>
        /// Text containing "*", "[", "]", "#" or "+" is treated as a pattern. For example, "*.csv"
        /// becomes the only filter entry and the method returns true. The filter is stored but the
        /// list is not reloaded here.
        /// </summary>
        private bool CheckAndFilterList(string text)
        {
            if (text.Contains("*") || text.Contains("[") || text.Contains("]") || text.Contains("#") ||
                text.Contains("+"))
            {
                FileTypeFilter = [text];
                return true;
            }

            return false;
        }

        private void comboBoxFilePath_Leave(object sender, EventArgs e)
        {
            CheckAndFilterList(comboBoxFilePath.Text);
        }

        /// <summary>
        /// The tree column width is saved even when the dialog is cancelled.
        /// </summary>
        public void CancelledClicked()
        {
            JaldaLinContext.UserContext.DepositDefault(SplitContainerStateDefault, TreeColumn.Width.ToString());
        }

        public bool MultiSelect { get; set; }

        /// <summary>
        /// Confirms the dialog. It saves the column width, rejects several selected items unless
        /// MultiSelect is set, and then hands off to the read or write flow. Any other FileUsage
        /// value, or any exception, returns false.
        /// </summary>
        public async Task<bool> OkClickedAsync()
        {
            try
            {
                JaldaLinContext.UserContext.DepositDefault(SplitContainerStateDefault, TreeColumn.Width.ToString());

                if (!MultiSelect && fileBrowserListControl1.GetSelectedItemsCount() > 1)
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.MultipleItemsCannotBeSelected.Text);
                    return false;
                }

                if (FileUsage == FileUsage.Write)
                {
                    return await HandleWriteAsync();
                }

                if (FileUsage == FileUsage.Read)
                {
                    return await HandleReadAsync();
                }
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }

            return false;
        }

        /// <summary>
        /// Appends an extension only when the path has none. For example, "report" with a filter of
        /// exactly one type that is not INI becomes "report." followed by that type's name in lower
        /// case. A filter with several types, or one containing INI, falls back to
        /// PriorityFileType. Null, empty and already-extended paths are returned unchanged.
        /// </summary>
        private string AddExtensionIfNeeded(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            var extensionInPath = System.IO.Path.GetExtension(path);

            var currentSelectedIndex = comboBoxFilter.SelectedItem;

            if (string.IsNullOrEmpty(extensionInPath))
            {
                if (currentSelectedIndex is FileFilterItemFileTypeWPF filter &&
                    HasSingleFilterType(filter) &&
                    !filter.GetFilterType().Contains(FileType.INI))
                {
                    path = path + "." + filter.GetFilterType().First().ToString().ToLower();
                }
                else
                {
                    path = path + "." + PriorityFileType.ToString().ToLower();
                }
            }

            return path;
        }

        /// <summary>
        /// Counts the filter's flags, so a filter with no flags also counts as a single type.
        /// </summary>
        private bool HasSingleFilterType(FileFilterItemFileTypeWPF filter)
        {
            return filter.GetFilterType().GetFlagsCount() <= 1;
        }

        /// <summary>
        /// Resolves what to open. Typed text is looked up through GetItemFromFilePathAsync, which
        /// may navigate the list, and without text the list's single selection is used.
        /// </summary>
        private async Task<bool> HandleReadAsync()
        {
            FSItem item;

            if (!string.IsNullOrWhiteSpace(comboBoxFilePath.Text))
            {
                item = await GetItemFromFilePathAsync();

                // For a found file that exists, the text is reduced to the file's name so that
                // SetSelectedItemPath matches it.
                if (item != null && !item.IsDirectory)
                {
                    if (await FilePath.FileExistsAsync(comboBoxFilePath.Text, FileContext))
                    {
                        comboBoxFilePath.Text = item?.Name;
                    }
                }
                else if (item != null && item.IsDirectory)
                {
                    if (await FilePath.DirectoryExistsAsync(item.FullName, FileContext))
                    {
                        comboBoxFilePath.Text = string.Empty;
                    }

                    item = null;

                    if (!IsDirectory)
                    {
                        return false;
                    }
                }
            }
            else
            {
                item = fileBrowserListControl1.GetSingleSelectedItem();
            }

            // Typed text that differs from the item name takes precedence. No extension is added
            // when reading.
            var selectedItem = SetSelectedItemPath(item?.Name, false);

            if (!string.IsNullOrWhiteSpace(selectedItem))
            {
                return await ProcessSelectedItemAsync(selectedItem);
            }

            // In folder mode with nothing else named, the current directory itself is the answer.
            if (IsDirectory)
            {
                OnPathSelectionFinalised.Invoke(CurrentDirectory);
                return true;
            }

            InfoBoxWPF.ShowValidation(Localizable.Messages.PleaseSelectFile.Text);
            return false;
        }

        /// <summary>
        /// Resolves where to save. It uses the synchronous lookup, and SetSelectedItemPath adds the
        /// filter's extension to typed names that lack one.
        /// </summary>
        private async Task<bool> HandleWriteAsync()
        {
            FSItem item = null;

            if (!string.IsNullOrWhiteSpace(comboBoxFilePath.Text))
            {
                item = GetItemFromFilePath();
            }
            else
            {
                item = fileBrowserListControl1.GetSingleSelectedItem();
            }

            var selectedItem = SetSelectedItemPath(item?.Name, true);

            if (!string.IsNullOrWhiteSpace(selectedItem))
            {
                // Accepts the result in folder mode or when the name has an extension. A full
                // cloud path is used as it is, and any other name is joined to CurrentDirectory,
                // or replaced by CurrentDirectory in folder mode.
                if (IsDirectory || System.IO.Path.HasExtension(selectedItem))
                {
                    if (selectedItem.IsCloudPath())
                    {
                        OnPathSelectionFinalised.Invoke(selectedItem);
                        return true;
                    }

                    OnPathSelectionFinalised.Invoke(
                        IsDirectory ? CurrentDirectory : CloudPath.Join(CurrentDirectory, selectedItem));
                    return true;
                }
            }

            // Anything not accepted is handed to the list to enter, and false keeps the dialog
            // open.
            await fileBrowserListControl1.TryEnterItemAsync(selectedItem, true, MultiSelect);

            return false;
        }

        /// <summary>
        /// this function takes file path as user typed and return the item at the end,
        /// and if it is a folder, it navigates into it
        /// </summary>
        private FSItem GetItemFromFilePath()
        {
            FSItem item;
            // Trailing separators are removed first and surrounding spaces after that.
            var trimmedPath = comboBoxFilePath.Text.TrimEnd(System.IO.Path.DirectorySeparatorChar).Trim();
            // A folder part exists only when a separator remains. It is resolved through
            // SetupFilePath and the list moves there before the lookup.
            var folderPath = trimmedPath.Contains(System.IO.Path.DirectorySeparatorChar)
                ? CloudFileBrowserInvokerWPF.SetupFilePath(trimmedPath, FileContext)
                : string.Empty;

            var slashIndex = trimmedPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            // The name is whatever follows the last separator. For example, "Sub\data.txt" gives
            // "data.txt".
            var selectedItemName = slashIndex == -1 ? trimmedPath : trimmedPath.Substring(slashIndex + 1);

            if (!string.IsNullOrWhiteSpace(folderPath))
            {
                fileBrowserListControl1.UpdateCurrentList(folderPath);
            }

            item = fileBrowserListControl1.GetItem(selectedItemName);

            // A directory is opened as well. CurrentDirectory joined with the name is used when
            // that is a cloud path, otherwise CurrentDirectory joined with the whole typed text.
            if (item?.IsDirectory == true)
            {
                if (CloudPath.IsCloudPath(CloudPath.Join(CurrentDirectory, selectedItemName)))
                {
                    fileBrowserListControl1.UpdateCurrentList(CloudPath.Join(CurrentDirectory, selectedItemName));
                }
                else
                {
                    fileBrowserListControl1.UpdateCurrentList(CloudPath.Join(CurrentDirectory, trimmedPath));
                }
            }

            return item;
        }

        /// <summary>
        /// No need to check if it is a folder or an item manually; if it's part of the path, it's a folder, if its at the end it's an item
        /// </summary>
        private (string folderPath, string selectedItemName) GetFolderPathAndSelectedItemName(string path,
            bool isrootPath)
        {
            // A root path is treated entirely as a folder with no item name.
            if (isrootPath)
            {
                return (path, string.Empty);
            }

            var slashIndex = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            var folderPath = slashIndex > -1
                ? CloudFileBrowserInvokerWPF.SetupFilePath(path, FileContext)
                : string.Empty;
            // Without a separator the whole text is the name and there is no folder part. For
            // example, "A\B\c.txt" gives "c.txt" and a folder resolved by SetupFilePath.
            var selectedItemName = slashIndex == -1 ? path : path.Substring(slashIndex + 1);

            return (folderPath, selectedItemName);
        }

        private async Task<FSItem> GetItemFromFilePathAsync()
        {
            var trimmedPath = comboBoxFilePath.Text.TrimEnd(System.IO.Path.DirectorySeparatorChar).Trim();
            // Exactly two segments count as a root. For example, "X\Y" splits into two parts.
            bool isrootPath = trimmedPath.Split(System.IO.Path.DirectorySeparatorChar).Length == 2;

            var (folderPath, selectedItemName) = GetFolderPathAndSelectedItemName(trimmedPath, isrootPath);

            if (!string.IsNullOrWhiteSpace(folderPath))
            {
                await fileBrowserListControl1.UpdateCurrentListAsync(folderPath);
            }

            var item = fileBrowserListControl1.GetItem(selectedItemName);

            // For a root path with a current directory, a directory item for that root is made up,
            // since looking up the empty name would not find it.
            if (isrootPath && !string.IsNullOrWhiteSpace(CurrentDirectory))
            {
                item = new FSItem { IsDirectory = true, FullName = folderPath };
            }

            // Directory items are entered using the same join rule as GetItemFromFilePath.
            if (item?.IsDirectory == true)
            {
                var newPath = CloudPath.Join(CurrentDirectory, selectedItemName);
                if (!newPath.IsCloudPath())
                {
                    newPath = CloudPath.Join(CurrentDirectory, trimmedPath);
                }

                await fileBrowserListControl1.UpdateCurrentListAsync(newPath);
            }

            return item;
        }

        /// <summary>
        /// Chooses between the typed text and an item name. For example, text "new" against item
        /// "old.txt" gives "new", plus an extension when addExtension is set. Empty text, or text
        /// equal to the name, returns the item name unchanged, which may be null.
        /// </summary>
        private string SetSelectedItemPath(string currentPath, bool addExtension)
        {
            var selectedItem = comboBoxFilePath.Text;

            if (!string.IsNullOrEmpty(selectedItem) && !selectedItem.Equals(currentPath))
            {
                return addExtension? AddExtensionIfNeeded(selectedItem) : selectedItem;
            }

            return currentPath;
        }

        /// <summary>
        /// A full cloud path is reported only if the file exists there. Otherwise a validation
        /// message names the path.
        /// </summary>
        private void ProcessCloudPathSelection(string path)
        {
            if (CloudPath.FileExists(path, FileContext))
            {
                OnPathSelectionFinalised.Invoke(path);
                return;
            }

            InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.FileDoesntExistP0.Text, path));
        }

        /// <summary>
        /// A relative name is first tried with false. If that succeeds, it is reported as joined to
        /// CurrentDirectory. If not, it is tried again with true. When that also fails, a message
        /// suited to folder or file mode is shown. When it succeeds in folder mode, the current
        /// directory is reported.
        /// </summary>
        private async Task<bool> ProcessSelectedItemAsync(string selectedItem)
        {
            if (selectedItem.IsCloudPath())
            {
                ProcessCloudPathSelection(selectedItem);
            }
            else
            {
                if (await fileBrowserListControl1.TryEnterItemAsync(selectedItem, false, MultiSelect))
                {
                    OnPathSelectionFinalised?.Invoke(CloudPath.Join(CurrentDirectory, selectedItem));
                    return true;
                }

                if (!await fileBrowserListControl1.TryEnterItemAsync(selectedItem, true, MultiSelect))
                {
                    if (IsDirectory)
                    {
                        InfoBoxWPF.ShowValidation(
                            string.Format(Localizable.Messages.DirectoryDoesNotExistP0.Text, selectedItem));
                    }
                    else
                    {
                        InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.FileDoesntExistP0.Text,
                            selectedItem));
                    }
                }
                else
                {
                    if (IsDirectory)
                    {
                        OnPathSelectionFinalised?.Invoke(CurrentDirectory);
                        return true;
                    }
                }
            }

            return false;
        }

        internal void SelectItem(string fileName)
        {
            fileBrowserListControl1.SelectItem(fileName);
        }

        /// <summary>
        /// True only when the label parses as a UriPath using the Cp protocol whose first node is
        /// "ResourceCatalog". An empty label or a path with no nodes returns false.
        /// </summary>
        public bool IsResourceCatalogPathSelected()
        {
            if (string.IsNullOrEmpty(labelCurrentPath.Text))
            {
                return false;
            }

            var path = new UriPath(labelCurrentPath.Text);
            if (!path.IsCpProtocol || path.Nodes!.Count == 0)
            {
                return false;
            }

            return path.Nodes[0] == "ResourceCatalog";
        }
    }
}
