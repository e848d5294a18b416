/*
 * Tree-join variant of the join editor. BuildGrid replaces the grid's columns with two rule-path
 * combo columns headed as parent and child fields, and FillGrid then adds one row per join key.
 * Sorting is reported as not applicable, and FillCombo does nothing.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.RulesEngine;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.TransferControls
{
    public class TreeJoinEditorControl : JoinEditorControl
    {
        protected string _TJLeftField = Localizable.Strings.ParentField;
        protected string _TJRightField = Localizable.Strings.ChildField;
		protected override bool IsSortingApplicable => false;
        protected override void BuildGrid()
        {
            dataGridView.Columns.Clear();
            // Column order must stay left then right, because FillGrid adds each row's cell values
            // positionally as LeftKey, then RightKey.
            dataGridView.Columns.Add(GetTreeColumn(_LeftField,_TJLeftField,0));
            dataGridView.Columns.Add(GetTreeColumn(_RightField,_TJRightField,1));
            
        }
        
        protected DataGridViewColumn GetTreeColumn(string colName, string headerName, int sequence)
        {
            var col = new RulePathComboColumn();
            // SetColumnFormatting returns the column as a base type, so the result is cast back to
            // reach the combo-specific properties below.
            col = (RulePathComboColumn)SetColumnFormatting(col,colName, typeof(string),sequence);
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Each column gets its own case-sensitive interpreter, which knows the current layout
            // under the layout's own name.
            var interpreter = new NetInterpreter(ignoreCase:false);
            interpreter.Declare(CurrentInstance.Layout.Name, CurrentInstance.Layout, true);
            col.Interpreter = interpreter;
            col.HeaderText = headerName;
            return col;
        }

        /// <summary>
        /// This builds a plain combo column listing outbound element names instead of rule paths.
        /// </summary>
        protected DataGridViewColumn GetFlatColumn(string colName, int sequence)
        {
            var col = new DataGridViewComboBoxColumn();
            col = (DataGridViewComboBoxColumn)SetColumnFormatting(col,colName, typeof(string),sequence);
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            col.DataSource = GetFields();

            return col;
        }
        private List<string> GetFields()
        {
            var fields = new List<string>();

            // Without outbound metadata the list stays empty rather than failing.
            if (CurrentInstance.OutboundMeta != null)
            {
                foreach (var field in CurrentInstance.OutboundMeta.Elements)
                {
                    fields.Add(field.Name);
                }
            }

            return fields;
        }
        protected override void FillGrid()
        {
            dataGridView.Rows.Clear();

            foreach (var mergeKey in CurrentInstance.JoinKeys)
            {
                // A join key that is missing either side is skipped, so it never appears as a grid
                // row.
                if(mergeKey.LeftKey == null || mergeKey.RightKey == null) continue;

                dataGridView.Rows.Add(mergeKey.LeftKey, mergeKey.RightKey);
            }
        }

        protected override void FillCombo()
        {
           
        }
        private void InitializeComponent()
        {
            SuspendLayout();
            		checkBoxSortLeft.AutoEllipsis = true;
            		checkBoxSortLeft.AutoSize = false;
            		checkBoxSortRight.AutoEllipsis = true;
            		checkBoxSortRight.AutoSize = false;
				comboBoxJoinType.Location = new System.Drawing.Point(127, 10);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Name = "TreeJoinEditorControl";
            ResumeLayout(false);
        }
    }
}
