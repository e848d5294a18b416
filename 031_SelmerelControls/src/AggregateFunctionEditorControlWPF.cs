/*
 * Edits the aggregate functions of a DataModelItemAggregateWizard in a two-column data grid: a
 * field column and an aggregate column. RefreshView rebuilds the columns and then binds the grid
 * to a new collection built from the wizard's AggregateFunctions. While a cell is being edited,
 * choosing a field fills in a default aggregate, and editing the aggregate before a field is
 * chosen is refused. UpdateCurrentInstance reconciles the wizard's layout with the grid rows by
 * name and aggregate type. VerifyFunctionTypes then checks for duplicate names and for functions
 * not allowed on string and date fields.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Wizards;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.DataTransfer;

using static Selmerel.Localization.Localizable;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for AggregateFunctionEditorControlWPF.xaml
    /// </summary>
    public partial class AggregateFunctionEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public AggregateFunctionEditorControlWPF()
        {
            InitializeComponent();
            RegisterEvents();
        }

        /// <summary>
        /// Set when an aggregate edit is refused; the next CellEditEnding call only clears it and
        /// returns without running its checks.
        /// </summary>
        private bool _rowErrorDisplayed;
        private string _FieldHeader = Strings.Field;
        private string _AggregateHeader = Strings.Aggregate;
        /// <summary>
        /// Maps each fact field name to its DataType for VerifyFunctionTypes; GetFields clears and
        /// refills it, and only the flat column build calls GetFields.
        /// </summary>
        private Dictionary<string, DataType> fieldDictionary = new Dictionary<string, DataType>();

        private void RegisterEvents()
        {
            dataGridView.CellEditEnding += DataGridViewOnCellEditEnding;
        }

        private void DataGridViewOnCellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            // Edits raised while the view is being rebuilt are ignored, and so is the first one
            // after a refused edit, which also resets the flag.
            if (_ModifiedByRefresh || _rowErrorDisplayed)
            {
                _rowErrorDisplayed = false;
                return;
            }

            var rowIndex        = e.Row.GetIndex();
            var columnIndex     = e.Column.DisplayIndex;
            // BuildGrid always adds the field column before the aggregate column, so index 0 is
            // the field and index 1 is the aggregate.
            var fieldsComboBox  = GetComboBoxFromCell(rowIndex, 0);
            var functionComboBox = GetComboBoxFromCell(rowIndex, 1);

            if (fieldsComboBox == null || functionComboBox == null)
                return;

            e.EditingElement.BeginInit();

            // Once a field is chosen in a row with no aggregate, the first aggregate item is
            // selected; _ModifiedByRefresh is raised around the change so any CellEditEnding
            // raised meanwhile returns early.
            if (columnIndex == 0 && functionComboBox != null && functionComboBox.SelectedItem == null)
            {
                _ModifiedByRefresh = true;
                functionComboBox.SelectedItem = functionComboBox.Items[0];
                _ModifiedByRefresh = false;
            }
            else if (columnIndex == 1 && fieldsComboBox != null && fieldsComboBox.SelectedItem == null)
            {
                // Cancelling keeps the aggregate cell from committing without a field, and the
                // flag makes the next CellEditEnding skip its checks.
                e.Cancel            = _rowErrorDisplayed = true;
                InfoBoxWPF.ShowError(Messages.PleaseSelectAFieldFirst.Text);
            }

            e.EditingElement.EndInit();
        }

        /// <summary>
        /// Returns the ComboBox inside the cell at the given row and column, or null when the cell
        /// content is not a ContentPresenter.
        /// </summary>
        private System.Windows.Controls.ComboBox GetComboBoxFromCell(int rowIndex, int columnIndex)
        {
            if (!(dataGridView.Columns[columnIndex]
                     .GetCellContent(dataGridView.Items[rowIndex]) is System.Windows.Controls.ContentPresenter
                     contentPresenter))
            {
                return null;
            }

            return contentPresenter.FindVisualChild<System.Windows.Controls.ComboBox>();
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if Action holds any other type.
        /// </summary>
        private DataModelItemAggregateWizard CurrentInstance => (DataModelItemAggregateWizard)Action;

        /// <summary>
        /// Clears and rebuilds all columns: a tree column when the layout has referenced or child
        /// layouts, otherwise a combo box of fact fields, with the aggregate column always added
        /// last.
        /// </summary>
        private void BuildGrid()
        {
            dataGridView.Columns.Clear();
            if (CurrentInstance.Layout.Referenced.Count > 0 || CurrentInstance.Layout.Children.Count > 0)
            {
                AddTreeColumn();
            }
            else
            {
                AddFlatColumn();
            }

            AddAggregateColumn();
        }

        private void AddAggregateColumn()
        {
            // The options are the AggregateTypes values themselves, so they do not depend on the
            // language of the labels.
            var options = new[]
                {
                    AggregateTypes.Sum,
                    AggregateTypes.Count,
                    AggregateTypes.Average,
                    AggregateTypes.Min,
                    AggregateTypes.Max
                };

            // Each row's selection is bound to the AggregateType property of its DbLayoutField.
            dataGridView.AddComboBoxColumn(_AggregateHeader, options, nameof(DbLayoutField.AggregateType));
        }

        private void AddTreeColumn()
        {
            // The column's context comes from an interpreter in which the wizard's layout is
            // declared under its own name; this path does not touch fieldDictionary.
            var interpreter = new NetInterpreter(false);
            interpreter.Declare(CurrentInstance.Layout.Name, CurrentInstance.Layout, true);

            dataGridView.AddTreeViewColumn
                (_FieldHeader, nameof(DbLayoutField.Name), interpreter.Context);
        }

        private void AddFlatColumn()
        {
            var fields = GetFields();

            dataGridView.AddComboBoxColumn(_FieldHeader, fields, nameof(DbLayoutField.Name));
        }

        /// <summary>
        /// Returns the fact field names in order and rebuilds fieldDictionary alongside them; when
        /// Layout is null both end up empty. Dictionary.Add throws ArgumentException if two fact
        /// fields share a name.
        /// </summary>
        private List<string> GetFields()
        {
            fieldDictionary.Clear();
            var list = new List<string>();

            if (CurrentInstance.Layout != null)
            {
                foreach (var field in DataModelItemEntityAggregateFactSupport.GetFactFields((DataModelDocument)DesignerContext.Document, CurrentInstance))
                {
                    list.Add(field.Name);
                    fieldDictionary.Add(field.Name, field.DataType);
                }
            }

            return list;
        }

        /// <summary>
        /// Shows an error and returns false at the first problem it finds. Duplicate names in
        /// FinalLayout.Fields fail first; after that, only String and Date fields are checked, and
        /// any other data type passes.
        /// </summary>
        public bool VerifyFunctionTypes()
        {
            if (CurrentInstance.FinalLayout.Fields
                               .Cast<BaseField>()
                               .GroupBy(x => x.Name)
                               .Any(g => g.Count() > 1))
            {
                InfoBoxWPF.ShowError(Messages.LayoutCannotContainDuplicateValues.Text);
                return false;
            }

            foreach (var field in CurrentInstance.AggregateFunctions)
            {
                // A name that is not in the dictionary, for example after a tree-column build,
                // which leaves the dictionary empty, is not checked.
                if (!fieldDictionary.TryGetValue(field.Name, out var type))
                    continue;

                switch (type)
                {
                    case DataType.String:
                    case DataType.Date:
                        if (!VerifyStringAndDateFunctions(field))
                            return false;
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Allows only First, Last and Count; for example, a Date field whose AggregateFunction is
        /// Last passes, while one with any other function shows an error naming the function and
        /// the column and returns false.
        /// </summary>
        private bool VerifyStringAndDateFunctions(DbLayoutField field)
        {
            var validTypes = new[]
            {
                AggregateMapFunctionType.First, AggregateMapFunctionType.Last, AggregateMapFunctionType.Count
            };

            if (validTypes.Contains(field.AggregateFunction))
            {
                return true;
            }

            InfoBoxWPF.ShowError(
                string.Format(
                    Messages.InvalidAggregateFunctionP1ForFieldP2.Text,
                    field.AggregateFunction.ToString(),
                    field.ColumnName
                )
            );

            return false;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            // The flag stays raised through both BuildGrid and FillGrid, so edit events from the
            // rebuild are ignored.
            _ModifiedByRefresh = true;

            BuildGrid();
            FillGrid();

            _ModifiedByRefresh = false;
        }

        private void FillGrid()
        {
            // Adding or removing grid rows changes this new collection and not the wizard's list,
            // so UpdateCurrentInstance must be called to carry the changes back.
            dataGridView.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<DbLayoutField>(CurrentInstance.AggregateFunctions);
        }

        /// <summary>
        /// Parses the aggregate name into AggregateTypes and finds the fact table field whose Name
        /// equals what GetLastNode returns for fieldName and '.'; returns null if there is none.
        /// Otherwise it wraps a clone of that field, clearing the key and system-generated flags
        /// and taking AggregateFunction from AggregateHelper.FunctionMap.
        /// </summary>
        private DbLayoutField CreateAggregateField(string fieldName, string aggregate)
        {
            var aggregateType = (AggregateTypes) EnumProcessor.Parse(typeof(AggregateTypes), aggregate);

            var factTableField = ((DataModelItemDataEntityTable)DataModelItemEntityAggregateFactSupport
                .GetSelectedFact((DataModelDocument)DesignerContext.Document, CurrentInstance, true))
                .Layout
                .Fields.Cast<DbLayoutField>()
                .FirstOrDefault(x => x.Name == fieldName.GetLastNode('.'));

            if (factTableField == null)
                return null;

            var clone = factTableField.CloneObject();

            var aggregateField = new DbLayoutField(clone)
            {
                Name          = clone?.Name,
                DbDefaultName = clone.ColumnName = clone?.Name,
                IsPrimaryKey  = false,
                IsForeignKey  = false,
                IsSystemGenerated = false,
                AggregateType = aggregateType,
                AggregateFunction = AggregateHelper.FunctionMap(aggregateType),
            };

            return aggregateField;
        }

        /// <summary>
        /// Works in two passes over (Name, AggregateType) pairs. For example, if the grid holds
        /// (Qty, Max) and the wizard holds (Amount, Sum), the first pass adds Qty with Max and the
        /// second removes Amount.
        /// </summary>
        public void UpdateCurrentInstance()
        {
            //Get the datasource of current grid
            var dataGridFields = new List<(string Name, AggregateTypes aggregateType)>();

            foreach (var item in dataGridView.Items)
            {
                // Rows with a blank name are left out, so the second pass removes their
                // counterparts from the wizard.
                if (item is DbLayoutField field && !string.IsNullOrWhiteSpace(field?.Name))
                {   
                    dataGridFields.Add((field.Name, field.AggregateType));
                }
            }

            //get the list of existing fields in CurrentInstance
            var currentInstanceFields = CurrentInstance.AggregateFunctions.Select(f => (f.Name, f.AggregateType)).ToArray();

            foreach (var fieldFromGrid in dataGridFields)
            {
                if (!currentInstanceFields.Any(f => f.Name == fieldFromGrid.Name && f.AggregateType == fieldFromGrid.aggregateType))
                {
                    //the field is present in grid, but not in currentinstance, add it
                    var aggregateField = CreateAggregateField(fieldFromGrid.Name, fieldFromGrid.aggregateType.ToString());
                    // A grid row whose field is not found in the fact table is skipped, so nothing
                    // is added for it.
                    if (aggregateField != null)
                        CurrentInstance.AddToLayout(aggregateField);
                }
            }

            //check the reverse condition, if any field in current instance is not present in the grid, remove it
            currentInstanceFields = CurrentInstance.AggregateFunctions.Select(f => (f.Name, f.AggregateType)).ToArray();

            foreach (var fieldFromInstance in currentInstanceFields)
            {
                if (!dataGridFields.Any(t => t.Name == fieldFromInstance.Name && t.aggregateType == fieldFromInstance.AggregateType))
                {
                    //field present in current instance but not in the grid, remove from currentinstance
                    CurrentInstance.FinalLayout.Fields.Remove(fieldFromInstance.Name);
                }
            }
        }
    }
}
