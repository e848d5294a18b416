/*
 * Presents the columns of an InputOutputProperties as an editable grid with a name text column and
 * a data type combo box column, bound to the Items collection of NameDataTypeViewModel rows.
 * Assigning non-null properties clears Items and the grid columns, adds both columns again and
 * then adds one row per entry in Columns. Items is public, and the owner watches it for added
 * rows, removed rows and their edits.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.Parsers.Atl;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepStackUnstack
{
    /// <summary>
    /// Interaction logic for DataPrepOutputControlWPF.xaml
    /// </summary>
    public partial class DataPrepOutputControlWPF
    {

        public ObservableCollection<NameDataTypeViewModel> Items { get; } = new ObservableCollection<NameDataTypeViewModel>();

        public DataPrepOutputControlWPF()
        {
            InitializeComponent();
            // x:Static cannot reach a member of the Controls instance, so the header is set here.
            OutputPropertiesDynamicGroupBoxControl.Header = Selmerel.Localization.Localizable.Controls.Output;
        }

        protected override void RefreshView()
        {
            BuildOutputGrid();
            FillOutputGrid();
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
                RefreshView();
            }
        }
        
        private void BuildOutputGrid()
        {
            void ClearColumnDataGrid()
            {
                // Items is cleared before new rows are added, so each refresh shows only the
                // current columns.
                Items.Clear();
                OutputColumnDataGrid.Columns.Clear();
            }

            void BuildAndAddTextBoxColumn()
            {
                // Binds to the view model's Name with UpdateSourceTrigger.PropertyChanged, so name
                // edits reach the view model as they are typed.
                OutputColumnDataGrid.AddTextColumn("Name", "Name", false, DataType.String, UpdateSourceTrigger.PropertyChanged);
            }

            void BuildAndAddComboBoxColumn()
            {
                var dataTypesAsString = GetDataTypes()
                                        .Select(dataType => dataType.ToString())
                                        .ToList();
                // Type names are listed in sorted order using the default string comparer, not in
                // enum order.
                dataTypesAsString.Sort();
                var updateFieldOnSelectionChanged = false;
                OutputColumnDataGrid.AddComboBoxColumn("Data Type", dataTypesAsString, "Datatype", updateFieldOnSelectionChanged, null);
            }

            ClearColumnDataGrid();
            OutputColumnDataGrid.ItemsSource = Items;

            BuildAndAddTextBoxColumn();
            BuildAndAddComboBoxColumn();
        }

        private void FillOutputGrid()
        {
            if (InputOutputProperties?.Columns is null)
            {
                return;
            }

            foreach (var column in InputOutputProperties.Columns)
            {
                // A null column, or a column without a data type, is shown as String.
                var defaultType = column?.DataType != null ? column.DataType?.Type : DataType.String;
                var datatype = defaultType ?? DataType.String;

                // Row values are copied from the column. Nothing in this control writes row edits
                // back to Columns.
                var outputRow = new NameDataTypeViewModel
                {
                    Name = column?.Name.Token ?? string.Empty,
                    Datatype = datatype.ToString()
                };

                Items.Add(outputRow);

                // setting two properties in sync as last property might not fire event
                Items[^1].Datatype = datatype.ToString();
            }
        }

        /// <summary>
        /// The types offered for an output column: the base types, all of which ATL scripts name.
        /// </summary>
        private static DataType[] GetDataTypes() => DataTypeExtensionMethods.GetBaseTypes();
    }
}
