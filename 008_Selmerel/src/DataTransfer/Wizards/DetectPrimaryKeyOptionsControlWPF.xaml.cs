/*
 * Edits the primary key detection options of a workflow item in a WPF wizard page, reading from
 * and writing to the ProfilerContext of the item held in Action. RefreshView copies the stored
 * options into the controls while _ModifiedByRefresh is set. The change handlers, which otherwise
 * write each edited control straight back into PrimaryKeyOptions or ResultsFilePath, therefore
 * ignore the events this copying raises. The sample size type decides which numeric boxes are
 * enabled and what ranges and default values they take. Selected key data types are written back
 * only when CanMoveNext is read, and that returns false while none is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.DataTransfer.Wizards    
{
    /// <summary>
    /// Interaction logic for DetectPrimaryKeyOptionsControlWPF.xaml
    /// </summary>
    public partial class DetectPrimaryKeyOptionsControlWPF : BaseDataFlowItemEditorControlWPF 
    {
        /// <summary>
        /// Cache for the profiler context. It stays null, and is looked up again on each read,
        /// while Action is not a WorkflowItemDataDetectPrimaryKeys or has no context.
        /// </summary>
        private DataModelProfilerPrimaryKeysContext _CurrentInstance;

        private DataModelProfilerPrimaryKeysContext CurrentInstance
        {
            get
            {
                if (_CurrentInstance != null)
                {
                    return _CurrentInstance;
                }

                // The as-cast yields null rather than throwing when Action is another item type,
                // and the null-conditional then leaves the cache null.
                var detectProfilerContext = Action as WorkflowItemDataDetectPrimaryKeys;
                _CurrentInstance = detectProfilerContext?.ProfilerContext;
                return _CurrentInstance;
            }
        } 
        
        /// <summary>
        /// Sample size and full-scan threshold last chosen by SetSamplingOptionDefaultValue, which
        /// the sample type change handler copies into the options. A type other than the three
        /// handled there leaves them at their previous values.
        /// </summary>
        private int sampleSizeValue;
        private int disableSamplingVal;

        public DetectPrimaryKeyOptionsControlWPF()
        {
            InitializeComponent();

            // The data type list holds the PrimaryKeyDataType names as strings.
            // SetSelectedDataType and MarkCheckedItemsDataTypeList convert between these names and
            // the enum values stored in KeyTypes.
            dataTypeSelectComboBox.ItemsSource = Enum.GetNames(typeof(PrimaryKeyDataType)).ToList();
            sampleSizeTypeComboBox.EnumType = typeof(SampleSizeType);
            // Sets up the result path picker for a single CSV result file used by a data flow, not
            // a directory.
            resultPathTextBoxControl.AllowFileEdit = true;
            resultPathTextBoxControl.AllowSkinning = true;
            resultPathTextBoxControl.ApplyControlFormatting = false;
            resultPathTextBoxControl.CatalogContextRequired = false;
            resultPathTextBoxControl.Description = "Result File: ";
            resultPathTextBoxControl.FileContextProvider = null;
            resultPathTextBoxControl.DirectoryDefaultTag = "GeneralDirectory";
            resultPathTextBoxControl.FilePathLabelText = "Path:                         ";
            resultPathTextBoxControl.FileTypes = new FileType[] { FileType.ResultCSV };
            resultPathTextBoxControl.FileUsage = FileUsage.DataFlow;
            resultPathTextBoxControl.IsDirectory = false;
            resultPathTextBoxControl.OverrideLocalRestriction = false;
            resultPathTextBoxControl.PriorityFileType = FileType.Csv;
            resultPathTextBoxControl.SuspendFocusBasedNotification = false;
            // Subscribed here and again in the Loaded handler, which removes the handler first so
            // that it stays attached once.
            resultPathTextBoxControl.FilePathChanged += ResultPathTextBoxControlOnFilePathChanged;
            Unloaded += DetectPrimaryKeyOptionsControlWPF_Unloaded;
            Loaded += DetectPrimaryKeyOptionsControlWPF_Loaded;

            sampleSizeTypeComboBox.SelectionChanged += SampleSizeTypeComboBoxOnSelectedIndexChanged;
            checkBoxLookForCompositeKeys.Click += CheckBoxLookForCompositeKeysOnCheckedChanged;
            maxNumberOfCompositeKeyFieldsNumericUpDown.ValueChanged +=
                MaxNumberOfCompositeKeyFieldsNumericUpDownOnValueChanged;
            prefixRadioButton.Click += PrefixRadioButtonOnCheckedChanged;
            suffixRadioButton.Click += SuffixRadioButtonOnCheckedChanged;
            prefixSuffixTextBox.TextChanged += PrefixSuffixTextBox_TextChanged;
            sampleSizeValueNumericUpDown.ValueChanged += SampleSizeValueNumericUpDownOnValueChanged;
            useFullScanIfRowsLessThanValueNumericUpDown.ValueChanged += UseFullScanIfRowsLessThanValueNumericUpDownOnValueChanged;
        }

        protected override void RefreshView()
        {
            // Set for the whole refresh so that the change handlers fired by assigning control
            // values do not write those same values back into the options.
            _ModifiedByRefresh = true;

            resultPathTextBoxControl.FilePath = CurrentInstance.ResultsFilePath;

            maxNumberOfCompositeKeyFieldsNumericUpDown.Value = CurrentInstance.PrimaryKeyOptions.MaxNumberOfCompositeKeyFields;
            prefixRadioButton.IsChecked = CurrentInstance.PrimaryKeyOptions.IsPrefixEnabled;
            suffixRadioButton.IsChecked = CurrentInstance.PrimaryKeyOptions.IsSuffixEnabled;
            prefixSuffixTextBox.Text = CurrentInstance.PrimaryKeyOptions.PrefixSuffix;
            prefixSuffixTextBox.IsEnabled = CurrentInstance.PrimaryKeyOptions.IsPrefixEnabled || CurrentInstance.PrimaryKeyOptions.IsSuffixEnabled;
            checkBoxLookForCompositeKeys.IsChecked =
                CurrentInstance.PrimaryKeyOptions.LookForCompositeKeys;


            // The sample type is applied first, then SetSamplingOptionDefaultValue sets that
            // type's ranges and default values, and only then are the saved sample size and
            // threshold assigned, so they replace the defaults. For example, a saved Percent type
            // with SampleSizeValue 25 ends with a range of 1 to 100 and a value of 25.
            sampleSizeTypeComboBox.CurrentEnumValue = CurrentInstance.PrimaryKeyOptions.SampleSizeType;
            SamplingOptionVisibility();
            SetSamplingOptionDefaultValue();
            sampleSizeValueNumericUpDown.Value = CurrentInstance.PrimaryKeyOptions.SampleSizeValue;
            useFullScanIfRowsLessThanValueNumericUpDown.Value = CurrentInstance.PrimaryKeyOptions.DisablingSamplingForEntityIfCountLessThan;

            // Bounds the composite key field count to 0 to 3 and enables that box only while
            // composite key search is checked.
            MaxNumberOfCompositeKeyFieldsDefaultValue();
            MaxNumberOfCompositeKeyFieldVisibility();
            SetDefaultCheckedDataType();

            // Cleared last so that later user edits reach the options again.
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Reading this property has a side effect. With at least one data type selected it writes
        /// the selection into KeyTypes and returns true. With none it shows a message and returns
        /// false, leaving KeyTypes unchanged.
        /// </summary>
        public bool CanMoveNext
        {
            get
            {
                if (dataTypeSelectComboBox.SelectedItems.Count > 0)
                {
                    SetSelectedDataType();
                    return true;
                }

                InfoBoxWPF.ShowMessage(Localizable.Messages.DataModelSelectAtleastOneDataType.Text);
                return false;
            }
        }

        /// <summary>
        /// set the Key Types on the basis of comboBox Value
        /// </summary>
        private void SetSelectedDataType()
        {
            // Each selected name is parsed as DataType. A name that fails to parse becomes 0 and
            // the Where removes it, so a DataType member whose value is 0 is dropped as well. For
            // example, two selected names of which one doesn't parse store a one-element list.
            CurrentInstance.PrimaryKeyOptions.KeyTypes = dataTypeSelectComboBox.SelectedItems
                    .Select(x => Enum.TryParse(x, out DataType keyType) ? keyType : 0)
                    .Where(result => result != 0).ToList();
        }

        private void DetectPrimaryKeyOptionsControlWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Removing before adding leaves exactly one subscription, both on the first load after
            // the constructor's subscription and on a load that follows an unload.
            resultPathTextBoxControl.FilePathChanged -= ResultPathTextBoxControlOnFilePathChanged;
            resultPathTextBoxControl.FilePathChanged += ResultPathTextBoxControlOnFilePathChanged;
        }

        private void DetectPrimaryKeyOptionsControlWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // While a refresh is running, the subscription is kept in place.
            if (_ModifiedByRefresh)
            {
                return;
            }

            resultPathTextBoxControl.FilePathChanged -= ResultPathTextBoxControlOnFilePathChanged;
        }

        private void ResultPathTextBoxControlOnFilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            CurrentInstance.ResultsFilePath = resultPathTextBoxControl.FilePath;
        }

        private void CheckBoxLookForCompositeKeysOnCheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Stores the new state, then enables or disables the maximum field count box to match
            // it.
            CurrentInstance.PrimaryKeyOptions.LookForCompositeKeys = checkBoxLookForCompositeKeys.IsChecked.Value;
            MaxNumberOfCompositeKeyFieldVisibility();
        }

        private void MaxNumberOfCompositeKeyFieldsDefaultValue()
        {
            maxNumberOfCompositeKeyFieldsNumericUpDown.Minimum = 0;
            maxNumberOfCompositeKeyFieldsNumericUpDown.Maximum = 3;
        }

        private void MaxNumberOfCompositeKeyFieldVisibility()
        {
            // The numeric box and its label both follow the check box state.
            maxNumberOfCompositeKeyFieldsNumericUpDown.IsEnabled = maxNumberOfCompositeKeyFieldsLabel.IsEnabled = checkBoxLookForCompositeKeys.IsChecked.Value;
        }

        private void MaxNumberOfCompositeKeyFieldsNumericUpDownOnValueChanged(object sender, EventArgs e)
        {
            // A cleared numeric box with a null Value leaves the stored option untouched.
            if (_ModifiedByRefresh || maxNumberOfCompositeKeyFieldsNumericUpDown.Value == null)
            {
                return;
            }

            CurrentInstance.PrimaryKeyOptions.MaxNumberOfCompositeKeyFields = (int)maxNumberOfCompositeKeyFieldsNumericUpDown.Value.Value;
        }

        private void SampleSizeValueNumericUpDownOnValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || sampleSizeValueNumericUpDown.Value == null)
            {
                return;
            }

            CurrentInstance.PrimaryKeyOptions.SampleSizeValue = (int)sampleSizeValueNumericUpDown.Value.Value;
        }

        private void UseFullScanIfRowsLessThanValueNumericUpDownOnValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || useFullScanIfRowsLessThanValueNumericUpDown.Value == null)
            {
                return;
            }

            CurrentInstance.PrimaryKeyOptions.DisablingSamplingForEntityIfCountLessThan = (int)useFullScanIfRowsLessThanValueNumericUpDown.Value.Value;
        }

        private void SampleSizeTypeComboBoxOnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Changing the type resets both numeric boxes to that type's defaults. The explicit
            // copies below store those defaults in the options whether or not the value-changed
            // handlers ran.
            CurrentInstance.PrimaryKeyOptions.SampleSizeType = (SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue;
            SamplingOptionVisibility();
            SetSamplingOptionDefaultValue();
            CurrentInstance.PrimaryKeyOptions.SampleSizeValue = sampleSizeValue;
            CurrentInstance.PrimaryKeyOptions.DisablingSamplingForEntityIfCountLessThan = disableSamplingVal;
        }
        private void SamplingOptionVisibility()
        {
            // Sample size is editable for Count and Percent, and the full-scan threshold only for
            // Percent. With NoSampling both are disabled.
            sampleSizeValueLabel.IsEnabled =
            sampleSizeValueNumericUpDown.IsEnabled = (SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Count
                || (SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Percent;

            useFullScanIfRowsLessThanLabel.IsEnabled =
            useFullScanIfRowsLessThanValueNumericUpDown.IsEnabled = (SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Percent;

            // Hidden rather than Collapsed keeps the percent label's layout space, so the row does
            // not shift when the type changes.
            sampleSizeValuePercentageLabel.Visibility = (SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Percent
                ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }

        /// <summary>
        /// Each sample type sets its range before the value. For example, Count allows at
        /// least 10 rows and defaults to 1000 rows with no full-scan threshold. Percent allows
        /// 1 to 100, defaults to 100 percent, and falls back to a full scan for entities with fewer
        /// than 1000 rows.
        /// </summary>
        private void SetSamplingOptionDefaultValue()
        {
            if ((SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.NoSampling)
            {
                // NoSampling pins the sample box to exactly 0 and clears the full-scan threshold,
                // because neither value applies when every row is read.
                sampleSizeValue = disableSamplingVal = 0;
                sampleSizeValueNumericUpDown.Minimum = sampleSizeValueNumericUpDown.Maximum = 0;
            }

            if ((SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Count)
            {
                sampleSizeValueNumericUpDown.Minimum = 10;
                sampleSizeValueNumericUpDown.Maximum = double.MaxValue;
                sampleSizeValue = 1000;
                disableSamplingVal = 0;
            }

            if ((SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Percent)
            {
                sampleSizeValueNumericUpDown.Minimum = 1;
                sampleSizeValueNumericUpDown.Maximum = 100;
                sampleSizeValue = 100;
                disableSamplingVal = 1000;
            }

            // Assigned after the range is set, so the value lies within the new Minimum and
            // Maximum. For NoSampling both bounds are 0.
            sampleSizeValueNumericUpDown.Value = sampleSizeValue;
            useFullScanIfRowsLessThanValueNumericUpDown.Value = disableSamplingVal;
        }

        private void PrefixSuffixTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            // The text is stored as typed, whether prefix, suffix or neither is enabled.
            CurrentInstance.PrimaryKeyOptions.PrefixSuffix = prefixSuffixTextBox.Text;
        }

        private void SuffixRadioButtonOnCheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Clicking either radio button enables the text box. The other flag is cleared, so at
            // most one of prefix and suffix is stored as enabled.
            prefixSuffixTextBox.IsEnabled = true;
            CurrentInstance.PrimaryKeyOptions.IsSuffixEnabled = suffixRadioButton.IsChecked.Value;
            CurrentInstance.PrimaryKeyOptions.IsPrefixEnabled = false;
        }

        private void PrefixRadioButtonOnCheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Mirrors the suffix handler with the two flags swapped.
            prefixSuffixTextBox.IsEnabled = true;
            CurrentInstance.PrimaryKeyOptions.IsPrefixEnabled = prefixRadioButton.IsChecked.Value;
            CurrentInstance.PrimaryKeyOptions.IsSuffixEnabled = false;
        }

        /// <summary>
        /// Check for existing key types
        /// </summary>
        private void SetDefaultCheckedDataType()
        {
            // With no items to select there is nothing to restore or default.
            if (dataTypeSelectComboBox.ItemsSource.Count == 0)
            {
                return;
            }

            // Key types already saved in the options are restored as they are. The two defaults
            // below are used only when none are saved.
            if (CurrentInstance.PrimaryKeyOptions.KeyTypes.Count > 0)
            {
                MarkCheckedItemsDataTypeList();
                
                return;
            }

            // The Integer and Guid defaults are only shown as selected here. They reach KeyTypes
            // when CanMoveNext is read.
            var defaultKeyTypes = new List<string> { PrimaryKeyDataType.Integer.ToString(), PrimaryKeyDataType.Guid.ToString() };
            dataTypeSelectComboBox.SelectedItems = defaultKeyTypes;
        }

        /// <summary>
        /// mark checked items in comboBoxItems
        /// </summary>
        private void MarkCheckedItemsDataTypeList()
        {
            // Enum values are turned back into their names so that they match the strings the list
            // was filled with.
            dataTypeSelectComboBox.SelectedItems = CurrentInstance.PrimaryKeyOptions.KeyTypes.Select(x => x.ToString()).ToList();
        }
    }
}
