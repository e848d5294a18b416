/*
 * Shows a transfer log as a tree of data grids. Setting the data source rebuilds DisplayLayout
 * with one band per DataSet table and one column entry per data column. As each inner DataGrid
 * auto-generates its columns, the matching band drives which columns are hidden, which become an
 * icon-and-text status column, which become hyperlink columns that raise ViewRecordClicked, and
 * which get bold or italic cell styles. Selection changes raise PropertyChanged for SelectedRows,
 * which walks the tree recursively to collect the selected rows.
 */
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using DataGrid = System.Windows.Controls.DataGrid;
using DataTrigger = System.Windows.DataTrigger;
using Grid = System.Windows.Controls.Grid;
using Style = System.Windows.Style;
using TextBlock = System.Windows.Controls.TextBlock;
using TreeView = System.Windows.Controls.TreeView;
using TreeViewItem = System.Windows.Controls.TreeViewItem;

namespace Selmerel.WindowsControls;

public class TransferLogTreeGrid : SelmerelTreeGrid
{
    #region fields

    protected const string _PrimaryKey = "PrimaryKey";
    protected const string _InternalKey = "InternalKey";
    protected const string _Message = "Message";
    /// <summary>
    /// The four status values below are matched against the third value of each row to pick the
    /// status icon and text colour.
    /// </summary>
    protected const string _NotProcessed = "Errors";
    protected const string _ProcessedWithWarnings = "Warnings";
    protected const string _ProcessedSuccessfully = "Success";
    protected const string _RecordStatus = "Record_Status";
    protected const string _Explanation = "Explanation";
    protected const string _Skipped = "Skipped";
    protected const string _RecordNumber = "Record Number";

    /// <summary>
    /// The number of tables in the last DataSet data source, or 0 when the data source was not a
    /// DataSet.
    /// </summary>
    public int ItemsCount => DisplayLayout.Bands.Count;

    public DisplayLayout DisplayLayout { get; set; } = new DisplayLayout();

    #endregion fields

    #region constructor

    public TransferLogTreeGrid()
    {
        this.treeGrid.SelectedItemChanged += TreeGrid_SelectedItemChanged;
    }

