/*
 * Edits a loop flow item through a group box holding a failure-action combo box filled from the
 * FlowFailureAction enum. The typed Action property narrows the base item to
 * WorkflowItemDataForEach. The shared _Suspended flag lets a refresh mark its own changes to the
 * combo.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Control for editing group of actions that are looped over until the condition is met.
    /// </summary>
    public class FlowLoopControl : FlowActionControlBase
    {
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label labelFailAction;
        private EnumComboBox comboBoxFailAction;

        /// <summary>
        /// The combo is filled before its handler is attached, so populating it does not reach the
        /// handler.
        /// </summary>
        public FlowLoopControl()
        {
            InitializeComponent();
            FillCombo();
            comboBoxFailAction.SelectedIndexChanged += comboBoxFailAction_SelectedIndexChanged;
        }

        /// <summary>
        /// Hides the base property and returns null when the assigned item is not a
        /// WorkflowItemDataForEach. The setter goes through the base setter, so a non-null value
        /// still triggers RefreshView.
        /// </summary>
        public WorkflowItemDataForEach Action
        {
            get
            {
                return base.Action as WorkflowItemDataForEach;
            }
            set
            {
                base.Action = value;
            }
        }

        private void comboBoxFailAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Suspended)
                return;
        }

        /// <summary>
        /// The flag is cleared in finally, so it cannot stay set if the refresh throws.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();
            try
            {
                _Suspended = true;
            }
            finally
            {
                _Suspended = false;
            }
        }

        private void FillCombo()
        {
            comboBoxFailAction.EnumType = typeof(FlowFailureAction);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBox1.Text = Localizable.Controls.FlowLoopControl_groupBox1_Text;
            labelFailAction.Text = Localizable.Controls.FlowLoopControl_labelFailAction_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            labelFailAction = new Label();
            comboBoxFailAction = new EnumComboBox();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(labelFailAction);
            groupBox1.Controls.Add(comboBoxFailAction);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Margin = new Padding(4);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(4);
            groupBox1.Size = new System.Drawing.Size(533, 82);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "Loop Properties";
            // 
            // labelFailAction
            // 
            labelFailAction.AutoEllipsis = true;
            labelFailAction.Location = new System.Drawing.Point(8, 27);
            labelFailAction.Margin = new Padding(4, 0, 4, 0);
            labelFailAction.Name = "labelFailAction";
            labelFailAction.Size = new System.Drawing.Size(173, 21);
            labelFailAction.TabIndex = 4;
            labelFailAction.Text = "Action on Failure:";
            // 
            // comboBoxFailAction
            // 
            comboBoxFailAction.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBoxFailAction.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBoxFailAction.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxFailAction.FormattingEnabled = true;
            comboBoxFailAction.Location = new System.Drawing.Point(189, 24);
            comboBoxFailAction.Margin = new Padding(4);
            comboBoxFailAction.Name = "comboBoxFailAction";
            comboBoxFailAction.Size = new System.Drawing.Size(199, 24);
            comboBoxFailAction.TabIndex = 3;
            // 
            // FlowLoopControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Margin = new Padding(5);
            Name = "FlowLoopControl";
            Size = new System.Drawing.Size(533, 82);
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
