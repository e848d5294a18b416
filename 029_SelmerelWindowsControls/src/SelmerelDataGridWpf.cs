/*
 * Extends a WPF DataGrid with a saved layout, row-number headers, context-menu and popup handling,
 * reflection-based cell access and builders for many kinds of column. Column widths and the sorted
 * column index live in _GridLayoutProperties. They are serialized to XML with XmlSerializer and
 * stored through DefaultManager under MRUTag. They are read back when MRUTag is set and again on
 * Loaded, and written when the grid's width changes or a column is sorted. _ModifiedByRefresh is
 * raised while a layout is applied or a combo-box selection is committed, and the Sorting,
 * SizeChanged and SelectionChanged handlers return early while it is set. The Add*Column methods
 * build columns in code and append them to Columns, several of them by turning a
 * DataGridComboBoxColumn into a DataGridTemplateColumn whose cell handlers push values to the row
 * item, commit the edit and raise the grid's callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Editors.Interop.DataGrid;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPF;
using System.Xml.Serialization;
using IdeForm = Selmerel.IDE.WPF.IdeForm;

namespace Selmerel.WindowsControls
{
    public class SelmerelDataGridWpf : QuaneniaSoftware.Windows.Controls.DataGrid.ThemedDataGrid
    {
        /// <summary>
        /// Holds the column widths and the sorted column index that get saved. It is replaced when
        /// stored XML deserializes, and its width list is cleared and refilled from the live
        /// columns before every save, so only SortedByColumnIndex carries over from whatever was
        /// loaded.
        /// </summary>
        private GridLayoutProperties _GridLayoutProperties = new GridLayoutProperties();
        /// <summary>
        /// Set at the end of the first HandleColumnResizing pass. WPF can raise Loaded more than
        /// once, for example when the grid is moved to a new parent, and this flag keeps the
        /// initial column sizing from running again and overwriting widths the user has changed.
        /// </summary>
        private bool HasLoaded = false;
        /// <summary>
        /// Backing field for MRUTag, the key under which the layout XML is read and written. An
        /// empty value turns saving off. An empty or whitespace value turns loading off.
        /// </summary>
        private string _MRUTag;
        /// <summary>
        /// Guard flag. While it is true, the Sorting and SizeChanged handlers do not save the
        /// layout and the combo-box SelectionChanged handler does nothing. This keeps changes made
        /// by the grid's own code from being saved back or re-entering the handler.
        /// </summary>
        private bool _ModifiedByRefresh;

        /// <summary>
        /// Handlers are wired before any property is set. XAML and object initializers assign their
        /// values after this constructor runs, so the defaults below are starting points that
        /// markup can override.
        /// </summary>
        public SelmerelDataGridWpf()
            : base()
        {
            SizeChanged += new SizeChangedEventHandler(PersistentDataGrid_SizeChanged);
            Sorting += new DataGridSortingEventHandler(SelmerelDataGridWpf_Sorting);
            LoadingRow += new EventHandler<DataGridRowEventArgs>(SelmerelDataGridWpf_LoadingRow);
            Loaded += new RoutedEventHandler(PersistentDataGrid_Loaded);
            BeginningEdit += new EventHandler<DataGridBeginningEditEventArgs>(SelmerelDataGridWpf_BeginningEdit);
            CellEditEnding += new EventHandler<DataGridCellEditEndingEventArgs>(SelmerelDataGridWpf_CellEditEnding);
            MouseUp += new MouseButtonEventHandler(SelmerelDataGridWpf_MouseUp);
            ContextMenuOpening += SelmerelDataGridWpf_ContextMenuOpening;
            CurrentCellChanged += SelmerelDataGridWpf_CurrentCellChanged;
            // With CanUserAddRows on, WPF adds a new-item placeholder row when the items source
            // allows adding. IsNewRow tests for that placeholder.
            CanUserAddRows = true;
            CanUserDeleteRows = true;
            AutoGenerateColumns = true;
            // The row header hosts the row-number element and the current-row arrow image that
            // UpdateCurrentRowIndicator toggles when DisplayRowNumbers is true.
            RowHeaderWidth = 40;
            // Because rows and columns are virtualized, off-screen items have no container and
            // ContainerFromItem returns null for them. SelectedRow, SelectedRows, VisibleRows and
            // CloseDataGridPopups therefore only see rows that are currently generated, and
            // GetCell scrolls to generate a missing cell.
            EnableRowVirtualization = true;
            EnableColumnVirtualization = true;
        }

        /// <summary>
        /// Replaces the built-in context menu. An open popup that the mouse is not over is
        /// dismissed first by taking every generated cell out of edit mode. Then a right-button
        /// MouseDown argument is built and passed to TriggerPopUpMenu. It goes either to
        /// PopupMenuRequested subscribers or to ShowPopupMenu.
        /// </summary>
        private void SelmerelDataGridWpf_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement)
            {
                // FindVisualChild yields a single Popup, so when the grid contains several popups
                // only that one is checked here.
                var openPopup = this.FindVisualChild<Popup>();
                if (openPopup != null && openPopup.IsOpen && !openPopup.IsMouseOver)
                {
                    CloseDataGridPopups();
                }
            }

            // The synthesized arguments use timestamp 0 and carry the primary mouse device and the
            // right button, so subscribers of PopupMenuRequested see a right-click even though the
            // trigger may have come from the keyboard.
            var args = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Right)
            {
                RoutedEvent = Mouse.MouseDownEvent,
                Source = sender
            };
            TriggerPopUpMenu(args);

            // Marking the event handled stops WPF from opening the element's own ContextMenu on
            // top of the menu shown here.
            e.Handled = true;
        }

        /// <summary>
        /// Rebuilds the row-number header of the last item's row when that row is generated, and
        /// then moves the current-row arrow to the new current cell's row.
        /// </summary>
        private void SelmerelDataGridWpf_CurrentCellChanged(object sender, EventArgs e)
        {
            var lastRow = ItemContainerGenerator.ContainerFromIndex(this.Items.Count - 1) as DataGridRow;
            if (DisplayRowNumbers && lastRow != null)
            {
                SelmerelDataGridUIElementBuilder.BuildDefaultRowNumberColumn(this.DisplayRowNumbers, lastRow);
            }

            UpdateCurrentRowIndicator();
        }

        /// <summary>
        /// Shows the arrow image only in the header of the row whose item is the same reference as
        /// CurrentCell.Item and hides it in the others. Only rows whose header is a Grid are
        /// touched. Nothing changes when DisplayRowNumbers is false, so toggling it off leaves any
        /// arrow already shown in place.
        /// </summary>
        private void UpdateCurrentRowIndicator()
        {
            if (DisplayRowNumbers == false)
            {
                return;
            }

            var selectedItem = CurrentCell.Item;
            foreach (var row in GetVisibleDataGridRows())
            {
                if (row.Header is Grid header)
                {
                    var firstVisualChild = header.FindFirstVisualChild<System.Windows.Controls.Image>();
                    // Hidden rather than Collapsed keeps the image's layout space, so row headers
                    // keep the same width as the arrow moves between rows.
                    firstVisualChild.Visibility = row.Item == selectedItem ? Visibility.Visible : Visibility.Hidden;
                    // The icon is picked per theme from IdeForm.VisualColorSchemaType:
                    // "arrowsright_Dark" in light mode and "arrowsright" otherwise. It is fetched
                    // again each time the current cell changes, so a theme switch shows up on the
                    // next move.
                    if (row.Item == selectedItem)
                        firstVisualChild.Source = IdeForm.VisualColorSchemaType == VisualThemes.LightMode
                            ? IconManager.GetIcon("arrowsright_Dark")
                            : IconManager.GetIcon("arrowsright");
                }
            }
        }

        /// <summary>
        /// Read only by BindToolTip when a text column is created. It must be set before calling
        /// AddTextColumn or AddMultilineTextColumn, and changing it later does not affect columns
        /// that already exist.
        /// </summary>
        public bool ShowCellToolTip { get; set; } = false;

        /// <summary>
        /// LoadingRow fires each time a row container is generated or recycled by virtualization.
        /// Rebuilding the header here keeps the row numbers correct for the item a recycled row now
        /// shows.
        /// </summary>
        void SelmerelDataGridWpf_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            SelmerelDataGridUIElementBuilder.BuildDefaultRowNumberColumn(this.DisplayRowNumbers, e.Row);
        }

        /// <summary>
        /// Only a single click with the left button opens the object-tree popup. Double clicks and
        /// other buttons return at once. The method is virtual so derived grids can replace this
        /// behavior.
        /// </summary>
        protected virtual void SelmerelDataGridWpf_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 1)
                return;

            if (e.ChangedButton == MouseButton.Left)
            {
                TriggerPopUpTree();
            }
        }

        /// <summary>
        /// PopupMenuRequested takes priority. If any handler is attached, it alone decides what to
        /// show and the default menu from ShowPopupMenu is never built.
        /// </summary>
        private void TriggerPopUpMenu(MouseButtonEventArgs e)
        {
            if (PopupMenuRequested != null)
            {
                PopupMenuRequested(this, e);
            }
            else
            {
                ShowPopupMenu();
            }
        }

        /// <summary>
        /// Triggers pop-up tree which is used to set NetPath of an object
        /// </summary>
        private void TriggerPopUpTree()
        {
            // Opens the first Popup inside the grid, and only when its child is an ObjectTreeWPF.
            // Any other popup, or no popup at all, leaves things as they are.
            var popup = this.FindVisualChild<Popup>();
            if (popup != null && popup.Child is ObjectTreeWPF tree)
            {
                popup.IsOpen = true;
            }
        }

        /// <summary>
        /// Calls EndEdit on all cells in a DataGrid to make sure comboboxes are closed
        /// </summary>
        private void CloseDataGridPopups()
        {
            // Walks every item, but rows that are not generated return null from ContainerFromItem
            // and are skipped. GetAllCells can scroll each column into view, so calling this may
            // move the grid's scroll position.
            foreach (var item in this.Items)
            {
                var row = (DataGridRow)ItemContainerGenerator.ContainerFromItem(item);
                if (row != null)
                {
                    foreach (var cell in GetAllCells(row))
                    {
                        cell.SetIsInEditMode(false);
                    }
                }
            }
        }

        /// <summary>
        /// Triggers when a popup menu is requested
        /// </summary>
        public event MouseButtonEventHandler PopupMenuRequested;

        /// <summary>
        /// Function to show Context Menu
        /// </summary>
        public virtual void ShowPopupMenu()
        {
            // disable context menu when the expression column is open
            // inner context menu raises GridView context menu when clicked
            // so we need to prevent it
            if (IsExpressionColumnActive)
            {
                return;
            }

            // DeleteCommandDisplayHandler finds the row under the mouse. A null row is allowed:
            // the property pattern below fails for null, so the menu still opens over empty space.
            var currentRow = DeleteCommandDisplayHandler.GetRowFromMousePosition(this);
            if (currentRow is { IsEditing: true })
            {
                // While the row under the mouse is in edit mode, the menu is suppressed and the
                // grid's ContextMenu is cleared, so the editor's own right-click behavior is left
                // alone.
                ContextMenu = null;

                return;
            }

            OpenConextMenu(currentRow);
        }

        private void OpenConextMenu(DataGridRow currentRow)
        {
            // A new popup menu is built on each request and shown anchored to this grid.
            var contextMenu = GetPopupMenu();
            contextMenu.Show(this);
        }

        /// <summary>
        /// Each call builds and registers a fresh menu, exactly as a right-click does.
        /// </summary>
        public PopupMenuBase GetPopupMenu() => BuildPopupMenu();

        private PopupMenuBase BuildPopupMenu()
        {
            var contextMenuProvider = new SelmerelDataGridWpfMenuBuilder();
            // Whether the delete entry appears depends on DeleteCommandDisplayHandler's check of
            // this grid at the moment the menu is built.
            var canDisplayDeleteCommand = DeleteCommandDisplayHandler.CanDisplayDeleteCommand(this);
            var popupMenu = contextMenuProvider.BuildGridContextMenu(canDisplayDeleteCommand);
            // Each built menu is added to IdeManager.Instance.BarManager.PopupMenus before it is
            // returned, so every call adds another entry to that collection.
            IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);
            return popupMenu;
        }

        private IEnumerable<DataGridCell> GetAllCells(DataGridRow row)
        {
            var cells = new List<DataGridCell>();
            // Columns are visited by collection index from 0 to Count - 1. Cells that GetCell
            // cannot produce are left out, so the result may hold fewer cells than there are
            // columns.
            int columnCount = this.Columns.Count;

            for (int i = 0; i < columnCount; i++)
            {
                var cell = GetCell(row, i);
                if (cell != null)
                {
                    cells.Add(cell);
                }
            }

            return cells;
        }

        private void SelmerelDataGridWpf_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
        }

        private void SelmerelDataGridWpf_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        /// <summary>
        /// Records the sorted column's DisplayIndex and saves the layout. Only the index is stored,
        /// not the sort direction. Sorting raised while _ModifiedByRefresh is set is not saved.
        /// </summary>
        void SelmerelDataGridWpf_Sorting(object sender, DataGridSortingEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            _GridLayoutProperties.SortedByColumnIndex = e.Column.DisplayIndex;
            SaveToDefault();
        }

        /// <summary>
        /// The saved widths are applied first and the initial sizing second. On the first Loaded,
        /// unless ColumnSizingType is None, the sizing pass assigns a width to every column, so it
        /// replaces the widths just restored from the saved layout.
        /// </summary>
        void PersistentDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            ApplyDefaultLayout();
            HandleColumnResizing();
        }

        /// <summary>
        /// Runs once per instance. Each column is first set to Auto, and its ActualWidth at that
        /// moment becomes MinWidth. Then every column but the last gets the chosen width, and the
        /// last always gets 1*. Example with three columns: SizeToFit gives 1*, 1*, 1*, equal
        /// shares of the free space; LastColumnFill gives Auto, Auto, 1*, so only the last column
        /// stretches.
        /// </summary>
        private void HandleColumnResizing()
        {
            if (ColumnSizingType == ColumnInitialSizing.None || HasLoaded)
            {
                return;
            }

            for (var i = 0; i < Columns.Count; i++)
            {
                var column = Columns[i];
                // A factor of 1 on every star column splits the remaining width evenly. Any other
                // factor would change the shares.
                var starWidth = new DataGridLength(1, DataGridLengthUnitType.Star);
                var width = ColumnSizingType switch
                {
                    ColumnInitialSizing.SizeToFit => starWidth,
                    ColumnInitialSizing.LastColumnFill => DataGridLength.Auto,
                    _ => DataGridLength.Auto
                };
                column.Width = DataGridLength.Auto;
                column.MinWidth = column.ActualWidth;

                column.Width = i < Columns.Count - 1 ? width : starWidth;
            }

            HasLoaded = true;
        }

        void PersistentDataGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only width changes matter, since only column widths are saved. The current widths
            // are read from the columns into the layout and written under MRUTag. Height-only
            // changes, and width changes while the guard flag is set, are ignored.
            if (e.WidthChanged)
            {
                if (_ModifiedByRefresh)
                {
                    return;
                }
                RetrieveColumnWidths();
                SaveToDefault();
            }
        }

        /// <summary>
        /// Finds the current cell's content element, walks up the visual tree to its DataGridCell
        /// and returns that cell's IsEditing. Returns false when there is no current column, when
        /// the cell has no generated content because it is virtualized away, or when no
        /// DataGridCell ancestor exists.
        /// </summary>
        public bool IsCurrentCellBeingEdited()
        {
            var currentCellInfo = CurrentCell;
            if (currentCellInfo.Column != null)
            {
                var cellContent = currentCellInfo.Column.GetCellContent(currentCellInfo.Item);
                if (cellContent != null)
                {
                    DependencyObject parent = VisualTreeHelper.GetParent(cellContent);
                    while (parent != null && !(parent is DataGridCell))
                    {
                        parent = VisualTreeHelper.GetParent(parent);
                    }

                    if (parent is DataGridCell cell)
                    {
                        return cell.IsEditing;
                    }
                }
            }
            return false;
        }

        public object[] GetValues(DataGridRow row)
        {
            // Both a null row and a row without an item, such as one not yet bound, are rejected
            // with an exception rather than producing an empty array.
            if (row == null)
            {
                throw new ArgumentNullException("row", "Row cannot be null.");
            }

            var currentRowItem = row.Item;
            if (currentRowItem == null)
            {
                throw new InvalidOperationException("Row does not have a data item.");
            }

            // Uses the public properties of the item's runtime type, in the order reflection
            // returns them. That order is not the grid's column order, so callers should not match
            // positions to columns.
            var properties = currentRowItem.GetType().GetProperties();
            var values = new List<object>();

            foreach (var property in properties)
            {
                // Indexers and properties without a public getter are skipped. A getter that
                // throws gives null in its slot, so the array length equals the number of
                // readable, non-indexed properties. Example: an item with Name, Age and a throwing
                // Total yields [name, age, null].
                if (property.GetGetMethod() != null && property.GetIndexParameters().Length == 0)
                {
                    try
                    {
                        values.Add(property.GetValue(currentRowItem, null));
                    }
                    catch (Exception)
                    {
                        values.Add(null);
                    }
                }
            }

            return values.ToArray();
        }

        /// <summary>
        /// Reads the named property by reflection with no checks. A null rowItem, or a name the
        /// item's type does not have, ends in a NullReferenceException.
        /// </summary>
        public object GetCellValue(object rowItem, string propertyName)
        {
            return rowItem.GetType().GetProperty(propertyName).GetValue(rowItem, null);
        }

        /// <summary>
        /// Converts newValue to the property's type with Convert.ChangeType before assigning.
        /// Example: "42" into an int property stores 42. Only InvalidCastException is rethrown as
        /// ArgumentException, which covers null into a value type. A FormatException, such as "abc"
        /// into an int, propagates unchanged. A missing or read-only property also throws
        /// ArgumentException.
        /// </summary>
        public void SetCellValue(object rowItem, string propertyName, object newValue)
        {
            if (rowItem == null || string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Item and property name cannot be null or empty.");
            }

            var property = rowItem.GetType().GetProperty(propertyName);

            if (property != null && property.CanWrite)
            {
                object convertedValue;
                try
                {
                    convertedValue = Convert.ChangeType(newValue, property.PropertyType);
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException($"Unable to convert value to type {property.PropertyType.Name}.");
                }

                property.SetValue(rowItem, convertedValue, null);
            }
            else
            {
                throw new ArgumentException($"Property '{propertyName}' not found or is read-only.");
            }
        }

        public object GetCellValue(DataGridRow row, string columnName)
        {
            // Matches on the header's ToString() result, so for ColumnHeaderWithTag headers the
            // match depends on what that type's ToString returns. Returns null when no column
            // matches.
            var matchingColumn = Columns.FirstOrDefault(c => c.Header.ToString() == columnName);
            if (matchingColumn == null)
            {
                return null;
            }

            // The value is read from the property named by the matched column's SortMemberPath.
            // For bound columns WPF fills that from the binding path. For template columns only
            // the builders here that set it, such as the check-box and combo-box ones, provide a
            // usable path.
            object rowItem = ItemContainerGenerator.ItemFromContainer(row);
            // The matched column itself is used, so the lookup does not depend on the order in
            // which the columns are displayed.
            return rowItem.GetType().GetProperty(matchingColumn.SortMemberPath).GetValue(rowItem, null);
        }

        public void SetCellValue(DataGridRow row, string columnName, object newValue)
        {
            // Here columnName is used directly as a property name on the row item, not as a
            // header. The value is assigned without conversion. A missing or read-only property is
            // skipped without an exception, and Refresh is called only after a successful
            // assignment.
            var item = ItemContainerGenerator.ItemFromContainer(row);
            var property = item.GetType().GetProperty(columnName);
            if (property != null && property.CanWrite)
            {
                property.SetValue(item, newValue);
                this.Refresh();
            }
        }

        /// <summary>
        /// Null when nothing is selected or when the selected item's row is not currently
        /// generated.
        /// </summary>
        public DataGridRow SelectedRow => (DataGridRow)ItemContainerGenerator.ContainerFromItem(SelectedItem);

        public IEnumerable<DataGridRow> SelectedRows
        {
            get
            {
                // Selected items whose rows are virtualized away have no container and are left
                // out, so the count can be lower than SelectedItems.Count.
                var selectedItems = new List<DataGridRow>();
                foreach (var item in this.SelectedItems)
                {
                    var row = ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                    if (row != null)
                    {
                        selectedItems.Add(row);
                    }
                }
                return selectedItems;
            }
        }

        public bool IsNewRow(DataGridRow row)
        {
            // A read-only grid never reports a new row, and a null row returns false rather than
            // throwing.
            if (row == null || IsReadOnly)
            {
                return false;
            }

            // True when the row holds the add-row placeholder, or when it holds whatever item is
            // last in Items.
            return row.Item == CollectionView.NewItemPlaceholder ||
                   row.Item == Items[this.Items.Count - 1];
        }

        public IEnumerable<DataGridRow> VisibleRows
        {
            get
            {
                // "Visible" here means rows that currently have a generated container. Under
                // virtualization that is the rows near the viewport, not every item.
                return GetVisibleDataGridRows();
            }
        }

        private IEnumerable<DataGridRow> GetVisibleDataGridRows()
        {
            var visibleRows = new List<DataGridRow>();
            foreach (var item in Items)
            {
                var row = ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (row != null)
                {
                    visibleRows.Add(row);
                }
            }
            return visibleRows;
        }

        public string MRUTag
        {
            get => _MRUTag;
            // Setting the tag applies the stored layout at once. If the columns do not exist yet,
            // or their count differs from the stored widths, nothing is applied, and the Loaded
            // handler tries again later.
            set
            {
                _MRUTag = value;
                ApplyDefaultLayout();
            }
        }

        /// <summary>
        /// Gets or sets if the datagrid should show row numbers.
        /// </summary>
        public bool DisplayRowNumbers { get; set; }

        /// <summary>
        /// Gets or sets if the datagrid should show delete command.
        /// </summary>
        public bool DisplayDeleteCommand { get; set; } = true;

        /// <summary>
        /// Gets or sets if the grid columns are initially sized to fill their container on first load of grid. Default is SizeToFit.
        /// Sizing is done when the grid is first loaded, and nothing is reapplied after that.
        /// </summary>
        public ColumnInitialSizing ColumnSizingType { get; set; } = ColumnInitialSizing.SizeToFit;

        /// <summary>
        /// Gets or sets the delegate for BooleanCheckBoxColumn. Click event raise this delegate
        /// </summary>
        public BooleanCheckBoxColumnClicked OnBooleanCheckBoxColumnClicked { get; set; }

        /// <summary>
        /// Gets or sets the delegate for RadioButton column
        /// </summary>
        public BooleanRadioButtonColumnClicked OnRadioButtonColumnClicked { get; set; }

        /// <summary>
        /// Called by CheckBox_Click after the bound value has been pushed to the item and the edit
        /// committed, so the handler sees the new value on the row item.
        /// </summary>
        public delegate void BooleanCheckBoxColumnClicked(CheckBox checkBox, RoutedEventArgs e);

        /// <summary>
        /// Called by RadioButton_Click after the same source update and commit that the check-box
        /// column performs.
        /// </summary>
        public delegate void BooleanRadioButtonColumnClicked(RadioButton radioButton, RoutedEventArgs e);

        /// <summary>
        /// Checks whether the current column has any type of expression column type
        /// </summary>
        private bool IsExpressionColumnActive
        {
            // True only when the current column is a template column whose editing template's root
            // element type is ExpressionBoxEditingControlWPF, which is what AddExpressionColumn
            // builds. A missing editing template or visual tree gives null, which never equals the
            // type, so the result is false.
            get
            {
                if (CurrentCell.Column is DataGridTemplateColumn templateColumn)
                {
                    return templateColumn.CellEditingTemplate?.VisualTree?.Type == typeof(ExpressionBoxEditingControlWPF);
                }
                return false;
            }
        }

        void ApplyDefaultLayout()
        {
            // Without a non-blank tag there is nothing to look up, so the current column widths
            // stay as they are.
            if (string.IsNullOrWhiteSpace(MRUTag))
            {
                return;
            }

            var uiLayoutXMLString = DefaultManager.GetDefault(MRUTag);
            ApplyGridLayoutProperties(uiLayoutXMLString);
        }

        /// <summary>
        /// Loads the datagrid UI layout from the XML string
        /// </summary>
        private void ApplyGridLayoutProperties(string uiLayoutXMLString)
        {
            // A deserialization failure of any kind is swallowed and leaves the previous
            // _GridLayoutProperties in place. An empty or missing stored string skips
            // deserialization. Either way the layout currently held in the field is applied next.
            if (!string.IsNullOrEmpty(uiLayoutXMLString))
            {
                try
                {
                    var deserializer = new XmlSerializer(typeof(GridLayoutProperties));
                    var strReader = new StringReader(uiLayoutXMLString);
                    // The field is replaced before validation. A layout whose width count does not
                    // match the columns is rejected by the next overload but still stays in the
                    // field, and its SortedByColumnIndex is kept for the next save.
                    _GridLayoutProperties = (GridLayoutProperties)deserializer.Deserialize(strReader);
                }
                catch (Exception)
                {
                }
            }
            ApplyGridLayoutProperties(_GridLayoutProperties);
        }

        /// <summary>
        /// Loads the datagrid UI layout from the supplied GridLayoutProperties
        /// </summary>
        private void ApplyGridLayoutProperties(GridLayoutProperties gridLayoutProperties)
        {
            if (!AreGridPropertiesValid())
            {
                return;
            }

            _GridLayoutProperties = gridLayoutProperties;
            UpdateColumnWidths();

            // The guard flag is raised around the width changes so the handlers that check it
            // ignore anything raised meanwhile.
            void UpdateColumnWidths()
            {
                _ModifiedByRefresh = true;
                for (var i = 0; i < Columns.Count; ++i)
                {
                    var width = _GridLayoutProperties.ColumnWidths[i];
                    // Stored widths of 5 or less keep the column's current width. Auto and 1*
                    // columns are saved as their factor, 1, so they come back unchanged. A saved
                    // 120 becomes a 120-pixel width.
                    Columns[i].Width = width > 5 ? width : Columns[i].Width;
                }
                _ModifiedByRefresh = false;
            }

            if (ShouldColumnsBeSorted())
            {
                SortColumns();
            }

            void SortColumns()
            {
                _ModifiedByRefresh = true;
                var sortColumn = Columns[_GridLayoutProperties.SortedByColumnIndex];
                _ModifiedByRefresh = false;
            }

            // -1 is treated as no recorded sort. The index must also be below the current column
            // count.
            bool ShouldColumnsBeSorted()
            {
                return _GridLayoutProperties.SortedByColumnIndex != -1 &&
                       _GridLayoutProperties.SortedByColumnIndex < Columns.Count;
            }

            // Checks the parameter, not the field. A null layout returns false before its
            // ColumnWidths is read.
            bool AreGridPropertiesValid()
            {
                return gridLayoutProperties != null &&
                       gridLayoutProperties.ColumnWidths.Count == Columns.Count;
            }
        }

        /// <summary>
        /// Retrieves the column widths
        /// </summary>
        private void RetrieveColumnWidths()
        {
            // The list is cleared and rebuilt in column order, one entry per column, by truncating
            // each Width.Value to an int. Example: 87.6 pixels is stored as 87, and an Auto or 1*
            // column is stored as 1.
            _GridLayoutProperties.ColumnWidths.Clear();

            for (int i = 0; i < Columns.Count; i++)
            {
                var column = Columns[i];
                _GridLayoutProperties.ColumnWidths.Add((int)column.Width.Value);
            }
        }

        private string GetGridLayoutPropertiesXML()
        {
            // GetGridLayoutProperties is called first, so the XML always has the live widths.
            // Writing through a StringWriter gives an XML declaration with UTF-16 encoding.
            var xmlSerializer = new XmlSerializer(typeof(GridLayoutProperties));
            var writer = new StringWriter();
            xmlSerializer.Serialize(writer, GetGridLayoutProperties());
            return writer.ToString();
        }

        /// <summary>
        /// Has a side effect: it overwrites the width list in _GridLayoutProperties with the
        /// current column widths before returning that same instance.
        /// </summary>
        private GridLayoutProperties GetGridLayoutProperties()
        {
            RetrieveColumnWidths();
            return _GridLayoutProperties;
        }

        /// <summary>
        /// Saves default to the MRU default xml file
        /// </summary>
        private void SaveToDefault()
        {
            // Skipped when MRUTag is null or empty. Called from the Sorting and SizeChanged
            // handlers.
            if (string.IsNullOrEmpty(MRUTag) == false)
                DefaultManager.SetDefault(MRUTag, GetGridLayoutPropertiesXML());
        }

        public void AfterRowDelete()
        {
            // Selection, current cell and selected index are all cleared before the view
            // refreshes, so none of them still points at the removed item while rows are
            // regenerated.
            this.UnselectAll();
            this.CurrentCell = new DataGridCellInfo();
            this.SelectedIndex = -1;
            // GetDefaultView returns null for a null ItemsSource, and the null-conditional call
            // then skips the refresh. UpdateLayout regenerates rows synchronously before focus
            // returns to the grid.
            var view = CollectionViewSource.GetDefaultView(ItemsSource);
            view?.Refresh();
            this.UpdateLayout();
            this.Focus();
        }

        public DataGridTemplateColumn AddImageColumn(AsterDataGridOptions options)
        {
            // A null options object adds no column and returns null, so callers must check the
            // result.
            if (options == null)
            {
                return null;
            }

            var headerWithTag = new ColumnHeaderWithTag(options.Header);
            var template = new DataTemplate();
            var factory = new FrameworkElementFactory(typeof(SelmerelDynamicImage));
            // The image's Source is bound two-way to options.BindingPath and updates on each
            // property change. A binding path the row item lacks leaves the image empty.
            factory.SetBinding(System.Windows.Controls.Image.SourceProperty, new Binding(options.BindingPath)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            });
            // WidthProperty and HeightProperty are the FrameworkElement properties inherited by
            // this grid, so they apply equally to the image element. Every row gets the same fixed
            // size.
            factory.SetValue(WidthProperty, options.ImageWidth);
            factory.SetValue(HeightProperty, options.ImageHeight);

            template.VisualTree = factory;

            var columnToAdd = new DataGridTemplateColumn()
            {
                Header = headerWithTag,
                CellTemplate = template,
                IsReadOnly = options.IsReadOnly
            };

            // Only a column flagged as last gets a 1* width to take up the remaining space. Others
            // keep the default width.
            if (options.IsLastColumn)
            {
                columnToAdd.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);
            }

            Columns.Add(columnToAdd);

            return columnToAdd;
        }

        public DataGridTextColumn AddTextColumn(
            string header,
            string bindingPath = "",
            bool isReadOnly = false,
            DataType dataType = DataType.String,
            UpdateSourceTrigger trigger = UpdateSourceTrigger.PropertyChanged)
        {
            // Plain string headers are wrapped in ColumnHeaderWithTag, so GetColumn finds these
            // columns through the Title comparison.
            var columnHeaderWithTag = new ColumnHeaderWithTag(header);
            return AddTextColumn(columnHeaderWithTag, bindingPath, isReadOnly, dataType, trigger);
        }

        public DataGridTextColumn AddTextColumn(
            ColumnHeaderWithTag header,
            string bindingPath = "",
            bool isReadOnly = false,
            DataType dataType = DataType.String,
            UpdateSourceTrigger trigger = UpdateSourceTrigger.PropertyChanged)
        {
            // The binding is two-way with the given trigger. With the default PropertyChanged,
            // each keystroke in the editor is written to the item, not just on commit.
            var column = new DataGridTextColumn
            {
                Header = header,
                Binding = new Binding(bindingPath)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = trigger
                }
            };

            // BindToolTip reads the column's Binding, which is assigned in the initializer above,
            // so these calls must stay after it.
            SetAlignment(column);
            BindToolTip(column);
            SetEditingElementStyle(column);

            // For integer columns a NullableStringtoDefaultIntConverter is attached to the value
            // binding. Other data types are bound without a converter.
            if (dataType == DataType.Integer)
                ((column.Binding as Binding)!).Converter = new NullableStringtoDefaultIntConverter();

            // Set column as read-only
            column.IsReadOnly = isReadOnly;
            Columns.Add(column);

            return column;
        }

        public DataGridTextColumn AddMultilineTextColumn(
            ColumnHeaderWithTag header,
            string bindingPath = "",
            bool isReadOnly = false,
            DataType dataType = DataType.String,
            UpdateSourceTrigger trigger = UpdateSourceTrigger.PropertyChanged)
        {
            var column = new DataGridTextColumn
            {
                Header = header,
                Binding = new Binding(bindingPath)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = trigger
                },
                IsReadOnly = isReadOnly
            };

            SetAlignment(column);
            BindToolTip(column);
            SetEditingElementStyle(column);

            if (dataType == DataType.Integer && column.Binding is Binding intBinding)
                intBinding.Converter = new NullableStringtoDefaultIntConverter();

            // The multiline editor style is based on "editorStyle" if that resource is found,
            // otherwise "TextBoxStyle", otherwise on nothing.
            var multilineEditor = this.TryFindResource("editorStyle") as Style
                                  ?? this.TryFindResource("TextBoxStyle") as Style;

            var multilineTextBoxStyle = new Style(typeof(TextBox), multilineEditor);

            // AcceptsReturn lets Enter insert a line break inside the editor instead of committing
            // the cell. Wrapping and an automatic vertical scroll bar keep long text readable in
            // the cell's width.
            multilineTextBoxStyle.Setters.Add(new Setter(TextBox.AcceptsReturnProperty, true));
            multilineTextBoxStyle.Setters.Add(new Setter(TextBox.TextWrappingProperty, TextWrapping.Wrap));
            multilineTextBoxStyle.Setters.Add(new Setter(TextBox.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto));

            // This replaces the editing style that SetEditingElementStyle assigned above.
            column.EditingElementStyle = multilineTextBoxStyle;
            Columns.Add(column);

            return column;
        }

        private static void SetAlignment(DataGridTextColumn textColumn)
        {
            // Changes the display style only when JaldaLinContext.IsMac is true. Elsewhere the
            // column keeps its default TextBlock style.
            if (!JaldaLinContext.IsMac)
                return;

            var alignmentStyle = new Style(typeof(TextBlock));
            alignmentStyle.Setters.Add(new Setter(VerticalAlignmentProperty, VerticalAlignment.Center));
            // A 2-pixel left margin and vertical centering are applied to the TextBlock shown when
            // the cell is not editing.
            alignmentStyle.Setters.Add(new Setter(MarginProperty, new Thickness(2, 0, 0, 0)));

            textColumn.ElementStyle = alignmentStyle;
        }

        /// <summary>
        /// Defines a style for TextBox that will be loaded when the field is in the Edit mode.
        /// </summary>
        private void SetEditingElementStyle(DataGridTextColumn textColumn)
        {
            // "editorStyle" wins over "TextBoxStyle", and if neither exists the column keeps the
            // default editing TextBox. TryFindResource searches the element tree and then the
            // application resources, so the result depends on where the grid sits when the column
            // is added.
            var editTextBoxStyle = this.TryFindResource("editorStyle") as Style;

            if (editTextBoxStyle != null)
            {
                textColumn.EditingElementStyle = editTextBoxStyle;
            }
            else
            {
                var style = this.TryFindResource("TextBoxStyle") as Style;
                if (style != null)
                {
                    textColumn.EditingElementStyle = style;
                }
            }
        }

        private void BindToolTip(DataGridTextColumn textColumn)
        {
            if (ShowCellToolTip == false)
            {
                return;
            }
            // The tooltip is bound to the same path as the cell's value, so it shows the full
            // value of text that may be cut off in the cell.
            var valueBinding = (textColumn.Binding as Binding)?.Path?.Path;

            var toolTipStyle = new Style(typeof(DataGridCell));
            toolTipStyle.Setters.Add(new Setter(System.Windows.Controls.ToolTipService.ToolTipProperty, new Binding(valueBinding)));

            // The new style is based on the grid's CellStyle as it is at this moment. A CellStyle
            // assigned later is not merged into columns already created.
            if (CellStyle != null)
            {
                toolTipStyle.BasedOn = CellStyle;
            }
            textColumn.CellStyle = toolTipStyle;
        }

        public DataGridTemplateColumn AddCheckBoxColumn(string header, string bindingPath)
        {
            var columnHeaderWithTag = new ColumnHeaderWithTag(header);
            return AddCheckBoxColumn(columnHeaderWithTag, bindingPath);
        }

        public DataGridTemplateColumn AddCheckBoxColumn(ColumnHeaderWithTag header, string bindingPath)
        {
            // SortMemberPath is set to the binding path so sorting works and GetCellValue can
            // resolve the value for this template column.
            var column = new DataGridTemplateColumn
            {
                Header = header,
                SortMemberPath = bindingPath,
            };

            // The display template is itself a live CheckBox bound two-way, so a click toggles the
            // value without first entering edit mode. The editing template below is built the same
            // way so the cell looks unchanged while editing.
            var cellFactory = new FrameworkElementFactory(typeof(System.Windows.Controls.CheckBox));
            cellFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            cellFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            cellFactory.SetBinding(ToggleButton.IsCheckedProperty,
                new Binding(bindingPath)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            // The Click handler is attached in both templates because either may be showing when
            // the user clicks.
            cellFactory.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler(CheckBox_Click));

            var cellTemplate = new DataTemplate { VisualTree = cellFactory };

            var editingCellFactory = new FrameworkElementFactory(typeof(System.Windows.Controls.CheckBox));
            editingCellFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            editingCellFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            editingCellFactory.SetBinding(ToggleButton.IsCheckedProperty,
                new Binding(bindingPath)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            editingCellFactory.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler(CheckBox_Click));

            var editingCellTemplate = new DataTemplate
            {
                VisualTree = editingCellFactory,
            };

            column.CellTemplate = cellTemplate;
            column.CellEditingTemplate = editingCellTemplate;

            Columns.Add(column);

            return column;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not CheckBox checkBox)
            {
                return;
            }

            // The bound value is pushed to the item explicitly before committing, so the commit
            // and the callback see the new value.
            var bindingObject = checkBox.GetBindingExpression(ToggleButton.IsCheckedProperty);
            bindingObject?.UpdateSource();
            var cell = checkBox.FindParent<DataGridCell>();
            var grid = cell?.FindParent<DataGrid>();
            // The nearest DataGrid ancestor commits the cell first and then the row, making the
            // change final at once. In a read-only grid nothing is committed, but the callback is
            // still raised.
            if (grid is { IsReadOnly: false })
            {
                grid.CommitEdit(DataGridEditingUnit.Cell,true);
                grid.CommitEdit(DataGridEditingUnit.Row,true);
            }
            
            OnBooleanCheckBoxColumnClicked?.Invoke(checkBox, e);
        }

        public DataGridTemplateColumn AddRadioButtonColumn(string header, string bindingPath, string groupName)
        {
            var columnHeaderWithTag = new ColumnHeaderWithTag(header);
            return AddRadioButtonColumn(columnHeaderWithTag, bindingPath, groupName);
        }

        public DataGridTemplateColumn AddRadioButtonColumn(ColumnHeaderWithTag header, string bindingPath, string groupName)
        {
            var column = new DataGridTemplateColumn
            {
                Header = header,
            };

            var cellFactory = new FrameworkElementFactory(typeof(RadioButton));
            cellFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            // Every radio button in the column shares groupName, so checking one unchecks the
            // others in the same visual root. Their two-way bindings then write false back to the
            // other rows' items.
            cellFactory.SetValue(RadioButton.GroupNameProperty, groupName);
            cellFactory.SetBinding(ToggleButton.IsCheckedProperty,
                new Binding(bindingPath)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            // As with the check-box column, the handler is attached to both templates because
            // either may be showing when the click happens.
            cellFactory.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler(RadioButton_Click));

            var cellTemplate = new DataTemplate { VisualTree = cellFactory };
            var editingCellFactory = new FrameworkElementFactory(typeof(RadioButton));
            editingCellFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            editingCellFactory.SetValue(RadioButton.GroupNameProperty, groupName);
            editingCellFactory.SetBinding(ToggleButton.IsCheckedProperty,
                new Binding(bindingPath)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            editingCellFactory.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler(RadioButton_Click));

            var editingCellTemplate = new DataTemplate
            {
                VisualTree = editingCellFactory,
            };

            column.CellTemplate = cellTemplate;
            column.CellEditingTemplate = editingCellTemplate;

            Columns.Add(column);

            return column;
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not RadioButton radioButton)
            {
                return;
            }

            // Pushes the new IsChecked value to the item, commits the cell and then the row in an
            // editable grid, and finally raises OnRadioButtonColumnClicked.
            var bindingObject = radioButton.GetBindingExpression(ToggleButton.IsCheckedProperty);
            bindingObject?.UpdateSource();

            var cell = radioButton.FindParent<DataGridCell>();
            var grid = cell?.FindParent<DataGrid>();
            if (grid is { IsReadOnly: false })
            {
                grid.CommitEdit(DataGridEditingUnit.Cell, true);
                grid.CommitEdit(DataGridEditingUnit.Row, true);
            }

            OnRadioButtonColumnClicked?.Invoke(radioButton, e);
        }

        public DataGridTemplateColumn AddDynamicComboBoxColumn(
            ColumnHeaderWithTag header,
            string bindingPath,
            RoutedEventHandler comboBoxLoadedEventHandler,
            bool isNameValue = false,
            string itemSourceBindingPath = null)
        {
            // Each cell shows a ComboBox whose SelectedValue is bound two-way to bindingPath. The
            // per-cell template is handed out by a RowTemplateSelector.
            var dynamicListTemplate = new DataTemplate();
            var factory = new FrameworkElementFactory(typeof(ComboBox));
            var factoryBinding = new Binding(bindingPath)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            factory.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler(SelectionChangedEventHandler));

            // In name-value mode the items are shown by their Name property and the bound value is
            // taken from their Value property.
            if (isNameValue)
            {
                factory.SetValue(ComboBox.DisplayMemberPathProperty, "Name");
                factory.SetValue(ComboBox.SelectedValuePathProperty, "Value");
            }

            // When given, the item list comes from a one-way binding on the row item, so each row
            // can offer its own choices. Otherwise the caller fills ItemsSource, for example from
            // comboBoxLoadedEventHandler.
            if (itemSourceBindingPath != null)
            {
                var itemSourceBinding = new Binding(itemSourceBindingPath)
                {
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                factory.SetBinding(ComboBox.ItemsSourceProperty, itemSourceBinding);
            }

            if (comboBoxLoadedEventHandler != null)
            {
                factory.AddHandler(FrameworkElement.LoadedEvent, comboBoxLoadedEventHandler);
            }

            factory.SetBinding(ComboBox.SelectedValueProperty, factoryBinding);
            dynamicListTemplate.VisualTree = factory;

            var columnToAdd = new DataGridTemplateColumn()
            {
                Header = header,
                CellTemplateSelector = new RowTemplateSelector(dynamicListTemplate, this),
                SortMemberPath = bindingPath
            };

            // The cell style routes PreviewMouseDown to OnCellClick, which focuses the row before
            // the combo box receives the click.
            var style = new Style(typeof(DataGridCell));
            style.Setters.Add(new EventSetter(PreviewMouseDownEvent,
                new MouseButtonEventHandler(OnCellClick)));
            columnToAdd.CellStyle = style;

            Columns.Add(columnToAdd);

            return columnToAdd;
        }

        public DataGridColumn AddFileSelectionColumn(ColumnHeaderWithTag columnHeaderWithTag, string bindingPath)
        {
            var builder = new ContentDataGridTemplateBuilder();
            // ContentDataGridTemplateBuilder builds the column, and this grid only appends it. The
            // folder variant below works the same way.
            var column = builder.AddFileSelectionColumn(columnHeaderWithTag, bindingPath);
            Columns.Add(column);

            return column;
        }

        public DataGridColumn AddFolderSelectionColumn(ColumnHeaderWithTag columnHeaderWithTag, string bindingPath)
        {
            var builder = new ContentDataGridTemplateBuilder();
            var column = builder.AddFolderSelectionColumn(columnHeaderWithTag, bindingPath);
            Columns.Add(column);

            return column;
        }

        public DataGridComboBoxColumn AddComboBoxColumn(
            string header,
            IEnumerable itemsSource,
            string bindingPath,
            bool isEditable = false,
            Action<object, RoutedEventArgs> lostFocusHandler = null)
        {
            var columnHeaderWithTag = new ColumnHeaderWithTag(header);
            return AddComboBoxColumn(columnHeaderWithTag, itemsSource, bindingPath, isEditable, lostFocusHandler);
        }

        public DataGridComboBoxColumn AddComboBoxColumnWithStaticTemplate(
            ColumnHeaderWithTag header,
            NameValue[] itemsSource,
            string bindingPath,
            bool isEditable = false,
            Action<object, RoutedEventArgs> lostFocusHandler = null)
        {
            // Each item passed to the combo box is the Value of a NameValue, projected lazily when
            // the combo box reads ItemsSource.
            var column = new DataGridComboBoxColumn()
            {
                Header = header,
                ItemsSource = itemsSource.Select(c => c.Value),
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value"
            };

            var bindingObject = new Binding(bindingPath)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            column.SelectedItemBinding = bindingObject;

            // A new DataGridTemplateColumn built from this column is what gets added. The
            // DataGridComboBoxColumn returned to the caller is not in Columns, so changes made to
            // it after the call do not reach the grid.
            Columns.Add(ApplyStaticTemplateToColumn(
                column: column,
                controlType: typeof(ComboBox),
                isEditable: isEditable,
                lostFocusHandler: lostFocusHandler));

            return column;
        }

        public DataGridComboBoxColumn AddComboBoxColumnWithStaticTemplate(
            ColumnHeaderWithTag header,
            IEnumerable itemsSource,
            string bindingPath,
            bool isEditable = false,
            Action<object, RoutedEventArgs> lostFocusHandler = null)
        {
            // Same conversion as the NameValue overload: a fixed template column is added, and the
            // returned DataGridComboBoxColumn is not part of the grid.
            var column = new DataGridComboBoxColumn()
            {
                Header = header,
                ItemsSource = itemsSource,
                SelectedItemBinding = new Binding(bindingPath)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                }
            };

            Columns.Add(ApplyStaticTemplateToColumn(column: column,
                controlType: typeof(ComboBox),
                isEditable: isEditable,
                lostFocusHandler: lostFocusHandler));

            return column;
        }

        /// <summary>
        /// Changed the Cell Template to a ComboBox with a given ItemsSource
        /// </summary>
        public DataGridComboBoxColumn AddComboBoxColumn(
            ColumnHeaderWithTag header,
            IEnumerable itemsSource,
            string bindingPath,
            bool isEditable = false,
            Action<object, RoutedEventArgs> lostFocusHandler = null)
        {
            // Unlike the static-template variants, the added column gets its cell template through
            // a RowTemplateSelector. The returned DataGridComboBoxColumn only carries settings and
            // is not in Columns.
            var column = new DataGridComboBoxColumn
            {
                Header = header,
                ItemsSource = itemsSource,
            };

            var bindingObject = new Binding(bindingPath)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            column.SelectedItemBinding = bindingObject;

            Columns.Add(ApplyTemplateToColumn(column: column,
                controlType: typeof(ComboBox),
                isEditable: isEditable,
                lostFocusHandler: lostFocusHandler));

            return column;
        }

        public DataGridComboBoxColumn InsertComboBoxColumn(
            string header,
            IEnumerable itemsSource,
            string bindingPath,
            int index)
        {
            var columnHeaderWithTag = new ColumnHeaderWithTag(header);

            return InsertComboBoxColumn(columnHeaderWithTag, itemsSource, bindingPath, index);
        }

        public DataGridComboBoxColumn InsertComboBoxColumn(
            ColumnHeaderWithTag header,
            IEnumerable itemsSource,
            string bindingPath,
            int index)
        {
            var column = new DataGridComboBoxColumn
            {
                Header = header,
                ItemsSource = itemsSource,
            };

            var bindingObject = new Binding(bindingPath)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            column.SelectedItemBinding = bindingObject;

            // Inserted at index, not appended. The column is never editable and gets no lost-focus
            // handler. An index above Columns.Count throws ArgumentOutOfRangeException. As with
            // the Add variants, the returned column is not the inserted one.
            Columns.Insert(index, ApplyTemplateToColumn(column: column, controlType: typeof(ComboBox)));

            return column;
        }

        public DataGridEnumColumn AddEnumComboBoxColumn(string header, Type itemsSource,bool UseDisplayAttributes = false)
        {
            // The header is a plain string, so GetColumn finds this column through the Equals
            // branch, not by Title. Building the combo box from EnumType is left to
            // DataGridEnumColumn.
            var column = new DataGridEnumColumn()
            {
                Header = header,
                EnumType = itemsSource,
                UseDisplayAttributes = UseDisplayAttributes
            };
            Columns.Add(column);

            return column;
        }
        /// <summary>
        /// Changes the DataGridComboBoxColumn TextBinding with the specified path value
        /// </summary>
        public DataGridComboBoxColumn AddComboBoxColumnWithTextBinding(string header, IEnumerable itemsSource,
            string bindingPath)
        {
            // TextBinding binds the combo box's text instead of the selected item, and this column
            // is added as it is, so the returned instance is the one in Columns.
            var column = new DataGridComboBoxColumn
            {
                Header = header,
                ItemsSource = itemsSource,
                TextBinding = new Binding(bindingPath),
            };

            Columns.Add(column);

            return column;
        }

        public DataGridTemplateColumn AddButtonColumn(string header, string value)
        {
            var column = new DataGridTemplateColumn()
            {
                Header = header
            };

            // Every row shows a Button with the same fixed content. Nothing here binds the button
            // to its row item.
            var button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(ContentControl.ContentProperty, value);

            // Create the CellTemplate for the column
            var cellTemplate = new DataTemplate();
            cellTemplate.VisualTree = button;

            column.CellTemplate = cellTemplate;

            Columns.Add(column);

            return column;
        }

        public DataGridTemplateColumn AddDatePickerColumn(string header, string bindingPath)
        {
            var columnHeaderWithTag = new ColumnHeaderWithTag(header);
            return AddDatePickerColumn(columnHeaderWithTag, bindingPath);
        }

        public DataGridTemplateColumn AddDatePickerColumn(ColumnHeaderWithTag header, string bindingPath)
        {
            var column = new DataGridTemplateColumn()
            {
                Header = header
            };

            // The DatePicker is in the display template and there is no editing template, so
            // picking a date writes straight to the item through the two-way SelectedDate binding.
            var datePicker = new FrameworkElementFactory(typeof(DatePicker));
            datePicker.SetBinding(DatePicker.SelectedDateProperty, new Binding(bindingPath)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            // Create the CellTemplate for the column
            var cellTemplate = new DataTemplate();
            cellTemplate.VisualTree = datePicker;

            column.CellTemplate = cellTemplate;

            Columns.Add(column);

            return column;
        }

        public DataGridTemplateColumn AddExpressionColumn(
            string header,
            string bindingPath,
            NetInterpreter netInterpreter,
            bool isInterpolated = false,
            Type returnType = null,
            bool IsSetExpressionBoxSize = true
        )
        {
            var columnHeaderWithTag = new ColumnHeaderWithTag(header);
            return AddExpressionColumn(columnHeaderWithTag, bindingPath, netInterpreter, isInterpolated, returnType, IsSetExpressionBoxSize);
        }

        public DataGridTemplateColumn AddExpressionColumn(
            ColumnHeaderWithTag header,
            string bindingPath,
            NetInterpreter netInterpreter,
            bool isInterpolated = false,
            Type returnType = null,
            bool IsSetExpressionBoxSize = true
            )
        {
            // Shows the value as text through CreateCellTemplate and edits it in an
            // ExpressionBoxEditingControlWPF. IsExpressionColumnActive recognizes this editing
            // template, which stops ShowPopupMenu from opening while the column is current.
            // MinWidth 200 keeps room for the editor.
            var column = new DataGridTemplateColumn
            {
                Header = header,
                CellTemplate = CreateCellTemplate(bindingPath),
                MinWidth = 200,
                CellEditingTemplate = CreateExpressionBoxTemplate(bindingPath, netInterpreter, isInterpolated, returnType, IsSetExpressionBoxSize)
            };

            Columns.Add(column);

            return column;
        }

        public DataGridTemplateColumn AddTreeViewColumn(string header, string bindingPath, NetContext netContext)
        {
            var columnHeaderWithTag = new ColumnHeaderWithTag(header);
            return AddTreeViewColumn(columnHeaderWithTag, bindingPath, netContext);
        }

        public DataGridTemplateColumn AddTreeViewColumn(ColumnHeaderWithTag header, string bindingPath, NetContext netContext)
        {
            // Shown as text through CreateCellTemplate, and edited through a combo box whose
            // drop-down holds an object tree, built by CreateTreeViewTemplate.
            var column = new DataGridTemplateColumn
            {
                Header = header,
                CellTemplate = CreateCellTemplate(bindingPath),
                CellEditingTemplate = CreateTreeViewTemplate(bindingPath, netContext),
            };

            Columns.Add(column);

            return column;
        }

        private DataTemplate CreateCellTemplate(string bindingPath)
        {
            var template = new DataTemplate();

            var factory = new FrameworkElementFactory(typeof(TextBlock));
            // The MultiBinding passes both the bound value and, through the path-less second
            // binding, the whole row item to PasswordMaskConverter, which produces the text shown.
            var multiBinding = new MultiBinding
            {
                Converter = new PasswordMaskConverter(),
                Bindings =
                {
                    new Binding(bindingPath)
                    {
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    },
                    new Binding
                    {
                        Mode = BindingMode.OneWay
                    }
                }
            };

            factory.SetBinding(
                TextBlock.TextProperty,
                multiBinding);

            factory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Stretch);

            template.VisualTree = factory;

            return template;
        }

        private DataTemplate CreateTreeViewTemplate(string bindingPath, NetContext netContext)
        {
            var template = new DataTemplate();
            // The editing cell is a Grid holding a ComboBox that is editable for display but
            // read-only for typing. Its Text is bound two-way to bindingPath, so the only way to
            // change the value is to pick a node in the tree shown in its drop-down.
            var containerFactory = new FrameworkElementFactory(typeof(Grid));

            var comboBoxFactory = new FrameworkElementFactory(typeof(ComboBox));
            comboBoxFactory.SetBinding(
                ComboBox.TextProperty,
                new Binding(bindingPath)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            comboBoxFactory.SetValue(ComboBox.IsEditableProperty, true);
            comboBoxFactory.SetValue(ComboBox.IsReadOnlyProperty, true);
            comboBoxFactory.SetValue(ComboBox.BorderThicknessProperty, new Thickness(0));
            comboBoxFactory.SetValue(ComboBox.PaddingProperty, new Thickness(0));
            // A single placeholder item gives the drop-down exactly one entry, and ItemTemplate
            // renders that entry as the tree.
            comboBoxFactory.SetValue(ComboBox.ItemsSourceProperty, new[] { new object() });
            // The item container is stretched in both directions so the tree fills the drop-down.
            // The tree's -6 margin below extends it over the item's padding.
            var itemContainerStyle = new Style(typeof(ComboBoxItem));
            itemContainerStyle.Setters.Add(new Setter(HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            itemContainerStyle.Setters.Add(new Setter(VerticalAlignmentProperty, VerticalAlignment.Stretch));
            itemContainerStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            itemContainerStyle.Setters.Add(new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Stretch));
            comboBoxFactory.SetValue(ComboBox.ItemContainerStyleProperty, itemContainerStyle);
            // Captured once per call, so all cells of the column share this variable. It refers to
            // the ComboBox that loaded most recently, normally the one in the cell that just
            // entered edit mode.
            ComboBox comboBoxInstance = null;
            comboBoxFactory.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler((sender, e) =>
            {
                if (sender is ComboBox comboBox)
                {
                    comboBoxInstance = comboBox;
                }
            }));

            var treeControlFactory = new FrameworkElementFactory(typeof(ObjectTreeWPF));
            treeControlFactory.SetBinding(TreeView.SelectedValuePathProperty, new Binding(bindingPath) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            // The tree is 200 pixels high inside the drop-down.
            treeControlFactory.SetValue(HeightProperty, 200d);
            treeControlFactory.SetValue(MarginProperty, new Thickness(-6));
            treeControlFactory.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler((sender, e) =>
            {
                if (sender is not ObjectTreeWPF treeControl)
                {
                    return;
                }

                // Each tree gets the NetContext passed to AddTreeViewColumn when it loads. Its
                // selection changes go to TreeControl_SelectedItemChanged together with the
                // captured ComboBox.
                treeControl.NetContext = netContext;
                treeControl.SelectedItemChanged += (s, args) => TreeControl_SelectedItemChanged(s, args, comboBoxInstance);
            }));
            var treeTemplate = new DataTemplate { VisualTree = treeControlFactory };
            comboBoxFactory.SetValue(ComboBox.ItemTemplateProperty, treeTemplate);

            containerFactory.AppendChild(comboBoxFactory);
            template.VisualTree = containerFactory;

            return template;
        }

        private DataTemplate CreateExpressionBoxTemplate(string bindingPath, NetInterpreter netInterpreter, bool isInterpolated = false, Type returnType = null, bool IsSetExpressionBoxSize = true)
        {
            var template = new DataTemplate();
            var factory = new FrameworkElementFactory(typeof(ExpressionBoxEditingControlWPF));

            // The interpreter, interpolation flag, return type and sizing flag are fixed per
            // column and set on each editor the template creates.
            factory.SetValue(ExpressionBoxEditingControlWPF.InterpreterProperty, netInterpreter);
            factory.SetValue(ExpressionBoxEditingControlWPF.IsInterpolatedProperty, isInterpolated);
            factory.SetValue(ExpressionBoxEditingControlWPF.ReturnTypeProperty, returnType);
            factory.SetValue(ExpressionBoxEditingControlWPF.ExpressionSizeProperty, IsSetExpressionBoxSize);
            factory.SetValue(ExpressionBoxEditingControlWPF.TextChangedProperty, new Binding(bindingPath)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            factory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);

            // On load, the editor's Text is set from EditorText.
            factory.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler((sender, e) =>
            {
                if (sender is ExpressionBoxEditingControlWPF expressionBox)
                {
                    expressionBox.Text = expressionBox.EditorText;
                }
            }));

            template.VisualTree = factory;

            return template;
        }

        private void TreeControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e, ComboBox comboBox)
        {
            // Nothing happens until a ComboBox from the template has loaded.
            if (comboBox == null)
            {
                return;
            }
            // Only ElementNode selections with a non-blank FullPath are taken. Writing the combo
            // box's Text sends the path to the item through its two-way binding, and closing the
            // drop-down ends the pick.
            var netPath = (e.NewValue as ElementNode)?.FullPath;
            if (string.IsNullOrWhiteSpace(netPath))
            {
                return;
            }
            comboBox.Text = netPath;
            comboBox.IsDropDownOpen = false;
        }

        private DataGridCell GetCell(DataGridRow row, int columnIndex)
        {
            if (row == null) return null;

            // Cells live in the row's DataGridCellsPresenter. A row whose template has not been
            // applied has none, and null is returned.
            var presenter = row.FindVisualChild<DataGridCellsPresenter>();
            if (presenter == null) return null;

            // A cell in the above presenter has a header of the Column
            var cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);

            // With column virtualization an off-screen column has no cell yet. ScrollIntoView
            // scrolls the grid to that row and column, and the lookup runs once more. The cell can
            // still be null, and callers skip null cells.
            if (cell == null)
            {
                // bring the column into view
                // because WPF use lazy loading the cell may not be loaded
                this.ScrollIntoView(row, this.Columns[columnIndex]);
                cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
            }

            return cell;
        }

        /// <summary>
        /// Used to get columns by name
        /// </summary>
        public DataGridColumn GetColumn(string columnName)
        {
            // Returns the first column in collection order that matches: a ColumnHeaderWithTag by
            // its Title, or any other header by Equals against the string. Example: a column added
            // with AddEnumComboBoxColumn("Kind", ...) has the string header "Kind" and matches
            // through Equals. Returns null when none match.
            DataGridColumn columnToReturn = null;
            foreach (var column in Columns)
            {
                if (column.Header is ColumnHeaderWithTag columnHeader && columnHeader.Title == columnName)
                {
                    return columnToReturn = column;
                }
                // Plain string headers are compared by value.
                if (Equals(column.Header, columnName))
                {
                    return columnToReturn = column;
                }
            }
            return columnToReturn;
        }

        /// <summary>
        /// Raised from SelectionChangedEventHandler after the row edit has been committed. It
        /// carries the selected item, the FieldPropertyInfo from the column header's tag and the
        /// row's BaseField.
        /// </summary>
        public event EventHandler<ComboSelectionEventArgs> ComboBoxSelectionChanged;

        private DataGridTemplateColumn ApplyTemplateToColumn(
            DataGridColumn column,
            Type controlType,
            bool isEditable = false,
            Action<object, RoutedEventArgs> lostFocusHandler = null)
        {
            // Dispatcher.Invoke runs the builder synchronously on the grid's UI thread, so the
            // method can be called from other threads. The returned column is new. The column
            // passed in only supplies its header, sort path and combo-box settings.
            return Dispatcher.Invoke(() =>
            {
                var newColumn = new DataGridTemplateColumn()
                {
                    Header = column.Header,
                    SortMemberPath = column.SortMemberPath,
                    CellTemplateSelector = new RowTemplateSelector(CreateTemplateForColumn(column, controlType, isEditable, lostFocusHandler), this)
                };

                var style = new Style(typeof(DataGridCell));
                style.Setters.Add(new EventSetter(PreviewMouseDownEvent,
                    new MouseButtonEventHandler(OnCellClick)));

                newColumn.CellStyle = style;

                return newColumn;
            });
        }

        private DataGridTemplateColumn ApplyStaticTemplateToColumn(
            DataGridColumn column,
            Type controlType,
            bool isEditable = false,
            Action<object, RoutedEventArgs> lostFocusHandler = null)
        {
            // Same as ApplyTemplateToColumn, except the template is set directly as CellTemplate
            // instead of going through a RowTemplateSelector.
            return Dispatcher.Invoke(() =>
            {
                var newColumn = new DataGridTemplateColumn()
                {
                    Header = column.Header,
                    SortMemberPath = column.SortMemberPath,
                    CellTemplate = CreateTemplateForColumn(column, controlType, isEditable, lostFocusHandler)
                }; var style = new Style(typeof(DataGridCell));
                style.Setters.Add(new EventSetter(PreviewMouseDownEvent,
                    new MouseButtonEventHandler(OnCellClick)));

                newColumn.CellStyle = style;

                return newColumn;
            });
        }

        private DataTemplate CreateTemplateForColumn(DataGridColumn column, Type controlType, bool isEditable = false, Action<object, RoutedEventArgs> lostFocusHandler = null)
        {
            var cellTemplate = new DataTemplate();

            var factory = new FrameworkElementFactory(controlType);

            // Only DataGridComboBoxColumn settings are carried over: ItemsSource and
            // SelectedItemBinding, plus the handlers below. For any other column the control is
            // created with no binding.
            if (column is DataGridComboBoxColumn comboBoxColumn)
            {
                factory.SetValue(ComboBox.ItemsSourceProperty, comboBoxColumn.ItemsSource);
                factory.SetValue(ComboBox.IsEditableProperty, isEditable);

                // Editable combo boxes get the caller's lost-focus handler if one is given,
                // otherwise OnLostFocus. Non-editable ones get none.
                if (isEditable)
                {
                    factory.AddHandler(LostFocusEvent,
                        new RoutedEventHandler(lostFocusHandler ?? OnLostFocus));
                }

                factory.SetBinding(Selector.SelectedItemProperty, comboBoxColumn.SelectedItemBinding as Binding);
                factory.AddHandler(Selector.SelectionChangedEvent,
                    new SelectionChangedEventHandler(SelectionChangedEventHandler));
                factory.AddHandler(LoadedEvent,
                    new RoutedEventHandler(LoadEventHandler));
                // IsEnabled is bound to the inverse of the nearest SelmerelDataGridWpf ancestor's
                // IsReadOnly, so the combo boxes are disabled whenever the grid is read-only.
                factory.SetValue(IsEnabledProperty,
                    new Binding("IsReadOnly")
                    {
                        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor,
                            typeof(SelmerelDataGridWpf), 1),
                        Converter = new Infragistics.Controls.Primitives.InverseBooleanConverter(),

                    });
            }

            // When JaldaLinContext.IsMac is true, the control is vertically centered and at least
            // 16 pixels high. On other platforms it keeps the default layout.
            if (JaldaLinContext.IsMac)
            {
                factory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
                factory.SetValue(MinHeightProperty, 16.0);
            }

            cellTemplate.VisualTree = factory;

            return cellTemplate;
        }

        /// <summary>
        /// Event handler to ensure that the combobox or TextBoxDateTimePicker enter editin
        /// </summary>
        private void OnCellClick(object sender, MouseButtonEventArgs e)
        {
            // Focus moves to the row on PreviewMouseDown, before the control inside the cell gets
            // the click. The event is not marked handled, so the control still receives it.
            if (sender is DataGridCell cell)
            {
                var row = cell.FindParent<DataGridRow>();
                row?.Focus();
            }
        }

        /// <summary>
        /// Mitigates the ghost item with an empty string
        /// </summary>
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Acts only when focus has fully left the combo box, its items are an IList<string>,
            // and the typed text is non-blank and not already in the list. Example: items ["A",
            // "B"], user types "C" and tabs away, so the list becomes ["A", "B", "C"] with "C"
            // selected. The list must accept Add; an array throws NotSupportedException.
            if (sender is ComboBox { IsKeyboardFocusWithin: false } comboBox
                && comboBox.ItemsSource is IList<string> itemsSource
                && !string.IsNullOrWhiteSpace(comboBox.Text)
                && !itemsSource.Contains(comboBox.Text))
            {
                itemsSource.Add(comboBox.Text);
                comboBox.SelectedItem = comboBox.Text;
            }
        }

        private void LoadEventHandler(object sender, RoutedEventArgs e)
        {
            if (sender is not ComboBox comboBox)
                return;

            // When a combo box loads inside a cell already in edit mode with nothing selected, its
            // drop-down opens at once, so the user can pick without a second click.
            var cell = comboBox.FindParent<DataGridCell>();
            if (cell is { IsEditing: true } && comboBox.SelectedItem == null)
                comboBox.IsDropDownOpen = true;
        }

        private void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e)
        {
            // Only changes made while the drop-down is open count as user picks. Changes made
            // while the guard flag is set are ignored.
            if (sender is not ComboBox comboBox ||
                !comboBox.IsDropDownOpen ||
                _ModifiedByRefresh)
            {
                return;
            }

            // The flag stays raised while the row is committed and editing restarts, so selection
            // changes caused by that work do not re-enter this handler, and layout is not saved
            // meanwhile.
            _ModifiedByRefresh = true;

            // The combo box's DataContext is the row item. It is null here unless that item is a
            // BaseField.
            var field = comboBox.DataContext as BaseField;
            var selectedItem = comboBox.SelectedItem;
            var fieldPropertyInfo = GetFieldPropertyFromComboBox(comboBox);

            var eventArgs = new ComboSelectionEventArgs()
            {
                SelectedItem = selectedItem,
                FieldPropertyInfo = fieldPropertyInfo,
                Field = field
            };

            Action action = () =>
            {
                // Dispatcher.Invoke runs the action synchronously on the UI thread. When the row
                // commit succeeds, editing starts again so the user stays in the row, and
                // subscribers are notified only after the flag is cleared.
                if (CommitEdit(DataGridEditingUnit.Row, true))
                {
                    BeginEdit();
                }

                _ModifiedByRefresh = false;

                ComboBoxSelectionChanged?.Invoke(this, eventArgs);
            };

            Dispatcher.Invoke(action);
        }

        private static FieldPropertyInfo GetFieldPropertyFromComboBox(ComboBox comboBox)
        {
            if (comboBox == null)
                return null;

            // Returns null when the combo box is not inside a template-column cell, when the
            // column header is not a ColumnHeaderWithTag, or when its Tag is not a
            // FieldPropertyInfo.
            var comboboxColumn = comboBox
                .FindParent<DataGridCell>()
                ?.Column as DataGridTemplateColumn;

            var fieldPropertyInfo = (comboboxColumn?.Header as ColumnHeaderWithTag)?.Tag
                as FieldPropertyInfo;

            return fieldPropertyInfo;
        }

        internal object GetClipboardContent()
        {
            // Building the clipboard content is left entirely to SelmerelDataGridWpfCopyHandler.
            return SelmerelDataGridWpfCopyHandler.GetClipboardContent(this);
        }
    }
}
