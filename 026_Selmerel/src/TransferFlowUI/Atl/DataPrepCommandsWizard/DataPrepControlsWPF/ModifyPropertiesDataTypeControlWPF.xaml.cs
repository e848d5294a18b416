using Selmerel.BaseControls;
using Selmerel.Core;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    /// <summary>
    /// The user control to modify a field in data type mode
    /// </summary>
    public partial class ModifyPropertiesDataTypeControlWPF : BaseDataFlowItemEditorControlWPF, DataPrepModify.IModifyPropertiesControl
    {
        /// <summary>
        /// Gets or sets the type property
        /// </summary>
        public DataType Type
        {
            get
            {
                // The cast assumes the combo only ever holds DataType values, which
                // FillDataTypeCombo guarantees by setting EnumType before any value is read.
                return (DataType)TypeEnumComboBox.CurrentEnumValue;
            }
            set
            {
                TypeEnumComboBox.CurrentEnumValue = value;
            }
        }

        /// <summary>
        /// Stores the data type of the column being edited
        /// </summary>
        private string CurrentColumnDataType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyPropertiesDataTypeControlWPF"/> class.
        /// </summary>
        public ModifyPropertiesDataTypeControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        /// <summary>
        /// Method for the custom initialization of the component
        /// </summary>
        private void CustomInitialization()
        {
            SetEventsToControl();
            FillDataTypeCombo();
        }

        /// <summary>
        /// Method to fill the data type combo with supported DataType values
        /// </summary>
        private void FillDataTypeCombo()
        {
            // Only these six types are offered; any other DataType stays hidden even though
            // EnumType covers the whole enum.
            var filtered = new List<object>()
            {
                DataType.Boolean,
                DataType.Date,
                DataType.Integer,
                DataType.Integer,
                DataType.Real,
                DataType.Decimal
            };

            // EnumType must be set before EnumFilter and CurrentEnumValue, since both are
            // interpreted against it.
            TypeEnumComboBox.EnumType = typeof(DataType);
            TypeEnumComboBox.EnumFilter = filtered;
            // Int32 is the starting selection until a caller assigns Type.
            TypeEnumComboBox.CurrentEnumValue = DataType.Integer;
        }

        /// <summary>
        /// Method to validate the control
        /// </summary>
        public bool ValidateControl()
        {
            return ValidateDataTypes();
        }

        /// <summary>
        /// Validate combo box selection and error
        /// </summary>
        /// <returns></returns>
        private bool ValidateDataTypes()
        {
            // Compares the stored column type with the chosen one; if SetCurrentColumnDataType was
            // never called the current type is null here.
            return DataPrepValidations.ValidateDataTypeChange(CurrentColumnDataType, Type.ToString(), DataTypeErrorProvider);
        }

        /// <summary>
        /// Method to set the datatype of the column being edited
        /// </summary>
        public void SetCurrentColumnDataType(string dataType)
        {
            CurrentColumnDataType = dataType;
        }

        /// <summary>
        /// Method to set events to the control
        /// </summary>
        private void SetEventsToControl()
        {
            // Subscribing before FillDataTypeCombo means the initial Int32 selection already runs
            // validation.
            TypeEnumComboBox.SelectionChanged += SelectedValueChanged;
        }

        /// <summary>
        /// On Selected Value Changed event
        /// </summary>
        private void SelectedValueChanged(object sender, System.EventArgs e)
        {
            ValidateControl();
        }
    }
}
