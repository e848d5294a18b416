/*
 * Keeps an output grid of column names and data types and an input control in step with one shared
 * InputOutputProperties. Assigning the properties pushes them to the output control and then to
 * the input control while _ModifiedByRefresh is set. Row view models added to the output grid are
 * subscribed, so each name or data type edit is written into Columns, with a column added when the
 * row is new. After each edit the input control is reloaded and InputOutputPropertiesChanged is
 * raised. A removed row deletes its column in the same way.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepStackUnstack
{
    /// <summary>
    /// Interaction logic for DataPrepInputOutputControlWPF.xaml
    /// </summary>
    public partial class DataPrepInputOutputControlWPF
    {

        public DataPrepInputOutputControlWPF()
        {
            InitializeComponent();

            CustomInitialization();
        }

        private void CustomInitialization()
        {
            SetEventsToControls();
        }

        private void UpdateInputOutputControl()
        {
            // While this flag is set, OutputColumnDataGridOnRowsRemoved ignores row removals.
            // Because of that, reloading the child controls never deletes columns from the
            // properties.
            _ModifiedByRefresh = true;
            UpdateOutputControl();
            UpdateInputControl();
            _ModifiedByRefresh = false;
        }
        
        private InputOutputProperties _InputOutputProperties;

        public InputOutputProperties InputOutputProperties
        {
            get => _InputOutputProperties;
            set
            {
                if (value is null)
                {
                    return;
                }

                _InputOutputProperties = value;
                UpdateInputOutputControl();
            }
        }

        private SelmerelDataGridWpf OutputColumnDataGrid => OutputControl.OutputColumnDataGrid;

        public event EventHandler<EventArgs> InputOutputPropertiesChanged;
        private void SetEventsToControls()
        {
            OutputControl.Items.CollectionChanged += Items_CollectionChanged;
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove actions are handled. Replace, Move and Reset are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var newItem in e.NewItems)
                {
                    if (newItem is NameDataTypeViewModel viewModel)
                    {
                        viewModel.PropertyChanged += OutputColumnDataGridOnCellValueChanged;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var oldItem in e.OldItems)
                {
                    if (oldItem is NameDataTypeViewModel viewModel)
                    {
                        viewModel.PropertyChanged -= OutputColumnDataGridOnCellValueChanged;

                        // OldStartingIndex is the position of the removed row, which is also the
                        // index of its column in Columns.
                        OutputColumnDataGridOnRowsRemoved(e.OldStartingIndex);
                    }
                }
            }
        }
private void OutputColumnDataGridOnRowsRemoved(int rowIndex)
{
    if (_ModifiedByRefresh)
    {
        return;
    }

    if (InputOutputProperties is null)
    {
        return;
    }

    var i = rowIndex;

    InputOutputProperties.RemoveColumnAtIndex(i);

    InputControl.InputOutputProperties = InputOutputProperties;
    TriggerEvents();
}

private void OutputColumnDataGridOnCellValueChanged(object sender, PropertyChangedEventArgs gridViewCellEventArgs)
{
    int columnIndex;
    // Maps the changed property to a grid column: 0 for Name, 1 for Datatype and -1 for any other
    // name. A -1 updates no column, but the input control is still reloaded below.
    switch (gridViewCellEventArgs.PropertyName)
    {
        case "Name":
            columnIndex = 0;
            break;
        case "Datatype":
            columnIndex = 1;
            break;
        default:
            columnIndex = -1;
            break;

    }
    const int nameSelectedIndex = 0;
    const int dataTypeSelectedIndex = 1;
    if (InputOutputProperties is null)
    {
        return;
    }

    // The sender is the row's view model, so its position in Items gives both the row index and
    // the column index.
    var rowIndex = OutputControl.Items.IndexOf(sender as NameDataTypeViewModel);
    var cellValue = GetOutputControlCellValue(rowIndex, columnIndex);

    var columnCount = InputOutputProperties.Columns.Count;

    // A row past the end of Columns is new, so it gets a column first. For example, with two
    // columns an edit in row 2 gives 3 > 2, so a column is appended and becomes Columns[2].
    if (rowIndex + 1 > columnCount)
    {
        AddColumnToProperties(rowIndex);
    }

    if (columnIndex == nameSelectedIndex)
    {
        ChangeOutputColumnName();
        ChangeColumnNameOfNormalizeOutput();
    }
    else if (columnIndex == dataTypeSelectedIndex)
    {
        ChangeOutputDataType();
    }

    void ChangeOutputColumnName()
    {
        SetDefaultValueForDataTypeColumnAsStringIfItIsEmpty();
        SetNewColumnNameForSelectedRow();
    }

    void ChangeColumnNameOfNormalizeOutput()
    {
        var inputAtRowIndex = InputOutputProperties.Columns[rowIndex];
        // cellValue was read before the default data type step and holds the row's Name. A null
        // value becomes an empty string.
        var value = cellValue?.ToString() ?? string.Empty;

        inputAtRowIndex.Name.Token = value;
    }

    // The row's name, as the grid holds it, becomes the name of the output column.
    void SetNewColumnNameForSelectedRow()
    {
        InputOutputProperties.Columns[rowIndex].Name.Token = OutputControl.Items[rowIndex].Name;
    }

    void ChangeOutputDataType()
    {
        var defaultDataType = DataType.String;
        // Grid cells hold type names as strings, so the string branch parses them with
        // ExtractStringAsSelectedDataType. A null value falls back to String.
        var newDataType = cellValue is DataType dataType
            ? dataType
            : cellValue is string s
                ? ExtractStringAsSelectedDataType(s)
                : defaultDataType;

        defaultDataType = newDataType;

        var newAtlDataType = new AtlDataType(defaultDataType);
        InputOutputProperties.Columns[rowIndex].DataType = newAtlDataType;
    }

    void UpdateDataTypeSelectedValue()
    {
        var dataType = InputOutputProperties.Columns[rowIndex].DataType;
        var selectedIndex = dataType?.Type.ToString();

        // Writes the column's type name back to the row, or null when the column has no data type.
        OutputControl.Items[rowIndex].Datatype = selectedIndex;
    }

    void SetDefaultValueForDataTypeColumnAsStringIfItIsEmpty()
    {
        var nameColumn = OutputControl.Items[rowIndex];
        var name = nameColumn.Name;
        var datatype = nameColumn.Datatype;

        // A row that has a name but no data type gets String as its default type.
        if (!string.IsNullOrEmpty(name) & string.IsNullOrEmpty(datatype))
        {
            OutputControl.Items[rowIndex].Datatype = DataType.String.ToString();
        }
    }

    void UpdateDataControl()
    {
        // The input control is hidden while its grids are rebuilt from the changed properties. It
        // is shown again after listeners are notified.
        InputControl.Hide();
        InputControl.InputOutputProperties = InputOutputProperties;
        TriggerEvents();
        InputControl.Show();
    }

    UpdateDataControl();
    UpdateDataTypeSelectedValue();
}
        private void UpdateInputControl()
        {
            InputControl.InputOutputProperties = InputOutputProperties;
        }

        private void UpdateOutputControl()
        {
            OutputControl.InputOutputProperties = InputOutputProperties;
        }

        private void AddColumnToProperties(int rowIndex)
        {
            if (InputOutputProperties is null)
            {
                return;
            }
            // The new column is appended at the end. The caller only reaches this point for the
            // row just past the last column, so Columns[rowIndex] is that new column and gets the
            // String type.
            InputOutputProperties.AddNewColumnWithNewName(string.Empty);
            InputOutputProperties.Columns[rowIndex].DataType = new AtlDataType(DataType.String);
        }

        private object GetOutputControlCellValue(int rowIndex, int columnIndex)
        {
            var value = OutputControl.Items[rowIndex];

            // Column 0 returns the Name. Any other index, including -1, returns the Datatype
            // string.
            var valueAsDataObject = columnIndex == 0 ? value.Name : value.Datatype;

            return valueAsDataObject;
        }

        private DataType ExtractStringAsSelectedDataType(string valueAsString)
        {
            var defaultDataType = DataType.String;
            var allEnumValues = Enum.GetValues(typeof(DataType));

            // Matches enum member names exactly and case-sensitively and takes the first match.
            // For example, "String" gives DataType.String, and unknown or empty text keeps the
            // String default.
            foreach (var enumValue in allEnumValues)
            {
                if (enumValue.ToString() != valueAsString)
                {
                    continue;
                }

                defaultDataType = (DataType)enumValue;
                break;
            }

            return defaultDataType;
        }

        private void TriggerEvents()
        {
            if (InputOutputPropertiesChanged is not null)
            { 
                InputOutputPropertiesChanged(this, EventArgs.Empty);
            }
        }
    }
}
