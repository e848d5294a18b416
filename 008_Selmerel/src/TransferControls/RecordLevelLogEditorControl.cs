/*
 * Edits four record-level log settings of a dataflow item: log level, the error count after which
 * logging stops, the log file path, and the AppendDateTimeToFileName flag. RefreshView sets up the
 * log-level list, passes the designer context to the file control, and loads all four values while
 * _ModifiedByRefresh is raised. The four change handlers copy user edits back to the item and
 * return early while that flag is set.
 */
using System;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// GUI editor for <see cref="DataflowItemDataRecordLevelLog" />.
	/// </summary>
	/// <seealso cref="BaseDataFlowItemEditorControl" />
	public class RecordLevelLogEditorControl : BaseDataFlowItemEditorControl
	{
        private CheckBox checkBoxAutoAppend;
        private EnumComboBox comboBox1;
        private FileTextBoxWithButtonControl fileTextBoxAndButton;
        private GroupBox groupBox;
        private Label label1;
        private Label label2;
        private Label label3;
        private NumericUpDown numericUpDown1;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordLevelLogEditorControl"/> class.
        /// </summary>
        public RecordLevelLogEditorControl()
        {
            InitializeComponent();
            comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            numericUpDown1.ValueChanged += numericUpDown1_ValueChanged;
            fileTextBoxAndButton.FilePathChanged += fileTextBoxAndButton_FilePathChanged;
        }

        private DataflowItemDataRecordLevelLog CurrentInstance => Action as DataflowItemDataRecordLevelLog;

        private void fileTextBoxAndButton_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.FilePath = fileTextBoxAndButton.FilePath;
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // The control's range of 1 to 10,000,000 fits in an int, so this decimal cast cannot
            // overflow, and a count of 0 cannot be entered here.
            CurrentInstance.StopAfterErrorCount = (int)numericUpDown1.Value;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.LogLevel = (LogLevelType)comboBox1.CurrentEnumValue;
        }
       
        /// <summary>
        /// Unlike the other three handlers, which the constructor attaches, this one is attached
        /// inside InitializeComponent.
        /// </summary>
        private void checkBoxAutoAppend_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.AppendDateTimeToFileName = checkBoxAutoAppend.Checked;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;
            // The file control receives the current DesignerContext on every refresh, before its
            // FilePath is assigned.
            fileTextBoxAndButton.DesignerContext = DesignerContext;
            // The enum type and the filter of five levels (None, Minimal, Moderate, Verbose, All)
            // are reapplied on every refresh. This happens inside the guard, so any selection
            // change caused by rebuilding the list is not written to the item.
            comboBox1.EnumType = typeof(LogLevelType);
            comboBox1.EnumFilter = new System.Collections.Generic.List<object>
                                    {
                                        LogLevelType.None,
                                        LogLevelType.Minimal,
                                        LogLevelType.Moderate,
                                        LogLevelType.Verbose,
                                        LogLevelType.All
                                    };

            comboBox1.CurrentEnumValue = CurrentInstance.LogLevel;
            // NumericUpDown throws ArgumentOutOfRangeException for values outside its Minimum of 1
            // and Maximum of 10,000,000, so a stored StopAfterErrorCount must lie in that range to
            // be shown.
            numericUpDown1.Value = CurrentInstance.StopAfterErrorCount;
            fileTextBoxAndButton.FilePath = CurrentInstance.FilePath;
            checkBoxAutoAppend.Checked = CurrentInstance.AppendDateTimeToFileName;
            _ModifiedByRefresh = false;
        }

		private void InitializeComponent()
		{
            groupBox = new GroupBox();
            checkBoxAutoAppend = new CheckBox();
            fileTextBoxAndButton = new FileTextBoxWithButtonControl();
            label3 = new Label();
            comboBox1 = new EnumComboBox();
            label2 = new Label();
            numericUpDown1 = new NumericUpDown();
            label1 = new Label();
            groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).BeginInit();
            SuspendLayout();
            groupBox.BackColor = System.Drawing.SystemColors.Window;
            groupBox.Controls.Add(checkBoxAutoAppend);
            groupBox.Controls.Add(fileTextBoxAndButton);
            groupBox.Controls.Add(label3);
            groupBox.Controls.Add(comboBox1);
            groupBox.Controls.Add(label2);
            groupBox.Controls.Add(numericUpDown1);
            groupBox.Controls.Add(label1);
            groupBox.Dock = DockStyle.Fill;
            groupBox.Location = new System.Drawing.Point(0, 0);
            groupBox.Name = "groupBox";
            groupBox.Size = new System.Drawing.Size(568, 189);
            groupBox.TabIndex = 0;
            groupBox.TabStop = false;
            groupBox.Text = "Record Level Log Options";
            checkBoxAutoAppend.AutoSize = true;
            checkBoxAutoAppend.BackColor = System.Drawing.SystemColors.Window;
            checkBoxAutoAppend.Location = new System.Drawing.Point(7, 85);
            checkBoxAutoAppend.Name = "checkBoxAutoAppend";
            checkBoxAutoAppend.Size = new System.Drawing.Size(156, 17);
            checkBoxAutoAppend.TabIndex = 32;
            checkBoxAutoAppend.Text = "Create new file on each run";
            checkBoxAutoAppend.UseVisualStyleBackColor = false;
            checkBoxAutoAppend.CheckedChanged += checkBoxAutoAppend_CheckedChanged;
            fileTextBoxAndButton.AllowFileEdit = true;
            fileTextBoxAndButton.AllowSkinning = true;
            fileTextBoxAndButton.ApplyControlFormatting = false;
            fileTextBoxAndButton.BackColor = System.Drawing.SystemColors.Window;
            fileTextBoxAndButton.Description = "File Location";
            fileTextBoxAndButton.DesignerContext = null;
            fileTextBoxAndButton.DirectoryDefaultTag = "GeneralDirectory";
            fileTextBoxAndButton.Dock = DockStyle.Top;
            fileTextBoxAndButton.FileContext = null;
            fileTextBoxAndButton.FilePathLabelText = "Profile File:";
            fileTextBoxAndButton.FileTypes = Core.FileTypes.CompressedXML;
            fileTextBoxAndButton.FileUsage = Core.FileUsage.Write;
            fileTextBoxAndButton.IsDirectory = false;
            fileTextBoxAndButton.Location = new System.Drawing.Point(3, 16);
            fileTextBoxAndButton.Margin = new Padding(4);
            fileTextBoxAndButton.Name = "fileTextBoxAndButton";
            fileTextBoxAndButton.Size = new System.Drawing.Size(562, 62);
            fileTextBoxAndButton.SuspendFocusBasedNotification = false;
            fileTextBoxAndButton.TabIndex = 30;
            label3.BackColor = System.Drawing.SystemColors.Window;
            label3.Location = new System.Drawing.Point(4, 109);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(134, 17);
            label3.TabIndex = 4;
            label3.Text = "Log Level Type :";
            comboBox1.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBox1.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBox1.BackColor = System.Drawing.SystemColors.Window;
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.FormattingEnabled = true;
            comboBox1.Location = new System.Drawing.Point(143, 107);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new System.Drawing.Size(149, 21);
            comboBox1.TabIndex = 3;
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.SystemColors.Window;
            label2.Location = new System.Drawing.Point(299, 143);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(47, 13);
            label2.TabIndex = 2;
            label2.Text = "Records";
            numericUpDown1.BackColor = System.Drawing.SystemColors.Window;
            numericUpDown1.Location = new System.Drawing.Point(143, 139);
            numericUpDown1.Maximum = new decimal(new int[4]
                                                    {
                                                        10000000,
                                                        0,
                                                        0,
                                                        0
                                                    });
            numericUpDown1.Minimum = new decimal(new int[4]
                                                      {
                                                          1,
                                                          0,
                                                          0,
                                                          0
                                                      });
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Size = new System.Drawing.Size(149, 20);
            numericUpDown1.TabIndex = 1;
            numericUpDown1.Value = new decimal(new int[4]
                                                    {
                                                        1,
                                                        0,
                                                        0,
                                                        0
                                                    });
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Location = new System.Drawing.Point(4, 141);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(134, 17);
            label1.TabIndex = 0;
            label1.Text = "Stop Logging After :";
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(groupBox);
            Margin = new Padding(4);
            Name = "RecordLevelLogEditorControl";
            Size = new System.Drawing.Size(568, 189);
            groupBox.ResumeLayout(false);
            groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).EndInit();
            ResumeLayout(false);
		}

		protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            groupBox.Text = Localization.Localizable.Controls.RecordLevelLogEditorControl_groupBox_Text;
            fileTextBoxAndButton.DirectoryDefaultTag = Localization.Localizable.Controls.RecordLevelLogEditorControl_fileTextBoxAndButton_DirectoryDefaultTag;
            fileTextBoxAndButton.FilePathLabelText = Localization.Localizable.Controls.RecordLevelLogEditorControl_fileTextBoxAndButton_FilePathLabelText;
            label3.Text = Localization.Localizable.Controls.RecordLevelLogEditorControl_label3_Text;
            label2.Text = Localization.Localizable.Controls.RecordLevelLogEditorControl_label2_Text;
            label1.Text = Localization.Localizable.Controls.RecordLevelLogEditorControl_label1_Text;
            checkBoxAutoAppend.Text = Localization.Localizable.Controls.RecordLevelLogEditorControl_checkBoxAutoAppend_Text;
        }
    }
}
