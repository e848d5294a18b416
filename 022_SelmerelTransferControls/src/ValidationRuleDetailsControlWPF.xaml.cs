/*
 * Shows one ValidationRule in editable controls and writes each user edit straight back to it.
 * Assigning ValidationRule fills the controls through RefreshDetails, and every change handler
 * copies its control's value into the rule and raises RuleModified. _ModifiedByRefresh is raised
 * while the code itself fills or clears the controls, so those programmatic changes are not taken
 * as edits. Assigning Interpreter hands it to the expression box and gives the field combo the
 * interpreter's context. The warning checkbox is shown as the inverse of IsWarning.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using ValidationRule = Selmerel.Transfer.ValidationRule;

namespace Selmerel.TransferControls
{
    public partial class ValidationRuleDetailsControlWPF : BaseControl_WPF
    {
        private NetInterpreter _Interpreter;
        /// <summary>
        /// True only while RefreshDetails or Clear write into the controls; every change handler
        /// returns early while it is set.
        /// </summary>
        private bool _ModifiedByRefresh;
        private ValidationRule _ValidationRule;

        public ValidationRuleDetailsControlWPF()
        {
            InitializeComponent();
            bool inDesignMode = System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject());

            // Handlers are wired before Clear runs, which is why Clear sets the suppression flag.
            AddDelegates();
            ConfigureExpressionBox();
            Clear();
            if (!inDesignMode)
            {
                LocalizeStrings();
            }

            expressionContainer.SizeChanged += ExpressionContainer_SizeChanged;
        }

        private void ExpressionContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Editor height is fixed at 180 and width follows the container less 50, e.g. a
            // 600-wide container gives 550.
            expressionBox.SetRuleEditorHeightandWidth(180, expressionContainer.ActualWidth - 50);
        }

        public ValidationRule ValidationRule
        {
            get { return _ValidationRule; }
            // Every assignment refreshes the controls, even with the same rule; null disables both
            // panels.
            set
            {
                _ValidationRule = value;
                RefreshDetails();
            }
        }

        public NetInterpreter Interpreter
        {
            get { return _Interpreter; }
            // A null interpreter throws in BuildTree2, which reads its Context.
            set
            {
                _Interpreter = value;
                expressionBox.Interpreter = value;
                PopulateFieldNames(value);
            }
        }

        public string CompileMessage
        {
            get { return expressionBox.CompileErrorMessage; }
        }

        /// <summary>
        /// Raised with null event args after a user edit has been written into the rule.
        /// </summary>
        public event EventHandler RuleModified;

        private void PopulateFieldNames(NetInterpreter interpreter)
        {
            #region Rule Combo Tree Updates
            
            BuildTree2(interpreter);
            #endregion
        }

        protected virtual void BuildTree2(NetInterpreter interpreter)
        {
            comboBoxField.NetContext = interpreter.Context;
        }

        private void RefreshDetails()
        {
            if (ValidationRule == null)
            {
                // Disabling leaves the previous rule's values visible in the controls.
                panelAttributes.IsEnabled = expressionContainer.IsEnabled = false;
                return;
            }

            panelAttributes.IsEnabled = expressionContainer.IsEnabled = true;

            _ModifiedByRefresh = true;

            textBoxDescription.Text = ValidationRule.Description;
            textBoxErrorMesg.Text = ValidationRule.ErrorMessage;
            checkBoxActive.IsChecked = ValidationRule.IsActive;
            // Checked means not a warning: IsWarning true shows unchecked, and the warning handler
            // reverses this when writing back.
            checkBoxWarning.IsChecked = !ValidationRule.IsWarning; 
            comboBoxField.SelectedItemText = ValidationRule.FieldName;
            expressionBox.Text = ValidationRule.ExpressionText;
            _ModifiedByRefresh = false;
        }

        internal void Clear()
        {
            _ModifiedByRefresh = true;

            panelAttributes.IsEnabled = expressionContainer.IsEnabled = false;

            textBoxDescription.Text = string.Empty;
            textBoxErrorMesg.Text = string.Empty;
            checkBoxActive.IsChecked = false;
            checkBoxWarning.IsChecked = false;
            // Unlike RefreshDetails, Clear does not touch the field combo, so its selection stays
            // as it was.
            expressionBox.Text = string.Empty;

            _ModifiedByRefresh = false;
        }

        private void ConfigureExpressionBox()
        {
            expressionBox.IsBoolean = true;
        }

        private void RaiseRulesModifiedEvent()
        {
            if (RuleModified != null)
                RuleModified(this, null);
        }

        /// <summary>
        /// CheckBox raises separate Checked and Unchecked events, so both go to one handler per
        /// box.
        /// </summary>
        private void AddDelegates()
        {
            textBoxDescription.TextChanged += textBoxDescription_TextChanged;
            textBoxErrorMesg.TextChanged += textBoxErrorMesg_TextChanged;
            checkBoxWarning.Checked += checkBoxWarning_CheckedChanged;
            checkBoxWarning.Unchecked += checkBoxWarning_CheckedChanged;
            checkBoxActive.Checked += checkBoxActive_CheckedChanged;
            checkBoxActive.Unchecked += checkBoxActive_CheckedChanged;
            expressionBox.ExpressionChanged += expressionBox_ExpressionChanged;
            comboBoxField.SelectedItemChanged += comboBoxField_SelectedIndexChanged;
        }

        private void expressionBox_ExpressionChanged(object sender, EventArgs e)
        {
            // Null rule or programmatic refresh: nothing to write back and no event.
            if (ValidationRule == null || _ModifiedByRefresh)
                return;

            ValidationRule.ExpressionText = expressionBox.Text;
            RaiseRulesModifiedEvent();
        }

        private void checkBoxActive_CheckedChanged(object sender, EventArgs e)
        {
            if (ValidationRule == null || _ModifiedByRefresh)
                return;

            // An indeterminate state (null) is stored as false.
            ValidationRule.IsActive = checkBoxActive.IsChecked.GetValueOrDefault();
            RaiseRulesModifiedEvent();
        }

        private void checkBoxWarning_CheckedChanged(object sender, EventArgs e)
        {
            if (ValidationRule == null || _ModifiedByRefresh)
                return;

            // Negating a bool? keeps null, so checked stores false, unchecked stores true, and
            // indeterminate stores false.
            ValidationRule.IsWarning = (!checkBoxWarning.IsChecked).GetValueOrDefault();
            RaiseRulesModifiedEvent();
        }

        private void textBoxErrorMesg_TextChanged(object sender, EventArgs e)
        {
            if (ValidationRule == null || _ModifiedByRefresh)
                return;
            // Only the stored value is trimmed; the text box keeps any surrounding spaces the user
            // typed.
            ValidationRule.ErrorMessage = textBoxErrorMesg.Text.Trim();
            RaiseRulesModifiedEvent();

        }

        private void textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            if (ValidationRule == null || _ModifiedByRefresh)
                return;
            // Description is trimmed the same way as the error message.
            ValidationRule.Description = textBoxDescription.Text.Trim();
            RaiseRulesModifiedEvent();
        }

        /// <summary>
        /// Stores an empty string when nothing is selected; RuleModified is raised either way.
        /// </summary>
        private void comboBoxField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ValidationRule == null || _ModifiedByRefresh)
                return;
            if (comboBoxField.SelectedItemText != null)
                ValidationRule.FieldName = comboBoxField.SelectedItemText.ToString();
            else
                ValidationRule.FieldName = string.Empty;
            RaiseRulesModifiedEvent();

        }

        /// <summary>
        /// Runs only outside the designer, called from the constructor after the controls are set
        /// up.
        /// </summary>
        protected override void LocalizeStrings()
        {
            expressionContainer.Header = Localizable.Controls.ValidationRuleDetailsControl_groupBoxExpression_Text;

            this.labelField.Content = Localizable.Controls.ValidationRuleDetailsControl_labelField_Text;

            this.labelWhenRuleFails.Content = Localizable.Controls.ValidationRuleDetailsControl_labelWhenRuleFails_Text;

            this.labelErrorMessage.Content = Localizable.Controls.ValidationRuleDetailsControl_labelErrorMessage_Text;

            this.checkBoxWarning.Content = Localizable.Controls.ValidationRuleDetailsControl_checkBoxWarning_Text;

            this.checkBoxActive.Content = Localizable.Controls.ValidationRuleDetailsControl_checkBoxActive_Text;

            this.labelDescription.Content = Localizable.Controls.ValidationRuleDetailsControl_labelDescription_Text;

            this.toolBar.Text = Localizable.Controls.ValidationRuleDetailsControl_toolBar_Text;

        }
    }
}
