/*
 * Edits the name and current value of one PersistedSequence and raises RuleModified after each
 * user edit that reaches it. Setting ValidationRule copies its values into the text boxes. The
 * _ModifiedByRefresh flag is raised around those writes by code so the TextChanged handlers
 * neither write them back nor raise the event. The current-value box keeps only text that parses
 * as a long and otherwise restores the stored value.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
    public partial class SequenceDetailsControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// True while code rather than the user is changing text box contents; both handlers return
        /// early while it is set.
        /// </summary>
        private bool _ModifiedByRefresh = false;

        public SequenceDetailsControlWPF()
        {
            InitializeComponent();
            AddDelegates();
            Clear();
        }

        private PersistedSequence _ValidationRule;
        public PersistedSequence ValidationRule
        {
            get => _ValidationRule;
            set
            {
                _ValidationRule = value;
                RefreshDetails();
            }
        }

        public event EventHandler RuleModified;

        private void RefreshDetails()
        {
            // A null rule only disables the group box, and the boxes keep whatever they showed
            // before, unlike Clear.
            if (ValidationRule == null)
            {
                groupBoxDetails.IsEnabled = false;
                return;
            }

            groupBoxDetails.IsEnabled = true;
            _ModifiedByRefresh = true;

            textBoxName.Text = ValidationRule.Name;

            // The start value box is not filled here; only Clear writes to it, and it empties it.
            maskedTextBoxCurrent.Text = ValidationRule.CurrentValue.ToString();
            _ModifiedByRefresh = false;
        }

        internal void Clear()
        {
            _ModifiedByRefresh = true;
            groupBoxDetails.IsEnabled = false;
            
            textBoxName.Text = string.Empty;
            maskedTextBoxCurrent.Text = string.Empty;
            maskedTextBoxStart.Text = string.Empty;
            
            _ModifiedByRefresh = false;
        }

        private void RaiseRulesModifiedEvent()
        {
            RuleModified?.Invoke(this, null);
        }

        private void AddDelegates()
        {
            textBoxName.TextChanged += textBoxDescription_TextChanged;
            maskedTextBoxCurrent.TextChanged += maskedTextBoxCurrent_TextChanged;
        }

        private void textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            if (ValidationRule == null || _ModifiedByRefresh) return;

            // The name is stored trimmed, so "  Seq1 " is saved as "Seq1" while the box still
            // shows the spaces.
            ValidationRule.Name = textBoxName.Text.Trim();
            RaiseRulesModifiedEvent();
        }

        private void maskedTextBoxCurrent_TextChanged(object sender, EventArgs e)
        {
            if (ValidationRule == null || _ModifiedByRefresh) return;

            // The flag stops the restore below from re-entering this handler. For "12a", or an
            // empty box, the stored value, say 12, is written back, and RuleModified is still
            // raised even though nothing changed.
            _ModifiedByRefresh = true;
            if (long.TryParse(maskedTextBoxCurrent.Text, out var result))
                ValidationRule.CurrentValue = result;
            else
                maskedTextBoxCurrent.Text = ValidationRule.CurrentValue.ToString();

            _ModifiedByRefresh = false;
            RaiseRulesModifiedEvent();

        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            groupBoxDetails.Header = Localizable.Controls.SequenceDetailsControl_groupBoxDetails_Text;
            labelName.Content = Localizable.Controls.SequenceDetailsControl_labelName_Text;
            labelStartValue.Content = Localizable.Controls.SequenceDetailsControl_labelStartValue_Text;
            labelCurrentValue.Content = Localizable.Controls.SequenceDetailsControl_labelCurrentValue_Text;

            ToolBar.Text = Localizable.Controls.SequenceDetailsControl_toolBar_Text;
        }
    }
}
