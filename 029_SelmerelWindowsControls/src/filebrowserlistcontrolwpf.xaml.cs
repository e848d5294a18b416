/*
 * A WPF user control that lists one directory's entries, which it gets from a
 * FileBrowserHandlerWPF, and shows them either in a ListView (listObjects) or a DataGrid
 * (detailsGrid). Both views are bound to the single Items collection, and ListStyle decides which
 * one is visible. When the handler reports a new directory, the control records it in StackManager
 * and refills Items; when the selection changes, it sends the item's full path back to the
 * handler. Mouse, keyboard, context menu and drag-drop input become copy, cut, paste, rename,
 * delete and navigation calls on the handler, and a progress window is shown for long operations.
 * Sort column and direction live in a ListViewItemComparer that is applied to the shared
 * collection view and saved in the user defaults. Input handlers are attached on Loaded and
 * removed on Unloaded, and FileBrowserHandler must be set before anything triggers a selection
 * change or a refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.BaseControls.Progress;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
    public partial class FileBrowserListControlWPF : BaseUserControlWPF, IFileBrowserListControl, INotifyPropertyChanged
    {
        public delegate void NoParamDelegate();

        /// <summary>
        /// Backing field for FileBrowserHandler. Its setter also subscribes to the handler's
        /// directory, node and load-error events.
        /// </summary>
        private FileBrowserHandlerWPF _FileBrowserHandler;
        public NoParamDelegate OnDeletionComplete;
        /// <summary>
        /// Raised after a drag-drop move into a folder has completed.
        /// </summary>
        public NoParamDelegate onDragDropComplete;

        /// <summary>
        /// Raised when a file, rather than a folder, is entered by double click or by
        /// TryEnterItemAsync.
        /// </summary>
        public NoParamDelegate OnFileSelectionFinalised;

        public NoParamDelegate OnFolderSelectionFinalised;

        /// <summary>
        /// Raised by Ctrl+V right after PasteCommand is started.
        /// </summary>
        public NoParamDelegate OnPasteComplete;

        /// <summary>
        /// Raised only after RenameAsync has reported success.
        /// </summary>
        public NoParamDelegate OnRenameComplete;

        /// <summary>
        /// Raised after each selection change that has an item. It is invoked without a null check,
        /// so it must be assigned before the user can select anything.
        /// </summary>
        public NoParamDelegate OnSelectedItemChanged;

        /// <summary>
        /// Back/forward history. UpdateCurrentList and UpdateCurrentListAsync push every non-empty
        /// directory onto it, and ForwardCommand reads from it.
        /// </summary>
        public FileBrowserStackManagerWPF StackManager;

        /// <summary>
        /// Key of the user default that stores the index of the sorted column, written as a decimal
        /// string.
        /// </summary>
        private const string SortColumnDefault = "FileBrowserSortColumn";

        /// <summary>
        /// Key of the user default that stores the sort direction as "True" or "False", which
        /// bool.TryParse reads back.
        /// </summary>
        private const string SortOrderDefault = "FileBrowserSortOrder";

        private Selmerel.UserInterface.Interfaces.FileBrowser.CustomView _listStyle;

        public ImageListWPF SmallImageList;

        public ImageListWPF LargeImageList;

        /// <summary>
        /// Current sort. Assign it through ListViewItemSorter, never to this field directly, so the
        /// collection view is re-sorted.
        /// </summary>
        private ListViewItemComparer _listViewItemSorter;

        /// <summary>
        /// The progress window that is currently open, if any. ShowProgressWindow closes the
        /// previous one before creating another, so at most one is open.
        /// </summary>
        private FormShowProgressTextWPF ProgressForm;

        private static readonly int ListFontSize = 10;

        private static readonly string ListFontFamily = "Segoe UI";

        /// <summary>
        /// The one item source for both views. Filling or clearing it updates the list and the grid
        /// together, and they share its default collection view.
        /// </summary>
        private readonly ObservableCollection<FileBrowserItemWPF> Items = [];

        public bool TaskInProgress { get; set; }

        /// <summary>
        /// Image lists are built before the views are set up. Assigning Items to both ItemsSource
        /// properties means no later view switch has to copy any data.
        /// </summary>
        public FileBrowserListControlWPF()
        {
            InitializeComponent();
            InitImages();

            StackManager = new FileBrowserStackManagerWPF();

            listObjects.FontFamily = new FontFamily(ListFontFamily);
            listObjects.FontSize = ListFontSize;

            listObjects.ItemsSource = Items;
            // Built-in text search is turned off because listObjects_KeyDown runs its own letter
            // navigation that cycles through matches.
            listObjects.IsTextSearchEnabled = false;

            detailsGrid.FontFamily = new FontFamily(ListFontFamily);
            detailsGrid.FontSize = ListFontSize;

            detailsGrid.ItemsSource = Items;
            detailsGrid.IsTextSearchEnabled = false;

            Loaded += FileBrowserListControlWPF_Loaded;
            Unloaded += FileBrowserListControlWPF_Unloaded;
        }

        /// <summary>
        /// Handlers are attached here and detached in the Unloaded handler, so a control that is
        /// loaded again does not receive each event twice. The grid uses PreviewKeyDown, so keys
        /// reach listObjects_KeyDown before the DataGrid's own key handling runs.
        /// </summary>
        private void FileBrowserListControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            listObjects.SelectionChanged += ListObjects_SelectedIndexChanged;
            listObjects.DragEnter += listObjects_DragEnter;

            listObjects.PreviewMouseLeftButtonDown += listObjects_PreviewMouseLeftButtonDown;
            listObjects.PreviewMouseLeftButtonUp += listObjects_PreviewMouseLeftButtonUp;
            listObjects.PreviewMouseMove += listObjects_ItemDrag;
            listObjects.Drop += listObjects_DragDrop;
            listObjects.KeyDown += listObjects_KeyDown;
            listObjects.PreviewMouseDown += listObjects_MouseDown;

            detailsGrid.SelectionChanged += ListObjects_SelectedIndexChanged;
            detailsGrid.PreviewMouseDown += listObjects_MouseDown;
            detailsGrid.PreviewKeyDown += listObjects_KeyDown;

            // Restores the saved sort column and direction once the control is in the visual tree.
            RetriveSortDefaults();
        }

        private static T GetVisualParent<T>(DependencyObject child) where T : DependencyObject => DataGridCellExtensions.FindParent<T>(child);

        /// <summary>
        /// Grid-level right-click handler. The general context menu opens only when the click hits
        /// neither a row bound to a FileBrowserItemWPF nor a column header. Rows open their own
        /// menus in DataGridRow_PreviewMouseDown. A null hit result lets every null-conditional
        /// fall through, which counts as blank space.
        /// </summary>
        private void DetailsGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as DataGrid;
            var hitResult = VisualTreeHelper.HitTest(grid, e.GetPosition(grid));
            var row = GetVisualParent<DataGridRow>(hitResult?.VisualHit);
            var header = GetVisualParent<DataGridColumnHeader>(hitResult?.VisualHit);

            if (e.ChangedButton != MouseButton.Right || row?.DataContext is FileBrowserItemWPF || header is not null)
            {
                return;
            }

            ShowContextMenu(false);
        }

        /// <summary>
        /// Same logic as ListObjects_SelectedIndexChanged: when the selection is empty, the path is
        /// not updated and no event is raised.
        /// </summary>
        private void DetailsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = GetSingleSelectedItem();
            if (item is null)
            {
                return;
            }

            FileBrowserHandler.UpdateCurrentPath(CloudPath.Join(CurrentDirectory, item.Name));
            OnSelectedItemChanged();
        }

        /// <summary>
        /// Besides detaching handlers, it saves the current ListStyle, as its enum description, as
        /// a user default so the view style outlives the control.
        /// </summary>
        private void FileBrowserListControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            listObjects.SelectionChanged -= ListObjects_SelectedIndexChanged;
            listObjects.DragEnter -= listObjects_DragEnter;

            listObjects.PreviewMouseLeftButtonDown -= listObjects_PreviewMouseLeftButtonDown;
            listObjects.PreviewMouseLeftButtonUp -= listObjects_PreviewMouseLeftButtonUp;
            listObjects.PreviewMouseMove -= listObjects_ItemDrag;
            listObjects.Drop -= listObjects_DragDrop;
            listObjects.KeyDown -= listObjects_KeyDown;
            listObjects.PreviewMouseDown -= listObjects_MouseDown;

            detailsGrid.SelectionChanged -= ListObjects_SelectedIndexChanged;
            detailsGrid.PreviewMouseDown -= listObjects_MouseDown;
            detailsGrid.PreviewKeyDown -= listObjects_KeyDown;

            JaldaLinContext.UserContext.DepositDefault("FilePathBrowserDefaultIconShape", EnumProcessor.GetDescription(ListStyle));
        }

        /// <summary>
        /// In Details view file names are shown without their extension. MakeItem passes the
        /// inverse of this flag, and GetNameWithExtension adds the extension back when a rename is
        /// committed.
        /// </summary>
        private bool IsExtensionHidden => ListStyle is Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details;

        private bool IsNameTrimNeeded => false;

        /// <summary>
        /// Requires the first selected item to be a file; GetSingleSelectedFile returns null for a
        /// folder or an empty selection.
        /// </summary>
        private string CurrentFullFilePath => CloudPath.Join(CurrentDirectory, GetSingleSelectedFile().Name);

        /// <summary>
        /// Requires the first selected item to be a folder; otherwise GetSingleSelectedFolder
        /// returns null.
        /// </summary>
        private string CurrentFullFolderPath => CloudPath.Join(CurrentDirectory, GetSingleSelectedFolder().Name);

        #region Public properties

        /// <summary>
        /// Set only by UpdateCurrentList or UpdateCurrentListAsync. An empty value means no
        /// connection is chosen, and FillList then leaves the list empty.
        /// </summary>
        public string CurrentDirectory { get; private set; }

        public FileBrowserHandlerWPF FileBrowserHandler
        {
            get => _FileBrowserHandler;
            set
            {
                _FileBrowserHandler = value;
                SetFileBrowserHandlerEvents();
            }
        }

        /// <summary>
        /// Paste, copy, delete and cut are all enabled under the same rule as rename: the handler's
        /// RenameAllowed for the current directory.
        /// </summary>
        public bool PasteButtonEnabled => RenameButtonEnabled;

        public bool CopyButtonEnabled => RenameButtonEnabled;

        public bool DeleteButtonEnabled => RenameButtonEnabled;

        public bool CutButtonEnabled => RenameButtonEnabled;

        public bool RenameButtonEnabled => FileBrowserHandler.RenameAllowed(CurrentDirectory);

        /// <summary>
        /// Passed to the handler's GetList or GetListAsync on each refill to restrict which files
        /// are listed.
        /// </summary>
        public string[] FileTypeFilter { get; set; }

        /// <summary>
        /// When true, FillList keeps only directories, and IsSelectionValid requires a selected
        /// folder instead of a file.
        /// </summary>
        public bool OnlyDirectories { get; set; }

        /// <summary>
        /// Built fresh on each read from whichever view is visible. Items follow that view's
        /// SelectedItems order, so the first entry is not necessarily the top row. Every selected
        /// object must implement IListItemFileBrowserBase, or the cast throws.
        /// </summary>
        public IReadOnlyList<FSItem> SelectedItems
        {
            get
            {
                var selectedItems = new List<FSItem>();
                if (ListStyle is Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details)
                {
                    foreach (var item in detailsGrid?.SelectedItems)
                    {
                        selectedItems.Add(((IListItemFileBrowserBase)item).FSItem);
                    }

                    return selectedItems;
                }

                foreach (var item in listObjects?.SelectedItems)
                {
                    selectedItems.Add(((IListItemFileBrowserBase)item).FSItem);
                }

                return selectedItems;
            }
        }

        public Selmerel.UserInterface.Interfaces.FileBrowser.CustomView ListStyle
        {
            get => _listStyle;
            // Switching style swaps which view is visible and then rebuilds the items
            // synchronously. The rebuild is needed because whether extensions are shown is decided
            // when each item is created in MakeItem.
            set
            {
                _listStyle = value;

                if (value is Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details)
                {
                    listObjects.Visibility = Visibility.Collapsed;
                    detailsGrid.Visibility = Visibility.Visible;
                }
                else
                {
                    detailsGrid.Visibility = Visibility.Collapsed;
                    listObjects.Visibility = Visibility.Visible;
                }

                OnPropertyChanged();
                RefreshView();
                SetSortIcons();
            }
        }

        #endregion

        /// <summary>
        /// Called from the FileBrowserHandler setter. A null handler subscribes to nothing.
        /// </summary>
        private void SetFileBrowserHandlerEvents()
        {
            if (_FileBrowserHandler == null)
            {
                return;
            }

            _FileBrowserHandler.OnDirectoryUpdatedAsync += OnDirectoryUpdatedAsync;
            FileBrowserHandler.OnBeforeNodeSelected += FileBrowserHandler_OnBeforeNodeSelected;
            FileBrowserHandler.OnListLoadError += FileBrowserHandler_OnListLoadError;
        }

        /// <summary>
        /// Bridges the handler's async directory event to the list refresh, so the list follows
        /// directory changes made anywhere in the handler.
        /// </summary>
        private async Task OnDirectoryUpdatedAsync(string path)
        {
            await UpdateCurrentListAsync(path);
        }

        /// <summary>
        /// Both views are disabled while the 16x16 and 40x40 icon sets are built, and enabled again
        /// once both exist.
        /// </summary>
        private void InitImages()
        {
            listObjects.IsEnabled = false;
            detailsGrid.IsEnabled = false;

            SmallImageList = CreateImageList(new Size(16, 16));
            LargeImageList = CreateImageList(new Size(40, 40));

            listObjects.IsEnabled = true;
            detailsGrid.IsEnabled = true;
        }

        /// <summary>
        /// Fills one ImageListWPF with every file-type icon the list can show, keyed by the same
        /// image identifiers. In design mode it returns the list empty, without calling
        /// IconManager.
        /// </summary>
        private ImageListWPF CreateImageList(Size size)
        {
            var imageList = new ImageListWPF(size);
            var referenceCollection = imageList.Images;

            if (DesignMode)
            {
                return imageList;
            }

            referenceCollection.Add(Localizable.Images.FolderLarge, IconManager.GetImage(Localizable.Images.FolderLarge));
            referenceCollection.Add(Localizable.Images.BigFileIcon, IconManager.GetImage(Localizable.Images.BigFileIcon));

            referenceCollection.Add(Localizable.Images.CsvFile, IconManager.GetImage(Localizable.Images.CsvFile));
            referenceCollection.Add(Localizable.Images.ParquetFile, IconManager.GetImage(Localizable.Images.ParquetFile));
            referenceCollection.Add(Localizable.Images.AvroFile, IconManager.GetImage(Localizable.Images.AvroFile));
            referenceCollection.Add(Localizable.Images.TxtFile, IconManager.GetImage(Localizable.Images.TxtFile));
            referenceCollection.Add(Localizable.Images.XlsFile, IconManager.GetImage(Localizable.Images.XlsFile));
            referenceCollection.Add(Localizable.Images.XlsxFile, IconManager.GetImage(Localizable.Images.XlsxFile));
            referenceCollection.Add(Localizable.Images.JsonFile, IconManager.GetImage(Localizable.Images.JsonFile));
            referenceCollection.Add(Localizable.Images.XmlFile, IconManager.GetImage(Localizable.Images.XmlFile));
            referenceCollection.Add(Localizable.Images.DocFile, IconManager.GetImage(Localizable.Images.DocFile));
            referenceCollection.Add(Localizable.Images.DocxFile, IconManager.GetImage(Localizable.Images.DocxFile));
            referenceCollection.Add(Localizable.Images.PdfFile, IconManager.GetImage(Localizable.Images.PdfFile));
            referenceCollection.Add(Localizable.Images.PrnFile, IconManager.GetImage(Localizable.Images.PrnFile));
            referenceCollection.Add(Localizable.Images.RtfFile, IconManager.GetImage(Localizable.Images.RtfFile));
            referenceCollection.Add(Localizable.Images.SubflowFile, IconManager.GetImage(Localizable.Images.SubflowFile));
            referenceCollection.Add(Localizable.Images.DataflowFile, IconManager.GetImage(Localizable.Images.DataflowFile));
            referenceCollection.Add(Localizable.Images.WorkflowFile, IconManager.GetImage(Localizable.Images.WorkflowFile));
            // The key is ReportModelFile but the image added is ReportModel50, so lookups by
            // ReportModelFile get that icon.
            referenceCollection.Add(Localizable.Images.ReportModelFile, IconManager.GetImage(Localizable.Images.ReportModel50));
            referenceCollection.Add(Localizable.Images.Catalog, IconManager.GetImage(Localizable.Images.Catalog));
            referenceCollection.Add(Localizable.Images.XSD50, IconManager.GetImage(Localizable.Images.XSD50));
            referenceCollection.Add(Localizable.Images.EDIRepository50, IconManager.GetImage(Localizable.Images.EDIRepository50));
            referenceCollection.Add(Localizable.Images.EdiPartner50, IconManager.GetImage(Localizable.Images.EdiPartner50));
            referenceCollection.Add(Localizable.Images.DataPrep50, IconManager.GetImage(Localizable.Images.DataPrep50));
            referenceCollection.Add(Localizable.Images.Config, IconManager.GetImage(Localizable.Images.Config));
            referenceCollection.Add(Localizable.Images.LogFile, IconManager.GetImage(Localizable.Images.LogFile));
            referenceCollection.Add(Localizable.Images.LogFileDataQualityObject, IconManager.GetImage(Localizable.Images.LogFileDataQualityObject));
            referenceCollection.Add(Localizable.Images.SynonyumDictionaryFile50, IconManager.GetImage(Localizable.Images.SynonyumDictionaryFile50));
            referenceCollection.Add(Localizable.Images.SQLQuery50, IconManager.GetImage(Localizable.Images.SQLQuery50));
            referenceCollection.Add(Localizable.Images.API50, IconManager.GetImage(Localizable.Images.API50));
            referenceCollection.Add(Localizable.Images.SharedActionFile, IconManager.GetImage(Localizable.Images.SharedActionFile));
            referenceCollection.Add(Localizable.Images.ProjectFile, IconManager.GetImage(Localizable.Images.ProjectFile));
            referenceCollection.Add(Localizable.Images.DataModel50, IconManager.GetImage(Localizable.Images.DataModel50));

            return imageList;
        }

        public int GetForwardItemCount()
        {
            return StackManager.GetForwardItemCount();
        }

        /// <summary>
        /// Gets its result from SelectedItems: the first entry, or null when nothing is selected.
        /// </summary>
        public FSItem GetSingleSelectedItem()
        {
            // if the array has more than one item, display the first one in the list
            var selectedItems = SelectedItems;
            return selectedItems.Count > 0 ? selectedItems[0] : null;
        }

        public int GetSelectedItemsCount()
        {
            return SelectedItems.Count;
        }

        /// <summary>
        /// Returns null when the first selected item is a folder, even if files are selected after
        /// it.
        /// </summary>
        private FSItem GetSingleSelectedFile()
        {
            var selectedItem = GetSingleSelectedItem();
            return selectedItem != null && !selectedItem.IsDirectory ? selectedItem : null;
        }

        private FSItem GetSingleSelectedFolder()
        {
            var selectedItem = GetSingleSelectedItem();
            return selectedItem != null && selectedItem.IsDirectory ? selectedItem : null;
        }

        // updates address bar's text with the full path of the selected item when the selection changes
        private void ListObjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            var item = GetSingleSelectedItem();
            if (item == null)
            {
                return;
            }

            FileBrowserHandler.UpdateCurrentPath(CloudPath.Join(CurrentDirectory, item.Name));
            OnSelectedItemChanged();
        }

        /// <summary>
        /// Looks for an exact ordinal match first, then falls back to a case-insensitive one. For
        /// example, "data.csv" finds "Data.csv" only when no item is named exactly "data.csv".
        /// Returns null when neither matches.
        /// </summary>
        public FSItem GetItem(string name)
        {
            var item = Items.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.Ordinal));
            if (item is null)
            {
                item = Items.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            }
            return item?.FSItem;
        }

        /// <summary>
        /// Scans the visible view's items for an entry with this name and the same directory flag,
        /// updates listObjects' selection, then enters the item. Returns false only when no item
        /// matches. The name comparison is case-sensitive.
        /// </summary>
        public async Task<bool> TryEnterItemAsync(string name, bool isDirectory, bool multiSelect)
        {
            if (ListStyle is Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details)
            {
                foreach (FileBrowserItemWPF item in detailsGrid.Items)
                {
                    if (item.FSItem.Name == name && item.FSItem.IsDirectory == isDirectory)
                    {
                        if (!multiSelect)
                        {
                            listObjects?.SelectedItems.Clear();
                        }

                        var containsItem = listObjects?.SelectedItems?.Contains(item);
                        // The pattern matches only when Contains returned false, so an item that
                        // is already selected is not added a second time.
                        if (containsItem is not null and false)
                        {
                            listObjects?.SelectedItems?.Add(item);
                        }

                        await EnterItemAsync(item.FSItem);
                        return true;
                    }
                }
            }
            else
            {
                foreach (FileBrowserItemWPF item in listObjects.Items)
                {
                    if (item.FSItem.Name == name && item.FSItem.IsDirectory == isDirectory)
                    {
                        if (!multiSelect)
                        {
                            listObjects?.SelectedItems.Clear();
                        }

                        var containsItem = listObjects?.SelectedItems?.Contains(item);
                        if (containsItem is not null and false)
                        {
                            listObjects?.SelectedItems?.Add(item);
                        }

                        await EnterItemAsync(item.FSItem);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>Shows empty message and removes the items from the list during selection change</summary>
        private void FileBrowserHandler_OnBeforeNodeSelected()
        {
            ShowLoading();
        }

        /// <summary>
        /// On a load error the directory becomes empty. No history entry is pushed, the list is
        /// cleared, and the prompt to pick a connection is shown.
        /// </summary>
        private void FileBrowserHandler_OnListLoadError()
        {
            UpdateCurrentList(string.Empty);
        }

        /// <summary>
        /// Attached to each ListViewItem in ListViewItem_Loaded. A double click inside an item that
        /// is being renamed is ignored, so editing text does not navigate. The try/catch matters
        /// because an exception leaving an async void handler would be rethrown on the dispatcher.
        /// </summary>
        private async void ListObjects_ItemDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is not ListViewItem lvi)
                {
                    return;
                }

                var data = lvi.DataContext as FileBrowserItemWPF;

                if (data is { IsEditing: true })
                {
                    return;
                }

                var selectedItem = GetSingleSelectedItem();
                if (selectedItem is null)
                {
                    return;
                }

                await EnterItemAsync(selectedItem);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>Opens the selected item</summary>
        /// <param name="item">Item to open</param>
        private async Task EnterItemAsync(FSItem item)
        {
            if (item.IsDirectory)
            {
                await FileBrowserHandler.UpdateCurrentDirectoryAsync(CloudPath.Join(CurrentDirectory, item.Name));
                return;
            }

            string fullName = CloudPath.Join(CurrentDirectory, item.Name);

            FileBrowserHandler.UpdateCurrentPath(fullName);
            OnFileSelectionFinalised();
        }

        /// <summary>
        /// Runs only on the UI thread; a call from any other thread does nothing. The wait cursor
        /// covers the synchronous fill.
        /// </summary>
        public void RefreshView()
        {
            if (listObjects.Dispatcher.CheckAccess())
            {
                Cursor = Cursors.Wait;
                FillList();
                UpdateIfListEmpty();
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same UI-thread check as RefreshView. Because of the await, the wait cursor stays up
        /// until the asynchronous listing has finished.
        /// </summary>
        public async Task RefreshViewAsync()
        {
            if (listObjects.Dispatcher.CheckAccess())
            {
                Cursor = Cursors.Wait;
                await FillListAsync();
                UpdateIfListEmpty();
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Uses the target's Dispatcher.Invoke when called off its thread, which blocks the caller
        /// until the action has finished; on the UI thread it runs the action directly.
        /// </summary>
        public void PerformThreadSafely(Control target, Action action)
        {
            if (!target.Dispatcher.CheckAccess())
            {
                target.Dispatcher.Invoke(action);
                return;
            }

            action();
        }

        /// <summary>
        /// An empty path is stored and refreshed, which clears the list, but it is kept out of
        /// StackManager. Exceptions are shown in a dialog rather than thrown to the caller.
        /// </summary>
        public void UpdateCurrentList(string currentDirectory)
        {
            try
            {
                CurrentDirectory = currentDirectory;
                if (!string.IsNullOrEmpty(currentDirectory))
                {
                    StackManager.UpdateStack(currentDirectory);
                }

                RefreshView();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public async Task UpdateCurrentListAsync(string currentDirectory)
        {
            try
            {
                CurrentDirectory = currentDirectory;
                if (!string.IsNullOrEmpty(currentDirectory))
                {
                    StackManager.UpdateStack(currentDirectory);
                }

                await RefreshViewAsync();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>Updates when no files are found in current folder</summary>
        private void UpdateIfListEmpty()
        {
            var isEmpty = Items.Count == 0;

            if (string.IsNullOrEmpty(CurrentDirectory))
            {
                centerLabel.Content = Strings.PleaseSelectConnectionInLeftWindow;
                centerLabel.FontStyle = FontStyles.Italic;
            }
            else
            {
                centerLabel.Content = Strings.Empty2;
                centerLabel.FontStyle = FontStyles.Normal;
            }

            centerLabel.Visibility = isEmpty ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ShowLoading()
        {
            centerLabel.Content = Strings.PlaceHolderForLoading;
            centerLabel.Visibility = Visibility.Visible;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Clears first, so a blank directory leaves the list empty. OrderByDescending on
        /// IsDirectory puts folders (true) before files (false) and keeps the handler's order
        /// within each group. A comparer set in ListViewItemSorter re-orders the view afterwards.
        /// </summary>
        private void FillList()
        {
            ClearList();
            if (string.IsNullOrWhiteSpace(CurrentDirectory))
            {
                return;
            }

            var items = FileBrowserHandler.GetList(CurrentDirectory, FileTypeFilter).OrderByDescending(n => n.IsDirectory);

            foreach (var item in items)
            {
                // The item is built before the OnlyDirectories check, so files are created and
                // then discarded when only directories are shown.
                var listItem = MakeItem(item);

                //Embedded logic for show directory, used by Save Function
                if (OnlyDirectories && !item.IsDirectory)
                {
                    continue;
                }

                Items.Add(listItem);
            }
        }

        private async Task FillListAsync()
        {
            ClearList();
            if (string.IsNullOrWhiteSpace(CurrentDirectory))
            {
                return;
            }

            // ToList takes the whole listing once the await completes, before any item is added to
            // Items.
            var items = (await FileBrowserHandler.GetListAsync(CurrentDirectory, FileTypeFilter)).OrderByDescending(n => n.IsDirectory).ToList();

            foreach (var item in items)
            {
                var listItem = MakeItem(item);

                //Embedded logic for show directory, used by Save Function
                if (OnlyDirectories && !item.IsDirectory)
                {
                    continue;
                }

                Items.Add(listItem);
            }
        }

        /// <summary>
        /// Items under a catalog path are built as catalog items. All others get the extension and
        /// trim settings of the current view.
        /// </summary>
        private FileBrowserItemWPF MakeItem(FSItem item)
        {
            return CloudPath.IsCatalogPath(CurrentDirectory)
                ? FileBrowserItemWPF.CreateCatalogItem(item, this)
                : FileBrowserItemWPF.CreateItem(item, !IsExtensionHidden, IsNameTrimNeeded, this);
        }

        private void ClearList()
        {
            Items.Clear();
        }

        /// <summary>
        /// Attached to each GridView column header in listObjects_Loaded. The column index is the
        /// header's position in the header row's column list. Each click flips the sort direction,
        /// and the new direction is saved as a user default.
        /// </summary>
        private void listObjects_ColumnClick(object sender, RoutedEventArgs e)
        {
            // Get Clicked Column
            var gvColumnHeader = e.OriginalSource as GridViewColumnHeader;
            if (gvColumnHeader is not null && gvColumnHeader.Parent is GridViewHeaderRowPresenter c && c.Columns is not null)
            {
                var column = c.Columns.IndexOf(gvColumnHeader.Column);
                var assending = SetSorter(column);

                SaveSortDefaults(column, assending);
            }
        }

        private ListViewItemComparer ListViewItemSorter
        {
            get
            {
                return _listViewItemSorter;
            }

            // Assigning CustomSort to the collection's default view re-sorts it immediately. Both
            // views are bound to Items and share that view, so the sort applies to both.
            set
            {
                _listViewItemSorter = value;
                if (CollectionViewSource.GetDefaultView(Items) is not ListCollectionView collecionView)
                {
                    return;
                }
                collecionView.CustomSort = _listViewItemSorter;
            }
        }

        /// <summary>
        /// Passes the current Assending flag, or false when no sort is set, into the overload,
        /// which inverts it. The first click on any column therefore sorts ascending, and every
        /// later click flips the direction even when it is on a different column.
        /// </summary>
        private bool SetSorter(int column)
        {
            bool descending = ListViewItemSorter?.Assending ?? false;
            return SetSorter(column, descending);
        }

        /// <summary>
        /// The resulting Assending flag is always the negation of the ascending argument, and that
        /// flag is returned. Column 2 compares sizes and column 3 modified times; any other index
        /// compares text (Type for column 1, Name otherwise).
        /// </summary>
        private bool SetSorter(int column, bool ascending)
        {
            var newDescendingState = !ascending;

            if (column == 2)
            {
                ListViewItemSorter = new ListViewItemComparer(column, newDescendingState, typeof(long));
            }
            else if (column == 3)
            {
                ListViewItemSorter = new ListViewItemComparer(column, newDescendingState, typeof(DateTime));
            }
            else
            {
                ListViewItemSorter = new ListViewItemComparer(column, newDescendingState, typeof(string));
            }

            SetSortIcons();
            return newDescendingState;
        }

        /// <summary>
        /// Looks for the GridView header row inside listObjects. When it is found and the style is
        /// Details, each column gets a header template taken from the control's Resources: the
        /// sorted column gets AscendingTemplate or DescendingTemplate, and all other columns get
        /// NormalTemplate. Before the header row exists it does nothing.
        /// </summary>
        private void SetSortIcons()
        {
            var header = FindVisualChild<GridViewHeaderRowPresenter>(listObjects);
            if (ListStyle is not Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details || header is null)
            {
                return;
            }

            for (var i = 0; i < header.Columns.Count; i++)
            {
                var template = "NormalTemplate";
                if (ListViewItemSorter is not null && i == ListViewItemSorter.Column)
                {
                    template = ListViewItemSorter.Assending ? "AscendingTemplate" : "DescendingTemplate";
                }

                header.Columns[i].HeaderTemplate = Resources[template] as DataTemplate;
            }
        }

        /// <summary>
        /// Finds a Child of a given item in the visual tree.
        /// </summary>
        /// <param name="parent">A direct parent of the queried item.</param>
        /// <returns>The first parent item that matches the submitted type parameter.
        /// If not matching item can be found, null is being returned.</returns>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            // Depth-first search: each child is tested before its own subtree is searched, so the
            // first match in tree order is returned.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    return child as T;
                }
                else
                {
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild is not null)
                    {
                        return childOfChild;
                    }
                }
            }

            return null;
        }

        private void SaveSortDefaults(int column, bool assending)
        {
            JaldaLinContext.UserContext.DepositDefault(SortColumnDefault, column.ToString());
            JaldaLinContext.UserContext.DepositDefault(SortOrderDefault, assending.ToString());
        }

        /// <summary>
        /// Restores the sort only when both defaults exist (IndexOfDefault returns -1 for a missing
        /// key) and both parse. Otherwise the list keeps the order FillList produced. The stored
        /// direction goes through the overload that inverts its argument.
        /// </summary>
        private void RetriveSortDefaults()
        {
            var context = JaldaLinContext.UserContext;

            if (context.IndexOfDefault(SortColumnDefault) == -1 || context.IndexOfDefault(SortOrderDefault) == -1)
            {
                return;
            }

            var hasParsed1 = bool.TryParse(context[SortOrderDefault].Value, out var assending);
            var hasParsed2 = int.TryParse(context[SortColumnDefault].Value, out var sortingColumn);

            if (hasParsed1 && hasParsed2)
            {
                SetSorter(sortingColumn, assending);
            }
        }

        /// <summary>
        /// Attached to each ListViewItem. A right click opens the file context menu when
        /// listObjects has a selection, and the general menu otherwise.
        /// </summary>
        private void listObjects_MouseClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Right)
            {
                return;
            }

            if (listObjects?.SelectedItem is not null)
            {
                ShowContextMenu(true);
                return;
            }

            ShowContextMenu(false);
        }

        /// <summary>
        /// A right click on the empty-list label can only mean blank space, so it always opens the
        /// general menu.
        /// </summary>
        private void labelEmpty_MouseClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Right)
            {
                return;
            }

            ShowContextMenu(false);
        }

        /// <summary>
        /// The file menu is built for every selected item of the visible view, not only the one
        /// that was clicked. If the builder returns null, no menu is shown.
        /// </summary>
        private void ShowContextMenu(bool IsItemFocused)
        {
            var builder = new FilePathBrowserToolBarBuilder();

            PopupMenuBase contextMenu;

            if (IsItemFocused)
            {
                contextMenu = ListStyle is Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details ?
                    builder.BuildFileContextMenu(this, detailsGrid.SelectedItems.Cast<IListItemFileBrowserBase>().ToList(), CurrentDirectory) :
                    builder.BuildFileContextMenu(this, listObjects.SelectedItems.Cast<IListItemFileBrowserBase>().ToList(), CurrentDirectory);
            }
            else
            {
                contextMenu = builder.BuildGeneralContextMenu(this, CurrentDirectory);
            }

            contextMenu?.Show(this);
        }

        public void CopyCommand(List<IListItemFileBrowserBase> items, string directory)
        {
            try
            {
                FileBrowserHandler.CopyCommand(items.Select(i => i.FSItem).ToList(), directory);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// When the current connection's provider does not use cloud paths, the cloud part is
        /// removed from the directory first. Only the first item's path is copied, and an empty
        /// list makes First throw, which is caught and shown.
        /// </summary>
        public void CopyPathCommand(List<IListItemFileBrowserBase> items, string directory)
        {
            try
            {
                if (!FileBrowserHandler.GetConnection(CurrentDirectory).GetProvider().UseCloudPath)
                {
                    directory = PathAndConnection.RemoveCloudPath(directory);
                }

                FileBrowserHandler.CopyPathCommand(items.Select(i => i.FSItem).First(), directory);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public void RenameCommand(List<IListItemFileBrowserBase> items)
        {
            try
            {
                // Editing begins on the first item only, and the call is marshalled to
                // listObjects' dispatcher.
                PerformThreadSafely(listObjects, () => { items[0].BeginEdit(); });
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// The handler records the cut first. Each item is then marked through Cut, so nothing is
        /// marked if the handler throws.
        /// </summary>
        public void CutCommand(List<IListItemFileBrowserBase> items, string directory)
        {
            try
            {
                FileBrowserHandler.CutCommand(items.Select(i => i.FSItem).ToList(), directory);
                items.ForEach(i => i.Cut());
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public async Task PasteCommand(string directory, List<CloudClipboardObject> results)
        {
            try
            {
                // Because && binds tighter than ||, a paste is skipped for null results, or for a
                // cut whose clipboard entries include one from this same directory. For example,
                // cutting in a folder and pasting back into it only refreshes the list.
                if (results == null || results.Any(i => i.Directory.Equals(directory)) && results[0].fsAction == CloudFileActions.Cut)
                {
                    PerformThreadSafely(listObjects, () => RefreshView());
                    return;
                }

                await PasteAsync(directory, results);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// The progress window's SetLoadingText is passed as the progress callback, and its token
        /// lets the window cancel the paste. The list is refreshed after the window closes.
        /// </summary>
        private async Task PasteAsync(string directory, List<CloudClipboardObject> results)
        {
            var cancellationToken = new CancellationTokenSource();
            ShowProgressWindow(cancellationToken);
            await FileBrowserHandler.PasteFromClipboardAsync(directory, results, cancellationToken.Token, ProgressForm.SetLoadingText);
            HideProgressWindow();
            await RefreshViewAsync();
        }

        /// <summary>
        /// The window is owned by the window that contains this control, so it stays on top of that
        /// window.
        /// </summary>
        private void ShowProgressWindow(CancellationTokenSource cancellationToken)
        {
            HideProgressWindow();
            ProgressForm = new FormShowProgressTextWPF(cancellationToken);
            ProgressForm.Owner = Window.GetWindow(this);
            ProgressForm.Show();
        }

        private void HideProgressWindow()
        {
            if (ProgressForm == null || ProgressForm.IsClosed)
            {
                return;
            }

            ProgressForm.Close();
        }

        /// <summary>
        /// The delete runs on a thread-pool thread so the UI keeps responding, and the same token
        /// is given to both Task.Run and the handler. The list is not refreshed here.
        /// </summary>
        public async Task DeleteCommand(List<IListItemFileBrowserBase> items, string directory)
        {
            var cancellationToken = new CancellationTokenSource();

            ShowProgressWindow(cancellationToken);

            ProgressForm.SetLoadingText(Messages.DeleteActionStarted.Text);

            await Task.Run(() => FileBrowserHandler.Delete(items.Select(i => i.FSItem), directory, ProgressForm.SetLoadingText, cancellationToken.Token),
                cancellationToken.Token);

            HideProgressWindow();
        }

        /// <summary>
        /// True from the moment listObjects_BeforeLabelEdit allows an edit until
        /// listObjects_AfterLabelEditAsync runs. While it is true, letter keys do not move the
        /// selection.
        /// </summary>
        private bool IsRenaming { get; set; }

        /// <summary>
        /// Returns false only when nothing is selected or the label is blank; every other path
        /// returns true, including an ignored label and a failed rename. RenameAsync receives the
        /// item's full current path and the new name. For example, in Details view "report.csv"
        /// renamed to "final" becomes "final.csv".
        /// </summary>
        public async Task<bool> listObjects_AfterLabelEditAsync(string label)
        {
            IsRenaming = false;
            var item = GetSingleSelectedItem();
            if (item is null || string.IsNullOrWhiteSpace(label))
            {
                return false;
            }

            var currentFullPath = CloudPath.Join(CurrentDirectory, item.Name);
            var newFullPath = GetNameWithExtension(label, item);
            newFullPath = newFullPath.Trim();

            // A label that leaves no base name, or a lone slash or backslash, ends the edit
            // without renaming.
            if (string.IsNullOrEmpty(FilePath.GetFileNameWithoutExtension(newFullPath)) || label == "/" || label == "\\")
            {
                return true;
            }

            // Folders get a trailing directory separator on both paths before they go to the
            // handler.
            if (item.IsDirectory)
            {
                currentFullPath = currentFullPath + Path.DirectorySeparatorChar;
                newFullPath = newFullPath + Path.DirectorySeparatorChar;
            }

            var result = await FileBrowserHandler.RenameAsync(currentFullPath, newFullPath);
            if (!result)
            {
                return true;
            }

            OnRenameComplete?.Invoke();
            return true;
        }

        /// <summary>
        /// In Details view the edit box shows the name without its extension, so the original
        /// extension is appended. In other views the label already contains it.
        /// </summary>
        private string GetNameWithExtension(string newLabel, FSItem item)
        {
            if (IsExtensionHidden)
            {
                return newLabel + FilePath.GetExtension(item.Name);
            }

            return newLabel;
        }

        /// <summary>
        /// True means the edit must not start: for anything that is not a FileBrowserItemWPF, and
        /// for the placeholder item named with the localized Empty literal. Files may always be
        /// renamed. Folders may be renamed only when the handler allows renaming in the current
        /// directory.
        /// </summary>
        public bool listObjects_BeforeLabelEdit(object sender)
        {
            if (sender is not FileBrowserItemWPF f || f.Name == new LocLiterals().Empty)
            {
                return true;
            }

            if (!f.FSItem.IsDirectory)
            {
                IsRenaming = true;
                return false;
            }

            var result = FileBrowserHandler.RenameAllowed(CurrentDirectory);
            if (result)
            {
                IsRenaming = true;
            }

            return !result;
        }

        /// <summary>Handles the different context menu views</summary>
        private void listObjects_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ListStyle is Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details)
            {
                var grid = sender as DataGrid;
                var hitResult = VisualTreeHelper.HitTest(grid, e.GetPosition(grid));
                var row = GetVisualParent<DataGridRow>(hitResult?.VisualHit);
                var header = GetVisualParent<DataGridColumnHeader>(hitResult?.VisualHit);

                if (e.ChangedButton != MouseButton.Right || row?.DataContext is FileBrowserItemWPF || header is not null)
                {
                    return;
                }

                ShowContextMenu(false);
                return;
            }

            var listView = sender as ListView;
            var hitResultLastEntry = VisualTreeHelper.HitTest(listView, e.GetPosition(listView));
            var itemLastEntry = GetVisualParent<ListViewItem>(hitResultLastEntry.VisualHit);
            var headerLastEntry = GetVisualParent<GridViewColumnHeader>(hitResultLastEntry.VisualHit);

            if (e.ChangedButton != MouseButton.Right || itemLastEntry?.DataContext is FileBrowserItemWPF || headerLastEntry is not null)
            {
                return;
            }

            ShowContextMenu(false);
        }

        //when an item is dragged and dropped over a folder
        private async void listObjects_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetData(typeof(List<FSItem>)) is not List<FSItem> source || source.Count <= 0 || source.Any(i => i.IsContainer))
                {
                    return;
                }

                var data = (e.OriginalSource as FrameworkElement)?.DataContext;
                if (data is not IListItemFileBrowserBase dragToItem ||
                    !dragToItem.FSItem.IsDirectory ||
                    source.Any(i => i.FullName.Equals(dragToItem.FSItem.FullName)) ||
                    InfoBoxWPF.ShowYesNo(Messages.DoYouWantToMoveSelectedDirectory.Text) == MessageBoxResult.No)
                {
                    return;
                }

                await FileBrowserHandler.CutAsync(CurrentDirectory, source, CloudPath.Join(CurrentDirectory, dragToItem.FSItem.Name));
                onDragDropComplete?.Invoke();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        //when an item is dragged
        private void listObjects_ItemDrag(object sender, MouseEventArgs e)
        {
            if ((sender as ListView) is not { } listView)
            {
                return;
            }

            var hitResult = VisualTreeHelper.HitTest(listView, e.GetPosition(listView));
            var item = GetVisualParent<ListViewItem>(hitResult?.VisualHit);
            if (item?.IsSelected == true && e.LeftButton == MouseButtonState.Pressed && !IsDragging)
            {
                IsDragging = true;
                DragDrop.DoDragDrop(listView, SelectedItems, DragDropEffects.Move);
            }
            else
            {
                IsDragging = false;
            }
        }

        //when an item is dragged over the list
        private void listObjects_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(typeof(List<FSItem>)) is not { } source)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                if (source.GetType() == typeof(List<FSItem>))
                {
                    e.Effects = DragDropEffects.Move;
                }
            }
        }

        /// <summary>
        /// Backspace and Alt+Left go back. Alt+Right goes forward only when history has forward
        /// entries. F2 starts a rename except under catalog paths. Ctrl+X marks the items, then
        /// cuts them. Ctrl+V pastes from the clipboard. Delete asks for confirmation first. Enter
        /// passes the selection to the handler's CopyCommand. Each command returns, so only one
        /// runs per key press.
        /// </summary>
        private void listObjects_KeyDown(object sender, KeyEventArgs e)
        {
            var alt = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
            var ctrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

            //Key must be typed into listview to work
            if (e.Key == Key.Back || (alt && e.Key == Key.Left))
            {
                BackCommand();
                return;
            }

            if (alt && e.Key == Key.Right && StackManager.GetForwardItemCount() > 0)
            {
                ForwardCommand();
                return;
            }

            if (ctrl && e.Key == Key.C)
            {
                FileBrowserHandler.CopyCommand(SelectedItems, CurrentDirectory);
                return;
            }

            if (e.Key == Key.F2 && !CloudPath.IsCatalogPath(CurrentDirectory))
            {
                // if the array has more than one item, display the first one in the list
                if (ListStyle == Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details)
                {
                    (detailsGrid.SelectedItem as FileBrowserItemWPF)?.BeginEdit();
                }
                else
                {
                    (listObjects.SelectedItem as FileBrowserItemWPF)?.BeginEdit();
                }

                return;
            }

            if (e.Key == Key.Enter)
            {
                FileBrowserHandler.CopyCommand(SelectedItems, CurrentDirectory);
                return;
            }

            if (ctrl && e.Key == Key.X)
            {
                SetItemColorGray();
                FileBrowserHandler.CutCommand(SelectedItems, CurrentDirectory);
                return;
            }

            if (ctrl && e.Key == Key.V)
            {
                // The clipboard format name is the full type name of CloudClipboardObject. Data
                // missing or of another type gives null, which PasteCommand turns into a plain
                // refresh.
                var data = Clipboard.GetData(typeof(CloudClipboardObject).FullName) as List<CloudClipboardObject>;
                PasteCommand(CurrentDirectory, data);
                OnPasteComplete?.Invoke();
                return;
            }

            if (ctrl && e.Key == Key.A)
            {
                SelectAllCommand();
                return;
            }

            if (e.Key == Key.Delete)
            {
                if (SelectedItems.Count == 0)
                {
                    return;
                }

                if (InfoBoxWPF.ShowYesNo(Strings.SureYouWantToDeleteTheSelectedItems) == MessageBoxResult.Yes)
                {
                    if (ListStyle == Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details)
                    {
                        DeleteCommand(detailsGrid.SelectedItems.Cast<IListItemFileBrowserBase>().ToList(), CurrentDirectory);
                    }
                    else
                    {
                        DeleteCommand(listObjects.SelectedItems.Cast<IListItemFileBrowserBase>().ToList(), CurrentDirectory);
                    }
                }
            }
            else if (!ctrl && !alt && e.Key is >= Key.A and <= Key.Z && !IsRenaming)
            {
                // Key.A to Key.Z give "A" to "Z" from ToString, which is compared to the start of
                // each name without regard to case.
                var typedChar = e.Key.ToString();

                FileBrowserItemWPF matchingItem = null;

                // Pressing the same letter again moves to the next match. A new letter, or running
                // past the last match, rebuilds the list and starts at its first entry. For
                // example, with "alpha", "apple" and "beta", pressing A three times selects alpha,
                // apple, then alpha again. The first key always differs from the default
                // PreviousKey, so MoveNext is never called on a null enumerator.
                if (e.Key != PreviousKey || !NavigationItems.MoveNext())
                {
                    PreviousKey = e.Key;
                    NavigationItems = new List<FileBrowserItemWPF>(Items.Where(item => item.Name.StartsWith(typedChar, StringComparison.InvariantCultureIgnoreCase))).GetEnumerator();
                    NavigationItems.MoveNext();
                }

                // Current is null when no name starts with the letter, and then the selection is
                // left as it is.
                matchingItem = NavigationItems.Current;

                if (ListStyle == Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details)
                {
                    if (detailsGrid == null)
                    {
                        return;
                    }

                    if (matchingItem != null)
                    {
                        detailsGrid.SelectedItem = matchingItem;
                        detailsGrid.ScrollIntoView(matchingItem);
                    }
                }
                else
                {
                    if (listObjects == null)
                    {
                        return;
                    }

                    if (matchingItem != null)
                    {
                        listObjects.SelectedItem = matchingItem;
                        listObjects.ScrollIntoView(matchingItem);
                    }
                }
            }
        }

        private Key PreviousKey { get; set; }

        private IEnumerator<FileBrowserItemWPF> NavigationItems { get; set; }

        /// <summary>
        /// Reads listObjects' selection only, whichever view is visible.
        /// </summary>
        public void SetItemColorGray()
        {
            // getting selected array content for setting color gray
            listObjects.SelectedItems.Cast<IListItemFileBrowserBase>().ToList().ForEach(i => i.Cut());
        }

        /// <summary>
        /// Adds every item of listObjects to its selection; detailsGrid's selection is left as it
        /// is.
        /// </summary>
        public void SelectAllCommand()
        {
            foreach (FileBrowserItemWPF item in listObjects.Items)
            {
                listObjects.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// The path is split on the platform directory separator. Fewer than three segments is
        /// treated as the top and does nothing. Otherwise the parent path is built with SkipFromEnd
        /// and ToDelimitedString, listed, and pushed to the handler.
        /// </summary>
        public void BackCommand()
        {
            var folders = CurrentDirectory.Split(Path.DirectorySeparatorChar);
            if (folders.Length < 3)
            {
                return;
            }

            var backFolders = folders.SkipFromEnd(1).ToDelimitedString(Path.DirectorySeparatorChar.ToString());
            UpdateCurrentList(backFolders);
            FileBrowserHandler.UpdateCurrentPath(backFolders);
        }

        /// <summary>
        /// Takes the next forward entry from StackManager, lists it, and sends it to the handler as
        /// the current path.
        /// </summary>
        public void ForwardCommand()
        {
            var item = StackManager.GetForwardItem();
            UpdateCurrentList(item);
            FileBrowserHandler.UpdateCurrentPath(item);
        }

        public void UpdateCurrentPathLabel(string path)
        {
            FileBrowserHandler.UpdateCurrentPath(path);
        }

        /// <summary>
        /// Only the first selected item counts. In OnlyDirectories mode it must be a folder,
        /// otherwise a file. An empty selection is never valid.
        /// </summary>
        public bool IsSelectionValid()
        {
            var singleSelectedFolder = GetSingleSelectedFolder();
            var singleSelectedFile = GetSingleSelectedFile();
            if (OnlyDirectories)
            {
                if (singleSelectedFolder != null)
                {
                    return true;
                }
            }
            else if (singleSelectedFile != null)
            {
                return true;
            }

            return false;
        }

        // Column properties that get updated when culture changes
        private string columnName;

        public string ColumnName
        {
            get { return columnName; }
            set
            {
                columnName = value;
                OnPropertyChanged();
            }
        }

        private string columnType;

        public string ColumnType
        {
            get { return columnType; }
            set
            {
                columnType = value;
                OnPropertyChanged();
            }
        }

        private string columnSize;

        public string ColumnSize
        {
            get { return columnSize; }
            set
            {
                columnSize = value;
                OnPropertyChanged();
            }
        }

        private string columnDateModified;

        public string ColumnDateModified
        {
            get { return columnDateModified; }
            set
            {
                columnDateModified = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Runs after the base localization. Each assignment raises PropertyChanged, so the bound
        /// column headers pick up the new culture's text.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            ColumnName = Strings.Name1;
            ColumnType = Strings.Type;
            ColumnSize = Strings.Size;
            ColumnDateModified = Strings.DateModified;
        }

        /// <summary>
        /// Commits the edit through the item's EndEditAsync. Besides losing focus, it is also
        /// called directly for Enter.
        /// </summary>
        private async void EditingText_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is not TextBox textBox)
                {
                    return;
                }

                if (textBox.DataContext is not FileBrowserItemWPF item)
                {
                    return;
                }
                await item.EndEditAsync();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Marking Enter as handled stops it from bubbling to listObjects_KeyDown, where Enter
        /// would also run CopyCommand on the selection.
        /// </summary>
        private void EditingText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }

            EditingText_LostFocus(sender, e);
            e.Handled = true;
        }

        /// <summary>
        /// The edit box takes focus and selects its whole text as soon as it appears, so typing
        /// replaces the name.
        /// </summary>
        private void EditingText_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not TextBox textBox)
            {
                return;
            }

            textBox.LostFocus += EditingText_LostFocus;
            textBox.Focus();
            textBox.SelectAll();
        }

        /// <summary>
        /// Set when a drag starts and cleared on left mouse up, or on any mouse move that does not
        /// meet the drag conditions. This keeps DoDragDrop from starting again while the button
        /// stays down.
        /// </summary>
        private bool IsDragging { get; set; }

        private void listObjects_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsDragging = false;
        }

        /// <summary>
        /// A single click on an already selected item is marked handled, so the ListView does not
        /// reduce a multi-selection to that item and a drag can carry every selected item. Double
        /// clicks are not affected, so MouseDoubleClick still fires.
        /// </summary>
        private void listObjects_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not ListView listView)
            {
                return;
            }

            if (e.ClickCount != 1)
            {
                //the logic only applies to single clicks
                return;
            }

            var hitResult = VisualTreeHelper.HitTest(listView, e.GetPosition(listView));
            if (hitResult?.VisualHit is null)
            {
                return;
            }

            if (GetVisualParent<ListViewItem>(hitResult.VisualHit) is { IsSelected: true } itemToDeselect)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Per-item handlers are attached when an item container loads and detached when it
        /// unloads, so each live container holds one subscription.
        /// </summary>
        private void ListViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not ListViewItem lvi)
            {
                return;
            }

            lvi.PreviewMouseDown += listObjects_MouseClick;
            lvi.MouseDoubleClick += ListObjects_ItemDoubleClicked;
        }

        private void ListViewItem_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is not ListViewItem lvi)
            {
                return;
            }

            lvi.PreviewMouseDown -= listObjects_MouseClick;
            lvi.MouseDoubleClick -= ListObjects_ItemDoubleClicked;
        }

        private void EditingText_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is not TextBox textBox)
            {
                return;
            }

            textBox.LostFocus -= EditingText_LostFocus;
        }


        /// <summary>
        /// Wires each GridView column header's Click to sorting for as long as the header is
        /// loaded.
        /// </summary>
        private void listObjects_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not GridViewColumnHeader h)
            {
                return;
            }

            h.Click += listObjects_ColumnClick;
        }

        private void listObjects_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is not GridViewColumnHeader h)
            {
                return;
            }

            h.Click -= listObjects_ColumnClick;
        }

        /// <summary>
        /// Grid counterpart of ListObjects_ItemDoubleClicked: it skips items in edit mode and
        /// enters the first selected item.
        /// </summary>
        private async void DataGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is not FrameworkElement fe)
                {
                    return;
                }

                var data = fe.DataContext as FileBrowserItemWPF;

                if (data is { IsEditing: true })
                {
                    return;
                }

                var selectedItem = GetSingleSelectedItem();
                if (selectedItem is null)
                {
                    return;
                }

                await EnterItemAsync(selectedItem);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// A right click first makes the clicked row's item the only selection, so the file menu
        /// acts on the row under the pointer. If the row has no FileBrowserItemWPF, the selection
        /// becomes null and the general menu opens.
        /// </summary>
        private void DataGridRow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Right)
            {
                return;
            }

            detailsGrid.SelectedItem = (sender as FrameworkElement)?.DataContext as FileBrowserItemWPF;

            if (detailsGrid?.SelectedItem is not null)
            {
                ShowContextMenu(true);
                return;
            }

            ShowContextMenu(false);
        }


        /// <summary>
        /// Matches names exactly (ordinal, case-sensitive), unlike GetItem, and does nothing when
        /// no item matches. It sets the selection of the visible view without scrolling to the
        /// item.
        /// </summary>
        internal void SelectItem(string fileName)
        {
            var item = Items.FirstOrDefault(item => string.Equals(item.Name, fileName, StringComparison.Ordinal));

            if (item != null)
            {
                if (ListStyle == Selmerel.UserInterface.Interfaces.FileBrowser.CustomView.Details)
                {
                    detailsGrid.SelectedItem = item;
                }
                else
                {
                    listObjects.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Sorts the file browser items by column (0 Name, 1 Type, 2 Size, 3 DateModified), folders before files.
        /// </summary>
        private class ListViewItemComparer : IComparer
        {
            public int Column { get; }
            public bool Assending { get; }
            private readonly Type _type;

            public ListViewItemComparer(int column, bool assending, Type type)
            {
                Column = column;
                Assending = assending;
                _type = type;
            }

            /// <summary>
            /// Non-items sort after items. Folders come before files whatever the direction,
            /// because that check returns before the result is negated. A missing size counts as 0,
            /// and a missing time sorts before any time. For example, a descending Size sort gives:
            /// folder, 200-byte file, 10-byte file.
            /// </summary>
            public int Compare(object x, object y)
            {
                if (x is not FileBrowserItemWPF itemX)
                    return 1;
                if (y is not FileBrowserItemWPF itemY)
                    return -1;
                bool dirX = itemX.FSItem?.IsDirectory ?? false, dirY = itemY.FSItem?.IsDirectory ?? false;
                if (dirX != dirY)
                    return dirX ? -1 : 1;
                int result;
                if (_type == typeof(long))
                    result = (itemX.Size ?? 0).CompareTo(itemY.Size ?? 0);
                else if (_type == typeof(DateTime))
                    result = Nullable.Compare(itemX.ModifiedTime, itemY.ModifiedTime);
                else
                    result = string.Compare(Column == 1 ? itemX.Type : itemX.Name, Column == 1 ? itemY.Type : itemY.Name, StringComparison.CurrentCultureIgnoreCase);
                return Assending ? result : -result;
            }
        }
    }
}
