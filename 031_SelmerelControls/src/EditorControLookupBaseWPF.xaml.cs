/*
 * A WPF editor panel that shows and edits how a lookup data-flow item handles values with no match
 * and values with several matches. RefreshView copies the item's settings into radio buttons, a
 * text box and an enum combo while _ModifiedByRefresh is set, so the change handlers skip writing
 * back. Once that flag is cleared, each user change flows through a handler into the ILookupBase
 * model. HandleEnableDisable then locks or forces options depending on the multiple-match setting
 * and the cache type. Handlers are attached on Loaded and detached on Unloaded, so the model is
 * only written while the control is on screen.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;

namespace Selmerel.Controls
{
    public partial class EditorControLookupBaseWPF : BaseDataFlowItemEditorControlWPF
    {
        public EditorControLookupBaseWPF()
        {
            InitializeComponent();
            // Handlers are wired in Loaded rather than here, so the Unloaded handler can remove
            // exactly the same set.
            Loaded += EditorControLookupBaseWPF_Loaded;
        }

        /// <summary>
        /// Subscribes the Unloaded handler from here, so detaching is only set up once the control
        /// has actually been loaded.
        /// </summary>
        private void EditorControLookupBaseWPF_Loaded(object sender, RoutedEventArgs e)
        {
            radioButtonAssignNull.Checked += radioButtonAssignNull_CheckedChanged;
            radioButtonAssignValue.Checked += radioButtonAssignValue_CheckedChanged;
            // Assign-value listens to Unchecked as well, because leaving that option must clear
            // and disable the default-value text box.
            radioButtonAssignValue.Unchecked += radioButtonAssignValue_CheckedChanged;
            radioButtonNoAssignment.Checked += radioButtonNoAssignment_CheckedChanged;
            radioButtonAssignSource.Checked += RadioButtonAssignSource_CheckedChanged;
            radioButtonWarning.Checked += radioButtonWarning_CheckedChanged;
            radioButtonError.Checked += radioButtonError_CheckedChanged;
            radioButtonNoMessage.Checked += radioButtonNoMessage_CheckedChanged;
            enumComboBoxMultipleMatchesFoundOption.SelectionChanged += enumComboBoxMultipleMatchesFoundOption_SelectedIndexChanged;
            textBoxAssignValue.TextChanged += textBoxAssignValue_TextChanged;
            Unloaded += EditorControLookupBaseWPF_Unloaded;
        }

        /// <summary>
        /// Removes each handler added in Loaded; the Loaded and Unloaded subscriptions themselves
        /// stay in place.
        /// </summary>
        private void EditorControLookupBaseWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            radioButtonAssignNull.Checked -= radioButtonAssignNull_CheckedChanged;
            radioButtonAssignValue.Checked -= radioButtonAssignValue_CheckedChanged;
            radioButtonAssignValue.Unchecked -= radioButtonAssignValue_CheckedChanged;
            radioButtonNoAssignment.Checked -= radioButtonNoAssignment_CheckedChanged;
            radioButtonAssignSource.Checked -= RadioButtonAssignSource_CheckedChanged;
            radioButtonWarning.Checked -= radioButtonWarning_CheckedChanged;
            radioButtonError.Checked -= radioButtonError_CheckedChanged;
            radioButtonNoMessage.Checked -= radioButtonNoMessage_CheckedChanged;
            enumComboBoxMultipleMatchesFoundOption.SelectionChanged -= enumComboBoxMultipleMatchesFoundOption_SelectedIndexChanged;
            textBoxAssignValue.TextChanged -= textBoxAssignValue_TextChanged;
        }

        /// <summary>
        /// Recomputed on every access; it is null whenever Action does not implement ILookupBase,
        /// and RefreshView stops early in that case.
        /// </summary>
        private ILookupBase LookupBase => Action as ILookupBase;

        protected override void RefreshView()
        {
            base.RefreshView();

            // While this flag is true, every change handler returns at once, so setting IsChecked,
            // Text or the combo value here does not write back into the model.
            _ModifiedByRefresh = true;

            textBoxAssignValue.Text = string.Empty;
            // Resets the text box first; RefreshUnmappedValueAssignmentOptions turns it back on
            // only for SetToDefault.
            EnableAssignValue(false);

            if (LookupBase is null)
            {
                return;
            }

            groupBoxLookupProperties.Visibility = Visibility.Visible;
            // Code-lookup maps do not show the lookup-properties group at all.
            if (LookupBase is DataflowItemDataCodeLookupMap)
            {
                groupBoxLookupProperties.Visibility = Visibility.Collapsed;
            }

            RefreshUnmappedValueAssignmentOptions();

            enumComboBoxMultipleMatchesFoundOption.EnumType = typeof(MultipleRecordsFoundOption);
            enumComboBoxMultipleMatchesFoundOption.CurrentEnumValue = LookupBase.MultipleMatchesFoundOption;
            enumComboBoxMultipleMatchesFoundOption.IsEnabled = LookupBase.SupportsMultipleMatches;

            // Static-cache lookups always get ReturnFirst forced into the model on every refresh,
            // whatever was stored; the guard keeps the combo's own handler from writing it a
            // second time.
            if (Action is DataflowItemDataCachedLookupMap { CacheType: LookupCacheType.Static } lookup)
            {
                enumComboBoxMultipleMatchesFoundOption.SelectedIndex = 0;
                lookup.MultipleMatchesFoundOption = MultipleRecordsFoundOption.ReturnFirst;
            }

            // Each radio is set by an equality test, so exactly one is checked when the stored
            // value is Error, Warning or None.
            radioButtonError.IsChecked = LookupBase.UnmappedValueErrorWarning == UnmappedValueErrorWarning.Error;
            radioButtonWarning.IsChecked = LookupBase.UnmappedValueErrorWarning == UnmappedValueErrorWarning.Warning;
            radioButtonNoMessage.IsChecked = LookupBase.UnmappedValueErrorWarning == UnmappedValueErrorWarning.None;

            // Runs while the flag is still set, so the radios it forces are not written to the
            // model during a refresh.
            HandleEnableDisable();

            _ModifiedByRefresh = false;

            // Runs after the flag is cleared, so these assignments do reach the model. Setting
            // assign-null raises its handler and stores SetToNull unless assign-source is already
            // checked. Checking no-message stores None through HandleErrorWarningChoice if it was
            // not already checked.
            if (LookupBase.IsDetached)
            {
                radioButtonAssignNull.IsChecked = radioButtonAssignSource.IsChecked == false;
                radioButtonNoMessage.IsChecked = true;
                groupBoxUnmappedValues.IsEnabled = false;
            }
        }

        /// <summary>
        /// Checks the radio that matches the stored unmapped-value option; for an option outside
        /// the four cases, the radios keep their current state. Only SetToDefault fills and enables
        /// the default-value text box.
        /// </summary>
        private void RefreshUnmappedValueAssignmentOptions()
        {
            var unmappedValue = LookupBase.UnmappedValueOption;
            switch (unmappedValue)
            {
                case UnmappedValueOption.SetToDefault:
                    radioButtonAssignValue.IsChecked = true;
                    textBoxAssignValue.Text = LookupBase.UnmappedValueDefault;
                    EnableAssignValue(true);
                    break;
                case UnmappedValueOption.SetToNull:
                    radioButtonAssignNull.IsChecked = true;
                    break;
                case UnmappedValueOption.SetToOriginal:
                    radioButtonAssignSource.IsChecked = true;
                    break;
                case UnmappedValueOption.None:
                    radioButtonNoAssignment.IsChecked = true;
                    break;
            }

            // A detached item can only use null or the source value, which matches the forcing in
            // RefreshView's detached branch.
            radioButtonAssignValue.IsEnabled = radioButtonNoAssignment.IsEnabled = !LookupBase.IsDetached;
        }

        /// <summary>
        /// Handles both checking and unchecking. On uncheck, the option is left for the newly
        /// checked radio's handler to set. Clearing the text fires TextChanged while the flag is
        /// false, which stores an empty UnmappedValueDefault.
        /// </summary>
        protected void radioButtonAssignValue_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (radioButtonAssignValue.IsChecked ?? false)
            {
                LookupBase.UnmappedValueOption = UnmappedValueOption.SetToDefault;
                EnableAssignValue(true);
            }
            else
            {
                textBoxAssignValue.Text = "";
                EnableAssignValue(false);
            }
        }

        protected void radioButtonAssignNull_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Only wired to Checked, so IsChecked is true here and .Value is safe.
            if (radioButtonAssignNull.IsChecked.Value)
            {
                LookupBase.UnmappedValueOption = UnmappedValueOption.SetToNull;
            }
        }

        protected void textBoxAssignValue_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The trimmed text is stored, while the box still shows what was typed; for example, "
            // N/A " is saved as "N/A".
            LookupBase.UnmappedValueDefault = textBoxAssignValue.Text.Trim();
        }

        private void radioButtonNoAssignment_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (radioButtonNoAssignment.IsChecked.Value)
            {
                LookupBase.UnmappedValueOption = UnmappedValueOption.None;
            }
        }

        private void RadioButtonAssignSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (radioButtonAssignSource.IsChecked.Value)
            {
                LookupBase.UnmappedValueOption = UnmappedValueOption.SetToOriginal;
            }
        }

        private void radioButtonWarning_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            HandleErrorWarningChoice();
        }

        private void radioButtonError_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            HandleErrorWarningChoice();
        }

        private void radioButtonNoMessage_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            HandleErrorWarningChoice();
        }

        /// <summary>
        /// Routes to the same shared handler as the other message radios.
        /// </summary>
        private void radioButtonDoNothing_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            HandleErrorWarningChoice();
        }

        /// <summary>
        /// Tests the radios independently. If more than one were checked, Warning would win because
        /// it is evaluated last.
        /// </summary>
        private void HandleErrorWarningChoice()
        {
            if (radioButtonNoMessage.IsChecked.Value)
            {
                LookupBase.UnmappedValueErrorWarning = UnmappedValueErrorWarning.None;
            }

            if (radioButtonError.IsChecked.Value)
            {
                LookupBase.UnmappedValueErrorWarning = UnmappedValueErrorWarning.Error;
            }

            if (radioButtonWarning.IsChecked.Value)
            {
                LookupBase.UnmappedValueErrorWarning = UnmappedValueErrorWarning.Warning;
            }
        }

        /// <summary>
        /// The combo value is cast back to the enum and stored, then the enable rules are applied
        /// again for the new option.
        /// </summary>
        private void enumComboBoxMultipleMatchesFoundOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            LookupBase.MultipleMatchesFoundOption = (MultipleRecordsFoundOption)enumComboBoxMultipleMatchesFoundOption.CurrentEnumValue;

            HandleEnableDisable();
        }

        /// <summary>
        /// When the option is Error, the assign and unmapped groups are locked to no message and no
        /// assignment. Called from the combo handler, these IsChecked changes fire handlers that
        /// store None and UnmappedValueOption.None. During a refresh they only change the view.
        /// </summary>
        private void HandleEnableDisable()
        {
            if (LookupBase.MultipleMatchesFoundOption == MultipleRecordsFoundOption.Error)
            {
                radioButtonNoMessage.IsChecked = true;
                radioButtonNoAssignment.IsChecked = true;

                groupBoxAssign.IsEnabled = groupBoxUnmappedValues.IsEnabled = false;
            }
            else
            {
                groupBoxAssign.IsEnabled = groupBoxUnmappedValues.IsEnabled = true;
            }

            // Re-enabled on every call so that leaving the static-cache case below restores the
            // group.
            groupBoxLookupProperties.IsEnabled = true;

            // Static-cache lookups disable all three groups and force the same no-message and
            // no-assignment choices, whatever the multiple-match option is.
            if (LookupBase is DataflowItemDataCachedLookupMap { CacheType: LookupCacheType.Static })
            {
                groupBoxLookupProperties.IsEnabled = groupBoxAssign.IsEnabled = groupBoxUnmappedValues.IsEnabled = false;

                radioButtonNoMessage.IsChecked = radioButtonNoAssignment.IsChecked = true;
            }
        }

        /// <summary>
        /// Only toggles whether the text box can be edited; the text itself is cleared separately
        /// by the callers.
        /// </summary>
        protected void EnableAssignValue(bool on)
        {
            textBoxAssignValue.IsEnabled = on;
        }

        protected override void LocalizeStrings()
        {
            // The base strings are applied first, then this panel's group headers, label and radio
            // captions.
            base.LocalizeStrings();

            groupBoxLookupProperties.Header         = Localizable.Controls.EditorControLookupBase_groupBoxLookupProperties_Text;
            label5.Content                          = Localizable.Controls.EditorControLookupBase_label5_Text;
            groupBoxAssign.Header                   = Localizable.Controls.EditorControLookupBase_groupBoxAssign_Text;
            radioButtonNoAssignment.Content         = Localizable.Controls.EditorControLookupBase_radioButtonNoAssignment_Text;
            radioButtonAssignValue.Content          = Localizable.Controls.EditorControLookupBase_radioButtonAssignValue_Text;
            radioButtonAssignNull.Content           = Localizable.Controls.EditorControLookupBase_radioButtonAssignNull_Text;
            groupBoxUnmappedValues.Header           = Localizable.Controls.EditorControLookupBase_groupBoxUnmappedValues_Text;
            radioButtonNoMessage.Content            = Localizable.Controls.EditorControLookupBase_radioButtonNoMessage_Text;
            radioButtonError.Content                = Localizable.Controls.EditorControLookupBase_radioButtonError_Text;
            radioButtonWarning.Content              = Localizable.Controls.EditorControLookupBase_radioButtonWarning_Text;
            radioButtonAssignSource.Content         = Localizable.Controls.AssignSourceValue;

        }
    }
}
