/*
 * Lets the user pick a variable from an IDataObject and shows that variable's value, unquoted and
 * shortened, for a data-prep read. GetVariableData hands in the data object, and the VariableMeta
 * setter then caches its values and fills the combo with its Meta.Elements, with nothing selected.
 * A user selection stores the item text as CurrentVariableKey, looks up the value at the same
 * index, validates the pick, and raises OnReadSourceChanged and VariableChanged.
 * _ModifiedByRefresh is held true during a refill so the refill does not count as a selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepRead.ReadFromFileControls
{
    public partial class ReadFromVariableControlWPF
    {
        private string _CurrentVariableValue = string.Empty;
        
        private IDataObject _VariableMeta;

        /// <summary>
        /// The values must stay in the same order as Meta.Elements, because the combo's
        /// SelectedIndex is used to index this list.
        /// </summary>
        private List<object> VariableValues = new List<object>();
        
        public string CurrentVariableKey { get; set; } = string.Empty;

        public string CurrentVariableValue
        {
            get => _CurrentVariableValue;
            set
            {
                // Every assignment, even of the same text, refreshes the label and its tooltip.
                _CurrentVariableValue = value;
                CurrentVariableValueChanged();
            }
        }
        
        private IDataObject VariableMeta
        {
            get => _VariableMeta;
            set
            {
                // A null object, or one without Meta, is ignored. The previous metadata, values
                // and combo items then stay in place.
                if (value?.Meta == null)
                    return;
                _VariableMeta = value;
                FillVariableValues();
                FillComboBox();
            }
        }

        public EventHandler<EventArgs> VariableChanged;

        public ReadFromVariableControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            SetEventsToControl();
            RemoveControls();
        }

        #region Event Handling Methods

        private void SetEventsToControl()
        {
            VariablesComboBox.SelectionChanged += VariablesComboBox_SelectedIndexChanged;
        }

        private void VariablesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            if (sender is not SelmerelComboBoxWPF comboBox)
                return;
            CurrentVariableKey = comboBox.SelectedItem?.ToString() ?? string.Empty;
            UpdateCurrentVariableValue();
            ValidateSelectedVariable();
            CurrentVariableChanged(this, EventArgs.Empty);
        }

        private void CurrentVariableChanged(object sender, EventArgs eventArgs)
        {
            OnReadSourceChanged();
            VariableChanged?.Invoke(sender, eventArgs);
        }

        #endregion
        
        #region ComboBox Methods
        
        private void FillVariableValues()
        {
            if (VariableMeta?.Meta == null)
                return;
            VariableValues = VariableMeta.GetValues().ToList();
        }
        
        
        private void FillComboBox()
        {
            if (VariableMeta?.Meta == null)
                return;
            _ModifiedByRefresh = true;
            VariablesComboBox.ItemsSource = VariableMeta.Meta.Elements;
            // With the flag set, the handler returns early, so clearing the selection leaves the
            // key and value untouched.
            VariablesComboBox.SelectedIndex = -1;
            _ModifiedByRefresh = false;
            // Only the label's text is cleared. CurrentVariableValue and the tooltip keep their
            // last values.
            ClearCurrentVariableValue();
        }

        #endregion

        #region CurrentFileValue

        private void CurrentVariableValueChanged()
        {
            VariableValueLabel.Content = Selmerel.Core.Common.GetShortDisplayFileName(CurrentVariableValue, 43);
            VariableValueLabel.ToolTip = CurrentVariableValue;
        }
        
        private void ClearCurrentVariableValue()
        {
            VariableValueLabel.Content = string.Empty;
        }
        
        public void UpdateComboBoxSelectedVariable(string variable)
        {
            // Selects the first item whose text equals the name, which runs the selection handler
            // as a user pick would when the index changes. With no match the selection stays as it
            // was.
            for (var i = 0; i < VariablesComboBox.Items.GetCount(); i++)
            {
                if (VariablesComboBox.Items[i].ToString() != variable)
                    continue;
                VariablesComboBox.SelectedIndex = i;
                break;
            }
        }

        private void UpdateCurrentVariableValue()
        {
            if (VariablesComboBox.SelectedIndex == -1)
                return;
            string value;
            // For example, selecting the third item reads VariableValues[2]. A null entry becomes
            // an empty value.
            value = VariableValues[VariablesComboBox.SelectedIndex]?.ToString();
            if (value == null)
            {
                CurrentVariableValue = string.Empty;
                return;
            }

            // When the check passes, Trim('"') removes every leading and trailing double quote,
            // not just one pair.
            if (value.StartsAndEndsWith("\""))
                value = value.Trim('"');
            CurrentVariableValue = value;
        }

        #endregion
        
        #region Helpers
        public void GetVariableData(IDataObject variableData)
        {
            if (variableData == null)
                return;
            VariableMeta = variableData;
        }
        
        private void RemoveControls()
        {
            Controls.Clear();
            Controls.Add(MainContentContainer);
        }

        #endregion

        #region Validations
        
        public bool ValidateSelectedVariable()
        {
            // The archive is used only if it is an IFileContext. Otherwise, or when there is no
            // project controller, null is passed.
            var fileContext = JaldaLinContext.ProjectController?.GetArchive() as IFileContext;
            return DataPrepValidations.ValidateSelectedVariable
                (VariablesComboBox, CurrentVariableValue, VariableErrorProvider, fileContext);
        }
        #endregion
    }
}
