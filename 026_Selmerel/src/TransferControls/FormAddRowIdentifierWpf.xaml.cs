/*
 * A dialog for choosing which row identifier fields to add and what to name them. The radio button
 * handlers rewrite the shared SelectedScdFieldTypes list and fill the name boxes with default
 * suffixes. The TextChanged handlers copy those names into FieldNames. A caller can preset a
 * choice by assigning SelectedScdFieldTypes, which checks the matching radio button and so runs
 * the same handlers. OK goes through only when the needed names are non-empty and, if
 * ActionContainsRowIdentifier is set, the user agrees to replace the existing fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormAddRowIdentifierWpf.xaml
    /// </summary>
    public partial class FormAddRowIdentifierWpf : OKCancelDialogFormWPF
    {
        /// <summary>
        /// The handlers Clear and Add on this object itself, so a list assigned by a caller is
        /// changed in place.
        /// </summary>
        private List<ScdFieldType> _SelectedScdFieldTypes;
        /// <summary>
        /// Fixed at two slots: index 0 mirrors textBoxFieldName and index 1 mirrors
        /// textBoxFieldName2.
        /// </summary>
        public List<string> FieldNames = new() { string.Empty, string.Empty };

        /// <summary>
        /// When true, OK asks for a yes/no confirmation before the dialog accepts.
        /// </summary>
        public bool ActionContainsRowIdentifier = false;

        public FormAddRowIdentifierWpf()
        {
            InitializeComponent();
            InitializeEventsHandlers();
            // Handlers are attached first, so even this initial assignment runs through the same
            // checking path as a caller's later assignment.
            SelectedScdFieldTypes = new List<ScdFieldType>();
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Detaches exactly the handlers attached in InitializeEventsHandlers; the two methods must
        /// be kept in step.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            radioButtonEffectiveDate.Checked -= radioButtonEffectiveDate_Checked;
            radioButtonExpirationDate.Checked -= radioButtonExpirationDate_Checked;
            radioButtonEffectiveAndExpirationDate.Checked -= radioButtonEffectiveAndExpirationDate_Checked;
            radioButtonEffectiveAndExpirationDate.Unchecked -= RadioButtonEffectiveAndExpirationDate_OnUnchecked;
            radioButtonVersionNumber.Checked -= radioButtonVersionNumber_Checked;
            radioButtonCurrentRecordDesignator.Checked -= radioButtonCurrentRecordDesignator_Checked;

            textBoxFieldName.TextChanged -= textBoxFieldName_TextChanged;
            textBoxFieldName2.TextChanged -= textBoxFieldName2_TextChanged;
        }

        private void InitializeEventsHandlers()
        {
            radioButtonEffectiveDate.Checked += radioButtonEffectiveDate_Checked;
            radioButtonExpirationDate.Checked += radioButtonExpirationDate_Checked;
            radioButtonEffectiveAndExpirationDate.Checked += radioButtonEffectiveAndExpirationDate_Checked;
            radioButtonEffectiveAndExpirationDate.Unchecked += RadioButtonEffectiveAndExpirationDate_OnUnchecked;
            radioButtonVersionNumber.Checked += radioButtonVersionNumber_Checked;
            radioButtonCurrentRecordDesignator.Checked += radioButtonCurrentRecordDesignator_Checked;

            textBoxFieldName.TextChanged += textBoxFieldName_TextChanged;
            textBoxFieldName2.TextChanged += textBoxFieldName2_TextChanged;
        }

        #region Properties

        public List<ScdFieldType> SelectedScdFieldTypes
        {
            get { return _SelectedScdFieldTypes; }
            set {
                _SelectedScdFieldTypes = value;
                CheckedSelectedRadioButton();
            }
        }

        /// <summary>
        /// Setting IsChecked raises the Checked handlers, which clear and refill
        /// SelectedScdFieldTypes during the loop, so the loop walks CloneObject() instead of the
        /// list itself. Example with [EffectiveDate, ExpirationDate]: EffectiveDate checks
        /// radioButtonEffectiveDate, its handler leaves [EffectiveDate], and the flag becomes true.
        /// ExpirationDate then takes the first branch and checks the combined button, whose handler
        /// sets [EffectiveDate, ExpirationDate] and shows the second name box.
        /// </summary>
        private void CheckedSelectedRadioButton()
        {
            var foundExpiringType = false;
            foreach (var scdFieldType in SelectedScdFieldTypes.CloneObject())
            {
                if ((scdFieldType == ScdFieldType.ExpirationDate ||
                    scdFieldType == ScdFieldType.EffectiveDate) && foundExpiringType)
                {
                    radioButtonEffectiveAndExpirationDate.IsChecked = true;
                    continue;
                }

                switch (scdFieldType)
                {
                    case ScdFieldType.WhetherActive:
                        radioButtonCurrentRecordDesignator.IsChecked = true;
                        break;

                    case ScdFieldType.EffectiveDate:
                        foundExpiringType = true;
                        radioButtonEffectiveDate.IsChecked = true;
                        break;

                    case ScdFieldType.ExpirationDate:
                        foundExpiringType = true;
                        radioButtonExpirationDate.IsChecked = true;
                        break;

                    case ScdFieldType.VersionNumber:
                        radioButtonVersionNumber.IsChecked = true;
                        break;

                    default:
                        break;
                }
            }
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Each radio handler clears the list and adds only its own types. Each also overwrites
        /// textBoxFieldName with a default suffix, which reaches FieldNames[0] through TextChanged.
        /// </summary>
        void radioButtonEffectiveDate_Checked(object sender, RoutedEventArgs e)
        {
            ClearSelection();
            SelectedScdFieldTypes.Add(ScdFieldType.EffectiveDate);
            textBoxFieldName.Text = Localizable.Strings.SuffixEffectiveDate;

        }

        void radioButtonExpirationDate_Checked(object sender, RoutedEventArgs e)
        {
            ClearSelection();
            SelectedScdFieldTypes.Add(ScdFieldType.ExpirationDate);
            textBoxFieldName.Text = Localizable.Strings.SuffixExpirationDate;
        }

        void radioButtonEffectiveAndExpirationDate_Checked(object sender, RoutedEventArgs e)
        {
            ClearSelection();
            // FieldNames[1] only gets a value through this box's TextChanged, which the assignment
            // to textBoxFieldName2.Text below raises.
            textBoxFieldName2.Visibility = Visibility.Visible;
            SelectedScdFieldTypes.Add(ScdFieldType.EffectiveDate);
            SelectedScdFieldTypes.Add(ScdFieldType.ExpirationDate);
            textBoxFieldName.Text = Localizable.Strings.SuffixEffectiveDate;
            textBoxFieldName2.Text = Localizable.Strings.SuffixExpirationDate;
        }

        void radioButtonVersionNumber_Checked(object sender, RoutedEventArgs e)
        {
            ClearSelection();
            SelectedScdFieldTypes.Add(ScdFieldType.VersionNumber);
            textBoxFieldName.Text = Localizable.Strings.SuffixVersionNumber;
        }

        void radioButtonCurrentRecordDesignator_Checked(object sender, RoutedEventArgs e)
        {
            ClearSelection();
            SelectedScdFieldTypes.Add (ScdFieldType.WhetherActive);
            textBoxFieldName.Text = Localizable.Strings.SuffixCurrentRecordDesignator;
        }

        private void ClearSelection()
        {
            SelectedScdFieldTypes.Clear();
        }

        void textBoxFieldName_TextChanged(object sender, TextChangedEventArgs e)
        {
            FieldNames[0] = textBoxFieldName.Text;
        }

        void textBoxFieldName2_TextChanged(object sender, TextChangedEventArgs e)
        {
            FieldNames[1] = textBoxFieldName2.Text;
        }

        /// <summary>
        /// Names are validated first, then confirmation is asked if needed. Answering anything but
        /// Yes returns and leaves the dialog open; the base OK handling runs only when both checks
        /// pass.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (ValidateColumnNames())
            {
                if (ActionContainsRowIdentifier &&
                   InfoBoxWPF.ShowYesNo(Localizable.Messages.ThisWillReplaceExistingRowIdentifierFields_DoYouWantToProceed.Text) != MessageBoxResult.Yes)
                    return;
                base.bitmapButtonOK_Click(sender, e);
            }
            else
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.DataModelFieldNameCannotBeEmptyProvideValidName.Text);
            }
        }

        /// <summary>
        /// Example: with the combined button checked and FieldNames ["A", ""], the result is false.
        /// With another button checked, the same values give true, because slot 1 is ignored.
        /// </summary>
        private bool ValidateColumnNames()
        {
            if (radioButtonEffectiveAndExpirationDate.IsChecked == true)
                return !string.IsNullOrEmpty(FieldNames[0]) && !string.IsNullOrEmpty(FieldNames[1]);
            return !string.IsNullOrEmpty(FieldNames[0]);
        }


        /// <summary>
        /// The box is hidden but FieldNames[1] keeps its last text; ValidateColumnNames ignores it
        /// unless the combined button is checked.
        /// </summary>
        void RadioButtonEffectiveAndExpirationDate_OnUnchecked(object sender, RoutedEventArgs e)
        {
            textBoxFieldName2.Visibility = Visibility.Collapsed;
        }
        #endregion
    }
}
