/*
 * Provides a dialog for describing a change to field properties: a current data type and database
 * type to match, and the data type and database type to replace them with. The edited
 * LayoutFieldPropertyChange is the window's DataContext, and the selection handlers also write
 * into it. Choosing a data type refills the database type lists from the provider of DbInfo and
 * selects the first entry, which in turn fires the database type handlers. The OK button closes
 * the dialog only when any enabled length or scale range has a minimum below its maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormChangeFieldPropertiesWpf.xaml
    /// </summary>
    public partial class FormChangeFieldPropertiesWpf : OKCancelDialogFormWPF
    {
        /// <summary>
        /// Replacing the instance also resets DataContext, so the bindings and the selection
        /// handlers, which write to _CurrentInstance, both follow the new object.
        /// </summary>
        public LayoutFieldPropertyChange CurrentInstance
        {
            get => _CurrentInstance;
            set
            {
                _CurrentInstance = value;
                DataContext = _CurrentInstance;
            }
        }

        /// <summary>
        /// Supplies the provider whose data types and database types fill the combo boxes.
        /// </summary>
        public DatabaseInfo DbInfo = new();

        private LayoutFieldPropertyChange _CurrentInstance = new LayoutFieldPropertyChange();
        
        public FormChangeFieldPropertiesWpf(DatabaseInfo dbInfo)
        {
            InitializeComponent();
            InitializeEventsHandler();

            // DbInfo must be assigned before SetComboItemSource, because GetDataTypes and
            // GetDbTypes read it.
            DbInfo = dbInfo;
            DataContext = CurrentInstance;
            // Handlers are already attached, so selecting index 0 in SetComboItemSource fires the
            // current data type handler, which fills both database type lists.
            SetComboItemSource();
        }

        private void SetComboItemSource()
        {
            comboBoxCurrentDataType.ItemsSource = GetDataTypes().ToList();
            comboBoxReplaceWithDataType.ItemsSource = GetDataTypes().ToList();
            // This works only when the data type list is non-empty. Moving from no selection to
            // index 0 raises SelectionChanged and starts the cascade.
            comboBoxCurrentDataType.SelectedIndex = 0;
        }

        private void InitializeEventsHandler()
        {
            comboBoxCurrentDBType.SelectionChanged
                += comboBoxCurrentDBType_SelectedIndexChanged;
            comboBoxReplaceWithDBType.SelectionChanged
                += comboBoxReplaceWithDBType_SelectedIndexChanged;
            comboBoxCurrentDataType.SelectionChanged
                += comboBoxCurrentDataType_SelectedIndexChanged;
            comboBoxReplaceWithDataType.SelectionChanged
                += comboBoxReplaceWithDataType_SelectedIndexChanged;
            comboBoxReplaceWithDBType.SelectionChanged
                += comboBoxReplaceWithDBType_SelectedIndexChanged;
            checkBoxLength.Checked += checkBoxLength_Checked;
            checkBoxScale.Checked += checkBoxScale_Checked;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Detaches the handlers that InitializeEventsHandler attached, so the controls no longer
        /// call into this window after it unloads.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            comboBoxCurrentDBType.SelectionChanged
                -= comboBoxCurrentDBType_SelectedIndexChanged;
            comboBoxReplaceWithDBType.SelectionChanged
                -= comboBoxReplaceWithDBType_SelectedIndexChanged;
            comboBoxCurrentDataType.SelectionChanged
                -= comboBoxCurrentDataType_SelectedIndexChanged;
            comboBoxReplaceWithDataType.SelectionChanged
                -= comboBoxReplaceWithDataType_SelectedIndexChanged;
            comboBoxReplaceWithDBType.SelectionChanged
                -= comboBoxReplaceWithDBType_SelectedIndexChanged;
            checkBoxLength.Checked -= checkBoxLength_Checked;
            checkBoxScale.Checked -= checkBoxScale_Checked;
        }

        private void comboBoxReplaceWithDBType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _CurrentInstance.ReplaceWithDBType = comboBoxReplaceWithDBType.SelectedItem?.ToString() ?? string.Empty;

            comboBoxReplaceWithDBType.Text = _CurrentInstance.ReplaceWithDBType ?? string.Empty;
        }

        /// <summary>
        /// Converts the chosen data type text back to a DataType. It then reloads the replacement
        /// database types for that type and either clears the replacement database type for Unknown
        /// or selects its first entry.
        /// </summary>
        private void comboBoxReplaceWithDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _CurrentInstance.ReplaceWithDataType = (DataType)EnumProcessor.GetValueForDescription(
                typeof(DataType),
                comboBoxReplaceWithDataType.SelectedValue.ToString()
            );

            comboBoxReplaceWithDBType.ItemsSource = GetDbTypes(
                (DataType)EnumProcessor.GetValueForDescription(
                    typeof(DataType),
                    comboBoxReplaceWithDataType.SelectedValue.ToString()
                )
            );

            if (_CurrentInstance.ReplaceWithDataType == DataType.Unknown)
            {
                comboBoxReplaceWithDBType.Text = "";
                _CurrentInstance.ReplaceWithDBType = "";
            }
            else
            {
                if (comboBoxReplaceWithDBType.Items.Count > 0)
                {
                    // Setting SelectedItem raises the replacement database type handler, which
                    // stores the item's text in ReplaceWithDBType.
                    comboBoxReplaceWithDBType.SelectedItem = comboBoxReplaceWithDBType.Items[0];
                }
            }
        }

        private void comboBoxCurrentDBType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _CurrentInstance.CurrentDBType = comboBoxCurrentDBType.SelectedItem?.ToString() ?? string.Empty;

            comboBoxReplaceWithDBType.Text = _CurrentInstance.CurrentDBType ?? string.Empty;
        }

        /// <summary>
        /// Changing the current data type also resets the replacement side. The replacement data
        /// type text mirrors the current one, and both database type lists are reloaded for the
        /// current type.
        /// </summary>
        private void comboBoxCurrentDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _CurrentInstance.CurrentDataType = (DataType)EnumProcessor.GetValueForDescription(
                                                   typeof(DataType), 
                                                   comboBoxCurrentDataType.SelectedValue
                                                       .ToString());

            comboBoxReplaceWithDataType.Text = EnumProcessor.GetDescription(_CurrentInstance.CurrentDataType);

            comboBoxCurrentDBType.ItemsSource = GetDbTypes(
                (DataType)EnumProcessor.GetValueForDescription(
                    typeof(DataType), comboBoxCurrentDataType
                        .SelectedValue
                        .ToString()));

            comboBoxReplaceWithDBType.ItemsSource = GetDbTypes(
                (DataType)EnumProcessor.GetValueForDescription(
                    typeof(DataType),
                    comboBoxCurrentDataType.SelectedValue.ToString())
            );

            // Unknown has no database types to choose from, so both database type values are
            // blanked in the controls and in the model.
            if (_CurrentInstance.CurrentDataType == DataType.Unknown)
            {
                comboBoxCurrentDBType.Text = "";
                _CurrentInstance.CurrentDBType = "";

                comboBoxReplaceWithDBType.Text = "";
                _CurrentInstance.ReplaceWithDBType = "";
            }
            else
            {
                if (comboBoxCurrentDBType.Items.Count > 0)
                {
                    comboBoxCurrentDBType.SelectedItem = comboBoxCurrentDBType.Items[0];
                }

                if (comboBoxReplaceWithDBType.Items.Count > 0)
                {
                    comboBoxReplaceWithDBType.SelectedItem = comboBoxReplaceWithDBType.Items[0];
                }
            }
        }

        /// <summary>
        /// Returns the distinct names of the provider's database types for the given data type, or
        /// an empty array when DbInfo is null. Names are boxed to object to suit ItemsSource.
        /// </summary>
        private object[] GetDbTypes(DataType dataType)
            => DbInfo == null
            ? Array.Empty<object>()
            : DbInfo.GetProvider()
                .DbTypeProcessor.GetDbDataTypes(dataType, false)
                .Select(dbType => dbType.Name)
                .Cast<object>()
                .Distinct()
                .ToArray();

        private IEnumerable<string> GetDataTypes()
        {
            // Falls back to DataType.String.GetDbDataTypes() when DbInfo, its provider or the
            // provider's supported list is null.
            var supportedTypes = DbInfo?.GetProvider()?.GetSupportedDataTypes() 
                                 ?? DataType.String.GetDbDataTypes();
            return EnumProcessor.GetNames(supportedTypes);
        }

        /// <summary>
        /// A range is checked only when its Change flag is set, and equal bounds are rejected as
        /// well. For example, minimum 10 and maximum 10 fail, while 10 and 11 pass.
        /// </summary>
        private bool VerifyRangeValues()
        {
            var invalidScale = _CurrentInstance.ChangeRangeScale
                                && _CurrentInstance.MinimumScale >=
                                _CurrentInstance.MaximumScale;

            var invalidLength = _CurrentInstance.ChangeRangeLength
                                && _CurrentInstance.MinimumLength >= 
                                _CurrentInstance.MaximumLength;

            return !(invalidScale || invalidLength);
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // When validation fails, a message is shown and the base OK handler is skipped, so the
            // dialog stays open.
            if (!VerifyRangeValues())
            {
                InfoBoxWPF.Show(Localizable.Messages.MinimumValueForRangeCanNotBeGreaterThanMaximumValue.Text);
                return;
            }

            base.bitmapButtonOK_Click(sender, e);
        }

        /// <summary>
        /// Checking the length box with neither length radio button set defaults to a fixed length,
        /// so one mode is always chosen. The scale handler below does the same for scale.
        /// </summary>
        private void checkBoxLength_Checked(object sender, RoutedEventArgs e)
        {
            if (ultraRadioButtonFixedLength.IsChecked == false 
                && 
                ultraRadioButtonRangeLength.IsChecked == false)
            {
                ultraRadioButtonFixedLength.IsChecked = true;
            }
        }

        private void checkBoxScale_Checked(object sender, RoutedEventArgs e)
        {
            if (ultraRadioButtonFixedScale.IsChecked == false 
                && 
                ultraRadioButtonRangeScale.IsChecked == false)
            {
                ultraRadioButtonFixedScale.IsChecked = true;
            }
        }
    }
}
