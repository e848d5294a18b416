/*
 * Edits the fields of a layout in a WPF control: a tree on the left lists the item's layouts and a
 * grid on the right shows the fields of the layout picked in the tree. Setting ItemData or calling
 * SetItemDataAsync builds the toolbar (when not read-only), may build the layout, creates the grid
 * columns from EditorSupport.ColumnInfos, and then RefreshView picks a tree node. ShowLayout makes
 * that node's layout SelectedLayout, and FillGrid copies its fields into LayoutSource, the
 * collection the grid binds to. Grid edits reach the layout through field PropertyChanged and grid
 * edit events, which validate rows, rewrite SelectedLayout.Fields from LayoutSource and raise
 * MetaModified. _ModifedByRefresh is set while the control changes fields itself, so those changes
 * are not handled as user edits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Cobol;
using System.Windows.Data;
using System.Threading;
using QuaneniaSoftware.Windows.Controls.DataGrid;
using Selmerel.BaseControls;
using Selmerel.Localization;


namespace Selmerel.Controls.DataTransfer.Wizards
{
    /// <summary>
    /// The Layout Editor user control can be embedded in a form or another control.
    /// </summary>
    public partial class LayoutEditorControlWPF : FlowActionControlBaseWPF
    {
        #region Delegates

        /// <summary>
        /// Delegate type of OnLayoutGenerateOptionSelected. It returns a Task, so
        /// GenerateLayoutViaRunRequestSelected can await the handler; the other generate methods
        /// invoke it and discard the Task.
        /// </summary>
        public delegate Task LayoutGenerateOptionSelected(LayoutGenerateOption layoutGenerateOption);

        /// <summary>
        /// Lets ShowHidePanelTree marshal a call to itself onto the UI thread through
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void ShowHidePanelTreeDelegate();

        #endregion

        /// <summary>
        /// Set to true by RaiseMetaModified, by every field PropertyChanged and when a cell is
        /// prepared for editing. This class only ever sets it to true, so clearing it after a save
        /// is left to the caller.
        /// </summary>
        public bool HasChanges { get; set; }
        /// <summary>
        /// SelectionUnit and CanUserResizeColumns pass straight through to the inner grid and store
        /// nothing of their own.
        /// </summary>
        public DataGridSelectionUnit SelectionUnit
        {
            get => dataGridView.SelectionUnit;
            set => dataGridView.SelectionUnit = value;
        }

        public bool CanUserResizeColumns
        {
            get => dataGridView.CanUserResizeColumns;
            set => dataGridView.CanUserResizeColumns = value;
        }

        /// <summary>
        /// Guards DataGridView_CellEditEnding against re-entry. The CancelEdit and CommitEdit calls
        /// that handler makes raise CellEditEnding again, and while this flag is set those nested
        /// calls return at once.
        /// </summary>
        private bool _IsCommitting = false;
        /// <summary>
        /// Full tree path of the layout last shown through ShowLayout. RefreshView and RefreshTree
        /// expand the tree back down to it after the tree is rebuilt; empty means nothing to
        /// expand.
        /// </summary>
        private string _CurrentPath = string.Empty;
        /// <summary>
        /// Row index of the new field whose Name edits are still copied into Header and ColumnName
        /// by HandleColumnNameChanges, or -1 for no row. AddorUpdateLayout resets it when a
        /// different row is edited, and HandleColumnNameChanges resets it when any property other
        /// than Name changes.
        /// </summary>
        private int _NameCellDependentsEditingAllowed = -1;
        /// <summary>
        /// The grid's inner ScrollViewer, found by AttachScrollViewerEvent once the grid's template
        /// exists; null disables auto-scrolling and the visible-row refresh.
        /// </summary>
        private ScrollViewer _scrollViewer;
        /// <summary>
        /// Scrolls the grid while a drag with the left button held stays near the top or bottom
        /// edge; its Tag holds the direction string read by AutoScrollTick.
        /// </summary>
        private DispatcherTimer _autoScrollTimer;

        private string _TreeHeading = string.Empty;

        /// <summary>
        /// When false, VerifyFieldAndDisplayError returns before verifying, so no row gets an error
        /// message and earlier messages stay as they were.
        /// </summary>
        public bool ShowFieldErrors = true;
        const int UNASSIGNEDROWINDEXVALUE = -1;
        public bool _isCellEnter;
        /// <summary>
        /// AllowUserToAddRows and AllowUserToDeleteRows are copied into the grid at the end of
        /// every FillGrid, so a change takes effect the next time a layout is shown.
        /// </summary>
        public bool AllowUserToAddRows { get; set; } = true;
        public bool AllowUserToDeleteRows { get; set; } = true;

        public bool EnableSampleAndDefaultLayoutCommand { get; set; } = true;

        /// <summary>
        /// Started on Loaded and stopped on Unloaded. Its Tick handler, attached in AddDelegates,
        /// asks IdeManager to re-evaluate which toolbar command links are enabled.
        /// </summary>
        DispatcherTimer Timer;

        /// <summary>
        /// Class constructor
        /// </summary>
        public LayoutEditorControlWPF()
        {
            Timer = new DispatcherTimer();
            InitializeComponent();
            // The tree gets its own toolbar builder bound to it; BuildToolBar later creates a
            // separate builder for the control's toolbar.
            metaObjectTree.MetaObjectTreeBuilder = new MetaObjectTreeToolbarBuilderWPF(metaObjectTree);
            dataGridView.ColumnSizingType = WindowsControls.ColumnInitialSizing.None;
            // The tree, grid and field handlers are attached in Loaded and removed in Unloaded, so
            // a control that is unloaded and loaded again gets them back.
            Unloaded += LayoutEditorControlWPF_Unloaded;
            Loaded += LayoutEditorControlWPF_Loaded;
        }

        /// <summary>
        /// Needs the grid's template to be applied, since the ScrollViewer is part of it; it runs
        /// from Loaded through AddDelegates. The mouse and scroll handlers are attached only when a
        /// ScrollViewer was found, while the timer is created on every call.
        /// </summary>
        private void AttachScrollViewerEvent()
        {
            _scrollViewer = GetScrollViewer(dataGridView);

            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
                dataGridView.PreviewMouseMove += DataGridView_PreviewMouseMove;
                dataGridView.PreviewMouseLeftButtonUp += DataGridView_MouseLeftButtonUp;
            }

            // Each tick moves the offset by 5, so a drag held at an edge scrolls about 100 offset
            // units per second.
            _autoScrollTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };
            _autoScrollTimer.Tick += AutoScrollTick;
        }

        /// <summary>
        /// Reads the direction from the string DataGridView_PreviewMouseMove stored in the timer's
        /// Tag. DOWN adds 5 to the vertical offset and UP subtracts 5; any other Tag, including
        /// null, leaves the view unchanged.
        /// </summary>
        private void AutoScrollTick(object sender, EventArgs e)
        {
            if (_scrollViewer == null) return;

            const double scrollAmount = 5;

            if (_autoScrollTimer.Tag?.ToString() == "DOWN")
            {
                _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset + scrollAmount);
            }
            else if (_autoScrollTimer.Tag?.ToString() == "UP")
            {
                _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - scrollAmount);
            }
        }

        private void DataGridView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Stop auto-scrolling when the user releases the mouse button
            _autoScrollTimer.Stop();
        }

        /// <summary>
        /// Acts only while the left button is held. A pointer within 20 units of the bottom edge
        /// starts scrolling down, within 20 of the top starts scrolling up, and anywhere between
        /// stops the timer. For example, with an ActualHeight of 400, a Y of 385 is at or past 380,
        /// so the grid scrolls down. Moves with the button up do not stop the timer; releasing the
        /// button does.
        /// </summary>
        private void DataGridView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed && _scrollViewer != null)
            {
                var position = e.GetPosition(dataGridView);
                const double scrollThreshold = 20;

                if (position.Y >= dataGridView.ActualHeight - scrollThreshold)
                {
                    _autoScrollTimer.Tag = "DOWN";
                    _autoScrollTimer.Start();
                }
                else if (position.Y <= scrollThreshold)
                {
                    _autoScrollTimer.Tag = "UP";
                    _autoScrollTimer.Start();
                }
                else
                {
                    _autoScrollTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Only vertical scrolling refreshes row content; horizontal moves and changes with no
        /// vertical part are ignored.
        /// </summary>
        private async void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange != 0)
            {
                await UpdateVisibleRows();
            }
        }

        /// <summary>
        /// Walks every item, but only realized rows have containers. ContainerFromItem returns null
        /// for virtualized rows, so only generated rows that intersect the grid's area get their
        /// combo boxes refilled.
        /// </summary>
        private async Task UpdateVisibleRows()
        {
            foreach (var item in dataGridView.Items)
            {
                var row = dataGridView.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (row != null && IsRowVisible(row))
                {
                    await UpdateRowContent(row);
                }
            }
        }

        /// <summary>
        /// Maps the row's own rectangle into grid coordinates and tests it for overlap with the
        /// grid's area, so a row that is only partly shown still counts as visible.
        /// </summary>
        private bool IsRowVisible(DataGridRow row)
        {
            var rowBounds = row.TransformToAncestor(dataGridView).TransformBounds(new Rect(row.RenderSize));
            var gridBounds = new Rect(new Point(0, 0), dataGridView.RenderSize);
            return gridBounds.IntersectsWith(rowBounds);
        }

        /// <summary>
        /// Refills every ComboBox in the row from the field's current values, so rows that come
        /// into view show choices that match their field.
        /// </summary>
        private async Task UpdateRowContent(DataGridRow row)
        {
            // Find all ComboBoxes in the row and update their ItemsSource
            var comboBoxes = row.FindVisualChildren<ComboBox>();
            foreach (var comboBox in comboBoxes)
            {
                await UpdateComboBoxItemsSource(comboBox);
            }
        }
        /// <summary>
        /// Depth-first search that returns the first ScrollViewer it meets, including depObj
        /// itself, or null when the subtree has none.
        /// </summary>
        private ScrollViewer GetScrollViewer(DependencyObject depObj)
        {
            if (depObj is ScrollViewer scrollViewer)
                return scrollViewer;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                var result = GetScrollViewer(child);
                if (result != null)
                    return result;
            }

            return null;
        }

        private void LayoutEditorControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Attaches the tree and grid handlers that Unloaded removes again, and starts the
            // timer that refreshes toolbar command states.
            AddDelegates();
            Timer.Start();

            // The field and collection handlers that Unloaded detaches are attached again, each
            // removed first so a field never holds two.
            if (LayoutSource != null)
            {
                foreach (object item in LayoutSource)
                {
                    if (item is BaseField field)
                    {
                        field.PropertyChanged -= Item_PropertyChanged;
                        field.PropertyChanged += Item_PropertyChanged;
                    }
                }
                ((INotifyCollectionChanged)LayoutSource).CollectionChanged -= LayoutSource_CollectionChanged;
                ((INotifyCollectionChanged)LayoutSource).CollectionChanged += LayoutSource_CollectionChanged;
            }
        }
        /// <summary>
        /// Undoes Loaded: removes the tree and grid handlers, stops the timer and unhooks each
        /// field and the collection, so these no longer call into the control while it is unloaded.
        /// Loaded attaches them again.
        /// </summary>
        void LayoutEditorControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            metaObjectTree.SelectedItemChanged -= MetaObjectTree_SelectedItemChanged;
            metaObjectTree.OnTreeUpdated -= metaObjectTree_OnTreeUpdated;
            dataGridView.PreparingCellForEdit -= DataGridView_PreparingCellForEdit;
            dataGridView.CellEditEnding -= DataGridView_CellEditEnding;
            dataGridView.RowEditEnding -= DataGridView_RowEditEnding;
            dataGridView.Loaded -= DataGridViewOnLoadingRow;
            dataGridView.CurrentCellChanged -= DataGridView_CurrentCellChanged;
            dataGridView.RequestBringIntoView -= Datagrid_OnRequestBringIntoView;

            Timer.Stop();
            Timer.Tick -= timer1_Tick;
            
            if (LayoutSource != null)
            {
                foreach (object item in LayoutSource)
                {
                    if (item is BaseField field)
                        field.PropertyChanged -= Item_PropertyChanged;
                }
                ((INotifyCollectionChanged)LayoutSource).CollectionChanged -= LayoutSource_CollectionChanged;
            }
            dataGridView.InitializingNewItem -= DataGridView_InitializingNewItem;
        }

        /// <summary>
        /// Disables the tree, the grid and the control itself. Nothing in this class re-enables the
        /// control, although ShowLayout and UpdateGrid set the grid's own IsEnabled back to true.
        /// </summary>
        public void SetDisabled()
        {
            metaObjectTree.IsEnabled = false;
            dataGridView.IsEnabled = false;
            this.IsEnabled = false;
        }

        /// <summary>
        /// Collection bound to the grid. FillGrid replaces it with a new collection of the selected
        /// layout's fields each time a layout is shown. Loaded, Unloaded and FillGrid cast it to
        /// INotifyCollectionChanged, so it must implement that interface.
        /// </summary>
        public IList LayoutSource { get; set; }

        /// <summary>
        /// Database info of the item when it implements IHasDbInfo, else null. When it is null,
        /// data type lists fall back to the item's own list, and DB type display names and the
        /// default DB type are skipped.
        /// </summary>
        private DatabaseInfo _DbInfo => (_ItemData as IHasDbInfo)?.DbInfo;

        public bool SkipSort
        {
            get => metaObjectTree.SkipSort;
            set => metaObjectTree.SkipSort = value;
        }

        private IHasLayout _ItemData;

        private readonly BaseNode _SelectedNode;

        /// <summary>
        /// Rebuilt from the item on each ItemData set. The order of its ColumnInfos defines the
        /// grid's columns, and several handlers index ColumnInfos by a column's DisplayIndex, so
        /// displayed columns must stay in ColumnInfos order.
        /// </summary>
        public LayoutGridSupport EditorSupport;

        /// <summary>
        /// Root layout of the item. ShowLayout resolves tree paths against it and does nothing
        /// while it is null.
        /// </summary>
        private BaseLayout TopLayout;

        /// <summary>
        /// A null value is ignored and the previous item is kept. The order of steps matters:
        /// EditorSupport must exist before BuildGrid reads its ColumnInfos, the layout may be built
        /// before the columns are made, and TopLayout must be set before RefreshView, because
        /// ShowLayout returns early without it. BuildGrid runs under _ModifedByRefresh, so building
        /// the columns is not treated as an edit.
        /// </summary>
        public IHasLayout ItemData
        {
            get => _ItemData;
            set
            {
                if (value != null)
                {
                    _ItemData = value;
                    EditorSupport = new LayoutGridSupport(value, DataContextMode);

                    if (!IsReadOnly)
                    {
                        BuildToolBar();
                    }

                    // In Default mode the layout is built only when it is still empty; see
                    // BuildLayout.
                    BuildLayout(LayoutBuildingModes.Default);
                    _ModifedByRefresh = true;
                    BuildGrid();
                    _ModifedByRefresh = false;
                    TopLayout = value.Layout;
                    metaObjectTree.TopLayout = value.Layout;
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Takes the same steps as the ItemData setter but awaits the asynchronous layout build.
        /// With no ConfigureAwait, the grid and tree work after the await resumes on the calling
        /// context, which is the UI thread when it is called from the UI.
        /// </summary>
        public async Task SetItemDataAsync(IHasLayout value)
        {
            if (value != null)
            {
                _ItemData = value;
                EditorSupport = new LayoutGridSupport(value, DataContextMode);

                if (!IsReadOnly)
                {
                    BuildToolBar();
                }

                await BuildLayoutAsync(LayoutBuildingModes.Default);
                _ModifedByRefresh = true;
                BuildGrid();
                _ModifedByRefresh = false;
                TopLayout = value.Layout;
                metaObjectTree.TopLayout = value.Layout;
                RefreshView();
            }
        }

        /// <summary>
        /// True while the control rebuilds the grid or copies a field's Name into its dependents.
        /// UpdateLayoutFields, CreateLayoutField and AddorUpdateLayout return early while it is
        /// set, so those changes are not processed as user edits.
        /// </summary>
        protected bool _ModifedByRefresh = false;

        /// <summary>
        /// Command set chosen by BuildToolBar and rendered into the toolbar; it is null until a
        /// writable item has been set.
        /// </summary>
        public IEnumerable<ISelmerelBarCommandLink> Commands { get; set; }

        /// <summary>
        /// Also affects BuildLayout: while the tree is shown, child and referenced layouts count
        /// toward whether the layout is empty.
        /// </summary>
        public bool TreeVisible
        {
            get => panelTree.Visibility == Visibility.Visible;
            set => SetTreeVisibility(value);
        }

        private void SetTreeVisibility(bool visible)
        {
            panelTree.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            ItemSeparator.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            SetPanelAndTreeWidth(visible);
        }

        /// <summary>
        /// While the tree is shown, 234 is the minimum width of the tree panel and of the first
        /// grid column that holds it; when hidden, 0 lets both collapse.
        /// </summary>
        private void SetPanelAndTreeWidth(bool visible)
        {
            panelTree.MinWidth = visible ? 234 : 0;
            ItemsGrid.ColumnDefinitions[0].MinWidth = visible ? 234 : 0;
        }

        /// <summary>
        /// True when the item supports building layouts in any mode other than None.
        /// </summary>
        public bool CanRefreshLayout
        {
            get => ItemData is ISupportsBuildingLayouts layout && layout.SupportedLayoutBuildingModes != LayoutBuildingModes.None;
        }

        /// <summary>
        /// True only when the item's supported building modes include the FromSpec flag.
        /// </summary>
        public bool CanBuildLayoutFromSpec
        {
            get => ItemData is ISupportsBuildingLayouts layout && layout.SupportedLayoutBuildingModes.HasFlag(LayoutBuildingModes.FromSpec);
        }

        public bool ShowContextMenu
        {
            get => metaObjectTree.ShowContextMenu;
            set => metaObjectTree.ShowContextMenu = value;
        }

        private bool isReadOnly;
        /// <summary>
        /// Hides the toolbar with Hidden, so it keeps its space, turns off the tree's context menu,
        /// and makes the grid read-only with no adding or deleting of rows. Setting it back to
        /// false shows the toolbar again but does not rebuild its commands.
        /// </summary>
        public bool IsReadOnly
        {
            get => isReadOnly;
            set
            {
                isReadOnly = value;
                metaObjectTree.ShowContextMenu = !value;
                dataGridView.CanUserAddRows = !value;
                dataGridView.CanUserDeleteRows = !value;
                dataGridView.IsReadOnly = value;
                toolbar.Visibility = !value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        private bool isReadOnlyMode;
        /// <summary>
        /// Lock set by the caller. The effective IsReadOnly is this flag ORed with the selected
        /// layout's own IsReadOnly, and the SelectedLayout setter recomputes it the same way when
        /// the layout changes.
        /// </summary>
        public bool IsReadOnlyMode
        {
            get
            {
                return isReadOnlyMode;
            }
            set
            {
                isReadOnlyMode = value;
                IsReadOnly = IsReadOnlyMode || selectedLayout?.IsReadOnly == true;
            }
        }

        public string GroupboxHeading
        {
            get => (string)groupBoxLayoutEditor.Header;
            set => groupBoxLayoutEditor.Header = value;
        }

        /// <summary>
        /// A blank or whitespace-only heading hides the label. RefreshView collapses the label on
        /// every refresh, so a heading shows only until the next refresh.
        /// </summary>
        public string TreeHeading
        {
            get => _TreeHeading;
            set
            {
                _TreeHeading = value;
                UpdateTreeHeading();
            }
        }
        public bool IsOverrideInheritedParameterColumnPresent { get; set; }
        public bool IsRestInput { get; set; }
        
        public bool IsOutputLayout { get; set; }
        public bool IsResponseHeader { get; set; }

        BaseLayout selectedLayout;

        /// <summary>
        /// Layout whose fields fill the grid. It is set only by ShowLayout and UpdateGrid. The
        /// setter reads the new value's IsReadOnly, so the value must not be null, and it
        /// recomputes the control's IsReadOnly.
        /// </summary>
        public BaseLayout SelectedLayout
        {
            get => selectedLayout;
            private set
            {
                selectedLayout = value;
                this.IsReadOnly = selectedLayout.IsReadOnly || IsReadOnlyMode;
            }
        }
        /// <summary>
        /// When true, CreateLayoutField gives new fields whose type is exactly ReportLayoutField
        /// the Specified length type; derived types are left alone.
        /// </summary>
        public bool SetFieldLengthType { get; set; }
        
        public bool ShowTreeVisibilityCommand { get; set; }

        /// <summary>
        /// Passed to LayoutGridSupport when ItemData is set, so a change takes effect only on the
        /// next set.
        /// </summary>
        public bool DataContextMode { get; set; }

        /// <summary>
        /// Returns without building when the item is not an ISupportsFieldEditor, or when its
        /// database info is missing or not set. In Default mode with Default supported, it builds
        /// only when refresh is enabled and the layout is empty. For example, with the tree
        /// visible, 0 fields, 0 children and 1 referenced layout give a count of 1, so nothing is
        /// built; with the tree hidden the same layout counts 0 and is built. Any other mode, or
        /// Default when unsupported, goes straight to the item. Only LayoutBuilderException is
        /// caught and shown; other exceptions propagate.
        /// </summary>
        public void BuildLayout(LayoutBuildingModes mode)
        {
            if (ItemData is not ISupportsFieldEditor layoutEnabled)
                return;

            if (ItemData is IHasDbInfo hasDbInfo && (hasDbInfo.DbInfo is null || hasDbInfo.DbInfo.IsNotSet))
                return;

            try
            {
                if (mode == LayoutBuildingModes.Default && layoutEnabled.SupportedLayoutBuildingModes.HasFlag(LayoutBuildingModes.Default))
                {
                    var layout = ItemData.Layout;
                    var lengthOrTreeFields = TreeVisible ? layout.Fields.Count + layout.Children.Count + layout.Referenced.Count : layout.Fields.Count;

                    if (layoutEnabled.RefreshEnabled && lengthOrTreeFields == 0)
                    {
                        layoutEnabled.BuildLayout(DesignerContext, LayoutBuildingModes.Default);
                    }
                }
                else
                {
                    layoutEnabled.BuildLayout(DesignerContext, mode);
                } 
            }
            catch (LayoutBuilderException e)
            {
                WindowsControls.InfoBoxWPF.ShowError(e);
            }
        }

        /// <summary>
        /// Mirrors BuildLayout step for step but awaits the item's asynchronous build; a change to
        /// either method's rules belongs in both.
        /// </summary>
        public async Task BuildLayoutAsync(LayoutBuildingModes mode)
        {
            if (ItemData is not ISupportsFieldEditor layoutEnabled)
                return;

            if (ItemData is IHasDbInfo hasDbInfo && (hasDbInfo.DbInfo is null || hasDbInfo.DbInfo.IsNotSet))
                return;

            try
            {
                if (mode == LayoutBuildingModes.Default && layoutEnabled.SupportedLayoutBuildingModes.HasFlag(LayoutBuildingModes.Default))
                {
                    var layout = ItemData.Layout;
                    var lengthOrTreeFields = TreeVisible ? layout.Fields.Count + layout.Children.Count + layout.Referenced.Count : layout.Fields.Count;

                    if (layoutEnabled.RefreshEnabled && lengthOrTreeFields == 0)
                    {
                        await layoutEnabled.BuildLayoutAsync(DesignerContext, LayoutBuildingModes.Default);
                    }
                }
                else
                {
                    await layoutEnabled.BuildLayoutAsync(DesignerContext, mode);
                }
            }
            catch (LayoutBuilderException e)
            {
                WindowsControls.InfoBoxWPF.ShowError(e);
            }
        }

        private void UpdateTreeHeading()
        {
            if (string.IsNullOrWhiteSpace(_TreeHeading))
            {
                labelTreeHeading.Visibility = Visibility.Collapsed;
                return;
            }

            labelTreeHeading.Visibility = Visibility.Visible;
            labelTreeHeading.Content = _TreeHeading;
        }


        /// <summary>
        /// Raises the sample-text option and discards the returned Task, then shows the tree panel.
        /// The panel is shown even when no handler is attached.
        /// </summary>
        public void GenerateLayoutViaSampleTextOptionSelected()
        {
            OnLayoutGenerateOptionSelected?.Invoke(LayoutGenerateOption.InputSampleText);
            ShowHidePanelTree();
        }


        /// <summary>
        /// Applies the item's CanDeleteLayoutRows to the grid; items without the interface leave
        /// the grid unchanged. FillGrid later sets CanUserDeleteRows again from
        /// AllowUserToDeleteRows, so this only holds until the next layout is shown.
        /// </summary>
        public void EnableOrDisableDeleteCommand()
        {
            if (ItemData is ICanDeleteLayoutRows canDeleteLayoutRows)
            {
                dataGridView.CanUserDeleteRows = canDeleteLayoutRows.CanDeleteLayoutRows;
            }
        }

        /// <summary>
        /// Makes read-only each column whose header ToString equals the description of one of the
        /// item's disabled field properties, and disables its cell template. BuildGrid creates new
        /// columns, so this has to be called again after the columns are rebuilt.
        /// </summary>
        public void DisableColumns()
        {
            if (ItemData is ISupportsDisablingColumns supportColumnsDisabling)
            {
                var disabledProperties = supportColumnsDisabling.DisabledFieldProperties
                .Select(property => property.GetDescription())
                .ToList();

                foreach (var column in dataGridView.Columns)
                {
                    if (disabledProperties.Contains(column.Header.ToString() ?? string.Empty))
                    {
                        column.IsReadOnly = true;

                        DisableCell(column);
                    }
                }
            }
        }

        /// <summary>
        /// For a template column whose cells come from a RowTemplateSelector, only the root element
        /// of NormalRowTemplate is disabled. For other template columns, the root of CellTemplate
        /// is disabled. Other column types rely on IsReadOnly alone.
        /// </summary>
        static void DisableCell(DataGridColumn column)
        {
            if (column is DataGridTemplateColumn dataGridTemplateColumn
                && dataGridTemplateColumn.CellTemplateSelector is RowTemplateSelector rowTemplateSelector)
            {
                var normalTemplate = rowTemplateSelector.NormalRowTemplate;
                normalTemplate?.VisualTree?.SetValue(IsEnabledProperty, false);
                return;
            }

            if (column is DataGridTemplateColumn dataGridTemplateCol)
            {
                var visualTree = dataGridTemplateCol.CellTemplate?.VisualTree;
                if (visualTree == null) return;

                visualTree.SetValue(IsEnabledProperty, false);
            }
        }
        /// <summary>
        /// Only ever makes the panel Visible. Off the UI thread it calls itself again through
        /// Dispatcher.Invoke, which is synchronous, so the caller waits until the panel is shown.
        /// </summary>
        public void ShowHidePanelTree()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new ShowHidePanelTreeDelegate(ShowHidePanelTree));
                return;
            }

            panelTree.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Lets an IRefreshesLayout item rebuild its layout, then points TopLayout and the tree at
        /// ItemData.Layout, which may now be a different object. A TransferException is shown and
        /// leaves the old TopLayout in place; RefreshView runs in both cases.
        /// </summary>
        public void RefreshItemDataLayout()
        {
            if (ItemData is not IRefreshesLayout layoutRefresher)
            {
                return;
            }

            try
            {
                layoutRefresher.RefreshItemDataLayout(DesignerContext);
                TopLayout = ItemData.Layout;
                metaObjectTree.TopLayout = ItemData.Layout;
            }
            catch (TransferException e)
            {
                WindowsControls.InfoBoxWPF.ShowError(e);
            }
            RefreshView();
        }

        #region Events

        public event EventHandler MetaModified;
        /// <summary>
        /// A public delegate field rather than an event, so assigning to it replaces any handler
        /// set before, and outside code can invoke it.
        /// </summary>
        public LayoutGenerateOptionSelected OnLayoutGenerateOptionSelected;
        public event EventHandler DataGridViewCellEditEnded;
        /// <summary>
        /// When set, a grid popup request goes to this handler instead of the grid's own menu.
        /// </summary>
        public EventHandler<MouseButtonEventArgs> PopupMenuRequested;

        #endregion

        /// <summary>
        /// Returns false for items whose row has not been generated; otherwise it tests whether the
        /// row's rectangle overlaps the grid's area.
        /// </summary>
        private bool IsRowVisible(DataGrid dataGrid, object item)
        {
            DataGridRow ? row = dataGrid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
            if (row == null)
                return false;

            Rect rowBounds = row.TransformToAncestor(dataGridView).TransformBounds(new Rect(row.RenderSize));
            Rect gridViewBounds = new Rect(new Point(0, 0), dataGridView.RenderSize);

            return gridViewBounds.IntersectsWith(rowBounds);
        }

        /// <summary>
        /// MoveField returns the grid's selected row index from before the move, and after the move
        /// the row above, index - 1, holds the field. For example, moving the field in row 3 up
        /// selects row 2. A result of 0 or -1 selects nothing.
        /// </summary>
        public void MoveFieldUp()
        {
            var selectedRowIndex = MoveField(-1);
            if (selectedRowIndex <= 0)
                return;

            SelectRow(selectedRowIndex - 1);
        }

        /// <summary>
        /// Selects the item at the given row index, scrolls it into view and gives the grid
        /// keyboard focus. The index must be within the grid's Items.
        /// </summary>
        private void SelectRow(int selectedRowIndex)
        {
            var item = dataGridView.Items[selectedRowIndex];
            dataGridView.SelectedItem = item;
            dataGridView.ScrollIntoView(item);
            dataGridView.Focus();
        }

        /// <summary>
        /// For example, with 5 entries in the grid's Items, moving row 2 down selects row 3. A
        /// returned index of 4, the last entry, or -1 selects nothing.
        /// </summary>
        public void MoveFieldDown()
        {
            var selectedRowIndex = MoveField(1);
            if (selectedRowIndex == -1 || selectedRowIndex >= dataGridView.Items.Count - 1)
                return;

            SelectRow(selectedRowIndex + 1);
        }

        /// <summary>
        /// Moves the selected field within SelectedLayout.Fields by removing it at its Index and
        /// inserting it offset places away. It relies on the field's Index being its position in
        /// that list, and the target must lie inside the list, which CanMoveUp and CanMoveDown
        /// check. FillGrid then rebinds the grid to a new collection, which clears the selection,
        /// so the callers select the moved row again.
        /// </summary>
        private int MoveField(int offset)
        {
            var selectedIndex = GetSelectedFieldIndex();
            if (selectedIndex == -1)
            {
                return  -1;
            }

            var selectedRowIndex = dataGridView.SelectedIndex;
            var layoutField = SelectedLayout.Fields[selectedIndex];
            SelectedLayout.Fields.RemoveAt(selectedIndex);
            SelectedLayout.Fields.Insert(selectedIndex + offset, layoutField);
            FillGrid();
            return selectedRowIndex;
        }

        /// <summary>
        /// Reads the Index of the grid's selected value, which must be a BaseField.
        /// </summary>
        private int GetSelectedFieldIndex()
        {
            return (dataGridView.SelectedValue as BaseField).Index;
        }

        /// <summary>
        /// True when the selected field is not first, using the same refusal rules as CanMove.
        /// </summary>
        public bool CanMoveUp()
        {
            return CanMove(itemIndex => itemIndex > 0);
        }

        /// <summary>
        /// For example, with 4 fields, the field at index 3 cannot move down because 3 &lt; 3 is
        /// false. A null SelectedLayout makes the comparison false, but CanMove has already refused
        /// in that case.
        /// </summary>
        public bool CanMoveDown()
        {
            return CanMove(itemIndex => itemIndex < SelectedLayout?.Fields.Count - 1);
        }

        /// <summary>
        /// Refuses when there is no layout or no selection, when the new-item row is selected,
        /// while a cell is being edited, or when the item disables its edit commands. Only after
        /// those checks is the selected field's index passed to the condition.
        /// </summary>
        private bool CanMove(Func<int, bool> indexCondition)
        {
            if (SelectedLayout == null || dataGridView.SelectedItems.Count == 0 || dataGridView.IsNewRow(dataGridView.SelectedRow) || dataGridView.IsCurrentCellBeingEdited())
            {
                return false;
            }

            if (ItemData is ISupportsDisablingColumns { DisableEditCommands: true })
            {
                return false;
            }

            var selectedFieldIndex = GetSelectedFieldIndex();
            return indexCondition(selectedFieldIndex);
        }

        /// <summary>
        /// Raises MetaModified before setting HasChanges, so handlers still see the old HasChanges
        /// value.
        /// </summary>
        protected void RaiseMetaModified()
        {
            MetaModified?.Invoke(this, new EventArgs());
            HasChanges = true;
        }

        protected void RaiseDataGridCellEndedEditing()
        {
            DataGridViewCellEditEnded?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Refresh the tree and grid view
        /// </summary>
        protected override void RefreshView()
        {
            // Gives the tree a new interpreter context in which the item's layout meta is declared
            // under ItemData.Name; it is replaced on every refresh.
            NetInterpreter Interpreter = new NetInterpreter();
            Interpreter.Declare(ItemData.Name, ItemData.Layout.Meta);

            metaObjectTree.NetContext = Interpreter.Context;

            if (_SelectedNode != null)
            {
                metaObjectTree.SelectedNode = _SelectedNode;
                RefreshGridLayout(metaObjectTree.SelectedNode);
            }
            else
            {
                // Starts from the first root node, which must be an ObjectNode. When its meta has
                // an empty Elements list, the node is expanded and the grid moves to a child
                // layout: the first referenced layout, then the first child layout, which wins
                // when both exist. A null Elements list does not count as empty. If FindNode finds
                // nothing, no layout is shown.
                var node = metaObjectTree.TreeItems[0];
                var metaObject = (node as ObjectNode).Meta;
                if (metaObject != null)
                {
                    if (metaObject.Elements?.Count == 0)
                    {
                        node.IsExpanded = true;
                        
                        if (metaObject.Referenced.Count > 0)
                        {
                            node = metaObjectTree.FindNode(new ObjectPath(metaObject, metaObject.Referenced[0].ToString()).ToString());
                        }

                        if (metaObject.Children.Count > 0)
                        {
                            node = metaObjectTree.FindNode(new ObjectPath(metaObject, metaObject.Children[0].ToString()).ToString());
                        }
                    }
                }

                if (node != null)
                {
                    node.IsExpanded = true;
                    RefreshGridLayout(node);
                }
            }

            // The heading label is collapsed on every refresh, and then the tree is expanded back
            // down to the last shown path.
            labelTreeHeading.Visibility = Visibility.Collapsed;
            if (!string.IsNullOrEmpty(_CurrentPath))
            {
                metaObjectTree.ExpandUptoNode(_CurrentPath);
            }
        }

        /// <summary>
        /// Chooses the command set by the first case that matches, in this order: items with source
        /// field paths (passing the negation of UsesSourceFieldPaths), JSON command builders, field
        /// editors that cannot refresh or support no building modes, the override-parameter option,
        /// REST OpenAPI layouts whose content type is not multipart, and finally the default set.
        /// An item that fits several cases gets the earliest one. Items that can import from JSON
        /// get that command added on top. The commands are then rendered into the toolbar, which is
        /// made visible.
        /// </summary>
        private void BuildToolBar()
        {
            MetaObjectTreeToolbarBuilderWPF mobtb = new MetaObjectTreeToolbarBuilderWPF(metaObjectTree);
            mobtb.MetaObjectBuilderControl = this;
            if (ItemData is IHasSourceFieldPaths)
            {
                Commands = mobtb.BuildCommands(!((IHasSourceFieldPaths)ItemData).UsesSourceFieldPaths, false);
            }
            else if (ItemData is IJsonCommandBuilder)
            {
                Commands = mobtb.BuildJsonSourceCommands(ItemData.Name);
            }
            else if (ItemData is ISupportsFieldEditor fieldEditor && (!fieldEditor.RefreshEnabled || fieldEditor.SupportedLayoutBuildingModes == LayoutBuildingModes.None))
            {
                Commands = mobtb.BuildCommands(false, false);
            }
            else if (IsOverrideInheritedParameterColumnPresent)
            {
                Commands = mobtb.BuildCommands(true, true);
            }
            else if (ItemData is RestOpenApiLayoutInfo restLayout &&
                !ApiContentTypeChecker.IsMultipartContentType(restLayout.ContentType))
            {
                Commands = mobtb.BuildCommandsForGenerateLayout(IsOutputLayout, ItemData);
            }
            else
            {
                Commands = mobtb.BuildCommands(true, false);
            }

            if (ItemData is ICanImportLayoutFromJson)
            {
                Commands = mobtb.AddImportLayoutFromJsonCommand(Commands.ToList(), this);
            }

            toolbar.Visibility = Visibility.Visible;
            mobtb.BuildToolbar(toolbar);
            toolbar.Refresh();
        }

        /// <summary>
        /// Raises the file-path option and discards the returned Task, then shows the tree panel.
        /// </summary>
        public void GenerateLayoutViaFilePath()
        {
            OnLayoutGenerateOptionSelected?.Invoke(LayoutGenerateOption.FilePath);
            ShowHidePanelTree();
        }

        /// <summary>
        /// Runs on every Loaded. The tree and grid handlers added here are removed in Unloaded;
        /// AttachScrollViewerEvent and the timer Tick handler are hooked up here as well.
        /// </summary>
        private void AddDelegates()
        {
            metaObjectTree.SelectedItemChanged += MetaObjectTree_SelectedItemChanged;
            metaObjectTree.OnTreeUpdated += metaObjectTree_OnTreeUpdated;
            dataGridView.PreparingCellForEdit += DataGridView_PreparingCellForEdit;
            dataGridView.CellEditEnding += DataGridView_CellEditEnding;
            dataGridView.RowEditEnding += DataGridView_RowEditEnding;
            dataGridView.InitializingNewItem += DataGridView_InitializingNewItem;
            dataGridView.Loaded += DataGridViewOnLoadingRow;
            dataGridView.CurrentCellChanged += DataGridView_CurrentCellChanged;
            dataGridView.RequestBringIntoView += Datagrid_OnRequestBringIntoView;
            AttachScrollViewerEvent();
            Timer.Tick += new EventHandler(timer1_Tick);
        }

        /// <summary>
        /// Cancels committing a new row while its name is still empty, so the row stays in edit
        /// mode and an unnamed field is not committed.
        /// </summary>
        private void DataGridView_RowEditEnding(object? sender, DataGridRowEditEndingEventArgs e)
        {
            if (e.Row.Item is not BaseField baseField)
                return;

            if (baseField.IsNew && string.IsNullOrEmpty(baseField.Name))
            {
                e.Cancel = true;
                return;
            }

        }

        /// <summary>
        /// Marks bring-into-view requests with a non-zero width as handled, so moving to a cell
        /// does not scroll the grid sideways; scrolling to the current horizontal offset keeps the
        /// view where it is.
        /// </summary>
        private void Datagrid_OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (e.TargetRect.Width > 0)
            {
                e.Handled = true;
                var scrollViewer = e.OriginalSource as ScrollViewer;
                if (scrollViewer != null)
                {
                    var horizontalOffset = scrollViewer.HorizontalOffset;
                    scrollViewer.ScrollToHorizontalOffset(horizontalOffset);
                }
            }
        }

        /// <summary>
        /// Moving into a cell of an expression-type column (Expression, RefreshExpression or
        /// PreSyncDeleteCondition) starts editing at once. When _shouldRaiseCellEditEnded is set,
        /// the move also raises DataGridViewCellEditEnded and clears the flag.
        /// </summary>
        private void DataGridView_CurrentCellChanged(object sender, EventArgs e)
        {
            if (dataGridView?.CurrentCell is not null)
            {
                var colHeader =
                    dataGridView.CurrentCell.Column?.Header as WindowsControls.ColumnHeaderWithTag;


                if (colHeader != null)
                {
                    if (colHeader.Tag is FieldPropertyInfo fieldPropertyInfo)
                    {
                        if (IsExpressionBox(fieldPropertyInfo.FieldPropertyType))
                        {
                            dataGridView.BeginEdit();
                        }
                    }
                }

                if (_shouldRaiseCellEditEnded)
                {
                    RaiseDataGridCellEndedEditing();
                    _shouldRaiseCellEditEnded = false;
                }
            }
        }

        /// <summary>
        /// These three property types are the ones built as expression columns in BuildGrid.
        /// </summary>
        private bool IsExpressionBox(FieldPropertyTypes type)
        {
            return type == FieldPropertyTypes.Expression
                || type == FieldPropertyTypes.RefreshExpression
                || type == FieldPropertyTypes.PreSyncDeleteCondition;
        }

        private bool _shouldRaiseCellEditEnded;

        /// <summary>
        /// Skipped for rows that are not fields and for the nested calls its own cancel and commit
        /// cause. The steps run in this order: make a changed name unique, cancel the cell edit
        /// while a new row is still unnamed, refresh the tree when IsNameOrHeaderColumn is true for
        /// the column, clear IsNew, copy the Header cell's text back, repack start positions after
        /// a Length edit on a fixed-width field, and commit the whole row so the values reach the
        /// field without the user leaving it.
        /// </summary>
        void DataGridView_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.Row.Item is not BaseField basefield || _IsCommitting)
                return;

            HandleDuplicateName(basefield, e.Column.DisplayIndex);

            if (basefield.IsNew && string.IsNullOrEmpty(basefield.Name))
            {
                e.Cancel = true;
                // CancelEdit raises CellEditEnding again, so the flag brackets the call to make
                // that nested call return at once.
                _IsCommitting = true;
                dataGridView.CancelEdit(DataGridEditingUnit.Cell);
                _IsCommitting = false;
                return;
            }

            if (!IsNameOrHeaderColumn(e.Column.DisplayIndex))
            {
                RefreshTree();
            }

            basefield.IsNew = false;
            StoreHeaderValue(basefield);

            // ColumnInfos is indexed by DisplayIndex here, which assumes the columns are shown in
            // the order BuildGrid created them.
            if (basefield is FixedLayoutField
                && EditorSupport.ColumnInfos[e.Column.DisplayIndex]
                    .FieldPropertyType == FieldPropertyTypes.Length)
            {
                RefreshStartPositions();
            }

            // Committing the row raises CellEditEnding again; the flag keeps that nested call from
            // repeating these steps.
            _IsCommitting = true;
            dataGridView.CommitEdit(DataGridEditingUnit.Row, true);
            _IsCommitting = false;
        }

        /// <summary>
        /// Attached to the grid's Loaded event; it validates the rows that are visible once the
        /// grid has loaded.
        /// </summary>
        private async void DataGridViewOnLoadingRow(object sender, RoutedEventArgs routedEventArgs)
        {
            await ValidateRowsAsync();
        }

        /// <summary>
        /// Validates only the rows in VisibleRows, sharing one verification context. A row's index
        /// is its item's position in the grid's Items; rows whose item is not found there, and rows
        /// that hold no field, are skipped.
        /// </summary>
        private async Task ValidateRowsAsync()
        {
            if (dataGridView.ItemsSource == null)
            {
                return;
            }

            var lvc = GetLayoutVerificationContext();

            foreach (DataGridRow row in dataGridView.VisibleRows)
            {
                var field = row.Item as BaseField;
                if (field != null)
                {
                    int index = dataGridView.Items.IndexOf(field);

                    if (index >= 0)
                    {
                        await ValidateRowAsync(row, field, index, lvc);
                    }
                }
            }
        }

        /// <summary>
        /// Virtual hook for row validation. The base version verifies synchronously and returns a
        /// completed task, so overrides can use the row or await work of their own.
        /// </summary>
        protected virtual Task ValidateRowAsync(DataGridRow row, BaseField baseField, int index, LayoutVerificationContext lvc)
        {
            VerifyFieldAndDisplayError(baseField, index, lvc);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Builds a context over the whole item layout. Interpreter stays null for items that are
        /// not DataflowItemDataWithLayout, and IsSafeMode follows the designer context. FillGrid
        /// builds the same context inline.
        /// </summary>
        private LayoutVerificationContext GetLayoutVerificationContext()
        {
            var item = ItemData as DataflowItemDataWithLayout;
            var lvc = new LayoutVerificationContext(ItemData.Layout)
            {
                ItemData = item,
                Interpreter = item?.CreateInterpreter(DesignerContext),
                IsRestConnection = ItemData is Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection,
                IsSafeMode = IsSafeMode()
            };
            return lvc;
        }

        /// <summary>
        /// A new tree selection reloads the grid with that node's layout.
        /// </summary>
        void MetaObjectTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            RefreshGridLayout(metaObjectTree.SelectedNode);
        }

        /// <summary>
        /// Runs on each tick of Timer while the control is loaded, re-evaluating which toolbar
        /// commands are enabled.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(this.toolbar.CommandLinks);
        }

        /// <summary>
        /// Skipped during a refresh, with no layout, or without a current column. Field
        /// dependencies are updated only when the current column's property, read from ColumnInfos
        /// by DisplayIndex, is DataType or DbType; a DisplayIndex of -1 skips that lookup. It then
        /// refreshes the tree when IsNameOrHeaderColumn is true and raises MetaModified.
        /// </summary>
        protected virtual async Task UpdateLayoutFields(BaseField field, string callingPropertyName)
        {
            if (_ModifedByRefresh || SelectedLayout == null || dataGridView.CurrentCell.Column is null)
                return;

            _ = EditorSupport[FieldPropertyTypes.Name];

            var columnIndex = dataGridView.CurrentCell.Column.DisplayIndex;
            await UpdateField(field, columnIndex > -1 &&
                (EditorSupport.ColumnInfos[columnIndex].FieldPropertyType == FieldPropertyTypes.DataType ||
                EditorSupport.ColumnInfos[columnIndex].FieldPropertyType == FieldPropertyTypes.DbType));

            if (IsNameOrHeaderColumn(columnIndex))
            {
                RefreshTree();
            }
            RaiseMetaModified();
        }

        /// <summary>
        /// Called from InitializingNewItem when the grid creates a field for its new-item row. It
        /// marks the field new so its name keeps flowing into Header and ColumnName, subscribes to
        /// its changes, and sets the header to the name, made unique against existing headers when
        /// the item needs unique headers and Index is above 0. It defaults ColumnName for database
        /// fields, sets String as the data type with the provider's first matching DB type, and
        /// finally rewrites SelectedLayout.Fields from LayoutSource.
        /// </summary>
        private void CreateLayoutField(BaseField field, FieldPropertyInfo info)
        {
            if (_ModifedByRefresh || SelectedLayout == null || field == null)
                return;

            DataGridRow row = dataGridView.GetRow(field);
            int index = row.GetIndex();


            field.IsNew = true;
            field.PropertyChanged += Item_PropertyChanged;

            if (ItemData is ISupportsUniqueHeaders && field.Index > 0)
            {
                field.Header = GetUniqueHeader(field.Name);
            }
            else
            {
                field.Header = field.Name;
            }
            var dbField = field as DbLayoutField;
            if (dbField is not null)
            {
                if (string.IsNullOrEmpty(dbField.ColumnName))
                {
                    dbField.ColumnName = field.Name;
                }
            }
            field.DataType = DataType.String;
            this.SetDbTypeForDblayoutField(field as DbLayoutField);
            if (SetFieldLengthType && field.GetType() == typeof(ReportLayoutField))
            {
                ((ReportLayoutField)field).LengthType = FieldLengthType.Specified;
            }
            AddFieldInLayoutSource();
        }

        /// <summary>
        /// Takes the first DB type the provider maps to String and copies its name, core type and
        /// length rules into the field. Nothing changes for non-database fields, when there is no
        /// DbInfo, or when the provider returns no type.
        /// </summary>
        private void SetDbTypeForDblayoutField(DbLayoutField dbLayoutField)
        {
            if (dbLayoutField == null)
                return;

            var dbType = _DbInfo?
                .GetProvider()
                .DbTypeProcessor
                .GetDbDataTypes(DataType.String)
                .FirstOrDefault();

            if (dbType is null)
                return;

            dbLayoutField.DbDataTypeName = dbType.Name;
            dbLayoutField.CoreDbType = dbType.CoreDbType;
            dbLayoutField.IsLengthAllowed = dbType.IsLengthOrPrecisionSupported;
            dbLayoutField.IsLengthRequired = dbType.IsLengthOrPrecisionRequired;
        }
        /// <summary>
        /// A CPException from the sync is shown to the user; any other exception propagates to the
        /// caller.
        /// </summary>
        private void AddFieldInLayoutSource()
        {
            try
            {
                UpdateOrSyncSelectedLayoutWithSource();
            }
            catch (CPException cpe)
            {
                WindowsControls.InfoBoxWPF.ShowError(cpe);
                return;
            }
        }
        private bool IsNameOrHeaderColumn(int columnIndex)
        {
            return
               dataGridView.Columns[columnIndex].Header.ToString()
               != FieldPropertyTypes.Name.ToString()
               &&
               dataGridView.Columns[columnIndex].Header.ToString()
                != FieldPropertyTypes.Header.ToString()
                ;
        }

        /// <summary>
        /// Appends _1, _2 and so on until no field in SelectedLayout has that header. For example,
        /// with City and City_1 already present, City gives City_2. Every field is cast to
        /// RecordField, and its Header must be non-null.
        /// </summary>
        private string GetUniqueHeader(string memberName)
        {
            string uniqueName = memberName;
            int index = 1;

            bool found;
            do
            {
                found = false;

                foreach (RecordField field in SelectedLayout.Fields)
                {
                    if (field.Header.Equals(uniqueName))
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    uniqueName = $"{memberName}_{index++}";
                }

            } while (found);

            return uniqueName;
        }


        /// <summary>
        /// Acts only when the edited column's header title equals the Name column's header. The new
        /// name is read from the TextBox in column 0, so the Name column must come first. A blank
        /// name, a name equal to the current one, or a field with a null Name changes nothing.
        /// Otherwise the layout's unique form of the name becomes the field's Name, is written back
        /// into the cell, and is passed on as a Name change.
        /// </summary>
        private void HandleDuplicateName(BaseField field, int columnIndex)
        {
            var fieldNameInfo = EditorSupport[FieldPropertyTypes.Name];

            if (dataGridView.Columns[columnIndex] is not { Header: WindowsControls.ColumnHeaderWithTag colHeader } ||
                (colHeader.Title != fieldNameInfo.Header))
                return;

            var row = dataGridView.GetRow(field);
            if (row == null)
                return;

            FrameworkElement stackPanel = dataGridView.Columns[0].GetCellContent(row);
            string newFieldName = string.Empty;
            if (stackPanel is TextBox txtBlock)
            {
                newFieldName = txtBlock.Text;
            }

            if (field == null || field.Name == null || string.IsNullOrWhiteSpace(newFieldName) || newFieldName.ToString() == field.Name)
                return;

            // GetUniqueName on the layout turns a name that is already taken into a unique one, so
            // two fields never end up with the same name.
            field.Name = SelectedLayout.GetUniqueName(newFieldName.ToString());  // Handle meta object for naming duplicates

            dataGridView.SetCellValue(field, fieldNameInfo.FieldMemberName, field.Name);
            HandleColumnNameChanges("Name", field);
        }

        /// <summary>
        /// When asked, it first lets the layout update the properties that depend on the field,
        /// then revalidates and rewrites SelectedLayout.Fields from LayoutSource. Any exception is
        /// shown to the user and the whole view is rebuilt by RefreshView.
        /// </summary>
        private async Task UpdateField(BaseField field, bool updateDependencies = false)
        {
            var backup = field.CloneObject();
            try
            {
                if (updateDependencies)
                {
                    SelectedLayout.UpdateFieldDependencies(field);
                }

                var lvc = GetLayoutVerificationContext();

                foreach (BaseField _ in LayoutSource)
                {
                    DataGridRow row = dataGridView.GetRow(field);
                    var index = row.GetIndex();
                    await ValidateRowAsync(row, field, index, lvc);
                }

                UpdateOrSyncSelectedLayoutWithSource();
            }
            catch (Exception e)
            {
                field = backup;
                WindowsControls.InfoBoxWPF.ShowError(e);
                RefreshView();
            }
        }

        /// <summary>
        /// Only while the user is still naming a new row do Name edits copy the name into Header
        /// and, for database fields, ColumnName. An edit to any other property clears the row
        /// marker. _ModifedByRefresh wraps the copy so the change it causes is not treated as a
        /// user edit.
        /// </summary>
        private void HandleColumnNameChanges(string propertyName, BaseField field)
        {
            var fieldNameDescription = FieldPropertyTypes.Name.GetDescription();

            // A null field falls back to the item of the grid's current cell.
            if (field == null)
                field = dataGridView.CurrentCell.Item as BaseField;

            var row = dataGridView.GetRow(field);
            if (row == null)
                return;

            var rowIndex = row.GetIndex();

            if (ItemData is ISupportsFieldEditor designContext
                && fieldNameDescription.Equals(propertyName) && field != null)
            {

                // A new field claims the copying for its row. Later Name edits on the same row
                // keep copying even after the cell-edit handler has cleared IsNew, until another
                // row or another property is edited.
                if (field.IsNew)
                {
                    _NameCellDependentsEditingAllowed = rowIndex;
                }

                if (rowIndex == _NameCellDependentsEditingAllowed)
                {
                    _ModifedByRefresh = true;

                    // Copies only into properties the item's editor supports; for example,
                    // ColumnName is also skipped for fields that are not database fields.
                    if (designContext.SupportedFieldProperties.AreAnyEqual(
                        FieldPropertyTypes.Header))
                    {
                        field.Header = field.Name;
                    }

                    if (designContext.SupportedFieldProperties
                        .AreAnyEqual(FieldPropertyTypes.ColumnName)
                        && field is DbLayoutField dbField)
                    {
                        dbField.ColumnName = field.Name;
                    }

                    _ModifedByRefresh = false;
                    return;
                }
            }
            else
            {
                _NameCellDependentsEditingAllowed = -1;
            }
        }

        /// <summary>
        /// Rebuilds SelectedLayout.Fields from LayoutSource in the grid's current order, so moves,
        /// adds and deletes in the grid reach the layout. Items that are not fields are skipped,
        /// and a null Name becomes an empty string.
        /// </summary>
        private void UpdateOrSyncSelectedLayoutWithSource()
        {
            SelectedLayout.Fields.Clear();

            foreach (object item in LayoutSource)
            {
                if (item is not BaseField layoutField)
                    continue;

                var field = layoutField;
                field.Name ??= string.Empty;
                SelectedLayout.Fields.Add(layoutField);
            }
        }

        /// <summary>
        /// Rebuilding the tree collapses it, so it is expanded back down to the path of the layout
        /// being edited.
        /// </summary>
        protected void RefreshTree()
        {
            metaObjectTree.RefreshTree();
            if (!string.IsNullOrEmpty(_CurrentPath))
            {
                metaObjectTree.ExpandUptoNode(_CurrentPath);
            }
        }

        /// <summary>
        /// Verification adds messages to the shared context. They are joined into the row's error
        /// text, each preceded by CR LF, and the list is then cleared so the next field starts
        /// empty. For example, errors A and B give "\r\nA\r\nB". A field with no errors has its row
        /// message cleared. The field's row must be generated, because GetRow's result is used
        /// directly.
        /// </summary>
        protected void VerifyFieldAndDisplayError(BaseField field, int index, LayoutVerificationContext svc)
        {
            if (!ShowFieldErrors)
                return;

            field.Verify(svc, index, ContextType.All);

            if (svc.Errors.Count > 0)
            {
                string errorMessage = string.Empty;

                foreach (VerificationMessage error in svc.Errors)
                {
                    errorMessage += "\r\n" + error.Message;
                }

                dataGridView.GetRow(field).SetRowErrorMessage(errorMessage);
            }
            else
            {
                dataGridView.GetRow(field).SetRowErrorMessage(null);
            }
            svc.Errors.Clear();
        }

        /// <summary>
        /// False when there is no designer context.
        /// </summary>
        private bool IsSafeMode()
        {
            return DesignerContext != null && DesignerContext.IsSafeMode;
        }

        /// <summary>
        /// Each column header must be a ColumnHeaderWithTag carrying a FieldPropertyInfo.
        /// HandleEnabling can make the column read-only before the editor opens, and starting an
        /// edit counts as a change.
        /// </summary>
        private void DataGridView_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            var field = e.Row.DataContext as BaseField;
            var info = (e.Column.Header as WindowsControls.ColumnHeaderWithTag).Tag as FieldPropertyInfo;

            HandleEnabling(field, info, e.Column);
            HasChanges = true;
        }

        /// <summary>
        /// Returns the choices for one field's cell in a dynamic combo column, computed from that
        /// field's current values. It returns null for property types not listed, and for the
        /// data-vault and role lists when the field is not a DbLayoutField.
        /// </summary>
        protected object[] GetDynamicItemsSourceForRow(BaseField field, FieldPropertyInfo columnInfo)
        {
            object[] _items = null;

            var fieldPropertyType = columnInfo.FieldPropertyType;
            switch (fieldPropertyType)
            {
                case FieldPropertyTypes.DbType:
                    _items = EditorSupport.GetDbTypeNames(field);
                    break;

                case FieldPropertyTypes.Format:
                    _items = EditorSupport.GetFormats(field);
                    break;
                case FieldPropertyTypes.FactFieldType:
                    _items = EditorSupport.GetApplicableFactItems(field as DbLayoutField)
                        .Cast<object>().ToArray();
                    break;
                case FieldPropertyTypes.RelatedScdFieldName:
                    var relatedField = GetRelatedFieldCandidates(field).ToArray();
                    _items = relatedField;
                    break;
                case FieldPropertyTypes.AggregateType:

                    List<object> aggregateTypes = new List<object>();

                    foreach (var element in EditorSupport.GetAggregateTypes(field))
                    {
                        // Drops the ExpressionBased aggregate entry; items that are not NameValue,
                        // or that have a null Name, are dropped as well.
                        if (element is NameValue nameValue &&
                            nameValue.Name?.Equals(AggregateMapFunctionType.ExpressionBased.GetDescription()) == false)
                        {
                            aggregateTypes.Add(element);
                        }
                    }

                    _items = aggregateTypes.ToArray();

                    break;
                case FieldPropertyTypes.AggregateFunction:

                    _items = EnumProcessor.GetNames(typeof(AggregateTypes))
                        .Cast<object>().ToArray();
                    break;

                case FieldPropertyTypes.HubFieldType:
                    if (field is DbLayoutField hubField)
                    {
                        _items = EditorSupport.GetHubFieldItems(hubField)
                            .Cast<object>().ToArray();
                    }
                    break;
                case FieldPropertyTypes.LinkFieldType:
                    if (field is DbLayoutField linkField)
                    {
                        _items = EditorSupport.GetLinkFieldItems(linkField)
                            .Cast<object>().ToArray();
                    }
                    break;
                case FieldPropertyTypes.SatelliteFieldType:
                    if (field is DbLayoutField satelliteField)
                    {
                        _items = EditorSupport.GetSatelliteFieldItems(satelliteField)
                            .Cast<object>().ToArray();
                    }
                    break;
                case FieldPropertyTypes.TimeSeriesNullTreatment:
                    List<object> _nullItems = new List<object>();

                    string[] enumVals = EnumProcessor.GetDescriptions(typeof(NullTreatment));
                    _nullItems.AddRange(enumVals);
                    _items = _nullItems.ToArray();
                    break;
                case FieldPropertyTypes.FieldRole:
                    if (field is DbLayoutField dbField)
                    {
                        bool scdTypeSupported = (ItemData as DataModelItemDataEntityTable)?.DbLayout.AllowsScd3AndScd6FieldRoles == false;
                        _items = EditorSupport.GetApplicableScdFieldItems(dbField, scdTypeSupported)
                            .Cast<object>()
                            .ToArray();
                    }
                    break;
                case FieldPropertyTypes.SchemaStatusMode:
                    if (field is DbLayoutField dbField2)
                    {
                        _items = EditorSupport.GetFieldRoleItems(dbField2)
                            .Cast<object>().ToArray();
                    }
                    break;
            }

            return _items;
        }

        private List<string> GetRelatedFieldCandidates(BaseField? field = null)
        {
            if (ItemData is not { } hasLayout)
            {
                return new List<string>();  
            }

            var baseLayout = hasLayout.Layout;
            if (baseLayout is not DbLayout dbLayout) 
            {
                return new List<string>();  
            }

            // For each database field, collects the names of fields with the same DB data type
            // whose SCD role pairs with it, removes names no longer among them from its
            // RelatedScdFieldNameList, and appends any that are missing. A null list stays null.
            foreach (var dbfield in dbLayout.Fields.Cast<DbLayoutField>())
            {
                var listFieldName = dbLayout
                .Fields
                .Cast<DbLayoutField>()
                .Where(fld => fld.DbDataTypeName == dbfield.DbDataTypeName
                              && CheckLayoutFieldForComponents(dbfield, fld)
                            )
                .Select(dfield => dfield.Name)
                .ToList();

                if (listFieldName is not null)
                {
                    var removeCandidates = dbfield.RelatedScdFieldNameList?
                        .Where(name => !listFieldName.Contains(name))
                        .ToList();

                    foreach (var candidate in removeCandidates ?? Enumerable.Empty<string>())
                    {
                        dbfield.RelatedScdFieldNameList?.Remove(candidate);
                    }

                    foreach (var name in listFieldName)
                    {
                        if (dbfield.RelatedScdFieldNameList == null || !dbfield.RelatedScdFieldNameList.Contains(name))
                        {
                            dbfield.RelatedScdFieldNameList?.Add(name);
                        }
                    }
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// A current-revision value pairs with current-revision status fields and a prior-revision
        /// value with prior-revision status fields; any other role pairs with nothing.
        /// </summary>
        internal static bool CheckLayoutFieldForComponents(DbLayoutField layoutField,
            DbLayoutField fld)
        {
            return layoutField.ScdFieldType switch
            {
                ScdFieldType.CurrentRevisionValue => fld.ScdFieldType == ScdFieldType.CurrentRevisionStatus,
                ScdFieldType.PriorRevisionValue => fld.ScdFieldType == ScdFieldType.PriorRevisionStatus,
                _ => false
            };
        }

        /// <summary>
        /// Name and DataType become read-only only when the editor is read-only. For Format on a
        /// destination item, the column is editable for Boolean, Date, Integer, Decimal and String;
        /// on other items only for Decimal. For example, a Date field on a source item makes Format
        /// read-only. StartPosition is always read-only. The setting applies to the whole column,
        /// so it holds until another edit changes it, and Format requires ItemData to be an
        /// ISupportsFieldEditor.
        /// </summary>
        private void HandleEnabling(BaseField field, FieldPropertyInfo columnInfo, DataGridColumn col)
        {
            var fieldPropertyType = columnInfo.FieldPropertyType;
            switch (fieldPropertyType)
            {
                case FieldPropertyTypes.Name:
                case FieldPropertyTypes.DataType:

                    if (IsReadOnly)
                    {
                        col.IsReadOnly = true;
                    }
                    break;
                case FieldPropertyTypes.Format:
                    if (dataGridView.SelectedRow == null)
                        return;

                    if (((ISupportsFieldEditor)ItemData).IsDestination)
                    {
                        col.IsReadOnly = field.DataType != DataType.Boolean &&
                            field.DataType != DataType.Date &&
                            field.DataType != DataType.Integer &&
                            field.DataType != DataType.Decimal &&
                            field.DataType != DataType.Integer &&
                            field.DataType != DataType.String;
                    }
                    else
                    {
                        col.IsReadOnly = field.DataType != DataType.Decimal;
                    }

                    break;
                case FieldPropertyTypes.StartPosition:
                    col.IsReadOnly = true;
                    break;
            }
        }

        /// <summary>
        /// Packs the fields of a fixed-width layout back to back by their lengths; the grid shows
        /// the new start positions after the current edit is committed.
        /// </summary>
        private void RefreshStartPositions()
        {
            if (SelectedLayout is not FixedLayout fixedLayout)
            {
                return;
            }

            fixedLayout.MoveFieldPositions();
            // WPF refuses Items.Refresh while a row edit is still open, so the refresh is queued
            // at Background priority and runs after the commit in CellEditEnding.
            Dispatcher.BeginInvoke(new Action(dataGridView.Items.Refresh), DispatcherPriority.Background);
        }

        private void RefreshGridLayout(TreeViewNodeViewModel node)
        {
            ShowLayout(node);
        }

        /// <summary>
        /// The node properties box is hidden first. It is shown only for layouts that carry
        /// node-level values, with the property grid bound to those values and no summary or
        /// categories.
        /// </summary>
        private void ShowNodeLevelProperties()
        {
            groupBoxNodeProperties.Visibility = Visibility.Collapsed;

            if (SelectedLayout is IHasNodeLevelValues nodeSpecificLayout
                && nodeSpecificLayout.HasNodeLevelValues)
            {
                groupBoxNodeProperties.Visibility = Visibility.Visible;
                propertyGridNodeLevelProperties.PropertyGrid.DataObject = nodeSpecificLayout.NodeSpecificValues;
                propertyGridNodeLevelProperties.PropertyGrid.IsSummaryVisible = false;
                propertyGridNodeLevelProperties.PropertyGrid.IsCategorized = false;
            }
        }

        /// <summary>
        /// Resolves the node's full path against TopLayout, makes the resulting layout current,
        /// remembers the path for re-expanding the tree, and refills the grid. The group box header
        /// names the path only when the tree is visible. Nodes that are not ObjectNodes are
        /// ignored.
        /// </summary>
        private void ShowLayout(TreeViewNodeViewModel node)
        {
            if (TopLayout == null)
                return;
            if (node is ObjectNode objectNode)
            {
                var path = new ObjectPath(objectNode.FullPath);
                path.Validate(TopLayout);
                SelectedLayout = (BaseLayout)path.Meta;
                _CurrentPath = objectNode.FullPath;

                dataGridView.IsEnabled = true;

                if (TreeVisible)
                {
                    groupBoxLayoutEditor.Header =
                        string.Format(Localizable.Strings.EditingElementsForP0,
                            objectNode.FullPath);
                }

                FillGrid();
                ShowNodeLevelProperties();
            }

        }

        /// <summary>
        /// Shows a given record layout without going through the tree, so _CurrentPath and the tree
        /// selection stay as they were.
        /// </summary>
        public void UpdateGrid(RecordLayout recordLayout, string selectedNodePathString)
        {
            SelectedLayout = recordLayout;
            dataGridView.IsEnabled = true;
            groupBoxLayoutEditor.Header = string.Format(Localizable.Strings.EditingElementsForP0, selectedNodePathString);
            FillGrid();
            ShowNodeLevelProperties();
        }

        /// <summary>
        /// Rebuilds all columns from ColumnInfos in order, so a column's position matches its
        /// ColumnInfos index, as the handlers that look up ColumnInfos by DisplayIndex expect.
        /// Dynamic combo columns get their items for each row from GetDynamicItemsSourceForRow when
        /// the combo box loads. Unlisted property types fall to the default column: a check box for
        /// Boolean properties, a multiline text box otherwise.
        /// </summary>
        protected virtual void BuildGrid()
        {
            dataGridView.Columns.Clear();

            foreach (FieldPropertyInfo info in EditorSupport.ColumnInfos)
            {
                var fieldPropertyType = info.FieldPropertyType;
                switch (fieldPropertyType)
                {
                    case FieldPropertyTypes.DataType:
                        BuildDataTypeColumn(info);
                        break;
                    case FieldPropertyTypes.AccessPermission:
                        BuildAccessPermissionColumn(info);
                        break;
                    case FieldPropertyTypes.TimeSeriesNullTreatment:
                        BuildTimeSeriesNullTreatmentColumn(info);
                        break;
                    case FieldPropertyTypes.Expression:
                        BuildExpressionColumn(info);
                        break;
                    case FieldPropertyTypes.Format:
                        BuildFormatColumn(info);
                        break;
                    case FieldPropertyTypes.SurvivorValue:
                        BuildEnumComboColumn(info, typeof(SurvivedValueType));
                        break;
                    case FieldPropertyTypes.VectorDatabaseFieldRole:
                        BuildVectorDbRoleTypeColumn(info);
                        break;
                    case FieldPropertyTypes.Alignment:
                        BuildAlignmentColumn(info);
                        break;
                    case FieldPropertyTypes.DbType:
                        BuildDynamicComboBoxColumn(info, DynamicComboBox_Loaded);
                        break;
                    case FieldPropertyTypes.AggregateType:
                        BuildDynamicComboBoxColumn(info, DynamicComboBox_Loaded, true);
                        break;
                    case FieldPropertyTypes.AggregateFunction:
                        BuildAggregateTypeColumn(info);
                        break;
                    case FieldPropertyTypes.RelatedScdFieldName:
                        BuildDynamicComboBoxColumn(info, DynamicComboBox_Loaded, false, nameof(DbLayoutField.RelatedScdFieldNameList));
                        break;
                    case FieldPropertyTypes.FactFieldType:
                        BuildDynamicComboBoxColumn(info, DynamicComboBox_Loaded, true);
                        break;
                    case FieldPropertyTypes.RefreshExpression:
                        BuildExpressionColumn(info);
                        break;
                    case FieldPropertyTypes.PreSyncDeleteCondition:
                        BuildExpressionColumn(info);
                        break;
                    case FieldPropertyTypes.HubFieldType:
                        BuildDynamicComboBoxColumn(info, DynamicComboBox_Loaded, true);
                        break;
                    case FieldPropertyTypes.FieldRole:
                        BuildDynamicComboBoxColumn(info, DynamicComboBox_Loaded, true);
                        break;
                    case FieldPropertyTypes.SchemaStatusMode:
                        BuildDynamicComboBoxColumn(info, DynamicComboBox_Loaded, true);
                        break;
                    case FieldPropertyTypes.LinkFieldType:
                        BuildDynamicComboBoxColumn(info, DynamicComboBox_Loaded, true);
                        break;
                    case FieldPropertyTypes.SatelliteFieldType:
                        BuildDynamicComboBoxColumn(info, DynamicComboBox_Loaded, true);
                        break;
                    case FieldPropertyTypes.MergeSurvivorValue:
                        BuildMergeSurvivorValueColumn(info);
                        break;
                    case FieldPropertyTypes.SyncSurvivorValue:
                        BuildSyncSurvivorValueColumn(info);
                        break;
                    case FieldPropertyTypes.CobolUsage:
                        BuildCObolUsageColumn(info);
                        break;
                    case FieldPropertyTypes.RestParameterLocation:
                        BuildRestParameterLocationColumn(info);
                        break;
                    case FieldPropertyTypes.SourceFieldPath:
                        BuildSourceFieldPathColumn(info);
                        break;
                    case FieldPropertyTypes.Regression:
                        BuildRegressionColumn(info);
                        break;
                    case FieldPropertyTypes.FileNameTimestampGeneration:
                        BuildBooleanColumn(info);
                        break;
                    case FieldPropertyTypes.FileExtensionTimestampGeneration:
                        BuildBooleanColumn(info);
                        break;
                    case FieldPropertyTypes.Required:
                        BuildBooleanColumn(info);
                        break;
                    case FieldPropertyTypes.AmbiguousFilteringExpression:
                        BuildTextColumn(info);
                        break;
                    case FieldPropertyTypes.RestFieldType:
                        BuildRestFieldTypeColumn(info);
                        break;
                    case FieldPropertyTypes.FilePath:
                        BuildFileSelectionColumn(info);
                        break;
                    case FieldPropertyTypes.FilePathSelection:
                        BuildFolderSelectionColumn(info);
                        break;
                    case FieldPropertyTypes.FieldNamesForApiResponseCode:
                        BuildTextColumn(info);
                        break;
                    case FieldPropertyTypes.Description:
                        BuildTextColumn(info);
                        break;
                    case FieldPropertyTypes.Name:
                        BuildTextColumn(info);
                        break;
                    case FieldPropertyTypes.DefaultValue:
                        BuildDefaultColumn(info);
                        break;
                    default:
                        BuildDefaultColumn(info);
                        break;
                }
            }

            dataGridView.SelectionMode = DataGridSelectionMode.Extended;
            dataGridView.PopupMenuRequested += dataGridView_PopupMenuRequested;
        }

        private DataGridColumn BuildVectorDbRoleTypeColumn(FieldPropertyInfo columnInfo)
        {
            return BuildEnumComboColumn(columnInfo, typeof(VectorDbFieldRole));
        }

        /// <summary>
        /// Fills the combo box for its row's field when the cell's editor loads, then subscribes to
        /// its selection changes; combo boxes outside a field row are left alone.
        /// </summary>
        private async void DynamicComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not ComboBox comboBox || comboBox.DataContext is not BaseField)
                return;

            await UpdateComboBoxItemsSource(comboBox);
            comboBox.SelectionChanged += ComboBox_SelectionChanged;
        }

        /// <summary>
        /// Acts only while the drop-down is open, that is for a choice the user makes. It then sets
        /// SelectedValue from GetFieldValue with validate set; for DbType on a database field with
        /// DbInfo, that first updates length and scale from the field's current value and selects
        /// the matched display name.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox comboBox)
            {
                return;
            }

            if (comboBox.DataContext is not BaseField field)
            {
                return;
            }

            if (!comboBox.IsDropDownOpen)
            {
                return;
            }

            var info = GetFieldPropertyInfo(comboBox);
            if (info is null)
            {
                return;
            }

            comboBox.SelectedValue = GetFieldValue(field, info,true);
        }

        /// <summary>
        /// Recomputes the items from the field's current state and selects the field's value. When
        /// nothing is selected, the first item is chosen, except for Format, which may stay empty.
        /// </summary>
        protected virtual async Task UpdateComboBoxItemsSource(ComboBox comboBox, string? callingPropertyName = null)
        {
            if (comboBox.DataContext is not BaseField field)
                return;

            var info = GetFieldPropertyInfo(comboBox);
            if (info is null)
                return;

            comboBox.ItemsSource = GetDynamicItemsSourceForRow(field, info);

            comboBox.SelectedValue = GetFieldValue(field, info);
            if (comboBox.SelectedValue == null && info.FieldPropertyType != FieldPropertyTypes.Format)
            {
                comboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Enum values are returned as they are. A DbType value on a database field goes through
        /// the display-name lookup; everything else is returned as read from the field.
        /// </summary>
        protected object GetFieldValue(BaseField field, FieldPropertyInfo fieldPropertyInfo, bool validate = false)
        {
            bool isEnumType = fieldPropertyInfo.PropertyInfo.PropertyType.IsEnum;
            var value = fieldPropertyInfo.GetValue(field);

            if (isEnumType)
            {
                return value;
            }

            if (fieldPropertyInfo.FieldPropertyType == FieldPropertyTypes.DbType)
            {
                if (field is DbLayoutField dbField)
                {
                    return GetDbTypeDisplayNameFromField(dbField, value, validate);
                }
            }

            return value;
        }

        /// <summary>
        /// Without validate, or without DbInfo, returns the given value unchanged. With validate,
        /// it updates length and scale, asks EditorSupport for the matching display name, and falls
        /// back to the value when none is found.
        /// </summary>
        private object GetDbTypeDisplayNameFromField(DbLayoutField field, object selectedValue, bool validate = false)
        {
            if (_DbInfo is null)
                return selectedValue;

            string dbTypeDisplayName = null;
            if (validate)
            {
                EditorSupport.UpdateLengthAndScaleValues(selectedValue, field);

                dbTypeDisplayName = EditorSupport.GetMatchedTypeDisplayName(_DbInfo, field);
            }
                    
            return dbTypeDisplayName ?? selectedValue;
        }

        static object GetEnumFieldDescription(FieldPropertyInfo fieldPropertyInfo, object selectedValue)
        {
            var type = fieldPropertyInfo.PropertyInfo.PropertyType;
            if (type == typeof(AggregateMapFunctionType))
            {
                if (selectedValue is null)
                    return null;

                return selectedValue.ToString();
            }

            return EnumProcessor.GetDescription(type, selectedValue);
        }

        /// <summary>
        /// Climbs to the enclosing DataGridCell and reads the FieldPropertyInfo stored in its
        /// column header's Tag. It returns null when the header is not a ColumnHeaderWithTag, and
        /// the element must sit inside a cell.
        /// </summary>
        protected static FieldPropertyInfo GetFieldPropertyInfo(DependencyObject dpObject)
        {
            var colHeader = dpObject.FindParent<DataGridCell>()
                .Column.Header as WindowsControls.ColumnHeaderWithTag;

            if (colHeader is null)
                return null;

            return colHeader.Tag as FieldPropertyInfo;
        }

        #region Build Columns
        /// <summary>
        /// Choices are the descriptions of the file access permission values, not the enum values
        /// themselves.
        /// </summary>
        private DataGridColumn BuildAccessPermissionColumn(FieldPropertyInfo info)
        {
            return dataGridView
                .AddComboBoxColumn(
                    new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                EnumProcessor.GetDescriptions(typeof(FileAccessPermission)).ToArray(),
                info.FieldMemberName);
        }

        /// <summary>
        /// Requires ItemData to be an IHasSourceFieldPaths; the choices are fixed when the column
        /// is built.
        /// </summary>
        private DataGridColumn BuildSourceFieldPathColumn(FieldPropertyInfo info)
        {
            var sourceFieldPaths = (ItemData as IHasSourceFieldPaths).SourceFieldPaths;
            return dataGridView
                .AddComboBoxColumn(new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                                   sourceFieldPaths.ToArray(),
                                   info.FieldMemberName);
        }

        /// <summary>
        /// Uses the enum values themselves as the combo items, unlike the columns that list names
        /// or descriptions.
        /// </summary>
        private DataGridColumn BuildEnumComboColumn(FieldPropertyInfo info, Type type)
        {
            return dataGridView.AddComboBoxColumn(
                new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                Enum.GetValues(type), info.FieldMemberName);
        }

        /// <summary>
        /// The filter passed to GetNamesWithFilter depends on the item: ReadOnly by default,
        /// Undefined for shared REST API connections, and Placeholder for REST responses. The
        /// response check comes last, so it wins for an item of both types.
        /// </summary>
        private DataGridColumn BuildRestParameterLocationColumn(FieldPropertyInfo info)
        {
            var paramFilter = RestParameterLocationType.ReadOnly;

            if (ItemData is Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection)
            {
                paramFilter = RestParameterLocationType.Undefined;
            }

            if (ItemData is Selmerel.DataTransfer.REST.DataflowItemDataRestResponse)
            {
                paramFilter = RestParameterLocationType.Placeholder;
            }

            return dataGridView.AddComboBoxColumn(
                new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                EnumProcessor.GetNamesWithFilter(typeof(RestParameterLocationType), paramFilter).ToArray(),
                info.FieldMemberName);
        }

        private DataGridColumn BuildSyncSurvivorValueColumn(FieldPropertyInfo info)
        {
            return BuildEnumComboColumn(info, typeof(SyncSurvivedValueType));
        }

        private DataGridColumn BuildEmptyComboBoxColumn(FieldPropertyInfo info)
        {
            return dataGridView.AddComboBoxColumn(
                new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                null, info.FieldMemberName);
        }

        /// <summary>
        /// No items are fixed when the column is built; the loaded handler fills each row's combo
        /// box as its editor loads. isNameValue and itemSourceBindingPath are passed through to the
        /// grid.
        /// </summary>
        private DataGridColumn BuildDynamicComboBoxColumn(FieldPropertyInfo info,
            RoutedEventHandler comboBoxLoadedEventHandler, bool isNameValue = false,
            string? itemSourceBindingPath = null)
        {
            return dataGridView.AddDynamicComboBoxColumn(
                new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                info.FieldMemberName, comboBoxLoadedEventHandler, isNameValue,
                itemSourceBindingPath);
        }

        private DataGridColumn BuildMergeSurvivorValueColumn(FieldPropertyInfo info)
        {
            return BuildEnumComboColumn(info, typeof(MergeSurvivedValueType));
        }

        private DataGridColumn BuildRegressionColumn(FieldPropertyInfo info)
        {
            return dataGridView
                           .AddComboBoxColumn(
                                new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                                Core.EnumProcessor.GetNames(typeof(FieldRegressionComparisonType)).ToArray(),
                                info.FieldMemberName);
        }

        private DataGridColumn BuildCObolUsageColumn(FieldPropertyInfo info)
        {
            return BuildEnumComboColumn(info, typeof(CobolUsage));
        }

        private DataGridColumn BuildAlignmentColumn(FieldPropertyInfo info)
        {
            return BuildEnumComboColumn(info, typeof(Alignment));
        }

        /// <summary>
        /// Format choices depend on each field, so they are filled per row by GetFormats when the
        /// combo box loads.
        /// </summary>
        private DataGridColumn BuildFormatColumn(FieldPropertyInfo info)
        {
            var _ = EditorSupport.GetAllFormats();
            return dataGridView.AddDynamicComboBoxColumn(
                new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                info.FieldMemberName, DynamicComboBox_Loaded);
        }

        /// <summary>
        /// Requires ItemData to be a DataflowItemDataWithLayout; each expression column gets its
        /// own interpreter, made with the current designer context.
        /// </summary>
        private DataGridColumn BuildExpressionColumn(FieldPropertyInfo info)
        {
            var interpreter = (ItemData as DataflowItemDataWithLayout).CreateInterpreter(DesignerContext);
            return dataGridView.AddExpressionColumn(
                new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                info.FieldMemberName, interpreter);
        }

        /// <summary>
        /// Choices come from the database provider when DbInfo supplies one, else from the item's
        /// own SupportedDataTypes when it is non-empty, else from the editor's general list. They
        /// are sorted by name.
        /// </summary>
        protected virtual DataGridColumn BuildDataTypeColumn(FieldPropertyInfo info)
        {
            var dbDataTypes = _DbInfo?.GetProvider()?.GetSupportedDataTypes();
            IEnumerable<DataType> displayedDataTypes;
            if (dbDataTypes is not null)
            {
                displayedDataTypes = dbDataTypes;
            }
            else
            {
                if (ItemData is ISupportsFieldEditor designerLayoutContainer && designerLayoutContainer.SupportedDataTypes != null && designerLayoutContainer.SupportedDataTypes.Count > 0)
                    displayedDataTypes = designerLayoutContainer.SupportedDataTypes;
                else
                    displayedDataTypes = DataType.Invalid.GetLayoutEditorDataTypes();
            }

            var dataTypes = displayedDataTypes?.OrderBy(e => e.ToString());

            return dataGridView
                .AddComboBoxColumn(
                    new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                    dataTypes, info.FieldMemberName);
        }

        private DataGridColumn BuildTimeSeriesNullTreatmentColumn(FieldPropertyInfo info)
        {
            return BuildEnumComboColumn(info, typeof(NullTreatment));
        }

        private DataGridColumn BuildAggregateTypeColumn(FieldPropertyInfo info)
        {
            return BuildEnumComboColumn(info, typeof(AggregateTypes));
        }

        /// <summary>
        /// Boolean properties get a check box; every other type gets a multiline text box.
        /// </summary>
        private DataGridColumn BuildDefaultColumn(FieldPropertyInfo info)
        {
            if (info.DataType != DataType.Boolean)
                return BuildMultilineTextColumn(info);
            return BuildBooleanColumn(info);
        }

        /// <summary>
        /// Updates the field on every keystroke, so each keystroke can raise the field's
        /// PropertyChanged and run Item_PropertyChanged.
        /// </summary>
        private DataGridColumn BuildTextColumn(FieldPropertyInfo info)
        {
            return dataGridView.AddTextColumn(
               new WindowsControls.ColumnHeaderWithTag(info.Header, info),
               info.FieldMemberName, false, info.DataType, UpdateSourceTrigger.PropertyChanged);
        }

        private DataGridColumn BuildMultilineTextColumn(FieldPropertyInfo info)
        {
            return dataGridView.AddMultilineTextColumn(
                new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                info.FieldMemberName, false, info.DataType, UpdateSourceTrigger.PropertyChanged);
        }

        /// <summary>
        /// Binds to the header text when the property has no member name.
        /// </summary>
        private DataGridColumn BuildBooleanColumn(FieldPropertyInfo info)
        {
            return dataGridView.AddCheckBoxColumn(
                new WindowsControls.ColumnHeaderWithTag(info.Header, info),
                info.FieldMemberName ?? info.Header);
        }

        private DataGridColumn BuildRestFieldTypeColumn(FieldPropertyInfo info)
        {
            return BuildEnumComboColumn(info, typeof(MultipartFieldType));
        }

        private DataGridColumn BuildFileSelectionColumn(FieldPropertyInfo info)
        {
            return dataGridView.AddFileSelectionColumn(
                new WindowsControls.ColumnHeaderWithTag(info.Header, info), info.FieldMemberName);
        }

        private DataGridColumn BuildFolderSelectionColumn(FieldPropertyInfo info)
        {
            return dataGridView.AddFolderSelectionColumn(
                new WindowsControls.ColumnHeaderWithTag(info.Header, info), info.FieldMemberName);
        }
        #endregion

        /// <summary>
        /// CreateLayoutField subscribes to the new field before assigning its header, column name
        /// and data type. This flag makes Item_PropertyChanged skip those changes, so the defaults
        /// are not handled as user edits.
        /// </summary>
        private void DataGridView_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            isAddingorModifyingField = true;
            var field = e.NewItem as BaseField;
            CreateLayoutField(field, EditorSupport[FieldPropertyTypes.Name]);
            isAddingorModifyingField = false;
        }

        /// <summary>
        /// Remove unhooks each removed field and removes it from SelectedLayout by name. Reset
        /// refreshes the tree, raises both events, refreshes the items and revalidates the visible
        /// rows. Other actions are not handled here; added rows reach the layout through
        /// CreateLayoutField.
        /// </summary>
        private async void LayoutSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    foreach (object item in e.OldItems)
                    {
                        if (item is BaseField field)
                        {
                            field.PropertyChanged -= Item_PropertyChanged;
                            SelectedLayout.Fields.Remove(field.Name);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    RefreshTree();
                    RaiseMetaModified();
                    RaiseDataGridCellEndedEditing();
                    dataGridView.Items.Refresh();
                    await ValidateRowsAsync();
                    break;
            }
        }

        bool isAddingorModifyingField = false;

        /// <summary>
        /// Every change marks HasChanges, even while a new field is being set up. After that, Name
        /// propagation runs before the layout update and revalidation, and combo boxes are
        /// refreshed last when the DataType column is current. Being async void, it lets further
        /// changes arrive before its awaits finish.
        /// </summary>
        private async void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HasChanges = true;

            if (isAddingorModifyingField) return;
            var field = sender as BaseField;
            HandleColumnNameChanges(e.PropertyName, field);
            await AddorUpdateLayout(field, e.PropertyName);
            await UpdateDependents(field, e.PropertyName);
        }

        /// <summary>
        /// Assumes the Header column is the second grid column and the second ColumnInfos entry.
        /// Only a TextBlock, a cell not in edit mode, is read, and the field is written only when
        /// the text differs from its Header.
        /// </summary>
        private void StoreHeaderValue(BaseField field)
        {
            var headerCell = dataGridView.Columns[1].GetCellContent(field);
            string newHeader = field.Header;
            if (headerCell is TextBlock header)
                newHeader = header.Text;
            if (field.Header != newHeader)
            {
                EditorSupport.ColumnInfos[1].SetValue(field, newHeader);
            }
        }

        /// <summary>
        /// Acts only when the current column is DataType. It repairs the DB type and then refreshes
        /// the row's combo boxes. The current column's header must be a ColumnHeaderWithTag with a
        /// FieldPropertyInfo tag.
        /// </summary>
        protected virtual async Task UpdateDependents(BaseField field, string? callingPropertyName = null)
        {
            if (dataGridView.CurrentColumn == null)
                return;

            if (((dataGridView.CurrentColumn.Header as WindowsControls.ColumnHeaderWithTag)
                .Tag as FieldPropertyInfo).FieldPropertyType == FieldPropertyTypes.DataType)
            {
                RepairDynamicComboBoxesTemplateMethod(field);
                await RefreshComboBoxesInField(field, callingPropertyName);
            }
        }

        /// <summary>
        /// Rows that have not been generated are skipped; otherwise every combo box in the row is
        /// refilled and reselected.
        /// </summary>
        protected async Task RefreshComboBoxesInField(BaseField field, string? callingPropertyName = null)
        {
            DataGridRow row = dataGridView.GetRow(field);
            if (row == null)
                return;

            var comboBoxes = row.FindVisualChildren<ComboBox>();
            foreach (ComboBox cb in comboBoxes)
            {
                await UpdateComboBoxItemsSource(cb, callingPropertyName);
            }
        }

        /// <summary>
        /// Virtual hook run after a data type change; the base version only repairs DB types for
        /// database fields.
        /// </summary>
        protected virtual void RepairDynamicComboBoxesTemplateMethod(BaseField field)
        {
            RepairDbDataTypes(field as DbLayoutField);
        }

        /// <summary>
        /// Keeps a database field's DB type valid after a data type change. If the current name is
        /// not allowed, a case-insensitive match is used, else the first allowed name, else an
        /// empty string; for example, with allowed names VARCHAR and INT, a stored varchar becomes
        /// VARCHAR. The core type and the length, precision and scale flags are then copied from
        /// the matching provider type, or reset to defaults when none matches. Fields whose
        /// DataType is the default value, or that have no DB type name, are left alone.
        /// </summary>
        protected void RepairDbDataTypes(DbLayoutField field)
        {
            if (field?.DataType == default(DataType))
                return;

            if (field?.DbDataTypeName == null)
                return;

            var allowedDbTypes = LayoutGridSupport.GetDbTypes(_DbInfo, field)?.ToList() ?? new List<IDbProviderDataType>();

            var dbTypeNames = LayoutGridSupport.GetDbTypeNames(_DbInfo, field)?.Cast<string>().ToList() ?? new List<string>();

            if (!dbTypeNames.Contains(field.DbDataTypeName))
            {
                field.DbDataTypeName = dbTypeNames?.FirstOrDefault(name =>
                        string.Equals(name, field.DbDataTypeName, StringComparison.OrdinalIgnoreCase))
                    ?? dbTypeNames?.FirstOrDefault()
                    ?? string.Empty;
            }

            var provider = FirstOrDefault(field, allowedDbTypes);
            field.CoreDbType = provider?.CoreDbType ?? default;
            field.IsLengthAllowed = provider?.IsLengthOrPrecisionSupported ?? false;
            field.IsLengthRequired = provider?.IsLengthOrPrecisionRequired ?? false;
            field.IsDecimalAllowed = provider?.IsScaleSupported ?? false;
        }

        /// <summary>
        /// Exact, case-sensitive match on the DB type name; null when there is no match or the list
        /// is null.
        /// </summary>
        internal static IDbProviderDataType FirstOrDefault(DbLayoutField field,
            List<IDbProviderDataType> allowedDbTypes)
        {
            return allowedDbTypes?
                .FirstOrDefault(dbType => dbType.Name == field.DbDataTypeName);
        }

        /// <summary>
        /// Editing a row other than the one that still copies Name into dependents ends that
        /// copying, even during a refresh. Rows that are not generated, negative indexes and
        /// changes during a refresh are then ignored.
        /// </summary>
        private async Task AddorUpdateLayout(BaseField field, string? callingpropertyName = null)
        {
            DataGridRow row = dataGridView.GetRow(field);

            if (row == null)
                return;

            int rowindex = row.GetIndex();
            if (_NameCellDependentsEditingAllowed != -1 && _NameCellDependentsEditingAllowed != rowindex)
            {
                _NameCellDependentsEditingAllowed = -1;
            }

            if (_ModifedByRefresh || rowindex < 0)
                return;

            await UpdateLayoutFields(field, callingpropertyName);
        }

        /// <summary>
        /// Swaps in a new LayoutSource for SelectedLayout, moving the collection handler from the
        /// old collection to the new one, and hooks each field once by removing before adding.
        /// EditorSupport.GetValues runs for each field, but only rows already generated are
        /// verified. Add and delete permissions are reapplied and the grid scrolls to the first
        /// item. _ModifedByRefresh covers the whole fill, so binding updates are not handled as
        /// edits.
        /// </summary>
        protected virtual void FillGrid()
        {
            _ModifedByRefresh = true;
            var meta = SelectedLayout;

            if (LayoutSource != null)
            {
                ((INotifyCollectionChanged)LayoutSource).CollectionChanged -= LayoutSource_CollectionChanged;
            }
            LayoutSource = GetItemSource(meta);
            dataGridView.ItemsSource = LayoutSource;
            dataGridView.DisplayRowNumbers = true;
            ((INotifyCollectionChanged)LayoutSource).CollectionChanged += LayoutSource_CollectionChanged;

            var item = ItemData as DataflowItemDataWithLayout;
            var svc = new LayoutVerificationContext(ItemData.Layout)
            {
                ItemData = item,
                Interpreter = item?.CreateInterpreter(DesignerContext),
                IsRestConnection = ItemData is Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection,
                IsSafeMode = IsSafeMode()
            };

            foreach (var item1 in LayoutSource)
            {
                var field = item1 as BaseField;
                if (field == null)
                    continue;

                field.PropertyChanged -= Item_PropertyChanged;
                field.PropertyChanged += Item_PropertyChanged;
                int index = dataGridView.Items.IndexOf(item1);
                DataGridRow row = dataGridView.GetRow(item1);
                EditorSupport.GetValues(field);

                if (row is not null)
                    VerifyFieldAndDisplayError(field, index, svc);
            }

            dataGridView.CanUserAddRows = AllowUserToAddRows;
            dataGridView.CanUserDeleteRows = AllowUserToDeleteRows;
            if (dataGridView?.Items?.Count > 0)
            {
                dataGridView.ScrollIntoView(dataGridView.Items[0]);
            }
            _ModifedByRefresh = false;
        }

        /// <summary>
        /// Creates an ExtendedObservableCollection typed to the layout's field class, found by
        /// creating a sample field with CreateField, and fills it with the layout's fields in
        /// order. With that element type, the grid's new-item row creates fields of the layout's
        /// own class.
        /// </summary>
        protected virtual IList GetItemSource(BaseLayout meta)
        {
            var layoutFieldType = SelectedLayout.CreateField();

            var itemSource = Activator.CreateInstance(
                            typeof(ExtendedObservableCollection<>)
                            .MakeGenericType(layoutFieldType.GetType())) as IList;

            foreach (object field in meta.Fields)
            {
                itemSource?.Add(field);
            }

            return itemSource;
        }

        /// <summary>
        /// Walks up the visual tree and returns null when the element is not inside a Window's
        /// visual tree.
        /// </summary>
        protected Window FindParentWindow(DependencyObject child)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent == null)
                return null;

            if (parent is Window window)
                return window;

            return FindParentWindow(parent);
        }

        /// <summary>
        /// Any tree change counts as a modification. When the changed meta object has a parent, the
        /// grid reloads the parent's node, found by its path.
        /// </summary>
        void metaObjectTree_OnTreeUpdated(object sender, IMetaObject metaObject)
        {
            RaiseMetaModified();

            if (metaObject.Parent != null)
            {
                var node = metaObjectTree.FindNode(new ObjectPath(metaObject.Parent).ToString());

                if (node != null)
                {
                    RefreshGridLayout(node);
                }
            }
        }

        public void ExpandEntireLayoutTree()
        {
            metaObjectTree.ExpandAll();
        }

        /// <summary>
        /// A subscriber to PopupMenuRequested replaces the grid's own menu instead of adding to it.
        /// </summary>
        private void dataGridView_PopupMenuRequested(object sender, MouseButtonEventArgs e)
        {
            if (PopupMenuRequested != null)
            {
                PopupMenuRequested?.Invoke(sender, e);
                return;
            }

            dataGridView.ShowPopupMenu();
        }

        /// <summary>
        /// ShowLayout overwrites the layout group box header with the path being edited while the
        /// tree is visible.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxNodeProperties.Header = Localizable.Controls.LayoutEditorControl_groupBoxNodeProperties_Text;
            groupBoxLayoutEditor.Header = Localizable.Controls.LayoutEditorControl_groupBoxLayoutEditor_Text;

        }

        /// <summary>
        /// Unlike the other generate options, this one awaits the handler before showing the tree
        /// panel, so the panel appears after the request has run.
        /// </summary>
        public async Task GenerateLayoutViaRunRequestSelected()
        {
            if (OnLayoutGenerateOptionSelected != null)
            {
                await OnLayoutGenerateOptionSelected(LayoutGenerateOption.RunRequest);
            }
            ShowHidePanelTree();
        }

        /// <summary>
        /// Raises the settings option, discarding the returned Task, and leaves the tree panel as
        /// it is.
        /// </summary>
        public void LayoutSettings()
        {
            OnLayoutGenerateOptionSelected?.Invoke(LayoutGenerateOption.LayoutSettings);
        }

        /// <summary>
        /// Raises the default-layout option, discarding the returned Task, then shows the tree
        /// panel.
        /// </summary>
        public void GenerateDefaultLayout()
        {
            OnLayoutGenerateOptionSelected?.Invoke(LayoutGenerateOption.DefaultLayout);
            ShowHidePanelTree();
        }
    }
}
