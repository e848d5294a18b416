/*
 * Edits a switch-case dataflow item through a grid with a field picker and a mode choice.
 * RefreshView copies the item's layout field names, switch field, mode and case items into the
 * combo box, radio buttons and a five-column grid. Grid edits, added rows and removed rows go the
 * other way: they call FillSwitchFromGrid, which rebuilds the item's case list from the rows. The
 * _ModifiedByRefresh flag stays set while RefreshView runs, so most handlers ignore the events
 * that RefreshView raises itself. The mode decides which column pair is in use: value columns in
 * Basic mode and expression columns in Enhanced mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public partial class SwitchControl : BaseDataFlowItemEditorControl
    {
        /// <summary>
        /// Columns and cells are looked up by these strings, so those lookups only work if
        /// SetColumnFormatting gives each column this name.
        /// </summary>
        private const string _CaseValue = "Case Value";
        private const string _CaseExpression = "Case Expression";
        private const string _OutputValue = "Output Value";
        private const string _OutputExpression = "Output Expression";
        private const string _IsDefault = "Default";
        public SwitchControl() : base()
        {
            InitializeComponent();

            // Returns before any handler is wired when the control is hosted by the designer.
            if (this.DesignMode)
            {
                return;
            }

            dataGridViewSwitch.BorderStyle = BorderStyle.None;
            comboBoxSwitchField.SelectedIndexChanged += ComboBoxSwitchField_SelectedIndexChanged;
            radioButtonBasic.CheckedChanged += RadioButtonBasic_CheckedChanged;
            radioButtonEnhanced.CheckedChanged += RadioButtonEnhanced_CheckedChanged;
            // CellValueChanged and RowsRemoved skip events raised during a refresh; UserAddedRow
            // and UserDeletedRow resync every time.
            this.dataGridViewSwitch.CellValueChanged += dataGridViewCodeLookUp_CellValueChanged;
            this.dataGridViewSwitch.UserAddedRow += dataGridViewCodeLookUp_UserAddedRow;
            this.dataGridViewSwitch.UserDeletedRow += dataGridViewCodeLookUp_UserDeletedRow;
            this.dataGridViewSwitch.RowsRemoved += DataGridViewCodeLookUp_RowsRemoved;
        }

        /// <summary>
        /// Both radio handlers read the mode from radioButtonBasic alone, so the stored mode
        /// matches the Basic button whichever button raised the event.
        /// </summary>
        private void RadioButtonEnhanced_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Clearing cells in ChangeVisibilityOfColumns raises CellValueChanged, which resyncs
            // the item; RefreshView then rebuilds the grid from that item.
            CurrentInstance.Mode = radioButtonBasic.Checked ? SwitchCaseMode.Basic : SwitchCaseMode.Enhanced;
            ChangeVisibilityOfColumns();
            RefreshView();
        }

        private void RadioButtonBasic_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.Mode = radioButtonBasic.Checked ? SwitchCaseMode.Basic : SwitchCaseMode.Enhanced;
            ChangeVisibilityOfColumns();
        }

        private void ComboBoxSwitchField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The combo box holds the layout field names loaded in RefreshView, so the stored name
            // is one of those names.
            CurrentInstance.SwitchFieldName = comboBoxSwitchField.SelectedItem.ToString();
        }

        /// <summary>
        /// Null when Action is not a switch-case item.
        /// </summary>
        private DataflowItemDataSwitchCase CurrentInstance => Action as DataflowItemDataSwitchCase;

        /// <summary>
        /// Recreates the five columns at indices 0 to 4, then applies the current mode's
        /// visibility. Each expression column gets its own interpreter, created from
        /// DesignerContext.
        /// </summary>
        private void BuildDataGridView()
        {
            #region Column 1 - "Case Value"

            dataGridViewSwitch.Columns.Clear();
            var txtBoxColumn = new DataGridViewTextBoxColumn();
            txtBoxColumn = (DataGridViewTextBoxColumn)SetColumnFormatting(txtBoxColumn, _CaseValue, typeof(string), 0);

            dataGridViewSwitch.Columns.Add(txtBoxColumn);

            #endregion

            #region Column 2 - "Case Expression"

            var expressionBoxColumn = new ExpressionBoxColumn(CurrentInstance.CreateInterpreter(DesignerContext), false);
            expressionBoxColumn = (ExpressionBoxColumn)SetColumnFormatting(expressionBoxColumn, _CaseExpression, typeof(string), 1);

            dataGridViewSwitch.Columns.Add(expressionBoxColumn);

            #endregion

            #region Column 3 - "Output Value"

            txtBoxColumn = new DataGridViewTextBoxColumn();
            txtBoxColumn = (DataGridViewTextBoxColumn)SetColumnFormatting(txtBoxColumn, _OutputValue, typeof(string), 2);

            dataGridViewSwitch.Columns.Add(txtBoxColumn);

            #endregion

            #region Column 4 - "Output Expression"

            expressionBoxColumn = new ExpressionBoxColumn(CurrentInstance.CreateInterpreter(DesignerContext), false);
            expressionBoxColumn = (ExpressionBoxColumn)SetColumnFormatting(expressionBoxColumn, _OutputExpression, typeof(string), 3);

            dataGridViewSwitch.Columns.Add(expressionBoxColumn);

            #endregion

            #region Column 5 - "Is Default"

            var checkboxColumn = new DataGridViewCheckBoxColumn(false);
            checkboxColumn = (DataGridViewCheckBoxColumn)SetColumnFormatting(checkboxColumn, _IsDefault, typeof(string), 4);
            dataGridViewSwitch.Columns.Add(checkboxColumn);

            ChangeVisibilityOfColumns();
            #endregion
        }

        /// <summary>
        /// Basic mode shows the value columns and enables the switch field label and combo box.
        /// Enhanced mode shows the expression columns and disables them. Any other mode hides all
        /// four columns.
        /// </summary>
        private void ChangeVisibilityOfColumns()
        {
            var casevalumn = dataGridViewSwitch.Columns[_CaseValue];
            var outputvalum = dataGridViewSwitch.Columns[_OutputValue];

            // The chained assignment stores the same Basic-mode test in both Enabled properties
            // and in visibilitySwitch.
            var visibilitySwitch = labelSwitchField.Enabled = comboBoxSwitchField.Enabled = CurrentInstance.Mode == SwitchCaseMode.Basic;

            outputvalum.Visible = visibilitySwitch;
            casevalumn.Visible = visibilitySwitch;

            var caseExpressioncolumn = dataGridViewSwitch.Columns[_CaseExpression];
            var outputExpressioncolumn = dataGridViewSwitch.Columns[_OutputExpression];

            // visibilitySwitch is reused here and now holds the Enhanced-mode test.
            outputExpressioncolumn.Visible = visibilitySwitch = CurrentInstance.Mode == SwitchCaseMode.Enhanced;
            caseExpressioncolumn.Visible = visibilitySwitch;

            // Nulls the hidden pair in every row, so switching mode discards what was typed for
            // the other mode.
            foreach (DataGridViewRow row in dataGridViewSwitch.Rows)
            {
                if (CurrentInstance.Mode == SwitchCaseMode.Basic)
                {
                    var casevalue = row.Cells[_CaseExpression];
                    var outputValue = row.Cells[_OutputExpression];

                    outputValue.Value = null;
                    casevalue.Value = null;
                }
                else
                {
                    var casexpression = row.Cells[_CaseValue];
                    var outputexpression = row.Cells[_OutputValue];

                    outputexpression.Value = null;
                    casexpression.Value = null;
                }
            }
        }

        /// <summary>
        /// The grid shows one row per SwitchCaseItem, in list order, and each row's error text
        /// comes from VerifyFieldAndDisplayError.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();
            // Set after base.RefreshView and before any control is touched, so the selection,
            // check and cell changes below do not write back into the item.
            _ModifiedByRefresh = true;
            comboBoxSwitchField.Items.Clear();
            comboBoxSwitchField.Items.AddRange(CurrentInstance.Layout.Fields.GetNames().ToArray());
            comboBoxSwitchField.SelectedItem = CurrentInstance.SwitchFieldName;
            radioButtonBasic.Checked = CurrentInstance.Mode == SwitchCaseMode.Basic;
            radioButtonEnhanced.Checked = CurrentInstance.Mode == SwitchCaseMode.Enhanced;
            BuildDataGridView();
            // Rows are added one at a time, so this counter is also the zero-based index of the
            // row just added.
            int rowNumafg = 0;
            dataGridViewSwitch.Rows.Clear();
            foreach (var SwitchItem in CurrentInstance.SwitchCaseItems)
            {
                dataGridViewSwitch.Rows.Add();

                dataGridViewSwitch.Rows[rowNumafg].Cells[_CaseValue].Value = SwitchItem.CaseValue;
                dataGridViewSwitch.Rows[rowNumafg].Cells[_OutputValue].Value = SwitchItem.OutputValue;
                dataGridViewSwitch.Rows[rowNumafg].Cells[_CaseExpression].Value = SwitchItem.CaseExpression;
                dataGridViewSwitch.Rows[rowNumafg].Cells[_OutputExpression].Value = SwitchItem.OutputExpression;
                dataGridViewSwitch.Rows[rowNumafg].Cells[_IsDefault].Value = SwitchItem.IsDefault;

                var verifyErrors = VerifyFieldAndDisplayError(rowNumafg, SwitchItem.CaseExpression, SwitchItem.OutputExpression, SwitchItem.IsDefault);
                dataGridViewSwitch.Rows[rowNumafg].ErrorText = verifyErrors;
               
                rowNumafg++;
            }

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Clears the item's case list and rebuilds it from the grid rows. rowNum starts at 1 and
        /// must stay below Rows.Count, so the last row is never read. For example, with three rows
        /// the check passes for rowNum 1 and 2, then fails at 3.
        /// </summary>
        public void FillSwitchFromGrid()
        {
            int rowNum = 1;
            CurrentInstance.SwitchCaseItems.Clear();
            foreach (DataGridViewRow row in dataGridViewSwitch.Rows)
            {
                if (rowNum < dataGridViewSwitch.Rows.Count)
                {
                    var caseValue = string.Empty;
                    var outputValue = string.Empty;
                    // Only the current mode's pair is read, and the other pair stays empty, so
                    // each saved item carries values or expressions but not both.
                    if (CurrentInstance.Mode == SwitchCaseMode.Basic)
                    {
                        caseValue = Convert.ToString(row.Cells[_CaseValue].Value);
                        outputValue = Convert.ToString(row.Cells[_OutputValue].Value);
                    }
                    var caseExpression = string.Empty;
                    var outputExpression = string.Empty;
                    if (CurrentInstance.Mode == SwitchCaseMode.Enhanced)
                    {
                        caseExpression = Convert.ToString(row.Cells[_CaseExpression].Value);
                        outputExpression = Convert.ToString(row.Cells[_OutputExpression].Value);
                    }
                    // Convert.ToBoolean returns false for a null cell, so an untouched checkbox
                    // counts as not default.
                    bool isDefault = Convert.ToBoolean(row.Cells[_IsDefault].Value);

                    // A row whose four strings are all empty is dropped even when Default is
                    // checked, and its error text is left as it was.
                    if (!string.IsNullOrEmpty(caseValue) || !string.IsNullOrEmpty(outputValue) ||
                        !string.IsNullOrEmpty(caseExpression) || !string.IsNullOrEmpty(outputExpression))
                    {
                        // Index is the one-based grid position, so gaps stay visible. For example,
                        // if row 2 is blank, the item from row 3 still gets Index 3.
                        var item = new SwitchCaseItem()
                        {
                            Index = rowNum,
                            CaseValue = caseValue,
                            OutputValue = outputValue,
                            CaseExpression = caseExpression,
                            OutputExpression = outputExpression,
                            IsDefault = isDefault
                        };
                        CurrentInstance.SwitchCaseItems.Add(item);
                        string getVerification = VerifyFieldAndDisplayError(rowNum, caseExpression, outputExpression, isDefault);
                        row.ErrorText = getVerification;
                    }
                    rowNum++;

                }


            }
        }

        /// <summary>
        /// Returns an empty string in Basic mode. In Enhanced mode it compiles the case expression,
        /// unless the row is a default with an empty case expression, and always compiles the
        /// output expression. A non-null compile result counts as an error. Both messages are
        /// joined with no separator between them.
        /// </summary>
        public string VerifyFieldAndDisplayError(int index, string caseExpression, string outputExpression, bool isDefault)
        {
            // A new interpreter is created on every call, once per row during a refresh or resync.
            var interpreter = CurrentInstance.CreateInterpreter(DesignerContext);
            string errorString = string.Empty;
            if (CurrentInstance.Mode == SwitchCaseMode.Enhanced)
            {
                if (!isDefault || (isDefault && !string.IsNullOrEmpty(caseExpression)))
                {
                    var caseError = interpreter.GetCompileError(caseExpression, false);
                    if (caseError != null)
                    {
                        caseError = string.Format(Localizable.Messages.ErrorInCaseExpressionAtIndexP0_P1.Text, index, caseError);
                        errorString = errorString + caseError;

                    }
                }
                var outputError = interpreter.GetCompileError(outputExpression, false);
                if (outputError != null)
                {
                    outputError = string.Format(Localizable.Messages.ErrorInOutputExpressionAtIndexP0_P1.Text, index, outputError);
                    errorString = errorString + outputError;
                }
            }
            return errorString;
        }

        private void dataGridViewCodeLookUp_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            FillSwitchFromGrid();
        }

        private void dataGridViewCodeLookUp_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            FillSwitchFromGrid();
        }

        /// <summary>
        /// Also fires during RefreshView's Rows.Clear, which the flag skips. A user deletion raises
        /// both this event and UserDeletedRow, but each resync rebuilds the list from scratch.
        /// </summary>
        private void DataGridViewCodeLookUp_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            FillSwitchFromGrid();
        }

        /// <summary>
        /// Resyncs when the user adds a row, so the item's case list again matches the grid.
        /// </summary>
        private void dataGridViewCodeLookUp_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            FillSwitchFromGrid();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }


        /// <summary>
        /// Wired in InitializeComponent, so any change to the Basic button's Enabled state reloads
        /// the whole view.
        /// </summary>
        private void radioButtonBasic_EnabledChanged(object sender, EventArgs e)
        {
            RefreshView();
        }
    }
}
