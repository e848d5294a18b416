/*
 * Edits the crosstab options of an Excel report destination: a checkbox for row totals and a combo
 * box that picks the column field from the layout's field names. RefreshView copies the report's
 * values into the controls while _ModifiedByRefresh is true, and both handlers return early while
 * it is set, so a refresh never writes back into the model. User changes go straight from the
 * handlers to the CrosstabReport reached through Action, so Action must be a
 * DataflowItemDataDestinationExcelReport whose Report is a CrosstabReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    public partial class CrosstabOptionsEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        public CrosstabOptionsEditorWPF()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent because the controls they hook only
            // exist once it has run.
            AttachEventHandlers();
        }

        private void AttachEventHandlers()
        {
            selmerelCheckBoxWriteRowTotals.Click += SelmerelCheckBoxWriteRowTotals_CheckedChanged;
            comboBox1.SelectionChanged += ComboBox1_SelectedIndexChanged;
        }

        private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The model keeps the field name as text rather than an index, so it stays tied to a
            // name from the layout's field list.
            _crosstabReport.ColumnField = comboBox1.SelectedItem.ToString();
        }

        private void SelmerelCheckBoxWriteRowTotals_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _crosstabReport.WriteRowTotals = selmerelCheckBoxWriteRowTotals.IsChecked.Value;
        }

        /// <summary>
        /// Both accessors re-read Action on each use, and the cast throws InvalidCastException if
        /// Action is any other type.
        /// </summary>
        private DataflowItemDataDestinationExcelReport _itemData =>
            (DataflowItemDataDestinationExcelReport)Action;

        /// <summary>
        /// This cast only holds for crosstab reports, and ExcelReportOptionsEditorWPF creates this
        /// editor only when the report type is CrossTab.
        /// </summary>
        private CrosstabReport _crosstabReport => (CrosstabReport)_itemData.Report;

        protected override void RefreshView()
        {
            // Names come back in the layout's field order, and duplicate names are kept as they
            // are.
            List<string> GetFieldNames()
            {
                var names = new List<string>();

                foreach (BaseField f in _itemData.Layout.Fields)
                {
                    names.Add(f.Name);    
                }

                return names;
            }

            _ModifiedByRefresh = true;

            selmerelCheckBoxWriteRowTotals.IsChecked = _crosstabReport.WriteRowTotals;

            var fieldNames = GetFieldNames().ToArray();

            // Items are cleared and refilled, so each refresh lists the layout's field names once.
            comboBox1.Items.Clear();
            foreach (var f in fieldNames)
            {
                comboBox1.Items.Add(f);
            }

            // The selection is set after the items are refilled, so the stored column name can
            // match one of the freshly added entries.
            comboBox1.SelectedItem = _crosstabReport.ColumnField;

            _ModifiedByRefresh = false;
        }
    }
}
