using System;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Expression editor for a decision step. The expression text is stored on the decision item.
    /// </summary>
    public class DecisionControlWPF : UserControlExpressionBuilderWPF, IFlowItemDataEditorControl
    {
        private IFlowItemData _Action;

        public DecisionControlWPF()
        {
            // A decision must evaluate to true or false.
            ReturnType = typeof(bool);
            ShowRuntimeError = false;
        }

        /// <summary>
        /// Null when Action is not a decision item.
        /// </summary>
        protected WorkflowItemDataDecision Descision => Action as WorkflowItemDataDecision;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IFlowItemData Action
        {
            get { return _Action; }
            set
            {
                _Action = value;
                // RefreshView reads DesignerContext and the decision, so DesignerContext must be
                // set before a non-null Action is assigned.
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        public event EventHandler CommandsChanged;
        public ICommand[] Commands => null;
        public string Title { get; set; }
        public DesignerContext DesignerContext { get; set; }

        protected override void RefreshView()
        {
            Interpreter = DesignerContext.DocumentContext.WorkflowDecisionInterpreter;
            Expression = Descision.ExpressionText;
        }

        public override void RuleEditor1TextChanged(object sender, EventArgs e)
        {
            base.RuleEditor1TextChanged(sender, e);
            // Each edit is copied back so the decision item always holds the current text.
            if (Descision != null)
                Descision.ExpressionText = Expression;
        }
    }
}
