/*
 * Editor panel for an AI-match data-flow item that decides how unmapped values are handled:
 * replace them with a typed default, with null or with the source value, and raise an error, a
 * warning or no message. RefreshView copies UnmappedValueOption, UnmappedValueDefault and
 * UnmappedValueErrorWarning from the item into the radio buttons and text box. The Click and
 * TextChanged handlers wired in the constructor write the user's choices back. The shared
 * _ModifiedByRefresh flag is raised during a refresh so that control changes made by the refresh
 * itself are not written back into the item.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for EditorControlAiLookupOptionsWpf.xaml
    /// </summary>
    public partial class EditorControlAiLookupOptionsWpf : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Casts the base Action to the AI-match item type. A null Action gives null, which
        /// RefreshView checks, while an Action of another type throws InvalidCastException wherever
        /// this property is read.
        /// </summary>
        private DataflowItemDataAiMatch CurrentInstance => (DataflowItemDataAiMatch)Action;

        public EditorControlAiLookupOptionsWpf()
        {
            // Events are hooked after InitializeComponent because the named controls exist only
            // once the XAML has been loaded.
            InitializeComponent();
            AssignEvents();
        }

        protected override void RefreshView()
        {
            try
            {
                base.RefreshView();
                // The flag is raised before any control is touched. Clearing the text box fires
                // TextChanged, and the guard in that handler keeps the clear from wiping
                // UnmappedValueDefault.
                _ModifiedByRefresh = true;
                SelmerelTextBoxThisValue.Text = string.Empty;

                if (CurrentInstance == null)
                {
                    // Without an item nothing is loaded and _ModifiedByRefresh stays true, so the
                    // guarded handlers ignore input until a refresh with an item.
                    return;
                }

                RefreshUnmappedValueAssignmentOptions();

                HandleErrorWarningCheckRefresh();

                _ModifiedByRefresh = false;
            }
            catch (Exception ex)
            {
                // An exception during loading is shown in a dialog instead of propagating, and the
                // flag is not reset on this path.
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void RefreshUnmappedValueAssignmentOptions()
        {
            // Only SetToDefault fills and enables the text box. For SetToNull and SetToOriginal
            // the box stays empty from the clear in RefreshView, and a value matching no case
            // checks no button.
            switch (CurrentInstance.UnmappedValueOption)
            {
                case UnmappedValueOption.SetToDefault:
                    {
                        ChangeRadioButtonCheck(
                            radioButton: SelmerelRadioButtonThisValue,
                            isChecked: true);

                        // Setting Text fires TextChanged, which the raised flag turns into a
                        // no-op, so the stored default is not trimmed or rewritten here.
                        SelmerelTextBoxThisValue.Text =
                            CurrentInstance.UnmappedValueDefault;

                        EnableAssignValueControl(
                            enableControl: true);

                        break;
                    }
                case UnmappedValueOption.SetToNull:
                    {
                        ChangeRadioButtonCheck(
                            radioButton: SelmerelRadioButtonAssignNull,
                            isChecked: true);

                        break;
                    }
                case UnmappedValueOption.SetToOriginal:
                    {
                        ChangeRadioButtonCheck(
                            radioButton: SelmerelRadioButtonAssignSourceValue,
                            isChecked: true);

                        break;
                    }
            }
        }

        private void HandleErrorWarningCheckRefresh()
        {
            switch (CurrentInstance.UnmappedValueErrorWarning)
            {
                case UnmappedValueErrorWarning.Error:
                    {
                        ChangeRadioButtonCheck(
                            radioButton: SelmerelRadioButtonAddError,
                            isChecked: true);

                        break;
                    }
                case UnmappedValueErrorWarning.Warning:
                    {
                        ChangeRadioButtonCheck(
                            radioButton: SelmerelRadioButtonAddWarning,
                            isChecked: true);

                        break;
                    }
                case UnmappedValueErrorWarning.None:
                    {
                        ChangeRadioButtonCheck(
                            radioButton: SelmerelRadioButtonNoMessage,
                            isChecked: true);

                        break;
                    }
            }
        }

        private void ChangeRadioButtonCheck(RadioButton radioButton, bool isChecked)
        {
            radioButton.IsChecked = isChecked;
        }

        private void AssignEvents()
        {
            // Click, unlike Checked, is raised by user interaction and not by setting IsChecked in
            // code, so the refresh methods' programmatic checks do not reach these handlers.
            SelmerelRadioButtonAddError.Click += SelmerelRadioButtonAddError_CheckedChanged;
            SelmerelRadioButtonAddWarning.Click += SelmerelRadioButtonAddWarning_CheckedChanged;
            SelmerelRadioButtonAssignNull.Click += SelmerelRadioButtonAssignNull_CheckedChanged;
            SelmerelRadioButtonAssignSourceValue.Click += SelmerelRadioButtonAssignSourceValue_CheckedChanged;
            SelmerelRadioButtonNoMessage.Click += SelmerelRadioButtonNoMessage_CheckedChanged;
            SelmerelRadioButtonThisValue.Click += SelmerelRadioButtonThisValue_CheckedChanged;
            // TextChanged, by contrast, fires for programmatic Text changes too, which is why its
            // handler checks _ModifiedByRefresh.
            SelmerelTextBoxThisValue.TextChanged += SelmerelTextBoxThisValue_TextChanged;
        }

        private void SelmerelTextBoxThisValue_TextChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The text is trimmed before it is stored, so typing "  abc " sets
            // UnmappedValueDefault to "abc" while the box keeps the spaces.
            CurrentInstance.UnmappedValueDefault = SelmerelTextBoxThisValue.Text.Trim();
        }

        private void HandleErrorWarningChoice()
        {
            // The three checks are independent ifs, so if several buttons read as checked the last
            // one, Warning, wins. With none checked the item keeps its previous value.
            if (SelmerelRadioButtonNoMessage.IsChecked == true)
            {
                CurrentInstance.UnmappedValueErrorWarning = UnmappedValueErrorWarning.None;
            }
            if (SelmerelRadioButtonAddError.IsChecked == true)
            {
                CurrentInstance.UnmappedValueErrorWarning = UnmappedValueErrorWarning.Error;
            }
            if (SelmerelRadioButtonAddWarning.IsChecked == true)
            {
                CurrentInstance.UnmappedValueErrorWarning = UnmappedValueErrorWarning.Warning;
            }
        }

        private void SelmerelRadioButtonThisValue_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Choosing this button selects SetToDefault and unlocks the text box for the default
            // value.
            if (SelmerelRadioButtonThisValue.IsChecked == true)
            {
                CurrentInstance.UnmappedValueOption = UnmappedValueOption.SetToDefault;
                EnableAssignValueControl(true);
            }
            else
            {
                // Otherwise the box is cleared and disabled. Because the flag is down, the clear
                // passes through TextChanged and stores an empty UnmappedValueDefault.
                SelmerelTextBoxThisValue.Text = string.Empty;
                EnableAssignValueControl(false);
            }
        }

        private void EnableAssignValueControl(bool enableControl)
        {
            SelmerelTextBoxThisValue.IsEnabled = enableControl;
        }

        private void SelmerelRadioButtonAssignSourceValue_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Only a checked state is written; the button being cleared does not change
            // UnmappedValueOption.
            if (SelmerelRadioButtonAssignSourceValue.IsChecked == true)
            {
                CurrentInstance.UnmappedValueOption = UnmappedValueOption.SetToOriginal;
            }
        }

        private void SelmerelRadioButtonAssignNull_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (SelmerelRadioButtonAssignNull.IsChecked == true)
            {
                CurrentInstance.UnmappedValueOption = UnmappedValueOption.SetToNull;
            }
        }

        private void SelmerelRadioButtonAddWarning_CheckedChanged(object sender, System.EventArgs e)
        {
            HandleErrorWarningChecked();
        }

        private void SelmerelRadioButtonAddError_CheckedChanged(object sender, System.EventArgs e)
        {
            HandleErrorWarningChecked();
        }

        private void SelmerelRadioButtonNoMessage_CheckedChanged(object sender, System.EventArgs e)
        {
            HandleErrorWarningChecked();
        }

        /// <summary>
        /// All three message buttons share this guarded path, which reads every button's state, so
        /// it does not need to know which button was clicked.
        /// </summary>
        private void HandleErrorWarningChecked()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            HandleErrorWarningChoice();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            SelmerelGroupBoxAssignValue.Header = Localizable.Controls.GroupBoxAssignValue_Text;
            SelmerelGroupBoxValueIfNull.Header = Localizable.Controls.GroupBoxIfNull_Text;

            SelmerelRadioButtonThisValue.Content = Localizable.Controls.EditorControLookupBase_radioButtonAssignValue_Text;
            SelmerelRadioButtonAssignNull.Content = Localizable.Controls.EditorControLookupBase_radioButtonAssignNull_Text;

            SelmerelRadioButtonNoMessage.Content = Localizable.Controls.EditorControLookupBase_radioButtonNoMessage_Text;
            SelmerelRadioButtonAddError.Content = Localizable.Controls.EditorControLookupBase_radioButtonError_Text;
            SelmerelRadioButtonAddWarning.Content = Localizable.Controls.EditorControLookupBase_radioButtonWarning_Text;
            SelmerelRadioButtonNoMessage.Content = Localizable.Controls.EditorControLookupBase_radioButtonNoMessage_Text;
        }
    }
}
