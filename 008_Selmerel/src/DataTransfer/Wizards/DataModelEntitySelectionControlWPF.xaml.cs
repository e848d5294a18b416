/*
 * Lets the user choose whether a data-model profiling action processes every entity or only chosen
 * ones, picked from a data model view. CurrentInstance resolves the action's profiler context, and
 * every choice is written straight into it. RefreshView reloads the model and its views, syncs the
 * radio buttons and rebuilds the selection grid. It then re-marks the saved entity names. All of
 * this runs under _ModifiedByRefresh so the change handlers do not write back. CanMoveNext copies
 * the grid selection into the context and blocks advancing when nothing is chosen.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using Convert = System.Convert;

namespace Selmerel.DataTransfer.Wizards;

public partial class DataModelEntitySelectionControlWPF : BaseDataFlowItemEditorControlWPF
{
    private DataModelProfilerContextBase _currentInstance;
    private DataModelDocument _dataModel;

    public DataModelEntitySelectionControlWPF()
    {
        InitializeComponent();

        selectAllRadioButton.Checked += RadioButtonOnCheckedChanged;
        selectSpecificRadioButton.Checked += RadioButtonOnCheckedChanged;
        dataModelViewComboBox.SelectionChanged += DataModelViewComboBoxOnSelectedValueChanged;
    }

    /// <summary>
    /// Caches the context from a primary-key or foreign-key detection action. For any other action
    /// it returns null, and because nothing is cached then, the lookup is repeated on each access.
    /// </summary>
    public DataModelProfilerContextBase CurrentInstance
    {
        get
        {
            if (_currentInstance != null)
            {
                return _currentInstance;
            }

            if (Action is WorkflowItemDataDetectPrimaryKeys detectPrimaryKeysAction)
            {
                _currentInstance = detectPrimaryKeysAction.ProfilerContext;
            }

            if (Action is WorkflowItemDataDetectForeignKeys detectForeignKeysAction)
            {
                _currentInstance = detectForeignKeysAction.ProfilerContext;
            }

            return _currentInstance;
        }
    }

    public MultiSelectGridTypes MultiSelectGridType { get; set; }

    /// <summary>
    /// The order matters. The model is loaded before the grid is built because PopulateEntities
    /// reads _dataModel and MultiSelectGridType. Selections are marked only after the grid is
    /// replaced. The combo box is set while the flag is still true, so its handler returns early.
    /// </summary>
    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;
        PopulateViews();

        SelectionTypeVisibility();
        EntityGridVisibility();

        MultiSelectGridType = GetMultiSelectGridType();
        CreateGridControl();

        AssignSelectedEntities();

        dataModelViewComboBox.SelectedItem = CurrentInstance.DataModelViewName;
        _ModifiedByRefresh = false;
    }

    public bool CanMoveNext
    {
        get
        {
            if (CurrentInstance.ProcessAllEntities)
            {
                return true;
            }

            // This has a side effect: EntityNames is overwritten from the current grid selection
            // before it is tested.
            SetSelectedEntities();

            if (!string.IsNullOrEmpty(CurrentInstance.EntityNames))
            {
                return true;
            }

            Selmerel.WindowsControls.InfoBoxWPF.ShowMessage(Localization.Localizable.Messages.DataModelSelectAtleastOneEntity.Text);
            return false;
        }
    }

    /// <summary>
    /// The old grid is swapped for a new one of the current type and filled before it is added back
    /// to the panel. Its visibility follows ProcessAllEntities.
    /// </summary>
    private void CreateGridControl()
    {
        controlTablePanel.Children.Remove(this.controlTableSelection);
        controlTableSelection = Selmerel.WindowsControls.MultiSelectGridFactory.CreateMultiSelectGrid(MultiSelectGridType);
        controlTableSelection.AllowSkinning = true;
        controlTableSelection.ApplyControlFormatting = false;
        controlTableSelection.Name = "ctrlTableSelect";
        controlTableSelection.TabIndex = 3;
        controlTableSelection.Visible = !CurrentInstance.ProcessAllEntities;
        PopulateEntities();
        controlTablePanel.Children.Add(controlTableSelection);
    }

    /// <summary>
    /// Data-model operations actions get a Table grid, and every other action gets an Entity grid.
    /// </summary>
    private MultiSelectGridTypes GetMultiSelectGridType()
    {
        MultiSelectGridTypes gridType;

        if (Action is WorkflowItemDataDataModelOperations)
        {
            gridType = MultiSelectGridTypes.Table;
        }
        else
        {
            gridType = MultiSelectGridTypes.Entity;
        }

        return gridType;
    }

    /// <summary>
    /// With no file path it returns early, leaving the combo box and _dataModel unchanged. "Main"
    /// is always listed first. For example, a model with views Sales and HR gives Main, Sales, HR.
    /// If the load does not yield a DataModelDocument, only Main is listed.
    /// </summary>
    private void PopulateViews()
    {
        if (string.IsNullOrWhiteSpace(CurrentInstance.DataModelFilePath?.UncPath))
            return;

        _dataModel = DataModelDocument.Load(CurrentInstance.DataModelFilePath?.Path, DesignerContext.DocumentContext.Archive, DesignerContext.DocumentContext) as DataModelDocument;

        var viewNames = new List<string>() { "Main" };
        viewNames.AddRange(_dataModel?.Views.Select(view => view.Name).ToArray() ?? Array.Empty<string>());

        dataModelViewComboBox.Items.Clear();

        if (viewNames.Count > 0)
        {
            foreach (object viewName in viewNames.Cast<object>().ToArray())
            {
                dataModelViewComboBox.Items.Add(viewName);
            }
        }
    }

    /// <summary>
    /// A cleared selection stores a null view name, and the grid is then refilled for that view.
    /// </summary>
    private void DataModelViewComboBoxOnSelectedValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        CurrentInstance.DataModelViewName = this.dataModelViewComboBox.SelectedItem?.ToString();
        PopulateEntities();
    }

    private void ControlTableSelection_TableSelectionChanged(
        object sender,
        EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        CurrentInstance.EntityNames = controlTableSelection.SelectedItems.Select(x => ((DataModelItemDataEntityTable)x).Name).ToDelimitedString();
    }

    private void SetSelectedEntities()
    {
        // EntityNames include Table entities only
        CurrentInstance.EntityNames = controlTableSelection.SelectedItems.Cast<DataModelItemDataEntityTable>()
                                                                                                            .Select(x => x.Name).ToDelimitedString();
    }

    /// <summary>
    /// Entity mode lists the entities of the selected view and leaves the grid unfilled when no
    /// model is loaded. Table mode hides the view picker and gives the grid the database info of
    /// the named connection only when that connection is found.
    /// </summary>
    private void PopulateEntities()
    {
        if (MultiSelectGridType == MultiSelectGridTypes.Entity)
        {
            if (_dataModel == null)
            {
                return;
            }

            controlTableSelection.IsEnabled = _dataModel != null;
            controlTableSelection.AllItems = _dataModel.GetEntitiesForView(CurrentInstance.DataModelViewName).Cast<object>().ToList();
        }
        else if (MultiSelectGridType == MultiSelectGridTypes.Table)
        {
            viewPanel.Visibility = Visibility.Collapsed;

            if (!string.IsNullOrWhiteSpace(CurrentInstance.DatabaseConnectionName) && DesignerContext.DocumentContext.DbConnections.TryGetValue(CurrentInstance.DatabaseConnectionName, out var configuration))
            {
                ((MultiSelectGridWPF)(object)controlTableSelection).DbInfo = configuration.DbInfo;
            }
        }
    }

    /// <summary>
    /// An empty view name yields all model entities. A named view yields its actions. An unknown
    /// view yields an empty list.
    /// </summary>
    private List<object> GetEntities()
    {
        if (string.IsNullOrEmpty(CurrentInstance.DataModelViewName))
        {
            return _dataModel.Entities.Cast<object>().ToList();
        }

        var currentView = _dataModel?.Views.FirstOrDefault(x => x.Name == CurrentInstance.DataModelViewName);

        if (currentView != null)
        {
            return currentView.Actions.Cast<object>().ToList();
        }

        return new List<object>();
    }

    private void AssignSelectedEntities()
    {
        if (!string.IsNullOrWhiteSpace(CurrentInstance.EntityNames) && !CurrentInstance.ProcessAllEntities)
        {
            var selectedEntities = CurrentInstance.EntityNames.SplitCsv().ToArray();
            controlTableSelection.MarkGridsAsSelected(selectedEntities);
        }
    }

    /// <summary>
    /// Only Checked events are wired, so this runs when a button becomes checked. If neither button
    /// is checked, the flag is left as it was, but grid visibility is still refreshed.
    /// </summary>
    private void RadioButtonOnCheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        if (this.selectAllRadioButton.IsChecked.Value)
        {
            CurrentInstance.ProcessAllEntities = true;
        }
        else if (this.selectSpecificRadioButton.IsChecked.Value)
        {
            CurrentInstance.ProcessAllEntities = false;
        }

        EntityGridVisibility();
    }

    private void SelectionTypeVisibility()
    {
        this.selectAllRadioButton.IsChecked = CurrentInstance.ProcessAllEntities;
        this.selectSpecificRadioButton.IsChecked = !CurrentInstance.ProcessAllEntities;
    }

    private void EntityGridVisibility()
    {
        controlTableSelection.Visible = !CurrentInstance.ProcessAllEntities;
    }
}
