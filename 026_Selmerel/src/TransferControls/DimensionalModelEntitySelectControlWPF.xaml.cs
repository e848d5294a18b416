/*
 * Shows the data model's entity tables in a filterable, checkable grid where each row can be
 * marked Dimension, Fact or AutoDetect, and turns those marks into per-entity builder options.
 * Setting Entities rebuilds the rows from scratch. Checkbox clicks keep the three marks mutually
 * exclusive, and a row counts as selected when any mark is set. An extra button raises
 * ButtonClicked, and suggested types can be applied through AutoSelectEntitiesWithAi.
 * GetEntityOptions pairs rows with Entities by position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public class DimensionalModelEntitySelectControlWpf : GridViewWithFilterWpf<EntitySelectViewModel>
{
    public event EventHandler ButtonClicked;

    public string[] GetSelectedEntities()
    {
        // Only rows whose IsChecked flag is set contribute their names.
        var selected = CheckedItems.Where(row => row.IsChecked);
        return selected.Select(row => row.Name).ToArray();
    }

    public bool IsFactMarked
    {
        // Looks at every row's Fact flag, whether or not the row is checked; returns false when
        // Items is null.
        get { return Items?.Any(row => row.Fact) ?? false; }
    }

    /// <summary>
    /// Holds only actions whose ItemData is a DataModelItemDataEntityTable, so later code can cast
    /// ItemData without checking.
    /// </summary>
    private List<FlowDocumentItemAction> _entities;
    private const string GroupBoxHeader = "Select Fact(s) and Dimension(s)";

    public List<FlowDocumentItemAction> Entities
    {
        get { return _entities; }
        set
        {
            // Filtering here is what keeps those casts valid. Every assignment rebuilds Items,
            // which discards any marks the user already set.
            _entities = value.Where(action => action.ItemData is DataModelItemDataEntityTable).ToList();
            RefreshView();
        }
    }

    public DimensionalModelEntitySelectControlWpf()
    {
        IsCheckable = true;
        SetGroupBoxHeader(GroupBoxHeader);
        AddAiSearchButton();
    }

    private void AddAiSearchButton()
    {
        // If the grid content is not a Grid, no button is added and ButtonClicked is never raised.
        if (MultiSelectGrid.Content is not Grid grid)
            return;

        var inferButton = new Button
        {
            Content = Localizable.Strings.AISelect,
            Name = "inferButton",
            Width = 80,
            Height = 22,
            Margin = new Thickness(0, 2, 2, 0),
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center
        };
        
        // The event carries no data; a listener has to gather suggestions itself and pass them to
        // AutoSelectEntitiesWithAi.
        inferButton.Click += (_, _) => ButtonClicked?.Invoke(this, EventArgs.Empty);

        grid.Children.Add(inferButton);

        if (grid.FindName("searchTextBox") is not SearchTextBoxWPF searchTextBox)
            return;

        // The right margin is widened to the button width plus 5 (80 + 5 = 85) so the search box
        // stops short of the right-aligned button.
        searchTextBox.Margin = new Thickness(
            searchTextBox.Margin.Left,
            searchTextBox.Margin.Top, 
            inferButton.Width + 5,
            searchTextBox.Margin.Bottom
        );
    }

    /// <summary>
    /// Click handler for every mark checkbox, dispatched by the column header stored in Tag.
    /// Example: clicking Fact on a row marked Dimension gives Fact true, Dimension and AutoDetect
    /// false, and IsChecked true. Unchecking a row's only mark leaves every flag false, so the row
    /// becomes unselected.
    /// </summary>
    private void UpdateSelections(object sender, RoutedEventArgs e)
    {
        var checkBox = sender as CheckBox; 
        if (checkBox?.DataContext is EntitySelectViewModel row)
        {
            // This value is provisional; it is recomputed from the three marks at the end of the
            // method.
            row.IsChecked = checkBox.IsChecked ?? false;
            if (e.Source is CheckBox innerCheckBox)
            {
                // Tag holds the localized header text, so these comparisons must use the same
                // localized strings as GetCheckBoxColumn.
                if (innerCheckBox.Tag.ToString() == Localizable.Strings.Dimension)
                {
                    row.Dimension = checkBox.IsChecked ?? false;
                    if (row.Dimension)
                    {
                        row.Fact = !row.Dimension;
                        row.AutoDetect = !row.Dimension;
                    }

                }
                else if (innerCheckBox.Tag.ToString() == Localizable.Strings.Fact)
                {
                    row.Fact = checkBox.IsChecked ?? false;
                    if (row.Fact)
                    {
                        row.AutoDetect = !row.Fact;
                        row.Dimension = !row.Fact;
                    }
                }
                else if (innerCheckBox.Tag.ToString() == Localizable.Strings.AutoDetect)
                {
                    row.AutoDetect = checkBox.IsChecked ?? false;
                    if (row.AutoDetect)
                    {
                        row.Dimension = !row.AutoDetect;
                        row.Fact = !row.AutoDetect;
                    }
                }
            }
            row.IsChecked = row.Dimension || row.Fact || row.AutoDetect;
        }
    }
    
    protected override void SelectAllCheckBox_Click(object sender, RoutedEventArgs e)
    {
        // Runs over the filtered ItemsView only. Checking all turns unselected rows into
        // Dimensions and leaves selected rows unchanged. Unchecking all clears every mark on
        // selected rows and leaves unselected rows as they are.
        var isChecked = sender is CheckBox { IsChecked: true };

        foreach (EntitySelectViewModel row in ItemsView)
        {
            if (row.IsChecked && !isChecked)
            {
                row.Fact = row.AutoDetect = false;
            }

            row.Dimension = row.IsChecked ? isChecked && row.Dimension : isChecked || row.Dimension;
        }

        base.SelectAllCheckBox_Click(sender, e);
    }
    
    /// <summary>
    /// The name column is read-only, and each mark column is a template column built by
    /// GetCheckBoxColumn.
    /// </summary>
    protected override void BuildCustomColumns()
    {
        DataGrid.CanUserAddRows = false;
        DataGrid.RowHeight = 20;
        
        DataGrid.Columns.Add(new DataGridTextColumn
        {
            Header = Localizable.Strings.Name1,
            Binding = new Binding("Name"),
            Width = new DataGridLength(1, DataGridLengthUnitType.Star),
            IsReadOnly = true,
        });
        
        // Each header string also becomes the checkbox Tag, which UpdateSelections matches
        // against.
        DataGrid.Columns.Add(GetCheckBoxColumn(Localizable.Strings.Dimension, "Dimension"));
        DataGrid.Columns.Add(GetCheckBoxColumn(Localizable.Strings.Fact, "Fact"));
        DataGrid.Columns.Add(GetCheckBoxColumn(Localizable.Strings.AutoDetect, "AutoDetect"));
    }

    protected override void ItemCheckChanged(object sender, RoutedEventArgs e)
    {
        if (sender is not CheckBox { DataContext: EntitySelectViewModel row } checkBox) return;
        // A row-level check change from the base grid sets or clears only the Dimension mark.
        row.Dimension = checkBox.IsChecked ?? false;
    }
    
    private DataGridTemplateColumn GetCheckBoxColumn(string header, string bindingPath)
    {
        var checkboxFactory = new FrameworkElementFactory(typeof(CheckBox));
        // A TwoWay binding with the PropertyChanged trigger writes each toggle back to the row
        // flag immediately.
        checkboxFactory.SetBinding(ToggleButton.IsCheckedProperty, new Binding(bindingPath)
        {
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        
        checkboxFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
        checkboxFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
        checkboxFactory.SetValue(TagProperty, header);
        checkboxFactory.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(UpdateSelections));

        return new DataGridTemplateColumn
        {
            Header = header,
            CellTemplate = new DataTemplate { VisualTree = checkboxFactory }
        };
    }

    protected override void RefreshView()
    {
        // Requires Entities to have been set first, because the rows are built from _entities.
        Items = GetEntityViewModel();
    }

    /// <summary>
    /// Rows are matched by exact name, and the first suggestion wins. Rows with no matching
    /// suggestion are left untouched. A matched row becomes checked even when its suggested type is
    /// neither Dimension nor Fact, and its AutoDetect flag is not changed.
    /// </summary>
    public void AutoSelectEntitiesWithAi(List<DimModelEntity> entities)
    {
        foreach (var item in Items)
        {
            var factDimEntity = entities.FirstOrDefault(e => e.Name == item.Name);

            if (factDimEntity == null) continue;

            item.Dimension = factDimEntity.Type == DataModelEntityType.Dimension;
            item.Fact = factDimEntity.Type == DataModelEntityType.Fact;
            item.IsChecked = true;
        }
    }
    
    private ObservableCollection<EntitySelectViewModel> GetEntityViewModel()
    {
        // The initial marks come from the existing entity type. AutoDetect and IsChecked start at
        // their defaults.
        return new ObservableCollection<EntitySelectViewModel>(_entities.Select(entity => new
            EntitySelectViewModel
            {
                Name = ((DataModelItemDataEntityTable)entity.ItemData).Name,
                Dimension = ((DataModelItemDataEntityTable)entity.ItemData).EntityType ==
                            DataModelEntityType.Dimension,
                Fact = ((DataModelItemDataEntityTable)entity.ItemData).EntityType == DataModelEntityType.Fact,
            }));
    }

    private DimensionModelBuilderEntityOptions CreateEntityOptions(EntitySelectViewModel updatedGridEntity,
        FlowDocumentItemAction originalGridEntity)
    {
        var originalGridEntityType = ((DataModelItemDataEntityTable)originalGridEntity.ItemData).EntityType;
        var options = new DimensionModelBuilderEntityOptions
        {
            EntityType = originalGridEntityType,
            EntityOptionType = DimensionModelBuilderEntityOptionType.NoChange,
            Name = originalGridEntity.Name,
        };

        // An unchecked row always yields NoChange, whatever its marks.
        if (!updatedGridEntity.IsChecked)
        {
            return options;
        }

        // A checked row that is already a Dimension or Fact, or is marked only AutoDetect, falls
        // through to Default.
        if (updatedGridEntity.Dimension && originalGridEntityType != DataModelEntityType.Dimension)
        {
            options.EntityOptionType = DimensionModelBuilderEntityOptionType.SetToDimension;
        }
        else if (updatedGridEntity.Fact && originalGridEntityType != DataModelEntityType.Fact)
        {
            options.EntityOptionType = DimensionModelBuilderEntityOptionType.SetToFact;
        }
        else
        {
            options.EntityOptionType = DimensionModelBuilderEntityOptionType.Default;
        }
        
        return options;
    }

    public NamedObjectList<DimensionModelBuilderEntityOptions> GetEntityOptions()
    {
        var options = new NamedObjectList<DimensionModelBuilderEntityOptions>();

        // Row i is paired with Entities[i], which relies on Items keeping the order
        // GetEntityViewModel built them in.
        var updatedGridEntities = Items.ToList();
        for (var i = 0; i < Entities.Count; i++)
        {
            var entityOption = CreateEntityOptions(updatedGridEntities[i], Entities[i]);
            options[Entities[i].Name] = entityOption;
        }

        return options;
    }

    
    protected override bool FilterItems(object obj)
    {
        // A row passes when the search term is blank or is a case-insensitive prefix of its name;
        // for example, "cust" matches "Customer".
        return obj is EntitySelectViewModel viewModel && 
               (string.IsNullOrWhiteSpace(SearchTerm) || viewModel.Name.StartsWith(SearchTerm, StringComparison.OrdinalIgnoreCase));
    }
}
