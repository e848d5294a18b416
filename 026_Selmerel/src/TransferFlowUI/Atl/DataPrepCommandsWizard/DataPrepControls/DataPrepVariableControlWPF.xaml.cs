/*
 * Edits one data-prep variable's name, data type and value expression, which are held in a
 * VariableProperties object and shown in a name box, an enum combo and an expression box.
 * RefreshView fills the controls from that object with a flag raised, and the change handlers then
 * copy each user edit back and rerun validation. Before values are shown, the variable list is
 * merged with the configuration variables of the selected dataprep document, and the default name
 * is made unique against that list. ValidateAllRequiredFields runs both the name and the
 * expression checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.Atl;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls
{
    /// <summary>
    /// Interaction logic for DataPrepVariableControlWPF.xaml
    /// </summary>
    public partial class DataPrepVariableControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Shared state between RefreshView, which reads it into the controls, and the change
        /// handlers, which write edits back into it.
        /// </summary>
        public VariableProperties VariableProperties { get; set; } = new VariableProperties();

        public DataPrepVariableControlWPF()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            // While this flag is true the change handlers return early, so filling the controls
            // does not write back into VariableProperties or run name validation.
            _ModifiedByRefresh = true;

            SetEventsToControls();
            FillDataTypeCombo();
            SetValuesToControls();

            _ModifiedByRefresh = false;
        }

        private void FillDataTypeCombo()
        {
            DataTypeComboBox.EnumType = typeof(DataType);
            // Restricts the combo to these six DataType members instead of every value of the
            // enum.
            DataTypeComboBox.EnumFilter = new List<object>
            {
                DataType.Integer, DataType.Decimal, DataType.String, DataType.Date, DataType.Boolean, DataType.Any
            };
        }

        private void SetValuesToControls()
        {
            // Variables are merged first because ResetVariableName picks a unique name against the
            // merged list.
            RefreshVariables();
            ResetVariableName();
            DataTypeComboBox.CurrentEnumValue = VariableProperties.DataType;
            NameTextBox.Text = VariableProperties.Name;
            ValueExpressionBox.Interpreter = new NetInterpreter();
            // A null or empty expression is shown as two quote characters, an empty string
            // literal, rather than a blank box.
            if (string.IsNullOrEmpty(VariableProperties.ValueExpression)) { ValueExpressionBox.Text = "\"\""; }
            else { ValueExpressionBox.Text = VariableProperties.ValueExpression; }
        }

        private void ResetVariableName()
        {
            // Only the localized default name is replaced; any other name, typed by the user or
            // loaded, is kept as it is.
            if (VariableProperties.Name != Localizable.Strings.VariableName) return;
            VariableProperties.Name = DatasetNameHelpers.GetUniqueVariableName(VariableProperties.Name, VariableProperties.Variables);
        }

        private void RefreshVariables()
        {
            var currentDoc = IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;
            var commandController = currentDoc?.AtlCommandEditorController;

            // Without a selected dataprep document with a command controller, the variable list
            // stays unchanged.
            if (commandController == null) return;

            var config = commandController.GetterConfigVariables();

            // With no variable list there is nothing to merge into or remove from.
            if (VariableProperties.Variables == null) return;

            var allVariables = VariableProperties.Variables.Elements.OfType<IMetaElement>();
            var configVariables = config?.Meta.Elements.OfType<IMetaElement>();

            if (configVariables != null)
            {
                // Only configuration variables whose name is not already in the list are added, so
                // on a duplicate name the existing entry wins.
                var variablesToAdd = configVariables?.Where(configElement => !allVariables.Any(allElement => allElement?.Name == configElement?.Name));
                VariableProperties.Variables = VariableProperties.Variables.AddElements(variablesToAdd);
            }

            var firstUiCommand = commandController.UICommandList.FirstOrDefault();

            // The removal step below runs only when the first command in the controller's list is
            // the selected one.
            if (firstUiCommand == null || !firstUiCommand.IsSelected) return;

            RefreshVariableForFirstRecipe(allVariables, configVariables);
        }

        private void RefreshVariableForFirstRecipe(IEnumerable<IMetaElement> allVariables,
            IEnumerable<IMetaElement> configVariables)
        {
            // If the edited variable's name belongs to a configuration variable, nothing is
            // removed; otherwise the list entry with that name is dropped.
            if (configVariables != null && configVariables.Any(element => element.Name == VariableProperties.Name))
                return;

            var variable = allVariables?.FirstOrDefault(element => element.Name == VariableProperties.Name);

            if (variable != null)
                VariableProperties?.Variables?.Elements.Remove(variable.Name);
        }

        private bool ValidateName()
        {
            // The uniqueness check runs only after the name passes the format check.
            if (!DataPrepValidations.ValidateDatasetName(NameTextBox.Text, NameErrorProvider, true))
                return false;
            if (!DataPrepValidations.IsVariableNameUnique(NameTextBox.Text,VariableProperties.Variables, NameErrorProvider))
                return false;

            return true;
        }

        private bool ValidateExpression()
        {
            return DataPrepValidations.ValidateExpressionBox(ValueExpressionBox, ExpressionErrorProvider);
        }

        public bool ValidateAllRequiredFields()
        {
            // Both checks run before the results are combined, so the expression check still runs
            // when the name fails; despite their names, these hold pass or fail results.
            bool isNameChanged = ValidateName();
            bool isExpressionChanged = ValidateExpression();

            if (isNameChanged && isExpressionChanged)
                return true;

            return false;
        }

        /// <summary>
        /// The cast throws InvalidCastException if Action is any other type.
        /// </summary>
        private DataflowItemDataExpressionMap CurrentActionInstance => (DataflowItemDataExpressionMap)Action;

        #region Setting Up and Handling Events
        private void SetEventsToControls()
        {
            NameTextBox.TextChanged += NameTextBoxNameTextChanged;
            DataTypeComboBox.SelectionChanged += DataTypeComboBoxSelectedIndexChanged;
            ValueExpressionBox.ExpressionChanged += ValueExpressionBoxOnTextChanged;
            ValueExpressionBox.ErrorInfoModified += ValueExpressionBoxOnErrorInfoModified;
        }

        /// <summary>
        /// This handler does not check _ModifiedByRefresh, so error changes revalidate even during
        /// a refresh.
        /// </summary>
        private void ValueExpressionBoxOnErrorInfoModified(object sender, EventArgs e)
        {
            ValidateExpression();
        }

        private void DataTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            VariableProperties.DataType = (DataType?)DataTypeComboBox.CurrentEnumValue;
        }

        private void NameTextBoxNameTextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The name is stored before validation, so an invalid name is still kept in
            // VariableProperties.
            VariableProperties.Name = NameTextBox.Text;
            ValidateName();
        }

        private void ValueExpressionBoxOnTextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // As with the name, the text is saved whether or not it validates.
            VariableProperties.ValueExpression = ValueExpressionBox.Text;
            ValidateExpression();
        }
    }

    #endregion
}
