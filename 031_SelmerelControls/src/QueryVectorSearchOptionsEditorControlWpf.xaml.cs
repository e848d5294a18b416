/*
 * Edits the vector search options of a query-vector-database dataflow item through checkboxes, a
 * re-ranking method combo and a grid of search fields. RefreshView pushes the stored options into
 * the controls and rebuilds the grid from a copy of the field list, setting _modifiedByRefresh so
 * the change handlers ignore these programmatic updates. Grid rows are the stored field objects,
 * but which fields the list holds is written back only on Unloaded, when rows without a field name
 * are dropped. Search method choices depend on each row's chosen vector field. Re-ranking is
 * enabled only with more than one field, and the weights must total at most 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Windows.Controls.Editors.Interop.DataGrid;
using QuaneniaSoftware.Windows.Controls.Scheduling;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for QueryVectorSearchOptionsEditorControlWpf.xaml.
/// </summary>
public partial class QueryVectorSearchOptionsEditorControlWpf : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Set while RefreshView or a search-method refresh is writing to controls, so the
    /// selection-change and cell-edit handlers return early instead of treating those writes as
    /// user edits.
    /// </summary>
    private bool _modifiedByRefresh;
    /// <summary>
    /// Rows shown in the grid. FillSearchGrid replaces this collection with a fresh copy of
    /// SearchOptions.SearchFields, and UpdateCurrentInstanceFields writes its rows back.
    /// </summary>
    private ObservableCollection<VectorSearchField> _searchFieldsCollection = new();    
    
    /// <summary>
    /// These header titles double as column keys: GetColumn and the header check in the combo
    /// handler find columns by these strings, so each must stay distinct.
    /// </summary>
    private readonly string _gridHeaderSearchField = Localizable.Controls.QuerySearchOptionsControl_SearchField_GridColumn;
    private readonly string _gridHeaderSearchMethod = Localizable.Controls.QuerySearchOptionsControl_SearchMethod_GridColumn;
    private readonly string _gridHeaderMatchThreshold = Localizable.Controls.QuerySearchOptionsControl_MatchThreshold_GridColumn;
    private readonly string _gridHeaderWeightColumn = Localizable.Controls.QuerySearchOptionsControl_Weight_GridColumn;
    private readonly string _gridHeaderFilterClauseColumn = Localizable.Controls.QuerySearchOptionsControl_FilterClause_GridColumn;
    public QueryVectorSearchOptionsEditorControlWpf()
    {
        InitializeComponent();
        Loaded += QueryVectorSearchOptionsEditorControlWpf_Loaded;
    }

    private void QueryVectorSearchOptionsEditorControlWpf_Loaded(object sender, RoutedEventArgs e)
    {
        FilterVectorsCheckBox.Click += (_, _) => { SetFilterColumnVisibility(); };
        ReRankResultsCheckBox.Click += ReRankResultsCheckBox_Click;
        ReRankingMethodEnumCombo.SelectionChanged += ReRankingMethodEnumCombo_SelectionChanged;
        // LoadingRow validates every row as it is generated, so a row with no field chosen shows
        // its error at once rather than only after an edit.
        SearchFieldsGrid.CellEditEnding += SearchFieldsGrid_CellEditEnding;
        SearchFieldsGrid.LoadingRow += (_, rowEventArgs) =>
        {
            ValidateRow(rowEventArgs.Row);
        };
        SearchFieldsGrid.ComboBoxSelectionChanged += SearchFieldsGrid_ComboBoxSelectionChanged;
        _searchFieldsCollection.CollectionChanged += _searchFieldsCollection_CollectionChanged;
        Unloaded += QueryVectorSearchOptionsEditorControlWpf_Unloaded;
        
    }

    private void QueryVectorSearchOptionsEditorControlWpf_Unloaded(object sender, RoutedEventArgs e)
    {
        // The grid rows are committed to SearchOptions before the handlers are detached.
        UpdateCurrentInstanceFields();

        FilterVectorsCheckBox.Click -= (_, _) => { SetFilterColumnVisibility(); };
        ReRankResultsCheckBox.Click -= ReRankResultsCheckBox_Click;
        ReRankingMethodEnumCombo.SelectionChanged -= ReRankingMethodEnumCombo_SelectionChanged;
        SearchFieldsGrid.CellEditEnding -= SearchFieldsGrid_CellEditEnding;
        SearchFieldsGrid.LoadingRow -= (_, rowEventArgs) =>
        {
            ValidateRow(rowEventArgs.Row);
        };
        SearchFieldsGrid.ComboBoxSelectionChanged -= SearchFieldsGrid_ComboBoxSelectionChanged;
        _searchFieldsCollection.CollectionChanged -= _searchFieldsCollection_CollectionChanged;
    }

    private void ReRankResultsCheckBox_Click(object sender, RoutedEventArgs e)
    {
        SetWeightColumnVisibility();
        ValidateReRankWeight();
    }

    private void _searchFieldsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Adding or removing a row changes both the weight total and whether re-ranking is
        // possible, so both are re-evaluated.
        ValidateReRankWeight();
        ToggleReRankState();
    }

    private void SearchFieldsGrid_ComboBoxSelectionChanged(object sender, ComboSelectionEventArgs e)
    {
        if (_modifiedByRefresh)
            return;

        // Setting the combo's selection below may raise selection events again; the flag makes
        // such nested calls return at once.
        _modifiedByRefresh = true;

        // Only a change in the search field column refreshes the row's method choices, because the
        // allowed methods depend on that field's data type.
        if (SearchFieldsGrid.CurrentColumn?.Header is ColumnHeaderWithTag { Title: var _ } header
            && header.Title == _gridHeaderSearchField)
        {
            UpdateSearchMethodItemsSource(SearchFieldsGrid.SelectedRow);
        }

        _modifiedByRefresh = false;
    }

    private void ReRankingMethodEnumCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_modifiedByRefresh)
            return;
        
        // The re-ranking method is written straight to SearchOptions on each user change rather
        // than being committed on Unloaded.
        SearchOptions.ReRankingMethod = (RankingMethod)ReRankingMethodEnumCombo.CurrentEnumValue;
    }

    private void SearchFieldsGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
        if (_modifiedByRefresh)
            return;

        ValidateRow(e.Row);
        ValidateReRankWeight();
    }

    public DataflowItemDataQueryVectorDatabase ItemData => (DataflowItemDataQueryVectorDatabase)base.Action;

    public VectorSearchOptions SearchOptions => ItemData.VectorSearchOptions;

    protected override void RefreshView()
    {
        _modifiedByRefresh = true;
        // Making SearchOptions the DataContext lets the XAML bindings read and write the options
        // directly.
        DataContext = SearchOptions;
        ReRankingMethodEnumCombo.EnumType = typeof(RankingMethod);
        ReRankingMethodEnumCombo.CurrentEnumValue = SearchOptions.ReRankingMethod;
        ReRankResultsCheckBox.IsChecked = SearchOptions.ReRankResults;
        FilterVectorsCheckBox.IsChecked = SearchOptions.FilterVectorResults;
        // The grid is built before the visibility setters run, because they look columns up by
        // header and do nothing if a column is missing.
        ConfigureSearchFieldGrid();
        SetWeightColumnVisibility();
        SetFilterColumnVisibility();
        _modifiedByRefresh = false;
    }

    private void ConfigureSearchFieldGrid()
    {
        BuildSearchGrid();
        FillSearchGrid();
        // Runs after the fill so that the weight header and the re-rank enabled state reflect the
        // weights and row count that were just loaded.
        ValidateReRankWeight();
        ToggleReRankState();
    }

    private static void ValidateRow(DataGridRow row)
    {
        // Items that are not a VectorSearchField, such as the grid's new-item placeholder, get no
        // validation.
        if (row.Item is not VectorSearchField field)
            return;

        // Writing an empty string clears an earlier error once a field name has been chosen.
        row.SetRowErrorMessage(
            string.IsNullOrWhiteSpace(field.VectorFieldName)
                ? Localizable.Messages.ErrorSelectAValidVectorSearchField.Text
                : string.Empty);

    }

    private void ToggleReRankState()
    {
        // Re-ranking needs more than one field. With 0 or 1 rows, the method section and the
        // checkbox are disabled. With 2 rows, both are enabled.
        var hierarchicalSearch = _searchFieldsCollection.Count() > 1;

        // Disabling the checkbox also hides the weight column, since SetWeightColumnVisibility
        // requires IsEnabled.
        ReRankMethodSection.IsEnabled = ReRankResultsCheckBox.IsEnabled = hierarchicalSearch;

        SetWeightColumnVisibility();
    }

    private void ValidateReRankWeight()
    {
        // With re-ranking off, nothing is checked and the header keeps whichever template it last
        // had.
        if (!SearchOptions.ReRankResults)
            return;

        var weightColumn = SearchFieldsGrid.GetColumn(_gridHeaderWeightColumn);
        // Example: weights 0.6 and 0.5 sum to 1.1, which is above 1, so the header gets the error
        // template and tooltip. Weights 0.5 and 0.5 sum to exactly 1.0 and stay normal.
        double totalWeight = _searchFieldsCollection.Sum(field => field.Weight);
        weightColumn.HeaderTemplate = (DataTemplate)FindResource(totalWeight > 1 ? "ErrorHeaderTemplate" : "NormalHeaderTemplate");
        
        //showing tool tip on invalid template is not possible with default behavior. Running with Render priority
        //invokes operation after arranging
        Dispatcher.BeginInvoke(() =>
        {
                var headerPrimitive = SearchFieldsGrid.FindVisualChildren<DataGridColumnHeader>()
                    .FirstOrDefault(h => h.Column == weightColumn);
                // If the header has not been generated in the visual tree yet, the tooltip step is
                // simply skipped.
                if (headerPrimitive == null)
                {
                    return;   
                }
                // Set the tooltip on the Border (ContentPresenter attaches its own tooltip)
                headerPrimitive.FindFirstVisualChild<Border>()
                    ?.SetCurrentValue(ToolTipProperty, totalWeight > 1 ? Localizable.Messages.CombinedWeightOfAllFieldsCannotBeGreaterThanOne.Text : null);
        }, System.Windows.Threading.DispatcherPriority.Render);
    }

    private List<DbLayoutField> GetInputVectorField()
    {
        var inputVectorFields = new List<DbLayoutField>();

        // Without inbound metadata or layout fields, no field names and therefore no search
        // methods are offered.
        if (ItemData?.InboundMeta == null || ItemData.Layout?.Fields == null)
        {
            return [];
        }

        // A provider without vector support also yields an empty list, even when the layout has
        // vector-typed fields.
        if (ItemData.DbInfo?.GetProvider()?.ProviderType.IsVectorSupport() != true)
        {
            return [];
        }

        // Cast throws if any layout entry is not a DbLayoutField. Only fields whose data type is a
        // vector type are kept.
        inputVectorFields.AddRange(ItemData.Layout.Fields
            .Cast<DbLayoutField>()
            .Where(field => field.DataType.IsVectorType()));

        return inputVectorFields;
    }

    private void BuildSearchGrid()
    {
        SearchFieldsGrid.Columns.Clear();

        // The field choices come from GetInputVectorField, read afresh each time the grid is
        // built, and the chosen name is bound to VectorFieldName.
        SearchFieldsGrid.AddComboBoxColumn(
            new ColumnHeaderWithTag(_gridHeaderSearchField),
            GetInputVectorField().Select(item => item.Name),
            nameof(VectorSearchField.VectorFieldName), isEditable: false);

        // The method combo has no fixed list. Each row's combo fills itself in
        // DynamicSearchMethodComboBox_Loaded, because the choices depend on that row's field.
        SearchFieldsGrid.AddDynamicComboBoxColumn(new ColumnHeaderWithTag(_gridHeaderSearchMethod),
            nameof(VectorSearchField.SearchMethod), DynamicSearchMethodComboBox_Loaded);

        // The threshold ranges from 0.1 to 1 and the weight from 0 to 1, both in steps of 0.1.
        SearchFieldsGrid.Columns.Add(new DataGridDoubleColumn
        {
            Header = _gridHeaderMatchThreshold,
            Binding = new Binding(nameof(VectorSearchField.MatchThreshold))
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            },
            SmallChange = 0.1,
            Minimum = 0.1,
            Maximum = 1,
            MaxWidth = 130
        });

        SearchFieldsGrid.Columns.Add(new DataGridDoubleColumn
        {
            Header = _gridHeaderWeightColumn,
            Binding = new Binding(nameof(VectorSearchField.Weight))
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            },
            SmallChange = 0.1,
            Minimum = 0,
            Maximum = 1,
            MaxWidth = 130
        });

        // The filter clause is edited as an expression checked by an interpreter built from the
        // item data and designer context. The column is shown only when FilterVectorsCheckBox is
        // checked.
        SearchFieldsGrid.AddExpressionColumn(_gridHeaderFilterClauseColumn,
            nameof(VectorSearchField.Expression),
            ItemData.CreateInterpreter(DesignerContext));
    }

    /// <summary>
    /// The collection is a new list, so adding or removing rows does not change
    /// SearchOptions.SearchFields until UpdateCurrentInstanceFields runs.
    /// </summary>
    private void FillSearchGrid() { _searchFieldsCollection = new ObservableCollection<VectorSearchField>(SearchOptions.SearchFields);
        SearchFieldsGrid.ItemsSource = _searchFieldsCollection;
    }

    private void UpdateCurrentInstanceFields()
    {
        var inputVectorFields = GetInputVectorField();
        
        // The stored list is rebuilt from the grid. Each kept row's LayoutField is looked up by
        // name and becomes null if that name is no longer a vector field of the layout.
        SearchOptions.SearchFields.Clear();
        
        foreach (VectorSearchField field in SearchFieldsGrid.ItemsSource)
        {
            if (string.IsNullOrWhiteSpace(field.VectorFieldName))
            {
                continue;
            }

            field.LayoutField = inputVectorFields.FirstOrDefault(layoutField => layoutField.Name == field.VectorFieldName);
            SearchOptions.SearchFields.Add(field);
        }
    }

    private void SetWeightColumnVisibility()
    {
        var weightColumn = SearchFieldsGrid.GetColumn(_gridHeaderWeightColumn);

        if (weightColumn is null)
        {
            return;
        }

        // Example: if the box is checked but only one row exists, the checkbox is disabled and the
        // column stays collapsed.
        weightColumn.Visibility = ReRankResultsCheckBox.IsChecked == true && ReRankResultsCheckBox.IsEnabled
            ? Visibility.Visible
            : Visibility.Collapsed;
    }

    private void SetFilterColumnVisibility()
    {
        var filterColumn = SearchFieldsGrid.GetColumn(_gridHeaderFilterClauseColumn);

        if (filterColumn is null)
        {
            return;
        }

        filterColumn.Visibility = FilterVectorsCheckBox.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
    }
    
    private void DynamicSearchMethodComboBox_Loaded(object sender, RoutedEventArgs e)
    {
        if (sender is not System.Windows.Controls.ComboBox comboBox)
            return;

        // Each method combo fills its own choices when it loads, using its DataContext row.
        UpdateSearchMethodItemsSource(comboBox);
    }

    /// <summary>
    /// Embedding columns are matched by a vector distance, text and tsvector columns by full-text
    /// search; a field not chosen yet offers no method.
    /// </summary>
    private IEnumerable<SearchMethod> GetFilteredSearchMethods(VectorSearchField field)
    {
        // The row's field name is matched against the current vector layout fields. An empty or
        // stale name finds nothing, which gives an empty method list.
        var layoutField = GetInputVectorField().FirstOrDefault(item => item.Name == field.VectorFieldName);
        if (layoutField == null)
            return [];

        return layoutField.DataType.IsEmbeddingVectorType()
            ? [SearchMethod.CosineSimilar, SearchMethod.L2Distance]
            : [SearchMethod.FTSSearch];
    }

    private void UpdateSearchMethodItemsSource(System.Windows.Controls.ComboBox comboBox)
    {
        if (comboBox?.DataContext is not VectorSearchField field)
            return;

        // Each method is wrapped with its description, so the combo can show text while selecting
        // by the enum value.
        comboBox.ItemsSource = GetFilteredSearchMethods(field)
            .Select(method => new SearchMethodDisplayItem
            {
                Method = method,
                DisplayName = method.GetDescription()
            });
        comboBox.DisplayMemberPath = nameof(SearchMethodDisplayItem.DisplayName);
        comboBox.SelectedValuePath = nameof(SearchMethodDisplayItem.Method);
        // Restores the saved method. If it is not among the choices, SelectedValue stays null and
        // the first entry is picked. Example: a row switched from an embedding field to a text
        // field with CosineSimilar saved ends up showing FTSSearch.
        comboBox.SelectedValue = field.SearchMethod;

        if (comboBox.SelectedValue == null)
            comboBox.SelectedIndex = 0;
    }

    private void UpdateSearchMethodItemsSource(DataGridRow row)
    {
        var comboBox = GetSearchMethodComboBox(row);

        if (comboBox is null) return;

        UpdateSearchMethodItemsSource(comboBox);
    }

    private System.Windows.Controls.ComboBox? GetSearchMethodComboBox(DataGridRow row)
    {
        // The combo is found by walking the row's visual tree: cells presenter, then the cell
        // container at the column's DisplayIndex, then the first ComboBox. It returns null when
        // the row's cells are not generated.
        var searchMethodColumn = SearchFieldsGrid.GetColumn(_gridHeaderSearchMethod);

        var cellsPresenter = row.FindFirstVisualChild<DataGridCellsPresenter>();

        if (cellsPresenter is null) return null;

        // Find the container corresponding to the column's display index
        var cellContainer = cellsPresenter.ItemContainerGenerator.ContainerFromIndex(searchMethodColumn.DisplayIndex);

        if (cellContainer is null) return null;

        // Now get the ComboBox inside that cell
        return cellContainer.FindFirstVisualChild<System.Windows.Controls.ComboBox>();
    }
    
    protected override void LocalizeStrings()
    {
        // The base strings are localized first, then this control's group box, labels and checkbox
        // texts.
        base.LocalizeStrings();

        SearchOptionsGroupBox.Header = Localizable.Controls.QuerySearchOptionsControl_SearchOptionsGroupBox_Header;
        MaxRetrieveTextBlock.Text = Localizable.Controls.QuerySearchOptionsControl_MaxRetrieveCount_Text;
        ReRankResultsCheckBox.Content = Localizable.Controls.QuerySearchOptionsControl_ReRankResultsCheckBox_Text;
        FilterVectorsCheckBox.Content = Localizable.Controls.QuerySearchOptionsControl_FilterVectors_Text;
        ReRankingMethodTextBlock.Text = Localizable.Controls.QuerySearchOptionsControl_ReRankingMethodTextBlock;
    }
    
}

/// <summary>
/// Pairs a search method with its display text. The combo shows DisplayName, while SelectedValue
/// maps back to Method.
/// </summary>
internal class SearchMethodDisplayItem
{
    public SearchMethod Method { get; set; }
    public string DisplayName { get; set; }
}
