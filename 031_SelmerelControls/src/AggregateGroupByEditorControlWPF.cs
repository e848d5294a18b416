/*
 * Edits the group-by fields of an aggregate wizard step, using a grid where each row pairs a field
 * path with a role and a combo box that sets the date granularity. RefreshView builds the columns
 * from the selected fact's foreign keys and referenced tables, then fills rows from the wizard's
 * existing group-by layout. UpdateCurrentInstance writes the rows back by adding layout fields for
 * new paths and removing fields whose paths left the grid. CanMoveNext and CanMoveBack both run it
 * first, so changes are saved in either direction. _ModifiedByRefresh and _rowErrorDisplayed keep
 * the cell-edit handler from reacting to programmatic changes and to the edit that follows an
 * error box.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.IDE;
using System.Collections;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using Action = System.Action;

namespace Selmerel.Controls;

/// <summary>
///     Interaction logic for AggregateGroupByEditorControlWPF.xaml
/// </summary>
public partial class AggregateGroupByEditorControlWPF
{
    /// <summary>
    /// Column headers: the field column uses the Field text and the aggregate column uses the Role
    /// text.
    /// </summary>
    private readonly string _fieldName = Localizable.Strings.Field;
    private readonly string _sortOrder = Localizable.Strings.Role;
    /// <summary>
    /// Set when an error box is shown during an edit, so the next cell-edit-ending event is
    /// swallowed once and the flag is cleared.
    /// </summary>
    private bool _rowErrorDisplayed;

    public AggregateGroupByEditorControlWPF()
    {
        InitializeComponent();

        dataGridView.CanUserAddRows = true;
        dataGridView.CanUserDeleteRows = true;

        // Items are date dimensions; the selection handler stores the chosen item's TemplateName
        // as the wizard's granularity.
        comboBox1.ItemsSource = AggregateHelper.DateDimensions.ToArray();
        comboBox1.DisplayMemberPath = nameof(DwcDate.Name);
        comboBox1.SelectedValuePath = nameof(DwcDate.TemplateName);

        comboBox1.SelectionChanged += ComboBox1_SelectionChanged;
        dataGridView.CellEditEnding += dataGridView_CellValueChanged;
        Unloaded += OnUnloaded;
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Detaching first means the constructor's subscriptions plus each Loaded never leave a
        // handler attached twice.
        OnUnloaded(sender, e);
        comboBox1.SelectionChanged += ComboBox1_SelectionChanged;
        dataGridView.CellEditEnding += dataGridView_CellValueChanged;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        comboBox1.SelectionChanged -= ComboBox1_SelectionChanged;
        dataGridView.CellEditEnding -= dataGridView_CellValueChanged;
    }

    private void ComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // No selection stores an empty string, not null.
        DataModelItemAggregateWizardCurrentInstance.SelectedGranularity = (comboBox1.SelectedItem as DwcDate)?.TemplateName ?? string.Empty;
    }

    private DataModelItemAggregateWizard DataModelItemAggregateWizardCurrentInstance => (DataModelItemAggregateWizard)Action;

    /// <summary>
    /// Turns a dotted path into a group-by layout field, e.g. "Customer.City" gives Name
    /// "Customer_City" and Description "Customer.City". The last segment is looked up in the
    /// referenced table's fields. The path needs at least two segments, or the index arithmetic
    /// throws; UpdateCurrentInstance catches that and shows it.
    /// </summary>
    private DbLayoutField CreateAggregateField(string field)
    {
        var tokens = field.Split('.');
        var numberOfTokens = tokens.Length;

        var entity = ((DataModelItemDataEntityTable)DataModelItemEntityAggregateFactSupport.GetReferencedItemData((DataModelDocument)DesignerContext.Document, 
            DataModelItemAggregateWizardCurrentInstance, tokens)).DbLayout.Fields
            .Cast<DbLayoutField>().FirstOrDefault(x => x.Name == tokens[numberOfTokens - 1]);

        // Cloning keeps the document's own field untouched by the property changes below.
        var referencedField = entity is null ? null : XmlConverter.CloneObject<DbLayoutField>(entity);
        var foreignKeyField = new DbLayoutField(referencedField)
         {
             Name = tokens[numberOfTokens-2] + "_" + tokens[numberOfTokens-1],
             Description = field,
             ColumnName = referencedField?.ColumnName,
             DbDefaultName = referencedField?.ColumnName,
             IsPrimaryKey = false,
             IsForeignKey = false,
             IsSystemGenerated = false,
             AggregateType = AggregateTypes.Groupby,
             AggregateFunction = AggregateMapFunctionType.GroupBy
            };

        return foreignKeyField;
    }

    private void dataGridView_CellValueChanged(object sender, DataGridCellEditEndingEventArgs e)
    {
        // Skips edits made during a refresh or by this handler, and the single edit ending that
        // follows an error message.
        if (_ModifiedByRefresh || _rowErrorDisplayed)
        {
            _rowErrorDisplayed = false;
            return;
        }

        var rowIndex = e.Row.GetIndex();
        var columnIndex = e.Column.DisplayIndex;

        var groupByField = (GroupByField)e.EditingElement.DataContext;

        if (groupByField is null)
            return;

        // Guards the selection change below, which can raise another edit-ending event.
        _ModifiedByRefresh = true;

        // Column 1 is the role column and column 0 the field column, matching the order BuildGrid
        // adds them.
        if (columnIndex == 1 && groupByField.Field == null)
        {
            _rowErrorDisplayed = true;
            InfoBoxWPF.ShowError(Localizable.Messages.PleaseSelectAFieldFirst.Text);
        }
        else if (columnIndex == 0 && groupByField.Aggregate == null)
        {
            // After a field is picked, the role defaults to the first option, which is GroupBy
            // because that is the only choice.
            var comboBox = GetComboBoxFromCell(rowIndex, 1);

            if (comboBox is null)
            {
                // The flag is cleared on this early return too; otherwise every later edit would
                // be ignored.
                _ModifiedByRefresh = false;
                return;
            }

            comboBox.SelectedItem = comboBox.Items[0];
        }

        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Returns null when the cell has no generated content or holds no ComboBox.
    /// </summary>
    private ComboBox? GetComboBoxFromCell(int rowIndex, int columnIndex)
    {
        var cell = dataGridView.Columns[columnIndex].GetCellContent(dataGridView.Items[rowIndex])
            as ContentPresenter;

        return cell?.FindVisualChild<ComboBox>();
    }

    /// <summary>
    /// The tree column must come first and the role column second, because the edit handler tells
    /// them apart by index.
    /// </summary>
    private void BuildGrid()
    {
        var treeMeta = GetTreeMeta();

        dataGridView.Columns.Clear();

        GetTreeColumn(treeMeta);
        dataGridView.AddComboBoxColumn(_sortOrder, new[] { Localizable.Strings.GroupBy }, nameof(GroupByField.Aggregate))
            .Width = DataGridLength.Auto;

        dataGridView.ColumnWidth = 100;
    }

    /// <summary>
    /// The layout the tree column browses: the fact's foreign-key fields, plus one referenced
    /// layout for each parent table found by AddReferencedActionsLayout.
    /// </summary>
    private DbLayout GetTreeMeta()
    {
        var meta = new DbLayout();

        var factData = DataModelItemEntityAggregateFactSupport
            .GetSelectedFact((DataModelDocument)DesignerContext.Document, DataModelItemAggregateWizardCurrentInstance, true);

        meta.Fields.AddRange(((DataModelItemDataEntityTable)factData).Layout.Fields.Cast<DbLayoutField>()
            .Where(y => y.IsForeignKey));

        var allDependencies = AddReferencedActionsLayout();

        meta.Referenced.AddRange(allDependencies.Select(x => ((DataModelItemDataEntityTable)x.ItemData).Layout));

        return meta;
    }

    /// <summary>
    /// Collects parent tables of the selected fact, skipping inferred relationships and parents
    /// that are date dimensions. Each parent is cloned and renamed to the relationship's alias, so
    /// the same table linked twice shows up once per alias and the document's actions stay
    /// unchanged.
    /// </summary>
    private IEnumerable<FlowDocumentItemAction> AddReferencedActionsLayout()
    {
        var document = (DataModelDocument)DesignerContext.Document;
        var selectedFact = DataModelItemEntityAggregateFactSupport.GetSelectedFact(document, DataModelItemAggregateWizardCurrentInstance, true);

        var factChildRelations = document.Relationships.Where(x =>
                x.ChildActionName == selectedFact.Name && x.RelationshipType != RelationshipType.InferredFromAssociation);

        var referenceLayouts = new List<FlowDocumentItemAction>();

        var factRelations = document.Relationships.GetByChild().Where(r =>
                r.Key == selectedFact.Name);

        // True when dimensionName is a date-dimension parent of the fact; the lazy queries are
        // re-run for each call.
        bool DateDimensionConnected(string dimensionName)
        {
            var dateDimensions = document.Actions.Where(a => a.ItemData is AbstractDataModelItemDataDateDimension);

            return factRelations.SelectMany(f => f.Value)
                .Where(d => dateDimensions.Any(a => a.Name == d.ParentActionName))
                .Any(d => d.ParentActionName == dimensionName);
        }

        foreach (var rel in factChildRelations)
        {
            var newAction = document.Actions
                .FirstOrDefault(x => x.Name == rel.ParentActionName && !DateDimensionConnected(x.Name))?.Clone();
            if (newAction != null)
            {
                newAction.Name = rel.ParentAlias;
                newAction.ItemData.Name = rel.ParentAlias;
                referenceLayouts.Add(newAction);
            }
        }

        return referenceLayouts;
    }

    protected DataGridColumn GetTreeColumn(DbLayout layout)
    {
        var document = (DataModelDocument)DesignerContext.Document;

        // The layout is declared under the fact's name, and the tree column gets its fields from
        // this interpreter context.
        var interpreter = new NetInterpreter(false);
        var fact = DataModelItemEntityAggregateFactSupport.GetSelectedFact(DataModelItemAggregateWizardCurrentInstance, document);
        interpreter.Declare(fact.Name, layout, true);

        var gridColumn = dataGridView.AddTreeViewColumn(_fieldName, nameof(GroupByField.Field),
            interpreter.Context);

        gridColumn.Width = DataGridLength.Auto;

        return gridColumn;
    }

    protected DataGridColumn GetFlatColumn(DbLayout layout)
    {
        return dataGridView.AddComboBoxColumn(_fieldName, GetFields(layout), "Value");
    }

    /// <summary>
    /// A null layout yields an empty list.
    /// </summary>
    private IEnumerable<string> GetFields(DbLayout layout)
    {
        var names = new List<string>();

        if (layout is null)
            return names;

        foreach (DbLayoutField field in layout.Fields)
        {
            names.Add(field.Name);
        }

        return names;
    }

    protected override void RefreshView()
    {
        base.RefreshView();

        // Keeps the cell-edit handler quiet while the combo box and the grid are rebuilt; columns
        // are built before rows are set.
        _ModifiedByRefresh = true;

        comboBox1.SelectedItem = AggregateHelper.GetDate(DataModelItemAggregateWizardCurrentInstance.SelectedGranularity);
        BuildGrid();
        FillGrid();

        _ModifiedByRefresh = false;
    }

    private void FillGrid()
    {
        var groupByFields = DataModelItemEntityAggregateFactSupport.BuildGroupByLayout((DataModelDocument)DesignerContext.Document,
            DataModelItemAggregateWizardCurrentInstance)
            .Select(x => new GroupByField(x, Localizable.Strings.GroupBy)).ToList();

        // An observable collection lets rows added or deleted in the grid show up in
        // dataGridView.Items.
        dataGridView.ItemsSource = new ObservableCollection<GroupByField>(groupByFields);
    }

    public bool UpdateCurrentInstance()
    {
        try
        {
            var items = dataGridView.Items;

            var fieldsFromGrid = new List<string>();

            // Blank rows and the grid's new-row placeholder, which is not a GroupByField, are
            // skipped.
            foreach (var item in items)
            {
                if(item is GroupByField field && 
                   !string.IsNullOrWhiteSpace(field.Field))
                    fieldsFromGrid.Add(field.Field);
            }

            // Snapshot taken before adding, so the removal loop below only looks at functions that
            // already existed.
            var groupByFunctions = DataModelItemAggregateWizardCurrentInstance.GroupByFunctions.ToArray();

            foreach (var fieldFromGrid in fieldsFromGrid)
            {
                if (string.IsNullOrEmpty(fieldFromGrid))
                    throw new Exception(Localizable.Messages.PleaseSelectAtleastOneFieldForGroupby.Text);

                // Existing functions are matched by Description, which holds the dotted path set
                // in CreateAggregateField.
                if (groupByFunctions.All(f => f.Description != fieldFromGrid))
                {
                    DataModelItemAggregateWizardCurrentInstance.AddToLayout(CreateAggregateField(fieldFromGrid));
                }
            }

            foreach (var groupByFunction in groupByFunctions)
            {
                // Functions whose path is no longer in the grid are removed from the final layout
                // by name.
                if(!fieldsFromGrid.Contains(groupByFunction.Description))
                    DataModelItemAggregateWizardCurrentInstance.FinalLayout.Fields.Remove(groupByFunction.Name);
            }

            return true;
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
            return false;
        }
    }

    /// <summary>
    /// Lazily yields each group-by path whose referenced item can't be found, whose relationship is
    /// missing, or, for a two-segment path such as "Customer.City", whose last segment is not a
    /// field of that item.
    /// </summary>
    public IEnumerable<string> GetGroupByFieldsNotPresentInFact()
    {
        var document = (DataModelDocument)DesignerContext.Document;

        var allGroupBys = DataModelItemEntityAggregateFactSupport
            .BuildGroupByLayout(document, DataModelItemAggregateWizardCurrentInstance);

        foreach (var groupByField in allGroupBys)
        {
            var tokens = groupByField.Split('.');

            var linkedItemValue = DataModelItemEntityAggregateFactSupport
                .GetReferencedItemDatas(document, tokens).FirstOrDefault().Value;

            if (linkedItemValue is null)
            {
                yield return groupByField;
                continue;
            }

            if (!DataModelItemEntityAggregateFactSupport.RelationShipExists(document, tokens))
            {
                yield return groupByField;
                continue;
            }

            if (tokens.Length == 2 && linkedItemValue.Layout.GetAllFields().Cast<DbLayoutField>()
                .All(f => f.Name != groupByField.Split('.').Last()))
            {
                yield return groupByField;
            }
        }
    }

    public bool CanMoveNext
    {
        get
        {
            // The result is ignored; a failure has already shown its own error, and the checks
            // below read whatever was saved.
            UpdateCurrentInstance();

            if (!DataModelItemAggregateWizardCurrentInstance.GroupByFunctions.Any())
            {
                MessageBoxWPF.Show(Localizable.Messages.PleaseSelectAtleastOneFieldForGroupby.Text);
                return false;
            }

            // Materialized once, so the lazy lookups run a single time for both the check and the
            // message.
            var fieldsNotPresent = GetGroupByFieldsNotPresentInFact().ToArray();
            if (fieldsNotPresent.Any())
            {
                var delimitedString = fieldsNotPresent.ToDelimitedString(", ");
                InfoBoxWPF.Show(String.Format(Localizable.Messages.FieldsDonotExistP0.Text, delimitedString));
                return false;
            }

            // Relations are set only after every check has passed.
            DataModelItemEntityAggregateFactSupport.SetRelations((DataModelDocument)DesignerContext.Document,
                DataModelItemAggregateWizardCurrentInstance);

            return true;
        }

    }

    public bool CanMoveBack
    {
        get
        {
            // Grid edits are saved before going back, and going back is never blocked.
            UpdateCurrentInstance();
            return true;
        }
    }
}

/// <summary>
/// One grid row: a dotted field path and its role. The parameterless primary constructor lets the
/// grid create blank rows.
/// </summary>
class GroupByField()
{
    public string Field { get; set; }
    public string Aggregate { get; set; }

    public GroupByField(string field, string aggregate) : this()
    {
        Field = field;
        Aggregate = aggregate;
    }
}
