/*
 * Shows the expression groups of an InputOutputProperties as input grids inside one group box and
 * writes cell edits back into those groups. Assigning a non-null InputOutputProperties clears the
 * group box and, through RefreshView, AddInputControls and BuildInputGrid, builds one
 * NormalizeInputLayoutControlWPF per group, raising AddedInputLayout after each one. Each grid's
 * CellValueChanged goes to NormalizeInputLayoutControlOnCellValueChanged, which passes the group
 * number, row and value to UpdateGroupExpression.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepStackUnstack
{
    /// <summary>
    /// Interaction logic for DataPrepInputControlWPF.xaml
    /// </summary>
    public partial class DataPrepInputControlWPF
    {

        public DataPrepInputControlWPF()
        {
            InitializeComponent();
            // x:Static cannot reach a member of the Controls instance, so the header is set here.
            InputLayoutDynamicGroupBox.Header = Selmerel.Localization.Localizable.Controls.Input;
        }

        private InputOutputProperties _InputOutputProperties;

        public InputOutputProperties InputOutputProperties
        {
            get => _InputOutputProperties;
            // A null value is ignored and the current properties and grid stay as they are. Any
            // other value, even the same instance, rebuilds the view.
            set
            {
                if (value is null)
                {
                    return;
                }

                _InputOutputProperties = value;
                RefreshView();
            }
        }
        /// <summary>
        /// This is read only when a grid is built, so it needs to be set before
        /// InputOutputProperties for the grids to receive it.
        /// </summary>
        public NetInterpreter Interpreter { get; set; }

        public event EventHandler<EventArgs> AddedInputLayout;
        protected override void RefreshView()
        {
            AddInputControls();
        }

        private void NormalizeInputLayoutControlOnCellValueChanged(object sender, CellValueData cellValueData)
        {
            int columnIndex = cellValueData.ControlIndex;
            int rowIndex = cellValueData.RowIndex;
            string cellValue = cellValueData.RowValue;

            // ControlIndex is the 1-based group number that BuildInputGrid gave the grid. It is
            // passed here as the column index of UpdateGroupExpression.
            InputOutputProperties?.UpdateGroupExpression(columnIndex, rowIndex, cellValue);
        }
        
        private void AddInputControls()
        {
            if (InputOutputProperties is null)
            {
                return;
            }

            var valueGroupCount = InputOutputProperties.GroupsOfExpressions.Count;

            void AddGroupToGridFromPropertyGroup(int i)
            {
                if (InputOutputProperties is null)
                {
                    return;
                }

                // Group numbers start at 1, so group i is read at position i - 1.
                var expressions = InputOutputProperties.GroupsOfExpressions.GetAt(i - 1);
                var expressionGroupContainer = new ExpressionGroupContainer(expressions, InputOutputProperties.Columns, i);

                BuildInputGrid(expressionGroupContainer);
            }

            void AddExpressionsToProperty()
            {
                // Builds the groups from the last down to the first. Each BuildInputGrid call
                // replaces the group box content. With three groups, the grids for 3, 2 and 1 are
                // built in turn, grid 1 stays shown and AddedInputLayout fires three times. With
                // no groups the box stays empty and no event fires.
                for (int i = valueGroupCount; i > 0; i--)
                {
                    AddGroupToGridFromPropertyGroup(i);
                }
            }

            void ResetGroupBox()
            {
                InputLayoutDynamicGroupBox.Content = null;
            }

            ResetGroupBox();
            AddExpressionsToProperty();
        }

        private void BuildInputGrid(ExpressionGroupContainer expressionGroupContainer)
        {
            var expressions = expressionGroupContainer.Expressions;
            var columns = expressionGroupContainer.Columns;
            var index = expressionGroupContainer.Index;

            var inputLayoutControl = new NormalizeInputLayoutControlWPF();
            inputLayoutControl.CellValueChanged += NormalizeInputLayoutControlOnCellValueChanged;
            inputLayoutControl.InterpreterParam = Interpreter;
            // The header shows the group number, such as "Input 1".
            inputLayoutControl.InputGroupBox.Header = $"Input {index}";
            inputLayoutControl.ControlIndex = index;
            inputLayoutControl.BuildGrid(expressions, columns);

            InputLayoutDynamicGroupBox.Content = inputLayoutControl;

            if (AddedInputLayout is null)
            {
                return;
            }

            AddedInputLayout(this, EventArgs.Empty);
        }
    }
}
