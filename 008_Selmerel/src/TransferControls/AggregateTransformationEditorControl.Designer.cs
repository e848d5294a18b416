using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    partial class AggregateTransformationEditorControl
    {
        private GroupBox groupBox;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox groupBoxFilePath;
        private Button buttonReset;
        private Selmerel.WindowsControls.FileTextBoxAndButton filePathIncrementalLoad;
        private CheckBox checkBoxPerformFullLoad;
        private GroupBox groupBoxIncrement;
        private CheckBox checkBoxUseIncrementalAggregate;
        private CheckBox checkBoxIsCaseSensitive;
        private RadioButton radioButtonUnsorted;
        private RadioButton radioButtonInplaceSort;
        private RadioButton radioButtonPresorted;
        private Label label1;

        private void InitializeComponent()
        {
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.radioButtonUnsorted = new System.Windows.Forms.RadioButton();
            this.radioButtonInplaceSort = new System.Windows.Forms.RadioButton();
            this.radioButtonPresorted = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxIsCaseSensitive = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxUseIncrementalAggregate = new System.Windows.Forms.CheckBox();
            this.groupBoxIncrement = new System.Windows.Forms.GroupBox();
            this.groupBoxFilePath = new System.Windows.Forms.GroupBox();
            this.buttonReset = new System.Windows.Forms.Button();
            this.filePathIncrementalLoad = new Selmerel.WindowsControls.FileTextBoxAndButton();
            this.checkBoxPerformFullLoad = new System.Windows.Forms.CheckBox();
            this.groupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBoxIncrement.SuspendLayout();
            this.groupBoxFilePath.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            this.groupBox.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox.Controls.Add(this.radioButtonUnsorted);
            this.groupBox.Controls.Add(this.radioButtonInplaceSort);
            this.groupBox.Controls.Add(this.radioButtonPresorted);
            this.groupBox.Controls.Add(this.label1);
            this.groupBox.Controls.Add(this.checkBoxIsCaseSensitive);
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox.Location = new System.Drawing.Point(0, 0);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(533, 125);
            this.groupBox.TabIndex = 2;
            this.groupBox.TabStop = false;
            // 
            // radioButtonUnsorted
            // 
            this.radioButtonUnsorted.AutoEllipsis = true;
            this.radioButtonUnsorted.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonUnsorted.Location = new System.Drawing.Point(6, 66);
            this.radioButtonUnsorted.Name = "radioButtonUnsorted";
            this.radioButtonUnsorted.Size = new System.Drawing.Size(519, 17);
            this.radioButtonUnsorted.TabIndex = 7;
            this.radioButtonUnsorted.TabStop = true;
            this.radioButtonUnsorted.Text = "Build aggregate using unsorted data\r\n";
            this.radioButtonUnsorted.UseVisualStyleBackColor = false;
            // 
            // radioButtonInplaceSort
            // 
            this.radioButtonInplaceSort.AutoEllipsis = true;
            this.radioButtonInplaceSort.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonInplaceSort.Location = new System.Drawing.Point(6, 43);
            this.radioButtonInplaceSort.Name = "radioButtonInplaceSort";
            this.radioButtonInplaceSort.Size = new System.Drawing.Size(519, 17);
            this.radioButtonInplaceSort.TabIndex = 6;
            this.radioButtonInplaceSort.TabStop = true;
            this.radioButtonInplaceSort.Text = "Sort incoming data before building aggregate";
            this.radioButtonInplaceSort.UseVisualStyleBackColor = false;
            // 
            // radioButtonPresorted
            // 
            this.radioButtonPresorted.AutoEllipsis = true;
            this.radioButtonPresorted.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonPresorted.Location = new System.Drawing.Point(6, 20);
            this.radioButtonPresorted.Name = "radioButtonPresorted";
            this.radioButtonPresorted.Size = new System.Drawing.Size(313, 21);
            this.radioButtonPresorted.TabIndex = 5;
            this.radioButtonPresorted.TabStop = true;
            this.radioButtonPresorted.Text = "Incoming data is presorted on group by fields";
            this.radioButtonPresorted.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(18, 86);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(507, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "(May require considerable memory depending on the size of dataset)";
            // 
            // checkBoxIsCaseSensitive
            // 
            this.checkBoxIsCaseSensitive.AutoEllipsis = true;
            this.checkBoxIsCaseSensitive.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxIsCaseSensitive.Location = new System.Drawing.Point(327, 20);
            this.checkBoxIsCaseSensitive.Name = "checkBoxIsCaseSensitive";
            this.checkBoxIsCaseSensitive.Size = new System.Drawing.Size(198, 21);
            this.checkBoxIsCaseSensitive.TabIndex = 1;
            this.checkBoxIsCaseSensitive.Text = "Case sensitive";
            this.checkBoxIsCaseSensitive.UseVisualStyleBackColor = false;
            this.checkBoxIsCaseSensitive.CheckedChanged += new System.EventHandler(this.checkBoxIsCaseSensitive_CheckedChanged_1);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.checkBoxUseIncrementalAggregate, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBoxIncrement, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 125);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(533, 256);
            this.tableLayoutPanel1.TabIndex = 3;
            this.tableLayoutPanel1.Visible = false;
            // 
            // checkBoxUseIncrementalAggregate
            // 
            this.checkBoxUseIncrementalAggregate.AutoEllipsis = true;
            this.checkBoxUseIncrementalAggregate.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxUseIncrementalAggregate.Location = new System.Drawing.Point(3, 3);
            this.checkBoxUseIncrementalAggregate.Name = "checkBoxUseIncrementalAggregate";
            this.checkBoxUseIncrementalAggregate.Padding = new System.Windows.Forms.Padding(6);
            this.checkBoxUseIncrementalAggregate.Size = new System.Drawing.Size(522, 38);
            this.checkBoxUseIncrementalAggregate.TabIndex = 0;
            this.checkBoxUseIncrementalAggregate.Text = "Use Incremental Aggregate";
            this.checkBoxUseIncrementalAggregate.UseVisualStyleBackColor = false;
            // 
            // groupBoxIncrement
            // 
            this.groupBoxIncrement.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxIncrement.Controls.Add(this.groupBoxFilePath);
            this.groupBoxIncrement.Controls.Add(this.checkBoxPerformFullLoad);
            this.groupBoxIncrement.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxIncrement.Location = new System.Drawing.Point(8, 44);
            this.groupBoxIncrement.Margin = new System.Windows.Forms.Padding(8, 0, 8, 8);
            this.groupBoxIncrement.Name = "groupBoxIncrement";
            this.groupBoxIncrement.Size = new System.Drawing.Size(517, 204);
            this.groupBoxIncrement.TabIndex = 1;
            this.groupBoxIncrement.TabStop = false;
            // 
            // groupBoxFilePath
            // 
            this.groupBoxFilePath.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxFilePath.Controls.Add(this.buttonReset);
            this.groupBoxFilePath.Controls.Add(this.filePathIncrementalLoad);
            this.groupBoxFilePath.ForeColor = System.Drawing.Color.Gray;
            this.groupBoxFilePath.Location = new System.Drawing.Point(15, 42);
            this.groupBoxFilePath.Name = "groupBoxFilePath";
            this.groupBoxFilePath.Size = new System.Drawing.Size(491, 154);
            this.groupBoxFilePath.TabIndex = 21;
            this.groupBoxFilePath.TabStop = false;
            this.groupBoxFilePath.Text = "Incremental Aggregate Information File Path (Lorlavia will store information " +
    "related to last run in this file. Click reset if you want the next run to read " +
    "the entire dataset)";
            // 
            // buttonReset
            // 
            this.buttonReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReset.BackColor = System.Drawing.SystemColors.Window;
            this.buttonReset.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonReset.Location = new System.Drawing.Point(401, 93);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(75, 23);
            this.buttonReset.TabIndex = 5;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = false;
            // 
            // filePathIncrementalLoad
            // 
            this.filePathIncrementalLoad.AllowFileEdit = true;
            this.filePathIncrementalLoad.AllowSkinning = true;
            this.filePathIncrementalLoad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filePathIncrementalLoad.ApplyControlFormatting = false;
            this.filePathIncrementalLoad.AutoScroll = true;
            this.filePathIncrementalLoad.BackColor = System.Drawing.SystemColors.Window;
            this.filePathIncrementalLoad.DesignerContext = null;
            this.filePathIncrementalLoad.DirectoryDefaultTag = "GeneralDirectory";
            this.filePathIncrementalLoad.FileContext = null;
            this.filePathIncrementalLoad.FilePathLabelText = "File Path:";
            this.filePathIncrementalLoad.FileTypes = Selmerel.Core.FileTypes.TarGz;
            this.filePathIncrementalLoad.FileUsage = Selmerel.Core.FileUsage.Read;
            this.filePathIncrementalLoad.IsDirectory = false;
            this.filePathIncrementalLoad.Location = new System.Drawing.Point(9, 38);
            this.filePathIncrementalLoad.Margin = new System.Windows.Forms.Padding(4);
            this.filePathIncrementalLoad.Name = "filePathIncrementalLoad";
            this.filePathIncrementalLoad.RemoveLeftMargin = false;
            this.filePathIncrementalLoad.Size = new System.Drawing.Size(457, 32);
            this.filePathIncrementalLoad.TabIndex = 4;
            // 
            // checkBoxPerformFullLoad
            // 
            this.checkBoxPerformFullLoad.AutoEllipsis = true;
            this.checkBoxPerformFullLoad.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxPerformFullLoad.Location = new System.Drawing.Point(12, 16);
            this.checkBoxPerformFullLoad.Name = "checkBoxPerformFullLoad";
            this.checkBoxPerformFullLoad.Size = new System.Drawing.Size(494, 20);
            this.checkBoxPerformFullLoad.TabIndex = 0;
            this.checkBoxPerformFullLoad.Text = "Perform Full Load";
            this.checkBoxPerformFullLoad.UseVisualStyleBackColor = false;
            // 
            // AggregateTransformationEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.groupBox);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AggregateTransformationEditorControl";
            this.Size = new System.Drawing.Size(533, 381);
            this.groupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBoxIncrement.ResumeLayout(false);
            this.groupBoxFilePath.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void checkBoxIsCaseSensitive_CheckedChanged_1(object sender, EventArgs e)
        {
            CurrentInstance.IsCaseSensitive = checkBoxIsCaseSensitive.Checked;
        }
    }
}
