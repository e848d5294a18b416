/*
 * A WPF settings control that edits the find string, the replace string and the case-sensitivity
 * flag on the current Action, cast to DataflowItemDataApplyToAll. The constructor localizes
 * control names, updates tab indexes and attaches the change handlers. Each user edit is pushed
 * straight into the item, and the two text fields are checked for emptiness. RefreshView copies
 * the item's values back into the controls and detaches the text handlers while doing so. It then
 * hands the item to the column selection control.
 */
using System;
using System.Windows.Controls;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    public partial class FindAndReplaceSettingsControlWPF
    {
        private bool _ModifiedByRefresh;
        private DataflowItemDataApplyToAll ItemDataApplyToAll
        {
            get { return (DataflowItemDataApplyToAll) Action; }
        }

        private void SetEventsToControls()
        {
            ReplaceTextBox.TextChanged += ReplaceTextBox_TextChanged;
            FindTextBox.TextChanged += FindTextBox_TextChanged;
            // Click is raised only by user interaction, not by assigning IsChecked in code.
            // UpdateTextBoxes can therefore set the checkbox without unsubscribing.
            MatchCaseCheckBox.Click += MatchCaseCheckBox_CheckedChanged;
        }

        private void MatchCaseCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // IsChecked is a nullable bool, and .Value expects it to hold true or false.
            ItemDataApplyToAll.IsFindCaseSensitive = MatchCaseCheckBox.IsChecked.Value;
        }

        /// <summary>
        /// Every text change copies the find text into the item. Validation then flags an empty
        /// value with ErrorFindValueRequired.
        /// </summary>
        private void FindTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            ItemDataApplyToAll.FindString = FindTextBox.Text;
            ValidateFindTextBox();
        }

        /// <summary>
        /// Mirrors the find handler. An empty replace text is flagged with
        /// ErrorReplaceValueRequired on ReplaceErrorProvider.
        /// </summary>
        private void ReplaceTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            ItemDataApplyToAll.ReplaceString = ReplaceTextBox.Text;
            ValidateReplaceTextBox();
        }

        private void UpdateColumnSelectionControl()
        {
            // The whole item is passed so the column selection control can read its columns from
            // it.
            ColumnSelectionControl.SetAllAtlColumns(ItemDataApplyToAll);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            FindAndReplaceGroupBox.Name = nameof(FindAndReplaceGroupBox);
            FindAndReplaceGroupBox.Header = "Find and Replace";

            // Each control gets both a UI Automation name and a WPF Name.
            MatchCaseCheckBox.SetValue(System.Windows.Automation.AutomationProperties.NameProperty,
                nameof(MatchCaseCheckBox));
            MatchCaseCheckBox.Name = nameof(MatchCaseCheckBox);


            FindLabel.SetValue(System.Windows.Automation.AutomationProperties.NameProperty,
                nameof(FindLabel));
            FindLabel.Name = nameof(FindLabel);


            ReplaceLabel.SetValue(System.Windows.Automation.AutomationProperties.NameProperty,
                "ReplaceNullsGroupBox");
            ReplaceLabel.Name = "ReplaceNullsGroupBox";


            ReplaceTextBox.SetValue(System.Windows.Automation.AutomationProperties.NameProperty,
                nameof(ReplaceTextBox));

            FindTextBox.SetValue(System.Windows.Automation.AutomationProperties.NameProperty,
                nameof(FindLabel));
            FindTextBox.Name = nameof(FindLabel);
        }

        /// <summary>
        /// The text handlers are detached while the item's strings are loaded. Otherwise each
        /// assignment would write the same value back into the item and run validation during a
        /// refresh.
        /// </summary>
        private void UpdateTextBoxes()
        {
            MatchCaseCheckBox.IsChecked = ItemDataApplyToAll.IsFindCaseSensitive;
            Unsusbcribe();

            FindTextBox.Text = ItemDataApplyToAll.FindString;
            ReplaceTextBox.Text = ItemDataApplyToAll.ReplaceString;
            Subscribe();
        }

        /// <summary>
        /// Subscribe must only follow Unsusbcribe. Calling it while the handlers are still attached
        /// would add them twice, so each change would run twice.
        /// </summary>
        private void Subscribe()
        {
            ReplaceTextBox.TextChanged += ReplaceTextBox_TextChanged;
            FindTextBox.TextChanged += FindTextBox_TextChanged;
        }

        private void Unsusbcribe()
        {
            ReplaceTextBox.TextChanged -= ReplaceTextBox_TextChanged;
            FindTextBox.TextChanged -= FindTextBox_TextChanged;
        }

        private void UpdateTabIndexes()
        {
            ResetTabIndexes();
            SetTabIndexes();
        }

        private void SetTabIndexes()
        {
        }

        private void ResetTabIndexes()
        {
        }

        private bool ValidateFindTextBox()
        {
            var errorMessage = Localizable.Messages.ErrorFindValueRequired.Text;
            return DataPrepValidations.ValidateEmptyField(FindTextBox.Text, FindErrorProvider, errorMessage);
        }

        private bool ValidateReplaceTextBox()
        {
            var errorMessage = Localizable.Messages.ErrorReplaceValueRequired.Text;
            return DataPrepValidations.ValidateEmptyField(ReplaceTextBox.Text, ReplaceErrorProvider, errorMessage);
        }

        /// <summary>
        /// Both validations run before their results are combined, so each error provider is
        /// updated. Writing them as a single &amp;&amp; expression would skip the replace check
        /// whenever the find check fails.
        /// </summary>
        public bool ValidateAllRequiredFields()
        {
            var resultFind = ValidateFindTextBox();
            var resultReplace = ValidateReplaceTextBox();

            if (resultFind && resultReplace)
            {
                return true;
            }

            return false;
        }

        public FindAndReplaceSettingsControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        /// <summary>
        /// Names are localized and tab indexes set before any handler is attached.
        /// </summary>
        private void CustomInitialization()
        {
            LocalizeStrings();
            UpdateTabIndexes();
            SetEventsToControls();
        }

        /// <summary>
        /// The text boxes are filled from the item first, then the column selection control.
        /// </summary>
        protected override void RefreshView()
        {
            UpdateTextBoxes();
            UpdateColumnSelectionControl();
        }
    }
}
