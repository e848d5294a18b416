/*
 * Edits a DataflowItemDataNormalize through two controls: a mapping group count and the element
 * whose null value omits a record. RefreshView pushes the model into both controls while
 * _ModifiedByRefresh is set, and the two change handlers write later user edits back to the model.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class OneToManyEditorControl : BaseDataFlowItemEditorControl
    {
        public OneToManyEditorControl()
        {
            InitializeComponent();
            comboBox1.SelectedItemChanged += comboBox1_SelectedItemChanged;
            numericUpDown.ValueChanged += numericUpDown_ValueChanged;
        }

        /// <summary>
        /// Explicit cast of the base Action, so it throws InvalidCastException for any other item
        /// type.
        /// </summary>
        private DataflowItemDataNormalize CurrentInstance
        {
            get { return (DataflowItemDataNormalize)Action; }
        }

        private void comboBox1_SelectedItemChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Stores the element's name, not the element itself.
            CurrentInstance.OmitRecordIfNullElement = comboBox1.SelectedElementName;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;
            // The designer limits this control to 2 through 10000, so a stored count outside that
            // range throws ArgumentOutOfRangeException here.
            numericUpDown.Value = CurrentInstance.MappingGroupCount;
            // The combo box gets the current layout's meta before the stored element name is
            // selected.
            comboBox1.Meta = CurrentInstance.Layout.Meta;
            comboBox1.SelectedElementName = CurrentInstance.OmitRecordIfNullElement;
            _ModifiedByRefresh = false;
        }

        private void numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The control shows no decimal places, so the cast keeps the whole value the user
            // entered.
            CurrentInstance.MappingGroupCount = (int)numericUpDown.Value;
        }

        private void InitializeComponent()
        {
            groupBox = new System.Windows.Forms.GroupBox();
            numericUpDown = new System.Windows.Forms.NumericUpDown();
            label1 = new System.Windows.Forms.Label();
            comboBox1 = new ComboboxMetaElement();
            groupBox1 = new System.Windows.Forms.GroupBox();
            label2 = new System.Windows.Forms.Label();
            groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown).BeginInit();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox
            // 
            groupBox.BackColor = System.Drawing.SystemColors.Window;
            groupBox.Controls.Add(numericUpDown);
            groupBox.Controls.Add(label1);
            groupBox.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox.Location = new System.Drawing.Point(0, 0);
            groupBox.Name = "groupBox";
            groupBox.Size = new System.Drawing.Size(456, 73);
            groupBox.TabIndex = 0;
            groupBox.TabStop = false;
            // 
            // numericUpDown
            // 
            numericUpDown.BackColor = System.Drawing.SystemColors.Window;
            numericUpDown.Location = new System.Drawing.Point(242, 29);
            numericUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDown.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            numericUpDown.Name = "numericUpDown";
            numericUpDown.Size = new System.Drawing.Size(120, 20);
            numericUpDown.TabIndex = 1;
            numericUpDown.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // label1
            // 
            label1.AutoEllipsis = true;
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Location = new System.Drawing.Point(7, 31);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(229, 17);
            label1.TabIndex = 0;
            label1.Text = "Number of Mapping Groups:";
            // 
            // comboBox1
            // 
            comboBox1.AllowSkinning = true;
            comboBox1.ApplyControlFormatting = false;
            comboBox1.BackColor = System.Drawing.SystemColors.Window;
            comboBox1.Location = new System.Drawing.Point(242, 17);
            comboBox1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new System.Drawing.Size(208, 21);
            comboBox1.TabIndex = 0;
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.SystemColors.Window;
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(comboBox1);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox1.Location = new System.Drawing.Point(0, 73);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(456, 69);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            // 
            // label2
            // 
            label2.AutoEllipsis = true;
            label2.BackColor = System.Drawing.SystemColors.Window;
            label2.Location = new System.Drawing.Point(10, 20);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(226, 17);
            label2.TabIndex = 1;
            label2.Text = "Omit Record If This Element is Null";
            // 
            // OneToManyEditorControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(groupBox1);
            Controls.Add(groupBox);
            Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            Name = "OneToManyEditorControl";
            Size = new System.Drawing.Size(456, 332);
            groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)numericUpDown).EndInit();
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label1.Text = Localizable.Controls.OneToManyEditorControl_label1_Text;
            label2.Text = Localizable.Controls.OneToManyEditorControl_label2_Text;
        }

        #region Private Fields

        private ComboboxMetaElement comboBox1;
        private GroupBox groupBox;
        private GroupBox groupBox1;
        private Label label1;
        private Label label2;
        private NumericUpDown numericUpDown;

        #endregion
    }
}
