/*
 * Edits the boolean condition of a single-condition dataflow item through an embedded expression
 * editor. Setting Action to a non-null item builds an interpreter from that item and
 * DesignerContext, then shows the condition's expression text in the editor. Each document change
 * in the rule editor is passed to the expression control, and the resulting text is written back
 * into the condition. The interpreter is also rebuilt when the control loads, so DesignerContext
 * should be assigned before Action is set or the control loads. Both Commands implementations
 * return null.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for FilterControlWPF.xaml
    /// </summary>
    public partial class FilterControlWPF : BaseUserControlWPF, IFlowItemDataEditorControl
    {
        /// <summary>
        /// Backing field for Action; it stays null until a caller assigns an item.
        /// </summary>
        private IFlowItemData _Action;
               
        public FilterControlWPF()
        {
            InitializeComponent();

            // The editor checks the expression against a boolean result, matching a condition that
            // yields true or false.
            userControlExpression.ReturnType = typeof(bool);
            Loaded += FilterControlWPF_Loaded;
        }

        public void SetShowPushDownVisibility()
        {
            userControlExpression.ShowRuntimeError = false;
            userControlExpression.ShowPushdownFunctionsCombo = true;
        }

        private void FilterControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            SetInterpreter();
        }

        /// <summary>
        /// This is null when Action is not a DataflowItemDataSingleConditionBase. RefreshView and
        /// RuleEditor1TextChanged dereference it, so Action must be such an item.
        /// </summary>
        protected DataflowItemDataSingleConditionBase Filter => Action as DataflowItemDataSingleConditionBase;

        /// <summary>
        /// Fires the event that signals changed commands
        /// </summary>
        private void RaiseCommandsChanged()
        {
            CommandsChanged?.Invoke(this, EventArgs.Empty);
        }
        
        private void RefreshView()
        {
            // Copies from model to editor, the reverse of the direction RuleEditor1TextChanged
            // writes.
            userControlExpression.Expression = Filter.Condition.ExpressionText;
        }

        protected virtual void SetInterpreter()
        {
            var dataItem = Action as DataflowItemDataWithLayout;
            // If Action is null or not a DataflowItemDataWithLayout, the interpreter is cleared to
            // null. This happens, for example, on Loaded before any Action is set.
            userControlExpression.Interpreter = dataItem?.CreateInterpreter(DesignerContext);
            var control = (LanguageEditorWPF)userControlExpression.ruleEditor;
            control.DocumentModified += RuleEditor1TextChanged;
        }

        protected void RuleEditor1TextChanged(object sender, EventArgs e)
        {
            // The expression control's own handler runs first, so the text read back on the next
            // line is the one it has just processed.
            userControlExpression.RuleEditor1TextChanged(sender, e);
            Filter.Condition.ExpressionText = userControlExpression.Expression;

        }

        /// <summary>
        /// Helper method for localizing labels, etc in editor window.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IFlowItemData Action
        {
            get { return _Action; }
            set
            {
                _Action = value;
                // Assigning null only clears the field; the editor keeps showing the previous
                // expression.
                if (value != null)
                {
                    SetInterpreter();
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Raised when commands of the form have changed.
        /// </summary>
        public event EventHandler CommandsChanged;

        /// <summary>
        /// Returns commands that the form fires. 
        /// </summary>
        public System.Windows.Input.ICommand[] Commands => null;

        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DesignerContext"/> for the designer.
        /// </summary>
        public DesignerContext DesignerContext { get; set; }

        /// <summary>
        /// Explicit implementation for the Core command type; like the public property, it returns
        /// null.
        /// </summary>
        Core.ICommand[] IFlowItemDataEditorControl.Commands => null;
    }
}
