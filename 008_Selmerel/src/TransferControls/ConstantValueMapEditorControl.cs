/*
 * Edits the single text Value of a constant value map item. RefreshView copies Value into a
 * multiline text box, and each later text change writes the box text straight back to the item,
 * unless the base-class flag _ModifiedByRefresh shows the change came from the refresh itself.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class ConstantValueMapEditorControl : BaseDataFlowItemEditorControl
    {
        private GroupBox groupBoxValue;
        private TextBox textBoxValue;

        public ConstantValueMapEditorControl()
        {
            InitializeComponent();
            textBoxValue.TextChanged += textBoxValue_TextChanged;
        }

        /// <summary>
        /// Evaluates to null when Action is another item type, so the handler and RefreshView rely
        /// on this editor being bound only to a constant value map.
        /// </summary>
        DataflowItemDataConstantValueMap TransformationObject => Action as DataflowItemDataConstantValueMap;

        void textBoxValue_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            TransformationObject.Value = textBoxValue.Text;
        }

        protected override void RefreshView()
        {
            // Raise the flag first, because setting Text fires TextChanged, and the handler would
            // otherwise write the value back onto the item it was just read from.
            _ModifiedByRefresh = true;
            textBoxValue.Text = TransformationObject.Value;
            _ModifiedByRefresh = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            groupBoxValue.Text = Localization.Localizable.Controls.ConstantValueMapEditorControl_groupBoxValue_Text;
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
            groupBoxValue = new GroupBox();
            textBoxValue = new TextBox();
            groupBoxValue.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxValue
            // 
            groupBoxValue.Controls.Add(textBoxValue);
            groupBoxValue.Dock = DockStyle.Fill;
            groupBoxValue.Location = new System.Drawing.Point(0, 0);
            groupBoxValue.Name = "groupBoxValue";
            groupBoxValue.Size = new System.Drawing.Size(288, 93);
            groupBoxValue.TabIndex = 0;
            groupBoxValue.TabStop = false;
            groupBoxValue.Text = "Constant Value";
            // 
            // textBoxValue
            // 
            textBoxValue.Location = new System.Drawing.Point(7, 17);
            textBoxValue.Multiline = true;
            textBoxValue.Name = "textBoxValue";
            textBoxValue.Size = new System.Drawing.Size(275, 67);
            textBoxValue.TabIndex = 0;
            // 
            // ConstantValueMapEditorControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBoxValue);
            Name = "ConstantValueMapEditorControl";
            Size = new System.Drawing.Size(288, 93);
            groupBoxValue.ResumeLayout(false);
            groupBoxValue.PerformLayout();
            ResumeLayout(false);
        }
    }
}
