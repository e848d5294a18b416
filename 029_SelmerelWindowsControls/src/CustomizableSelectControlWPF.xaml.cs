/*
 * Shows a list of selectable items as a checkbox grid whose text columns come from the public
 * string properties of the first item's type, found by reflection. Assigning Items runs
 * RefreshView, which collects those property names before the base refresh. The BuildGrid and
 * BindEntities overrides read the names to create the grid columns and a DataTable with Selected
 * and UniqueId columns. SelectedItems maps ticked rows back to items by UniqueId, and its setter
 * ticks the rows whose item is in the given set. Delegates are attached on Loaded and detached on
 * Unloaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls;

public partial class CustomizableSelectControlWPF
{
  private List<ISelectableItem> _items;
  /// <summary>
  /// Null until RefreshView first runs; StringPropertyNames throws while it is unset.
  /// </summary>
  private List<string> _stringPropertyNames;

  public List<ISelectableItem> Items
  {
    get => _items;
    set
    {
      _items = value;
      RefreshView();
    }
  }

  /// <summary>
  /// BuildGrid renders the column with this name as a checkbox header column and every other column
  /// as a text column.
  /// </summary>
  public const string SelectField = "SelectAll";

  public const string IdField = "Id";

  protected override void RefreshView()
  {
    // Only the first item's type is inspected, so the other items are expected to have the same
    // string properties. An empty or null list leaves itemType null, and the next line throws
    // ArgumentNullException.
    var itemType = Items?.FirstOrDefault()?.GetType();
    ArgumentNullException.ThrowIfNull(itemType, nameof(itemType));

    _stringPropertyNames =
      itemType
        .GetProperties()
        .Where(p => p.PropertyType == typeof(string))
        .Select(p => p.Name)
        .ToList();

    base.RefreshView();
  }

  public IEnumerable<ISelectableItem> SelectedItems
  {
    get
    {
      if (Items is null || View?.Table?.Rows is null)
        return Enumerable.Empty<ISelectableItem>();

      // Rows store UniqueId as a string, so it is parsed back to a Guid to find the item. Rows
      // whose id matches no item are dropped by the final null filter.
      return View.Table
        .Rows
        .Cast<DataRow>()
        .Where(row => (bool)row["Selected"])
        .Select(
          row =>
            Items.FirstOrDefault(item => item.UniqueId == Guid.Parse(row["UniqueId"].ToString() ?? string.Empty))
        )
        .Where(item => item is not null)!;
    }
    set
    {
      if (Items is null || View?.Table?.Rows is null || value is null)
        return;

      // The set uses the default equality for ISelectableItem, so the given items must compare
      // equal to entries in Items. Every row whose item is absent from the set is unticked, not
      // left as it was.
      var selectedItemsSet = new HashSet<ISelectableItem>(value);

      foreach (DataRow row in View.Table.Rows)
      {
        var itemId = row["UniqueId"]?.ToString();
        if (itemId is null)
          continue;

        // Matches on the Guid's string form, the same form CreateDataTableFromEntities stores. A
        // row with no matching item keeps its current value.
        var item = Items.FirstOrDefault(i => i.UniqueId.ToString() == itemId);
        if (item is not null)
        {
          row["Selected"] = selectedItemsSet.Contains(item);
        }
      }
    }
  }

  public List<string> StringPropertyNames =>
    _stringPropertyNames ?? throw new InvalidOperationException("StringPropertyNames is not set");

  public CustomizableSelectControlWPF()
  {
    InitializeComponent();

    SearchBox = searchBox;
    GridView = entitySelectGrid;

    ConfigureSearchBox();

    Loaded += DataModelEntitySelectControlWPF_Loaded;
    Unloaded += DataModelEntitySelectControlWPF_Unloaded;

    DataContext = this;
  }

  private void DataModelEntitySelectControlWPF_Unloaded(object sender, RoutedEventArgs e)
  {
    RemoveDelegates();
  }

  private void DataModelEntitySelectControlWPF_Loaded(object sender, RoutedEventArgs e)
  {
    AddDelegates();
  }

  protected override void BuildGrid()
  {
    entitySelectGrid.AutoGenerateColumns = false;
    GridView.Columns.Clear();

    // Define the columns
    var columns = new System.Collections.ObjectModel.ObservableCollection<ColumnData>
    {
      new ColumnData
      {
        Name = SelectField,
        HeaderText = string.Empty,
        ReadOnly = false,
        Width = 50,
        ValueType = typeof(bool),
        DataPropertyName = "Selected",
      },
      new ColumnData
      {
        Name = IdField,
        Visible = false,
        ReadOnly = true,
        DataPropertyName = "UniqueId",
        ValueType = typeof(Guid),
      },
    };

    foreach (var propertyName in StringPropertyNames)
    {
      columns.Add(
        new ColumnData
        {
          Name = propertyName,
          Visible = true,
          HeaderText = propertyName,
          ReadOnly = true,
          Width = 300,
          DataPropertyName = propertyName,
          ValueType = typeof(string),
        }
      );
    }

    // Add the columns to the grid
    foreach (var col in columns)
    {
      // The Selected column becomes a checkbox header column bound to its data property; the
      // hidden Id column and the string columns become text columns.
      var gridViewColumn = col.Name == SelectField
        ? GridView.CreateCheckBoxHeaderColumn(col.DataPropertyName)
        : GridView.CreateAdvancedTextBoxColumn(col);

      GridView.Columns.Add(gridViewColumn);
    }
  }

  protected override void BindEntities()
  {
    DataTable = CreateDataTableFromEntities(Items);
    View = DataTable.AsDataView();
    base.BindEntities();
  }

  /// <summary>
  /// Builds the table in the layout BuildGrid binds to: Selected, then UniqueId held as a string,
  /// then one string column per property name. A null list gives those columns with no rows.
  /// </summary>
  private DataTable CreateDataTableFromEntities(List<ISelectableItem> entityActions)
  {
    // Create a DataTable with columns
    var dataTable = new DataTable();
    dataTable.Columns.Add("Selected", typeof(bool));
    dataTable.Columns.Add("UniqueId", typeof(string));

    foreach (var propertyName in StringPropertyNames)
    {
      dataTable.Columns.Add(propertyName, typeof(string));
    }

    if (entityActions is null)
      return dataTable;

    // Add a row for each item
    foreach (var action in entityActions)
    {
      var row = dataTable.NewRow();
      row["Selected"] = action.Selected;
      row["UniqueId"] = action.UniqueId;

      foreach (var propertyName in StringPropertyNames)
      {
        // The property is looked up by name on each item's own runtime type; if that type lacks
        // it, the null-conditional call yields null.
        var propertyValue = action.GetType().GetProperty(propertyName)?.GetValue(action);
        row[propertyName] = propertyValue;
      }

      dataTable.Rows.Add(row);
    }

    return dataTable;
  }
}
