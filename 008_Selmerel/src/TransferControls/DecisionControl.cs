/*
 * Edits a workflow decision as an expression, using the inherited expression builder, with the
 * return type fixed to bool. Assigning Action loads the document's decision interpreter and the
 * stored expression text, and each editor text change writes the current Expression back to the
 * decision's ExpressionText.
 */
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DecisionControl : UserControlExpressionBuilder, IFlowItemDataEditorControl
    {
        private IFlowItemData _Action;
        public DecisionControl()
        {
            InitializeComponent();
            ReturnType = typeof(bool);
            ShowRuntimeError = false;
        }

        /// <summary>
        /// Null when Action is not a WorkflowItemDataDecision.
        /// </summary>
        protected WorkflowItemDataDecision Descision => Action as WorkflowItemDataDecision;

        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IFlowItemData Action
        {
            get { return _Action; }
            set
            {
                _Action = value;

                // A non-null Action refreshes at once, and RefreshView reads
                // DesignerContext.DocumentContext, so DesignerContext must be assigned before
                // Action.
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

        private void RaiseCommandsChanged()
        {
            CommandsChanged?.Invoke(this, new EventArgs());
        }

        private void RefreshView()
        {
            Interpreter = DesignerContext.DocumentContext.WorkflowDecisionInterpreter;
            Expression = Descision.ExpressionText;
        }

        /// <summary>
        /// Base handling runs first; then the editor's current Expression is stored on the
        /// decision, keeping ExpressionText in step with every edit.
        /// </summary>
        protected override void RuleEditor1TextChanged(object sender, EventArgs e)
        {
            base.RuleEditor1TextChanged(sender, e);
            Descision.ExpressionText = Expression;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelCompile.SuspendLayout();
            this.panelExpression.SuspendLayout();
            this.groupBoxObjects.SuspendLayout();
            this.panelBody.SuspendLayout();
            this.panelExpressionLabel.SuspendLayout();
            this.panelRuntimeErrorMessage.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCompile
            // 
            this.panelCompile.Location = new System.Drawing.Point(0, 317);
            this.panelCompile.Size = new System.Drawing.Size(604, 51);
            // 
            // panelExpression
            // 
            this.panelExpression.Location = new System.Drawing.Point(0, 200);
            this.panelExpression.Size = new System.Drawing.Size(604, 117);
            // 
            // buttonCompile
            // 
            this.buttonCompile.Location = new System.Drawing.Point(528, 2);
            // 
            // groupBoxFunctions
            // 
            this.groupBoxFunctions.Size = new System.Drawing.Size(312, 200);
            // 
            // groupBoxObjects
            // 
            this.groupBoxObjects.Size = new System.Drawing.Size(289, 200);
            // 
            // cpTreeObjects
            // 
            this.cpTreeObjects.Size = new System.Drawing.Size(283, 181);
            // 
            // panelBody
            // 
            this.panelBody.Size = new System.Drawing.Size(604, 368);
            // 
            // panelExpressionLabel
            // 
            this.panelExpressionLabel.Size = new System.Drawing.Size(600, 20);
            // 
            // panelExpressionText
            // 
            this.panelExpressionText.Size = new System.Drawing.Size(600, 93);
            // 
            // panelRuntimeErrorMessage
            // 
            this.panelRuntimeErrorMessage.Location = new System.Drawing.Point(0, 368);
            this.panelRuntimeErrorMessage.Size = new System.Drawing.Size(604, 29);
            // 
            // DecisionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DecisionControl";
            this.Size = new System.Drawing.Size(604, 397);
            this.panelCompile.ResumeLayout(false);
            this.panelCompile.PerformLayout();
            this.panelExpression.ResumeLayout(false);
            this.groupBoxObjects.ResumeLayout(false);
            this.panelBody.ResumeLayout(false);
            this.panelExpressionLabel.ResumeLayout(false);
            this.panelExpressionLabel.PerformLayout();
            this.panelRuntimeErrorMessage.ResumeLayout(false);
            this.panelRuntimeErrorMessage.PerformLayout();
            this.ResumeLayout(false);

        }

    }
}
