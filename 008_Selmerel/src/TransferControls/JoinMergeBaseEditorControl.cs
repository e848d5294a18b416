/*
 * Edits the shared settings of a join or merge dataflow item: case sensitivity and sorting of each
 * input, plus join-in-database for join items and the join type for relational joins. RefreshView
 * copies values from the item into the controls while _ModifiedByRefresh is set, so the change
 * handlers skip writing them back. Outside a refresh, each handler writes its control's value
 * straight into the item. Panels that do not apply to the item's type are hidden, and the group
 * box shrinks by their heights. A small extension finds a combo column item by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
    public class JoinMergeBaseEditorControl : BaseDataFlowItemEditorControl
    {

        protected CheckBox checkBoxSortRight;
        private CheckBox checkBoxDatabaseJoin;
        private Label label3;
        private GroupBox groupBox1;
        private Panel panelCaseSensitive;
        private Panel panelJoinInDatabase;
        private Panel panelSort;
        private Panel panelJoinType;
        protected CheckBox checkBoxSortLeft;
        private Label label2;
        private CheckBox checkBoxCaseSensitive;
        protected ComboBox comboBoxJoinType;
        private GroupBox groupBox;
        private Label label1;
        protected string _LeftField = Localizable.Strings.LeftField;
        protected string _RightField = Localizable.Strings.RightField;
        /// <summary>
        /// Holds the designer height with every panel showing. RefreshVisibility restarts from this
        /// value on each call, so repeated refreshes never shrink the box more than once.
        /// </summary>
        private int _groupBoxFullHeight;

        public JoinMergeBaseEditorControl()
        {
            InitializeComponent();
            _groupBoxFullHeight = groupBox.Height;
            // These handlers are attached here, while checkBoxDatabaseJoin's handler is attached
            // inside InitializeComponent.
            checkBoxCaseSensitive.CheckedChanged += checkBoxCaseSensitive_CheckedChanged;
            checkBoxSortLeft.CheckedChanged += checkBoxSortLeft_CheckedChanged;
            checkBoxSortRight.CheckedChanged += checkBoxSortRight_CheckedChanged;
            comboBoxJoinType.SelectedIndexChanged += comboBoxJoinType_SelectedIndexChanged;
        }

        /// <summary>
        /// The explicit cast throws if Action holds an object of an unrelated type.
        /// </summary>
        protected virtual DataflowItemDataJoinMergeBase CurrentInstance => (DataflowItemDataJoinMergeBase)Action;
        /// <summary>
        /// Subclasses return false to hide the sort panel and collapse its height out of the group
        /// box.
        /// </summary>
        protected virtual bool IsSortingApplicable => true;

        #region Component designer

        private void InitializeComponent()
        {
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.panelSort = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxSortLeft = new System.Windows.Forms.CheckBox();
            this.checkBoxSortRight = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panelCaseSensitive = new System.Windows.Forms.Panel();
            this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.panelJoinInDatabase = new System.Windows.Forms.Panel();
            this.checkBoxDatabaseJoin = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panelJoinType = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxJoinType = new System.Windows.Forms.ComboBox();
            this.groupBox.SuspendLayout();
            this.panelSort.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panelCaseSensitive.SuspendLayout();
            this.panelJoinInDatabase.SuspendLayout();
            this.panelJoinType.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            this.groupBox.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox.Controls.Add(this.panelSort);
            this.groupBox.Controls.Add(this.panelCaseSensitive);
            this.groupBox.Controls.Add(this.panelJoinInDatabase);
            this.groupBox.Controls.Add(this.panelJoinType);
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox.Location = new System.Drawing.Point(0, 0);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(563, 185);
            this.groupBox.TabIndex = 2;
            this.groupBox.TabStop = false;
            // 
            // panelSort
            // 
            this.panelSort.BackColor = System.Drawing.SystemColors.Window;
            this.panelSort.Controls.Add(this.groupBox1);
            this.panelSort.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSort.Location = new System.Drawing.Point(3, 113);
            this.panelSort.Name = "panelSort";
            this.panelSort.Size = new System.Drawing.Size(557, 67);
            this.panelSort.TabIndex = 9;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.checkBoxSortLeft);
            this.groupBox1.Controls.Add(this.checkBoxSortRight);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(9, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(514, 59);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            // 
            // checkBoxSortLeft
            // 
            this.checkBoxSortLeft.AutoEllipsis = true;
            this.checkBoxSortLeft.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxSortLeft.Location = new System.Drawing.Point(6, 15);
            this.checkBoxSortLeft.Name = "checkBoxSortLeft";
            this.checkBoxSortLeft.Size = new System.Drawing.Size(106, 17);
            this.checkBoxSortLeft.TabIndex = 4;
            this.checkBoxSortLeft.Text = "Sort Left Input";
            this.checkBoxSortLeft.UseVisualStyleBackColor = false;
            // 
            // checkBoxSortRight
            // 
            this.checkBoxSortRight.AutoEllipsis = true;
            this.checkBoxSortRight.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxSortRight.Location = new System.Drawing.Point(118, 15);
            this.checkBoxSortRight.Name = "checkBoxSortRight";
            this.checkBoxSortRight.Size = new System.Drawing.Size(100, 17);
            this.checkBoxSortRight.TabIndex = 3;
            this.checkBoxSortRight.Text = "Sort Right Input";
            this.checkBoxSortRight.UseVisualStyleBackColor = false;
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label2.Location = new System.Drawing.Point(3, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(345, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "(Check these options only when the incoming data is not already sorted)";
            // 
            // panelCaseSensitive
            // 
            this.panelCaseSensitive.BackColor = System.Drawing.SystemColors.Window;
            this.panelCaseSensitive.Controls.Add(this.checkBoxCaseSensitive);
            this.panelCaseSensitive.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCaseSensitive.Location = new System.Drawing.Point(3, 87);
            this.panelCaseSensitive.Name = "panelCaseSensitive";
            this.panelCaseSensitive.Size = new System.Drawing.Size(557, 26);
            this.panelCaseSensitive.TabIndex = 11;
            // 
            // checkBoxCaseSensitive
            // 
            this.checkBoxCaseSensitive.AutoEllipsis = true;
            this.checkBoxCaseSensitive.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxCaseSensitive.Location = new System.Drawing.Point(15, 3);
            this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.checkBoxCaseSensitive.Size = new System.Drawing.Size(192, 20);
            this.checkBoxCaseSensitive.TabIndex = 0;
            this.checkBoxCaseSensitive.Text = "Case Sensitive";
            this.checkBoxCaseSensitive.UseVisualStyleBackColor = false;
            // 
            // panelJoinInDatabase
            // 
            this.panelJoinInDatabase.BackColor = System.Drawing.SystemColors.Window;
            this.panelJoinInDatabase.Controls.Add(this.checkBoxDatabaseJoin);
            this.panelJoinInDatabase.Controls.Add(this.label3);
            this.panelJoinInDatabase.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelJoinInDatabase.Location = new System.Drawing.Point(3, 47);
            this.panelJoinInDatabase.Name = "panelJoinInDatabase";
            this.panelJoinInDatabase.Size = new System.Drawing.Size(557, 40);
            this.panelJoinInDatabase.TabIndex = 10;
            // 
            // checkBoxDatabaseJoin
            // 
            this.checkBoxDatabaseJoin.AutoEllipsis = true;
            this.checkBoxDatabaseJoin.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxDatabaseJoin.Location = new System.Drawing.Point(15, 3);
            this.checkBoxDatabaseJoin.Name = "checkBoxDatabaseJoin";
            this.checkBoxDatabaseJoin.Size = new System.Drawing.Size(106, 17);
            this.checkBoxDatabaseJoin.TabIndex = 6;
            this.checkBoxDatabaseJoin.Text = "Join In Database";
            this.checkBoxDatabaseJoin.UseVisualStyleBackColor = false;
            this.checkBoxDatabaseJoin.CheckedChanged += new System.EventHandler(this.checkBoxDatabaseJoin_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label3.Location = new System.Drawing.Point(12, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(517, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "(Applicable only when sources are tables from the same database or a join of tabl" +
    "es from the same database)";
            // 
            // panelJoinType
            // 
            this.panelJoinType.BackColor = System.Drawing.SystemColors.Window;
            this.panelJoinType.Controls.Add(this.label1);
            this.panelJoinType.Controls.Add(this.comboBoxJoinType);
            this.panelJoinType.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelJoinType.Location = new System.Drawing.Point(3, 16);
            this.panelJoinType.Name = "panelJoinType";
            this.panelJoinType.Size = new System.Drawing.Size(557, 31);
            this.panelJoinType.TabIndex = 12;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(13, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 18);
            this.label1.TabIndex = 2;
            this.label1.Text = "Join Type:";
            // 
            // comboBoxJoinType
            // 
            this.comboBoxJoinType.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxJoinType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxJoinType.FormattingEnabled = true;
            this.comboBoxJoinType.Location = new System.Drawing.Point(127, 6);
            this.comboBoxJoinType.Name = "comboBoxJoinType";
            this.comboBoxJoinType.Size = new System.Drawing.Size(209, 21);
            this.comboBoxJoinType.TabIndex = 1;
            // 
            // JoinMergeBaseEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.groupBox);
            this.Name = "JoinMergeBaseEditorControl";
            this.Size = new System.Drawing.Size(563, 340);
            this.groupBox.ResumeLayout(false);
            this.panelSort.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelCaseSensitive.ResumeLayout(false);
            this.panelCaseSensitive.PerformLayout();
            this.panelJoinInDatabase.ResumeLayout(false);
            this.panelJoinInDatabase.PerformLayout();
            this.panelJoinType.ResumeLayout(false);
            this.panelJoinType.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Returns an empty list, not null, when the layout has no Meta.
        /// </summary>
        List<IMetaElement> GetFields()
        {
            var fields = new List<IMetaElement>();

            if (CurrentInstance.Layout.Meta != null)
            {
                fields.AddRange(CurrentInstance.Layout.Meta.Elements.Cast<IMetaElement>());
            }

            return fields;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // While this flag is set, every change handler below returns early, so assigning
            // control values does not write them back into the item.
            _ModifiedByRefresh = true;

            checkBoxCaseSensitive.Checked = CurrentInstance.IsCaseSensitive;
            checkBoxSortLeft.Checked = CurrentInstance.SortLeftInput;
            checkBoxSortRight.Checked = CurrentInstance.SortRightInput;
            // Rebinds the combo before selecting, because the selection matches by description
            // string against the freshly bound list.
            FillCombo();
            if (CurrentInstance is DataflowItemDataRelationalJoin)
            {
                comboBoxJoinType.SelectedItem = EnumProcessor.GetDescription(typeof(RelationalJoinType), (CurrentInstance as DataflowItemDataRelationalJoin).JoinType);
            }

            if (CurrentInstance is DataflowItemDataJoinBase)
            {
                checkBoxDatabaseJoin.Checked = (CurrentInstance as DataflowItemDataJoinBase).JoinInDatabase;
            }

            // Runs after the values are loaded, because the enabled state depends on
            // JoinInDatabase.
            RefreshVisibility();
            RefreshEnableDisable();

            _ModifiedByRefresh = false;
        }

        private void RefreshVisibility()
        {
            panelJoinInDatabase.Visible = CurrentInstance is DataflowItemDataJoinBase;
            panelJoinType.Visible = CurrentInstance is DataflowItemDataRelationalJoin;
            panelSort.Visible = IsSortingApplicable;

            // With the designer sizes, a merge item that is not a join hides both join panels: 185
            // - 40 - 31 = 114.
            groupBox.Height = _groupBoxFullHeight;
            if (!panelJoinInDatabase.Visible)
            {
                groupBox.Height -= panelJoinInDatabase.Height;
            }
            if (!panelJoinType.Visible)
            {
                groupBox.Height -= panelJoinType.Height;
            }
            if (!panelSort.Visible)
            {
                groupBox.Height -= panelSort.Height;
            }
        }

        private void RefreshEnableDisable()
        {
            // Joining in the database disables the sort and case options but leaves their stored
            // values on the item unchanged.
            if (CurrentInstance is DataflowItemDataJoinBase && (CurrentInstance as DataflowItemDataJoinBase).JoinInDatabase)
            {
                checkBoxSortLeft.Enabled =
                checkBoxSortRight.Enabled =
                checkBoxCaseSensitive.Enabled = false;
            }
            else
            {
                checkBoxSortLeft.Enabled =
                checkBoxSortRight.Enabled =
                checkBoxCaseSensitive.Enabled = true;
            }
        }

        /// <summary>
        /// Virtual so subclasses can bind a different list of join descriptions.
        /// </summary>
        protected virtual void FillCombo()
        {
            comboBoxJoinType.DataSource = EnumProcessor.GetDescriptions(typeof(RelationalJoinType));
        }

        void checkBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.IsCaseSensitive = checkBoxCaseSensitive.Checked;
        }

        void checkBoxSortLeft_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.SortLeftInput = checkBoxSortLeft.Checked;
        }

        void checkBoxSortRight_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.SortRightInput = checkBoxSortRight.Checked;
        }

        /// <summary>
        /// Maps the selected description text back to its RelationalJoinType value through
        /// GetValueForDescription.
        /// </summary>
        void comboBoxJoinType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            (CurrentInstance as DataflowItemDataRelationalJoin).JoinType = (RelationalJoinType)EnumProcessor.GetValueForDescription(typeof(RelationalJoinType), comboBoxJoinType.SelectedItem.ToString());
        }

        /// <summary>
        /// Stores the flag on the join item, then recomputes which other options stay enabled.
        /// </summary>
        private void checkBoxDatabaseJoin_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            (CurrentInstance as DataflowItemDataJoinBase).JoinInDatabase = checkBoxDatabaseJoin.Checked;
            RefreshEnableDisable();
        }

        /// <summary>
        /// Replaces the designer's default English text with localized strings, after the base
        /// class has localized its own controls.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            checkBoxSortLeft.Text = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxSortLeft_Text;
            checkBoxSortRight.Text = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxSortRight_Text;
            label2.Text = Localizable.Controls.JoinMergeBaseEditorControl_label2_Text;
            checkBoxDatabaseJoin.Text = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxDatabaseJoin_Text;
            checkBoxCaseSensitive.Text = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxCaseSensitive_Text;
            label1.Text = Localizable.Controls.JoinMergeBaseEditorControl_label1_Text;
        }
    }

    public static class GridComBOColumnExtensionMethods
    {
        /// <summary>
        /// Scans the items in order and returns the first whose Name equals name by ordinal,
        /// case-sensitive comparison, or null if none match. The typed foreach casts each item, so
        /// a non-IMetaElement item throws InvalidCastException.
        /// </summary>
        internal static IMetaElement GetItem(this DataGridViewComboBoxColumn column, string name)
        {
            IMetaElement res = null;
            foreach (IMetaElement item in column.Items)
            {
                if (item.Name == name)
                {
                    res = item;
                    break;
                }
            }
            return res;
        }
    }
}
