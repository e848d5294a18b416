/*
 * Edits one AI flow condition: its name, an else flag and its Python code. Assigning
 * ConditionExpression loads these into the text box, check box and code editor, or clears and
 * disables them when null. User edits write back into the view model and raise RuleModified.
 * _ModifiedByRefresh keeps the handlers from writing back while the control fills its own fields.
 * When the name box loses focus, the ValidateConditionName callback checks the name, but only if
 * it differs from the last name checked. AiConditionExpressionViewModel wraps the
 * AiConditionExpression model and writes through to it.
 */
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public partial class ConditionDetailsControlWPF : BaseControl_WPF
    {
        private NetInterpreter _Interpreter;
        private bool _ModifiedByRefresh;
        private AiConditionExpressionViewModel _ConditionExpression;
        /// <summary>
        /// The name last loaded or validated. It is null after a name edit or Clear, so the next
        /// focus loss validates again.
        /// </summary>
        private string _LastValidatedConditionName;
        /// <summary>
        /// Set while the callback and error box run, so a LostFocus raised meanwhile returns at
        /// once.
        /// </summary>
        private bool _IsValidating;

        public ConditionDetailsControlWPF()
        {
            // Handlers are attached before Clear, which sets _ModifiedByRefresh so its own edits
            // are ignored. Localization is skipped in the designer.
            InitializeComponent();AddDelegates();Clear();if (!DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject())){LocalizeStrings();}
        }

        public AiConditionExpressionViewModel ConditionExpression
        {
            get { return _ConditionExpression; }
            set
            {
                // There is no equality check, so assigning the same instance again reloads every
                // field.
                _ConditionExpression = value;
                RefreshDetails();
            }
        }

        public DesignerContext DesignerContext { get; set; }

        public event EventHandler RuleModified;

        /// <summary>
        /// Callback invoked when the user finishes editing the condition name.
        /// Returns null if the name is valid or an error message string if invalid.
        /// </summary>
        public Func<string, string> ValidateConditionName { get; set; }

        private void RefreshDetails()
        {
            if (ConditionExpression == null)
            {
                Clear();
                panelAttributes.IsEnabled = expressionContainer.IsEnabled = false;
                return;
            }
            panelAttributes.IsEnabled = expressionContainer.IsEnabled = true;
            // Keeps the handlers fired by the assignments below from writing back or raising
            // RuleModified.
            _ModifiedByRefresh = true;
            textBoxDescription.Text = ConditionExpression.Name;
            // The loaded name counts as validated, so leaving the box without editing triggers no
            // check.
            _LastValidatedConditionName = ConditionExpression.Name;
            checkBoxIsElse.IsChecked = ConditionExpression.IsElse;
            PythonCodeEditor.FileContextProvider = DesignerContext;
            PythonCodeEditor.CurrentInstance = ConditionExpression.Condition;
            _ModifiedByRefresh = false;
        }

        internal void Clear()
        {
            _ModifiedByRefresh = true;
            panelAttributes.IsEnabled = expressionContainer.IsEnabled = false;
            textBoxDescription.Text = string.Empty;
            _LastValidatedConditionName = null;
            checkBoxIsElse.IsChecked = false;
            PythonCodeEditor.EditorText = string.Empty;
            _ModifiedByRefresh = false;
        }

        private void RaiseRulesModifiedEvent()
        {
            RuleModified?.Invoke(this, null);
        }

        private void AddDelegates()
        {
            textBoxDescription.TextChanged += textBoxDescription_TextChanged;
            // Click is used rather than Checked, so setting IsChecked from code (refresh, Clear)
            // raises nothing here.
            checkBoxIsElse.Click += checkBoxIsElse_CheckedChanged;
            PythonCodeEditor.TextChanged += expressionBox_ExpressionChanged;
        }

        private void expressionBox_ExpressionChanged(object sender, EventArgs e)
        {
            if(ConditionExpression ==null || _ModifiedByRefresh)
                return;
            
            ConditionExpression.Expression = PythonCodeEditor.EditorText;
            RaiseRulesModifiedEvent();
        }

        private void checkBoxIsElse_CheckedChanged(object sender, EventArgs e)
        {
            if (ConditionExpression==null || _ModifiedByRefresh)
                return;
            
            // IsChecked is a bool?, and a null state is stored as false.
            ConditionExpression.IsElse = checkBoxIsElse.IsChecked.GetValueOrDefault();
            
            RaiseRulesModifiedEvent();
        }

        private void textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            if (ConditionExpression == null || _ModifiedByRefresh)
                return;

            // Any edit drops the last check, so the next focus loss validates the new text.
            _LastValidatedConditionName = null;

            // True when the code still equals the generated method, compared after turning \r\n
            // into \n and trimming. It must be computed before Name is overwritten, because the
            // signature is rebuilt from the condition afterwards. For example, an untouched stub
            // is regenerated when the condition is renamed, while code the user has edited is left
            // alone.
            var hasDefaultScript = ConditionExpression.Name != null &&
                ConditionExpression.Expression.Replace("\r\n", "\n").Trim() ==
                  new PythonMethodSignature(ConditionExpression.Condition).GetCompleteMethod().Trim();
            // The stored name is trimmed; the text box keeps what the user typed.
            ConditionExpression.Name = textBoxDescription.Text.Trim();
            if (hasDefaultScript)
            {
                var methodSignature = new PythonMethodSignature(ConditionExpression.Condition);
                // Replaces the trimmed script with the new method text and keeps any leading or
                // trailing whitespace of the old script.
                var script = ConditionExpression.Expression.Replace(ConditionExpression.Expression.Trim(), methodSignature.GetCompleteMethod());
                ConditionExpression.Expression = script;
            }
            PythonCodeEditor.EditorText = ConditionExpression.Expression;
            PythonCodeEditor.ValidatePythonCode();

            RaiseRulesModifiedEvent();
        }

        private void textBoxDescription_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ConditionExpression == null || _ModifiedByRefresh || _IsValidating)
                return;

            // Example: load "A", then focus in and out, and no callback runs. Edit the name to "B"
            // and leave, and the callback gets "B"; leave again and nothing runs.
            if (ConditionExpression.Name == _LastValidatedConditionName)
                return;

            if (ValidateConditionName != null)
            {
                _IsValidating = true;
                try
                {
                    string error = ValidateConditionName(ConditionExpression.Name);
                    // Recorded even when invalid, so a bad name is reported once rather than on
                    // every focus loss. The invalid name stays in the model.
                    _LastValidatedConditionName = ConditionExpression.Name;
                    if (!string.IsNullOrEmpty(error))
                    {
                        InfoBoxWPF.Show(error);
                    }
                }
                finally
                {
                    _IsValidating = false;
                }
            }
        }

        protected override void LocalizeStrings()
        {
            labelDescription.Content = Localizable.Controls.ConditionDetailControl_LabelNameText;
            expressionContainer.Header = Localizable.Controls.ConditionDetailControl_LabelExpressionText;
            toolBar.Text = Localizable.Controls.ConditionDetailControl_CheckboxIsElseText;
        }
    }

    /// <summary>
    /// Exposes the model's PythonCode as Expression, along with Name and IsElse. Each setter writes
    /// to the model first, then raises a change notification with the old and new values.
    /// </summary>
    public class AiConditionExpressionViewModel : ViewModelBase
    {
        /// <summary>
        /// The same model object is handed to PythonCodeEditor.CurrentInstance and to
        /// PythonMethodSignature, so changes made through this wrapper show up there too.
        /// </summary>
        public AiConditionExpression Condition;

        public AiConditionExpressionViewModel(AiConditionExpression condition)
        {
            Condition = condition;
        }
        
        public string Expression
        {
            get => Condition.PythonCode;

            set
            {
                var oldValue = Expression;
                Condition.PythonCode = value;
                OnPropertyChanged(oldValue, Expression, nameof(Expression));
            }
        }

        public string Name
        {
            get => Condition.Name;

            set
            {
                var oldValue = Name;
                Condition.Name = value;
                OnPropertyChanged(oldValue, Name, nameof(Name));
            }
        }
        
        public bool IsElse
        {
            get => Condition.IsElse;

            set
            {
                var oldValue = IsElse;
                Condition.IsElse = value;
                OnPropertyChanged(oldValue, IsElse, nameof(IsElse));
            }
        }
    }
}
