/*
 * Edits a file-drop source item: the watched directory, the file filter, whether subdirectories
 * are watched, and whether polling is used along with its interval in seconds. RefreshView copies
 * each item value into its control with _ModifiedByRefresh set. Each control's change handler
 * copies its one value back to the item unless that flag is set, so loading never writes back. The
 * filter, checkbox and interval handlers are wired in InitializeComponent, and the directory
 * handler in the constructor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Control UI for editing an Selmerel Data event control.
    /// </summary>
    public class FileDropEditor : BaseDataFlowItemEditorControl
    {
        #region Constructors

        public FileDropEditor()
        {
            InitializeComponent();

            // Make small directory textbox
            filePathTextBoxAndButtonControlDirectory.Size = new System.Drawing.Size(
                filePathTextBoxAndButtonControlDirectory.Size.Width,
                40
                );


            // This handler is wired after InitializeComponent, so the designer's own setup does
            // not trigger it.
            filePathTextBoxAndButtonControlDirectory.FilePathChanged += filePathTextBoxAndButtonControlDirectory_FilePathChanged;
        }
        #endregion

        #region Control Properties

        private DataflowItemDataSourcetFileDrop CurrentInstance
        {
            get { return (DataflowItemDataSourcetFileDrop)Action; }
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            filePathTextBoxAndButtonControlDirectory.FilePath = CurrentInstance.DirectoryToWatch;

            checkBoxWatchSubdirectories.Checked = CurrentInstance.IncludeSubdirectories;

            checkBoxUsePolling.Checked = CurrentInstance.UsePolling;
            
            // NumericUpDown.Value throws if the stored interval lies outside the control's range,
            // which the designer sets to a default minimum of 0 and a maximum of 10000.
            numericUpDownPollingInterval.Value = CurrentInstance.PollingIntervalInSeconds;

            textBoxFilter.Text = CurrentInstance.Filter;

            _ModifiedByRefresh = false;
        }
        #endregion

        #region Event Handlers

        private void filePathTextBoxAndButtonControlDirectory_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.DirectoryToWatch = filePathTextBoxAndButtonControlDirectory.FilePath;
        }

        private void textBoxFilter_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.Filter = textBoxFilter.Text;
        }


        private void checkBoxWatchSubdirectories_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.IncludeSubdirectories = checkBoxWatchSubdirectories.Checked;
        }

        private void checkBoxUsePolling_CheckedChanged(object sender, EventArgs e)
        {

            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.UsePolling = checkBoxUsePolling.Checked;
        }

        private void numericUpDownPollingInterval_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The decimal is cast to int, which drops any fraction. The maximum of 10000 keeps the
            // value well within int range.
            CurrentInstance.PollingIntervalInSeconds = (int)numericUpDownPollingInterval.Value;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The interval control steps by 5 and starts at 30 until RefreshView loads the item's
        /// value.
        /// </summary>
        private void InitializeComponent()
        {
            label4 = new Label();
            groupBoxDroppedFileName = new GroupBox();
            label5 = new Label();
            labelDirectory = new Label();
            textBoxFilter = new TextBox();
            filePathTextBoxAndButtonControlDirectory = new FilePathTextBoxAndButtonControl();
            labelFilter = new Label();
            label1 = new Label();
            label3 = new Label();
            label2 = new Label();
            numericUpDownPollingInterval = new NumericUpDown();
            checkBoxUsePolling = new CheckBox();
            checkBoxWatchSubdirectories = new CheckBox();
            groupBoxDroppedFileName.SuspendLayout();
            ((ISupportInitialize)(numericUpDownPollingInterval)).BeginInit();
            SuspendLayout();
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.BackColor = System.Drawing.SystemColors.Window;
            label4.ForeColor = System.Drawing.Color.Gray;
            label4.Location = new System.Drawing.Point(12, 87);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(379, 13);
            label4.TabIndex = 16;
            label4.Text = "(Only files that meet this filter would be processed. All other files will be ignored.)";
            // 
            // groupBoxDroppedFileName
            // 
            groupBoxDroppedFileName.BackColor = System.Drawing.SystemColors.Window;
            groupBoxDroppedFileName.Controls.Add(label5);
            groupBoxDroppedFileName.Controls.Add(labelDirectory);
            groupBoxDroppedFileName.Controls.Add(textBoxFilter);
            groupBoxDroppedFileName.Controls.Add(filePathTextBoxAndButtonControlDirectory);
            groupBoxDroppedFileName.Controls.Add(labelFilter);
            groupBoxDroppedFileName.Controls.Add(label4);
            groupBoxDroppedFileName.Controls.Add(label1);
            groupBoxDroppedFileName.Controls.Add(label3);
            groupBoxDroppedFileName.Controls.Add(label2);
            groupBoxDroppedFileName.Controls.Add(numericUpDownPollingInterval);
            groupBoxDroppedFileName.Controls.Add(checkBoxUsePolling);
            groupBoxDroppedFileName.Controls.Add(checkBoxWatchSubdirectories);
            groupBoxDroppedFileName.Dock = DockStyle.Top;
            groupBoxDroppedFileName.Location = new System.Drawing.Point(0, 0);
            groupBoxDroppedFileName.Name = "groupBoxDroppedFileName";
            groupBoxDroppedFileName.Size = new System.Drawing.Size(631, 176);
            groupBoxDroppedFileName.TabIndex = 1;
            groupBoxDroppedFileName.TabStop = false;
            groupBoxDroppedFileName.Text = "Dropped file info";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.BackColor = System.Drawing.SystemColors.Window;
            label5.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            label5.Location = new System.Drawing.Point(175, 69);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(158, 13);
            label5.TabIndex = 22;
            label5.Text = "(Example  - *.*, *.csv, *.xml, etc.)";
            // 
            // labelDirectory
            // 
            labelDirectory.AutoSize = true;
            labelDirectory.BackColor = System.Drawing.SystemColors.Window;
            labelDirectory.Location = new System.Drawing.Point(15, 21);
            labelDirectory.Name = "labelDirectory";
            labelDirectory.Size = new System.Drawing.Size(52, 13);
            labelDirectory.TabIndex = 19;
            labelDirectory.Text = "Directory:";
            // 
            // textBoxFilter
            // 
            textBoxFilter.BackColor = System.Drawing.SystemColors.Window;
            textBoxFilter.Location = new System.Drawing.Point(69, 65);
            textBoxFilter.Name = "textBoxFilter";
            textBoxFilter.Size = new System.Drawing.Size(100, 20);
            textBoxFilter.TabIndex = 21;
            textBoxFilter.TextChanged += new EventHandler(textBoxFilter_TextChanged);
            // 
            // filePathTextBoxAndButtonControlDirectory
            // 
            filePathTextBoxAndButtonControlDirectory.AllowSkinning = true;
            filePathTextBoxAndButtonControlDirectory.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            filePathTextBoxAndButtonControlDirectory.BackColor = System.Drawing.SystemColors.Window;
            filePathTextBoxAndButtonControlDirectory.FileTypes = FileTypes.Directory;
            filePathTextBoxAndButtonControlDirectory.FileUsage = FileUsage.Read;
            filePathTextBoxAndButtonControlDirectory.IsDirectory = true;
            filePathTextBoxAndButtonControlDirectory.Location = new System.Drawing.Point(69, 18);
            filePathTextBoxAndButtonControlDirectory.Name = "filePathTextBoxAndButtonControlDirectory";
            filePathTextBoxAndButtonControlDirectory.Size = new System.Drawing.Size(502, 23);
            filePathTextBoxAndButtonControlDirectory.TabIndex = 18;
            // 
            // labelFilter
            // 
            labelFilter.AutoSize = true;
            labelFilter.BackColor = System.Drawing.SystemColors.Window;
            labelFilter.Location = new System.Drawing.Point(15, 69);
            labelFilter.Name = "labelFilter";
            labelFilter.Size = new System.Drawing.Size(51, 13);
            labelFilter.TabIndex = 20;
            labelFilter.Text = "File Filter:";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.ForeColor = System.Drawing.Color.Gray;
            label1.Location = new System.Drawing.Point(13, 135);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(459, 13);
            label1.TabIndex = 15;
            label1.Text = "(Select this option if you are using a network drive and file drop feature does not work otherwise)";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = System.Drawing.SystemColors.Window;
            label3.Location = new System.Drawing.Point(450, 117);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(49, 13);
            label3.TabIndex = 14;
            label3.Text = "Seconds";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.SystemColors.Window;
            label2.Location = new System.Drawing.Point(298, 117);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(75, 13);
            label2.TabIndex = 12;
            label2.Text = "Polling interval";
            // 
            // numericUpDownPollingInterval
            // 
            numericUpDownPollingInterval.BackColor = System.Drawing.SystemColors.Window;
            numericUpDownPollingInterval.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            numericUpDownPollingInterval.Location = new System.Drawing.Point(383, 113);
            numericUpDownPollingInterval.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDownPollingInterval.Name = "numericUpDownPollingInterval";
            numericUpDownPollingInterval.Size = new System.Drawing.Size(57, 20);
            numericUpDownPollingInterval.TabIndex = 13;
            numericUpDownPollingInterval.Value = new decimal(new int[] { 30, 0, 0, 0 });
            numericUpDownPollingInterval.ValueChanged += new EventHandler(numericUpDownPollingInterval_ValueChanged);
            // 
            // checkBoxUsePolling
            // 
            checkBoxUsePolling.AutoSize = true;
            checkBoxUsePolling.BackColor = System.Drawing.SystemColors.Window;
            checkBoxUsePolling.Location = new System.Drawing.Point(18, 115);
            checkBoxUsePolling.Name = "checkBoxUsePolling";
            checkBoxUsePolling.Size = new System.Drawing.Size(79, 17);
            checkBoxUsePolling.TabIndex = 11;
            checkBoxUsePolling.Text = "Use Polling";
            checkBoxUsePolling.UseVisualStyleBackColor = false;
            checkBoxUsePolling.CheckedChanged += new EventHandler(checkBoxUsePolling_CheckedChanged);
            // 
            // checkBoxWatchSubdirectories
            // 
            checkBoxWatchSubdirectories.AutoSize = true;
            checkBoxWatchSubdirectories.BackColor = System.Drawing.SystemColors.Window;
            checkBoxWatchSubdirectories.Location = new System.Drawing.Point(370, 67);
            checkBoxWatchSubdirectories.Name = "checkBoxWatchSubdirectories";
            checkBoxWatchSubdirectories.Size = new System.Drawing.Size(126, 17);
            checkBoxWatchSubdirectories.TabIndex = 5;
            checkBoxWatchSubdirectories.Text = "Watch subdirectories";
            checkBoxWatchSubdirectories.UseVisualStyleBackColor = false;
            checkBoxWatchSubdirectories.CheckedChanged += new EventHandler(checkBoxWatchSubdirectories_CheckedChanged);
            // 
            // FileDropEditor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(groupBoxDroppedFileName);
            Name = "FileDropEditor";
            Size = new System.Drawing.Size(631, 464);
            groupBoxDroppedFileName.ResumeLayout(false);
            groupBoxDroppedFileName.PerformLayout();
            ((ISupportInitialize)(numericUpDownPollingInterval)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Swaps the designer texts for localized ones. label1 and label4, the grey hint lines,
        /// keep their designer text.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxDroppedFileName.Text = Localizable.Controls.FileDropEditor_groupBoxDroppedFileName_Text;
            label5.Text = Localizable.Controls.FileDropEditor_label5_Text;
            labelDirectory.Text = Localizable.Controls.FileDropEditor_labelDirectory_Text;
            labelFilter.Text = Localizable.Controls.FileDropEditor_labelFilter_Text;
            label3.Text = Localizable.Controls.FileDropEditor_label3_Text;
            label2.Text = Localizable.Controls.FileDropEditor_label2_Text;
            checkBoxUsePolling.Text = Localizable.Controls.FileDropEditor_checkBoxUsePolling_Text;
            checkBoxWatchSubdirectories.Text = Localizable.Controls.FileDropEditor_checkBoxWatchSubdirectories_Text;
        }

        private CheckBox checkBoxUsePolling;
        private CheckBox checkBoxWatchSubdirectories;

        /// <summary>
        /// The directory picker is protected, unlike the other child controls, so derived classes
        /// can reach it.
        /// </summary>
        protected FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControlDirectory;
        private GroupBox groupBoxDroppedFileName;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label labelDirectory;
        private Label labelFilter;
        private NumericUpDown numericUpDownPollingInterval;
        private TextBox textBoxFilter;
    }
}
