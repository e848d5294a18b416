/*
 * Shows a checkbox grid of the aggregate wizard items that feed the fact table edited by a
 * DataflowItemDataFactLoad, and lets the user tick them and filter them by name. Setting Action
 * reads the data model and pairs each matching aggregate with whether its name is already in
 * AggregatesToFill. It hands the pairs to Entities, which copies them into an observable
 * collection bound to the grid and keeps the default collection view for the search filter. A
 * label replaces the grid when there are no rows, and GetSelectedItemsList reports the ticked
 * names.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using static Selmerel.DataTransfer.DataModelItemEntityAggregateFactSupport;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public partial class MultiSelectEntityControlWpf : BaseDataFlowItemEditorControlWPF
{
    private const string ColEntity = "Aggregate Name";
    /// <summary>
    /// Pixel width of the checkbox column built in BuildGrid.
    /// </summary>
    private const int ColumnWidth = 30;

    /// <summary>
    /// The delayed search handler skips filtering while this is true and clears it after every
    /// event.
    /// </summary>
    private bool _isEnterPressed;
    
    private IEnumerable<(DataModelItemDataEntityTable item, bool isSelected)>? _entities;
    /// <summary>
    /// Default view over the grid's items, captured by the Entities setter; ApplyFilter does
    /// nothing until it is set.
    /// </summary>
    private ICollectionView? _collectionView;

    private readonly ObservableCollection<EntitySelection> _entitySelections = new ();
    
    private DataflowItemDataFactLoad AggregateTable => (DataflowItemDataFactLoad)Action;

    public IEnumerable<string> GetSelectedItemsList()
    {
        return _entitySelections
            .Where(e => e.IsSelected)
            .Select(e => e.Name);
    }

    public void HideSearchBox()
    {
        searchTextBox.Visibility = Visibility.Collapsed;
    }

    public override IFlowItemData? Action
    {
        get => base.Action;
        set
        {
            base.Action = value;
            // Any other item type stays assigned to the base but leaves the grid as it was.
            if (value is not DataflowItemDataFactLoad aggregateTable)
            {
                return;
            }

            var dataModelInfo = aggregateTable.DbInfo.GetDataModelInfo();

            RefreshGrid(dataModelInfo);
        }
    }

    public MultiSelectEntityControlWpf()
    {
        InitializeComponent();

        BuildGrid();

        SetEmptyGridLayout(0);

        searchTextBox.DelayedTextChanged += searchTextBox_DelayedTextChanged;
    }

    private void RefreshGrid(IDataModelInfo model)
    {
        if (model is not DataModelInfo dataModelInfo)
        {
            return;
        }

        var tables = BuildAggregateSelectionStructure(dataModelInfo);
        Entities = tables;
    }

    private IEnumerable<(DataModelItemDataEntityTable item, bool isSelected)> BuildAggregateSelectionStructure(DataModelInfo dmi)
    {
        IEnumerable<DataModelItemDataEntityTable> aggregateEntities = GetAggregateEntities(dmi);
        var aggregatesToFillTables = AggregateTable.AggregatesToFill;
        
        // The pairing is lazy: each entity's name is compared case-sensitively with the entries of
        // AggregatesToFill only when Entities enumerates it. With AggregatesToFill holding
        // "SalesAgg", the entities "SalesAgg" and "CostAgg" become (SalesAgg, true) and (CostAgg,
        // false).
        return aggregateEntities.Select(entity => (entity, aggregatesToFillTables.Any(name => entity.Name == name)));
    }

    private IEnumerable<DataModelItemAggregateWizard> GetAggregateEntities(IHasDataModelDocument dmi)
    {
        var document = dmi.ModelDocument;

        // Keeps actions whose item is an aggregate wizard whose selected fact has the same name as
        // this fact load's ActionName; ToList fixes the result so the actions are scanned once.
        var aggregateFacts = dmi.ModelDocument.Actions
            .Where(x => 
            {
                return x.ItemData is DataModelItemAggregateWizard aggregator &&
                       aggregator.GetSelectedFact(document).Name == AggregateTable.TableInfo.ActionName;
            })
            .Select(a => a.ItemData)
            .Cast<DataModelItemAggregateWizard>()
            .ToList();

        return aggregateFacts;
    }

    public IEnumerable<(DataModelItemDataEntityTable item, bool isSelected)> Entities
    {
        // Returns an empty collection, not null, until the first assignment.
        get => _entities ?? [];
        set
        {
            _entities = value;

            // Old rows are dropped so that reassigning replaces them rather than appending to
            // them.
            if (_entitySelections.Any())
            {
                _entitySelections.Clear();
            }

            _entities.ForEach(e =>
                                  _entitySelections.Add(new EntitySelection
                                  {
                                      Name = e.item.Name,
                                      IsSelected = e.isSelected
                                  })
                             );

            gridEntities.ItemsSource = _entitySelections;
            // The grid's default view for the collection is kept so that ApplyFilter can set its
            // Filter.
            _collectionView = CollectionViewSource.GetDefaultView(gridEntities.ItemsSource);

            SetEmptyGridLayout(gridEntities.ItemsSource.GetCount());
        }
    }

    private void BuildGrid()
    {
        gridEntities.AutoGenerateColumns = false;

        // Column 0 is the checkbox bound to IsSelected and column 1 is the name; the indexes below
        // rely on this order.
        gridEntities.AddCheckBoxColumn("", nameof(EntitySelection.IsSelected));
        gridEntities.AddTextColumn(ColEntity, nameof(EntitySelection.Name));

        gridEntities.Columns[0].Width = ColumnWidth;
        gridEntities.Columns[1].IsReadOnly = true;
        // Star width lets the name column take all the remaining width.
        gridEntities.Columns[1].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
    }

    /// <summary>
    /// Adaptivity changes.
    /// </summary>
    /// <param name="rowCount">Row count from grid.</param>
    private void SetEmptyGridLayout(int rowCount)
    {
        // Null entities or zero rows show the "no records" message in place of the grid.
        if (_entities == null || rowCount == 0)
        {
            lblEmptyGrid.Visibility = Visibility.Visible;
            gridEntities.Visibility = Visibility.Collapsed;
            lblEmptyGrid.Content = Messages.NoRecordsFound.Text;
        }
        else
        {
            lblEmptyGrid.Visibility = Visibility.Collapsed;
            gridEntities.Visibility = Visibility.Visible;
            lblEmptyGrid.Content = string.Empty;
        }
    }
    
    private void searchTextBox_DelayedTextChanged(object? sender, EventArgs e)
    {
        if (!_isEnterPressed)
        {
            ApplySearchFilter();
            SetEmptyGridLayout(gridEntities.ItemsSource.GetCount());
        }

        _isEnterPressed = false;
    }
    
    private void ApplySearchFilter()
    {
        string filterText = GetSearchFilter();

        ApplyFilter(filterText);
    }

    private void ApplyFilter(string filterText)
    {
        if (_collectionView == null)
        {
            return;
        }

        // The lambda captures filterText, so each call replaces the previous filter. Empty text
        // shows all rows; otherwise a row stays when its name contains the text, ignoring case, so
        // "sal" keeps "SalesAgg".
        _collectionView.Filter = item =>
        {
            if (string.IsNullOrEmpty(filterText))
                return true;

            if (item is EntitySelection newViewItem)
            {
                return newViewItem.Name.Contains(filterText, StringComparison.OrdinalIgnoreCase);
            }

            return false;
        };
    }

    private string GetSearchFilter()
    {
        // Null or empty text becomes an empty string; other text is passed on untrimmed, so spaces
        // take part in the match.
        if (string.IsNullOrEmpty(searchTextBox.Text))
        {
            return string.Empty;
        }

        return searchTextBox.Text;
    }
}

/// <summary>
/// Grid row for one aggregate; its init-only properties raise PropertyChanged only when the
/// assigned value differs from the current one.
/// </summary>
internal sealed class EntitySelection : INotifyPropertyChanged
{
    private bool _isSelected;
    private string _name = string.Empty;

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public bool IsSelected
    {
        get => _isSelected;
        init
        {
            if (_isSelected == value) return;
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }
    }

    public string Name
    {
        get => _name;
        init
        {
            if (_name == value) return;
            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }
}
