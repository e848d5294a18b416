/*
 * Edits the table prefix of a DataflowItemDataStagingTable through a single text box. RefreshView
 * loads the prefix under _ModifiedByRefresh, so the TextChanged that follows does not write the
 * same value back. Every user keystroke replaces TablePrefix with the box's full text.
 */
using Selmerel.Transfer.Dataflow;
using System;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class StagingTableEditorControl : BaseDataFlowItemEditorControl
    {
        private GroupBox groupBox;
        private TextBox textBoxTablePrefix;
        private Label labelTablePrefix;

        private string _InputItemName = Localization.Localizable.Strings.InputItemName;

        public StagingTableEditorControl()
        {
            InitializeComponent();
            textBoxTablePrefix.TextChanged += TextBoxTablePrefix_TextChanged;
        }

        private void TextBoxTablePrefix_TextChanged(object sender, EventArgs e)
        {

            if (_ModifiedByRefresh)
                return;

            // An empty box stores an empty prefix.
            CurrentInstance.TablePrefix = textBoxTablePrefix.Text;
        }

        private DataflowItemDataStagingTable CurrentInstance => (DataflowItemDataStagingTable)Action;

        protected override void RefreshView()
        {
            base.RefreshView();

            _ModifiedByRefresh = true;
            textBoxTablePrefix.Text = CurrentInstance.TablePrefix;
            _ModifiedByRefresh = false;
        }

        private void InitializeComponent()
        {
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.labelTablePrefix = new System.Windows.Forms.Label();
			this.textBoxTablePrefix = new System.Windows.Forms.TextBox();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.textBoxTablePrefix);
			this.groupBox.Controls.Add(this.labelTablePrefix);
			this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox.Location = new System.Drawing.Point(0, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(440, 358);
			this.groupBox.TabIndex = 0;
			this.groupBox.TabStop = false;
			// 
			// labelTablePrefix
			// 
			this.labelTablePrefix.AutoSize = true;
			this.labelTablePrefix.Location = new System.Drawing.Point(6, 16);
			this.labelTablePrefix.Name = "labelTablePrefix";
			this.labelTablePrefix.Size = new System.Drawing.Size(66, 13);
			this.labelTablePrefix.TabIndex = 0;
			this.labelTablePrefix.Text = "Table Prefix:";
			// 
			// textBoxTablePrefix
			// 
			this.textBoxTablePrefix.Location = new System.Drawing.Point(79, 12);
			this.textBoxTablePrefix.Name = "textBoxTablePrefix";
			this.textBoxTablePrefix.Size = new System.Drawing.Size(315, 20);
			this.textBoxTablePrefix.TabIndex = 1;
			// 
			// StagingTableEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.groupBox);
			this.Name = "StagingTableEditorControl";
			this.Size = new System.Drawing.Size(440, 358);
			this.groupBox.ResumeLayout(false);
			this.groupBox.PerformLayout();
			this.ResumeLayout(false);

        }
    }
}
