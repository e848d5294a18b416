using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Editor for DataflowItemDataDenormalize. Controls write straight into the action as they
    /// change, except while RefreshView is loading them.
    /// </summary>
    public partial class ManyToOneEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public ManyToOneEditorControlWPF()
        {
            InitializeComponent();
        }

        private DataflowItemDataDenormalize CurrentInstance => (DataflowItemDataDenormalize)Action;

        /// <summary>
        /// Rebuilds PivotFieldValues from the driver value lines on each edit. Blank lines are
        /// skipped; duplicates are kept in line order.
        /// </summary>
        private void TextBoxDriverValues_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_ModifiedByRefresh || CurrentInstance == null)
                return;

            CurrentInstance.PivotFieldValues.Clear();
            foreach (var line in textBoxDriverValues.Text.Split('\n'))
            {
                var value = line.TrimEnd('\r');
                if (!string.IsNullOrEmpty(value))
                    CurrentInstance.PivotFieldValues.Add(value);
            }
        }

        private void CheckBoxSort_Click(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.SortInput = checkBoxSort.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// The number of groups is at least 1; a text that is no such number leaves it unchanged.
        /// </summary>
        private void NumericUpDownGroups_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_ModifiedByRefresh || CurrentInstance == null)
                return;

            if (int.TryParse(numericUpDownGroups.Text, out var groups) && groups >= 1)
                CurrentInstance.NumberOfGroups = groups;
        }

        private void DenormalizeType_Changed(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh || CurrentInstance == null)
                return;

            CurrentInstance.DenormalizeType = radioButtonSequenceBased.IsChecked.GetValueOrDefault()
                ? DenormalizeType.SequenceBased
                : DenormalizeType.PivotValueBased;
            HandleEnableDisable();
        }

        private void HandleEnableDisable()
        {
            var sequence = CurrentInstance.DenormalizeType == DenormalizeType.SequenceBased;
            numericUpDownGroups.IsEnabled = sequence;
            checkBoxSort.IsEnabled = sequence;
            textBoxDriverValues.Visibility = CurrentInstance.DenormalizeType == DenormalizeType.PivotValueBased
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        /// <summary>
        /// Names are kept in the layout's element order.
        /// </summary>
        private List<string> GetFieldNames(MetaObject meta)
        {
            var names = new List<string>();
            foreach (MetaElement element in meta.Elements)
                names.Add(element.Name);
            return names;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;
            textBoxDriverValues.Text = string.Join(Environment.NewLine, CurrentInstance.PivotFieldValues);
            // Items are set before the checked items, so the saved keys are marked against the
            // current field list; the control keeps KeyFieldNames up to date in place.
            multiSelectDropDownButtonForKeys.ItemsSource =
                GetFieldNames(MetaObjectBuilder.Build(CurrentInstance.Layout.Meta, null));
            multiSelectDropDownButtonForKeys.SelectedItems = null;
            multiSelectDropDownButtonForKeys.SelectedItems = CurrentInstance.KeyFieldNames;
            radioButtonSequenceBased.IsChecked = CurrentInstance.DenormalizeType == DenormalizeType.SequenceBased;
            radioButtonValueBased.IsChecked = CurrentInstance.DenormalizeType == DenormalizeType.PivotValueBased;
            numericUpDownGroups.Text = CurrentInstance.NumberOfGroups.ToString();
            checkBoxSort.IsChecked = CurrentInstance.SortInput;
            HandleEnableDisable();
            _ModifiedByRefresh = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Content = Localizable.Controls.ManyToOneEditorControl_label1_Text;
            multiSelectDropDownButtonForKeys.DefaultText = Localizable.Controls.ManyToOneEditorControl_multiSelectDropDownButtonForKeys_Text;
            labelGroups.Content = Localizable.Controls.ManyToOneEditorControl_labelGroups_Text;
            radioButtonValueBased.Content = Localizable.Controls.ManyToOneEditorControl_radioButtonValueBased_Text;
            radioButtonSequenceBased.Content = Localizable.Controls.ManyToOneEditorControl_radioButtonSequenceBased_Text;
            label2.Content = Localizable.Controls.ManyToOneEditorControl_label2_Text;
            checkBoxSort.Content = Localizable.Controls.ManyToOneEditorControl_checkBoxSort_Text;
        }
    }
}