    private void TreeGrid_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        // SelectedRows is computed on every get, so this notification is the only signal that its
        // value may have changed.
        OnPropertyChanged("SelectedRows");
    }

    #endregion constructor

    #region events

    /// <summary>
    /// Declared with new, so it is separate from the base type's member of the same name;
    /// OnPropertyChanged raises only this one, and listeners must subscribe through this type.
    /// </summary>
    public new event PropertyChangedEventHandler PropertyChanged;

    public event RoutedEventHandler ViewRecordClicked;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion events

    #region methods

    /// <summary>
    /// Only items that are TreeViewItem instances themselves are returned; data-bound items such as
    /// DataView objects are skipped.
    /// </summary>
    public IEnumerable<TreeViewItem> Nodes => this.treeGrid.Items.OfType<TreeViewItem>();

    protected override void OnPostDataSource()
    {
        base.OnPostDataSource();
        SetupDisplayLayout();
    }

    private void SetupDisplayLayout()
    {
        // The layout is cleared first so that bands from a previous data source never linger, even
        // when the new source is not a DataSet.
        DisplayLayout.Bands.Clear();

        if (DataSource is not DataSet dataSet)
        {
            return;
        }

        foreach (DataTable table in dataSet.Tables)
        {
            // The band name must equal the table name, because DataGrid_AutoGeneratedColumns finds
            // bands by DataTable.TableName.
            var band = new Band { TableName = table.TableName };

            for (var i = 0; i < table.Columns.Count; i++)
            {
                var dataColumn = table.Columns[i];
                // Header takes the column caption, which is also the key used later to look the
                // layout back up, and Index records the column ordinal.
                var column = new Column
                {
                    Header = dataColumn.Caption,
                    Hidden = false,
                    Index = i
                };
                band.Columns.Add(column);
            }

            DisplayLayout.Bands.Add(band);
        }
    }

    public IEnumerable<object> SelectedRows
    {
        get
        {
            var selectedItems = new List<object>();
            // Items are collected depth-first, each parent before its children, into a fresh list
            // on every call.
            AddSelectedItems(this.treeGrid.Items, selectedItems, this.treeGrid.ItemContainerGenerator);
            return selectedItems;
        }
    }

    private void AddSelectedItems(ItemCollection items, List<object> selectedItems, ItemContainerGenerator generator)
    {
        foreach (var item in items)
        {
            if (item is TreeViewItem treeViewItem)
            {
                if (treeViewItem.IsSelected)
                {
                    // A TreeViewItem placed directly in the collection contributes its
                    // DataContext.
                    selectedItems.Add(treeViewItem.DataContext);
                }

                if (treeViewItem.Items.Count > 0)
                {
                    AddSelectedItems(treeViewItem.Items, selectedItems, treeViewItem.ItemContainerGenerator);
                }
            }
            else
            {
                if (item is DataView dataView)
                {
                    // A bound DataView item has to be mapped to its generated container.
                    // ContainerFromItem returns null for items whose container was not generated,
                    // and such items and all their children are then skipped.
                    var container = generator.ContainerFromItem(dataView) as TreeViewItem;
                    if (container is { IsSelected: true })
                    {
                        selectedItems.Add(dataView);
                    }

                    if (container is { Items.Count: > 0 })
                    {
                        AddSelectedItems(container.Items, selectedItems, container.ItemContainerGenerator);
                    }
                }
            }
        }
    }

    protected override void DataGrid_AutoGeneratedColumns(object sender, EventArgs e)
    {
        var dataGrid = sender as DataGrid;
        var dataTable = ((dataGrid?.DataContext as DataViewModel)?.View)?.Table;
        // ParentRelations lists the relations in which this table is the child, so ChildColumns
        // are this table's own link columns to parent tables, and those are hidden below.
        var childRelations = dataTable?.ParentRelations;
        var childRelatedColumns = new List<DataColumn>();
        var dataColumns = dataTable?.Columns;

        if (childRelations != null)
        {
            foreach (DataRelation relations in childRelations)
            {
                childRelatedColumns.AddRange(relations.ChildColumns);
            }
        }

        if (dataColumns == null)
        {
            return;
        }

        var band = this.DisplayLayout.Bands
            .FirstOrDefault(b => b.TableName == dataTable.TableName);
        if (band == null)
        {
            return;
        }

        // Grid column i is assumed to line up with data column i. For example, with 6 generated
        // columns and 5 data columns, column 5 is hidden, as are link and KeyColumn columns.
        for (var i = 0; i < dataGrid!.Columns.Count; i++)
        {
            if (i >= dataColumns.Count ||
                childRelatedColumns?.Contains(dataColumns[i]) is true ||
                dataColumns[i] is KeyColumn)
            {
                dataGrid.Columns[i].Visibility = Visibility.Hidden;
                continue;
            }

            // Looked up by caption. With the layout from SetupDisplayLayout, the caption equals
            // Header, so a data column captioned "Status" takes the status branch.
            var columnLayout = band.Columns[dataColumns[i].Caption];
            if (columnLayout == null)
            {
                continue;
            }

            if (columnLayout.Header == "Status")
            {
                AddStatusColumn(dataGrid, i);
            }
            else
            {
                AddColumn(dataGrid, i, columnLayout);
            }
        }
    }

    private void AddStatusColumn(DataGrid grid, int index)
    {
        var statusColumn = new DataGridTemplateColumn
        {
            Header = "Status",
            CellTemplate = CreateStatusTemplate()
        };

        grid.Columns[index] = statusColumn;
    }

    private DataTemplate CreateStatusTemplate()
    {
        // Each cell is built as a horizontal panel holding a 16x16 icon followed by the status
        // text.
        var template = new DataTemplate();
        var stackPanelFactory = new FrameworkElementFactory(typeof(StackPanel));
        stackPanelFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

        var imageFactory = new FrameworkElementFactory(typeof(SelmerelDynamicImage));
        imageFactory.SetValue(WidthProperty, 16.0);
        imageFactory.SetValue(HeightProperty, 16.0);

        var imageStyle = new Style(typeof(SelmerelDynamicImage));
        // The trigger bindings read Row.ItemArray[2], the third value of the row, whatever index
        // the status column sits at. A value matching none of the four triggers leaves the icon
        // without a source and the text in its default colour.
        imageStyle.Triggers.Add(new DataTrigger
        {
            Binding = new Binding("Row.ItemArray[2]"),
            Value = _NotProcessed,
            Setters = { new Setter(Image.SourceProperty, GetImage(Localizable.Images.gridRowIconFailed_Image)) }
        });

        imageStyle.Triggers.Add(new DataTrigger
        {
            Binding = new Binding("Row.ItemArray[2]"),
            Value = _ProcessedSuccessfully,
            Setters = { new Setter(Image.SourceProperty, GetImage(Localizable.Images.gridRowIconSuccess_Image)) }
        });

        imageStyle.Triggers.Add(new DataTrigger
        {
            Binding = new Binding("Row.ItemArray[2]"),
            Value = _ProcessedWithWarnings,
            Setters =
                { new Setter(Image.SourceProperty, GetImage(Localizable.Images.gridRowIconWarning_Image)) }
        });
        imageStyle.Triggers.Add(new DataTrigger
        {
            Binding = new Binding("Row.ItemArray[2]"),
            Value = _Skipped,
            Setters =
                { new Setter(Image.SourceProperty, GetImage(Localizable.Images.gridRowIconSkipped_Image)) }
        });

        imageFactory.SetValue(StyleProperty, imageStyle);

        var textBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
        // The text shows the raw status value, such as "Errors" or "Skipped".
        textBlockFactory.SetBinding(TextBlock.TextProperty, new Binding("Row.ItemArray[2]"));

        var textStyle = new Style(typeof(TextBlock));
        textStyle.Triggers.Add(new DataTrigger
        {
            Binding = new Binding("Row.ItemArray[2]"),
            Value = _NotProcessed,
            Setters = { new Setter(TextBlock.ForegroundProperty, Brushes.Red) }
        });

        textStyle.Triggers.Add(new DataTrigger
        {
            Binding = new Binding("Row.ItemArray[2]"),
            Value = _ProcessedSuccessfully,
            Setters = { new Setter(TextBlock.ForegroundProperty, Brushes.Green) }
        });

        textStyle.Triggers.Add(new DataTrigger
        {
            Binding = new Binding("Row.ItemArray[2]"),
            Value = _ProcessedWithWarnings,
            Setters = { new Setter(TextBlock.ForegroundProperty, Brushes.Orange) }
        });
        textStyle.Triggers.Add(new DataTrigger
        {
            Binding = new Binding("Row.ItemArray[2]"),
            Value = _Skipped,
            Setters = { new Setter(TextBlock.ForegroundProperty, Brushes.Blue) }
        });

        textBlockFactory.SetValue(StyleProperty, textStyle);
        // The 5-unit left margin separates the text from the icon.
        textBlockFactory.SetValue(MarginProperty, new Thickness(5, 0, 0, 0));

        stackPanelFactory.AppendChild(imageFactory);
        stackPanelFactory.AppendChild(textBlockFactory);
        template.VisualTree = stackPanelFactory;

        return template;
    }

    private ImageSource GetImage(string imageKey)
    {
        return IconManager.GetImage(imageKey);
    }

    private void AddColumn(DataGrid grid, int index, Column columnLayout)
    {
        grid.Columns[index].Header = columnLayout.Header;
        grid.Columns[index].Visibility = columnLayout.Hidden ? Visibility.Hidden : Visibility.Visible;

        // The derived cell style is attached before any underline replacement, and the bold and
        // italic setters are added to it afterward.
        var cellStyle = AddCellStyle(grid, index, columnLayout);

        if (columnLayout.CellAppearance.FontData.Underline)
        {
            // Underline in the layout font means the column is swapped for a clickable hyperlink
            // column.
            grid.Columns[index] = HyperLinkColumn(columnLayout);
        }

        if (columnLayout.CellAppearance.FontData.Bold)
        {
            cellStyle?.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeights.Bold));
        }

        if (columnLayout.CellAppearance.FontData.Italic)
        {
            cellStyle?.Setters.Add(new Setter(TextBlock.FontStyleProperty, FontStyles.Italic));
        }
    }

    private Style AddCellStyle(DataGrid grid, int index, Column columnLayout)
    {
        // Returns null when the index is out of range, which is why AddColumn uses
        // null-conditional calls on the result.
        if (grid == null || grid.Columns.Count <= index)
        {
            return null;
        }

        var baseStyle = grid.Columns[index].CellStyle;
        // Basing the new style on the existing one keeps its setters while allowing more to be
        // added.
        var modifyingStyle = new Style(typeof(DataGridCell), baseStyle);
        grid.Columns[index].CellStyle = modifyingStyle;
        return modifyingStyle;
    }

    private DataGridTemplateColumn HyperLinkColumn(Column columnLayout)
    {
        var dataGridHyperLinkColumn = new DataGridTemplateColumn
        {
            Header = columnLayout.Header, CellTemplate = new DataTemplate()
        };

        var textBlock = new FrameworkElementFactory(typeof(TextBlock));
        var hyperlink = new FrameworkElementFactory(typeof(Hyperlink));

        hyperlink.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(Clicked));
        // The link text is the column header, so every row shows the same text rather than its
        // cell value.
        var linkRun = new FrameworkElementFactory(typeof(TextBlock))
        {
            Text = columnLayout.Header
        };

        hyperlink.AppendChild(linkRun);
        textBlock.AppendChild(hyperlink);
        dataGridHyperLinkColumn.CellTemplate.VisualTree = textBlock;
        return dataGridHyperLinkColumn;
    }

    private void Clicked(object sender, RoutedEventArgs e)
    {
        // Forwards the Hyperlink as sender, then marks the event handled so it does not continue
        // bubbling to outer elements.
        ViewRecordClicked?.Invoke(sender, e);
        e.Handled = true;
    }

    /// <summary>
    /// The empty override means the base row-loading logic does not run for this grid.
    /// </summary>
    protected override void selmerelDataGridWpf_LoadingRow(object sender, DataGridRowEventArgs e)
    {
    }

    /// <summary>
    /// Searches the visual tree depth-first below parent (not parent itself) and returns the first
    /// element of type childItem, or null if there is none.
    /// </summary>
    public static childItem GetVisualChild<childItem>(DependencyObject parent) where childItem : DependencyObject
    {
        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            switch (child)
            {
                case childItem item:
                    return item;
                default:
                    var grandChild = GetVisualChild<childItem>(child);
                    if (grandChild != null)
                    {
                        return grandChild;
                    }

                    break;
            }
        }

        return null;
    }

    #endregion methods
}
