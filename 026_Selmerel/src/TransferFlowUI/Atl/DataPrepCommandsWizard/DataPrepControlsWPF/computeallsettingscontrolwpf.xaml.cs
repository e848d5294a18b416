/*
 * A WPF settings control that edits one compute expression on the current Action, cast to
 * DataflowItemDataApplyToAll. The constructor wires the expression box's change event. RefreshView
 * gives the box an interpreter built from the item and DesignerContext, then loads the stored
 * expression. Each user edit writes the box's parameterized expression back to the item and
 * re-validates it.
 */
using System;
using System.Windows;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    public partial class ComputeAllSettingsControlWPF
    {
        private bool _ModifiedByRefresh;

        /// <summary>
        /// The cast runs again on every access, so it follows whatever Action currently holds. It
        /// throws InvalidCastException if Action is another type.
        /// </summary>
        private DataflowItemDataApplyToAll ItemDataApplyToAll
        {
            get { return (DataflowItemDataApplyToAll) Action; }
        }

        private void SetEventsToControls()
        {
            ComputeAllExpressionBox.ExpressionChanged += ComputeAllExpressionBox_ExpressionChanged;
        }

        /// <summary>
        /// Stores VariableParameterizedExpression rather than the raw text. Validation then runs so
        /// ComputeErrorProvider reflects the new value. The handler does nothing while
        /// _ModifiedByRefresh is true.
        /// </summary>
        private void ComputeAllExpressionBox_ExpressionChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            ItemDataApplyToAll.Expression = ComputeAllExpressionBox.VariableParameterizedExpression;

            ValidateComputeAllExpression();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            ComputeAllGroupBox.Name = nameof(ComputeAllGroupBox);
            ComputeAllExpressionBox.Name = nameof(ComputeAllExpressionBox);
        }

        private void RefreshExpressionBox()
        {
            // The interpreter is created for the item within the designer context and assigned to
            // the box before the stored expression text is loaded.
            var ifSqlFlowInterpreter = ItemDataApplyToAll.CreateSingleFieldInterpreter(DesignerContext);
            ComputeAllExpressionBox.Interpreter = ifSqlFlowInterpreter;
            ComputeAllExpressionBox.Text = ItemDataApplyToAll.Expression;
        }

        public void EndEdit()
        {
            // Moving focus to the group box takes focus away from the expression box.
            ComputeAllGroupBox.Focus();
        }

        public bool ValidateComputeAllExpression()
        {
            // Returns the result of DataPrepValidations for the box and reports any error through
            // ComputeErrorProvider.
            return DataPrepValidations.ValidateExpressionBox(ComputeAllExpressionBox, ComputeErrorProvider, false);
        }

        public ComputeAllSettingsControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            SetEventsToControls();
        }

        protected override void RefreshView()
        {
            // The base refresh runs first, then the expression box is rebuilt from the item.
            base.RefreshView();
            RefreshExpressionBox();
        }
    }
}
