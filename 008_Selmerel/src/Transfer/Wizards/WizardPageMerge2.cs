/*
 * Wizard page that edits three merge options of a DataflowItemDataMerge2 item through check boxes.
 * RefreshView copies the item's values into the boxes, and each box's CheckedChanged handler
 * writes its new value back to the item. The _ModifiedByRefresh flag, shared by all four methods,
 * keeps the handlers from writing back while RefreshView is setting the boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Merge Transformation Properties",ImageName = "MapPage", Tooltip = "Merge Transformation Properties")]
    public class WizardPageMerge2 : WizardPageBase
    {
        private GroupBox groupBox1;
        private CheckBox checkBoxVersionOrderDescending;
        private CheckBox checkBoxSortInput;
        private CheckBox checkBoxCaseSensitive;
        /// <summary>
        /// True only while RefreshView is running; all three handlers return early while it is set.
        /// </summary>
        private bool _ModifiedByRefresh = false;
        public WizardPageMerge2()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            if (!(ItemData is DataflowItemDataMerge2)) return;

            RefreshView();
        }

        void RefreshView()
        {
            var action = this.ItemData as DataflowItemDataMerge2;

            // Setting Checked raises CheckedChanged when the value differs, so without this flag
            // each assignment below would write the same value straight back to the item.
            _ModifiedByRefresh = true;
            checkBoxCaseSensitive.Checked = action.IsCaseSensitive;
            checkBoxSortInput.Checked = action.SortInput;
            checkBoxVersionOrderDescending.Checked = action.IsVersionOrderDescending;
            _ModifiedByRefresh = false;
        }

        private void checkBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            var action = this.ItemData as DataflowItemDataMerge2;
            action.IsCaseSensitive = checkBoxCaseSensitive.Checked;
        }

        private void checkBoxInputSorted_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            var action = this.ItemData as DataflowItemDataMerge2;
            action.SortInput = checkBoxSortInput.Checked;
        }

        private void checkBoxVersionOrderDescending_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            var action = this.ItemData as DataflowItemDataMerge2;
            action.IsVersionOrderDescending = checkBoxVersionOrderDescending.Checked;
        }

        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            checkBoxCaseSensitive = new CheckBox();
            checkBoxSortInput = new CheckBox();
            checkBoxVersionOrderDescending = new CheckBox();
            groupBox1.SuspendLayout();
            SuspendLayout();
            groupBox1.BackColor = SystemColors.Window;
            groupBox1.Controls.Add(checkBoxVersionOrderDescending);
            groupBox1.Controls.Add(checkBoxSortInput);
            groupBox1.Controls.Add(checkBoxCaseSensitive);
            groupBox1.Dock = DockStyle.Top;
            groupBox1.Location = new Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(529, 100);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            checkBoxCaseSensitive.AutoSize = true;
            checkBoxCaseSensitive.BackColor = SystemColors.Window;
            checkBoxCaseSensitive.Location = new Point(7, 20);
            checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            checkBoxCaseSensitive.Size = new Size(96, 17);
            checkBoxCaseSensitive.TabIndex = 0;
            checkBoxCaseSensitive.Text = "Case Sensitive";
            checkBoxCaseSensitive.UseVisualStyleBackColor = false;
            checkBoxCaseSensitive.CheckedChanged += checkBoxCaseSensitive_CheckedChanged;
            checkBoxSortInput.AutoSize = true;
            checkBoxSortInput.BackColor = SystemColors.Window;
            checkBoxSortInput.Location = new Point(7, 44);
            checkBoxSortInput.Name = "checkBoxInputSorted";
            checkBoxSortInput.Size = new Size(84, 17);
            checkBoxSortInput.TabIndex = 1;
            checkBoxSortInput.Text = "Sort Input";
            checkBoxSortInput.UseVisualStyleBackColor = false;
            checkBoxSortInput.CheckedChanged += checkBoxInputSorted_CheckedChanged;
            checkBoxVersionOrderDescending.AutoSize = true;
            checkBoxVersionOrderDescending.BackColor = SystemColors.Window;
            checkBoxVersionOrderDescending.Location = new Point(7, 68);
            checkBoxVersionOrderDescending.Name = "checkBoxVersionOrderDescending";
            checkBoxVersionOrderDescending.Size = new Size(150, 17);
            checkBoxVersionOrderDescending.TabIndex = 2;
            checkBoxVersionOrderDescending.Text = "Version Order Descending";
            checkBoxVersionOrderDescending.UseVisualStyleBackColor = false;
            checkBoxVersionOrderDescending.CheckedChanged += checkBoxVersionOrderDescending_CheckedChanged;
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(groupBox1);
            Name = "WizardPageMerge2";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
