/*
 * A settings panel that edits an EDI acknowledgement flow item: the partner profile path, the
 * input file path, the acknowledgement output path, the acknowledgement transaction set, pretty
 * printing and byte order mark omission. RefreshView copies the item's values into the controls
 * while _Suspended is set, and each change handler writes one value back to the item unless
 * _Suspended is set. The partner profile is loaded lazily and cached in _Partner. That loaded
 * partner decides which transaction sets the combo box offers and whether the acknowledgement
 * settings group is enabled.
 */
namespace Selmerel.TransferControls
{
    using System;
    using Selmerel.Edi;
    using Selmerel.Localization;
    using Selmerel.Transfer;

    public class EdiAckControl : FlowActionControlBase

    {
        /// <summary>
        /// Cache for the loaded partner profile; null until Partner loads it, and reset to null
        /// when the partner path changes so the next read loads the new file.
        /// </summary>
        private EdiPartner _Partner;
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.Label labelPartner;
        protected Selmerel.WindowsControls.FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControlPartner;
        protected System.Windows.Forms.Label labelInputFile;
        protected Selmerel.WindowsControls.FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControlInputFilePath;
        protected System.Windows.Forms.Label labelAckPath;
        protected Selmerel.WindowsControls.FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControlAck;
        private System.Windows.Forms.Label labelAckType;
        private System.Windows.Forms.GroupBox groupBoxAckSettings;
        private System.Windows.Forms.CheckBox checkBoxPrettyPrint;
        private System.Windows.Forms.ComboBox comboBoxTransactionSets;
        private System.Windows.Forms.CheckBox checkBoxOmitBOM;
        private System.Windows.Forms.Panel panel1;

        public EdiAckControl()
        {
            InitializeComponent();
            // The three path controls and the byte order mark box are wired here; the pretty print
            // box and the combo box are wired inside InitializeComponent.
            filePathTextBoxAndButtonControlAck.FilePathChanged += filePathTextBoxAndButtonControlAck_FilePathChanged;
            filePathTextBoxAndButtonControlInputFilePath.FilePathChanged
                += filePathTextBoxAndButtonControlInputFilePath_FilePathChanged;
            filePathTextBoxAndButtonControlPartner.FilePathChanged += filePathTextBoxAndButtonControlPartner_FilePathChanged;
            checkBoxOmitBOM.CheckedChanged += CheckBoxOmitBOM_CheckedChanged;
        }

        /// <summary>
        /// Null when the assigned Action does not implement IFlowItemDataEdiAck, because of the as
        /// cast.
        /// </summary>
        private IFlowItemDataEdiAck ItemData { get { return Action as IFlowItemDataEdiAck; } }

        protected override void RefreshView()
        {
            // Setting the controls below raises their change events; the flag makes those handlers
            // return early instead of writing the same values back into the item.
            _Suspended = true;
            filePathTextBoxAndButtonControlPartner.FilePath = ItemData.Partner;
            filePathTextBoxAndButtonControlInputFilePath.FilePath = ItemData.InputFile;
            filePathTextBoxAndButtonControlAck.FilePath = ItemData.AcknowledgementFilePath;

            // Must run before SetTransaction, which can only select an entry that is already in
            // the combo box's item list.
            FillAckTransactionSets();

            SetTransaction();
            checkBoxPrettyPrint.Checked = ItemData.PrettyPrint;
            checkBoxOmitBOM.Checked = ItemData.OmitBOM;
            SetEnabling();
            _Suspended = false;
        }

        private void SetTransaction()

        {
            // If no entry's id matches the stored one, the selection is left unchanged; if several
            // match, the last one stays selected.
            foreach (AcknowledgementTransactionSet set in comboBoxTransactionSets.Items)
            {
                if (set.TransactionSetId == ItemData.AcknowledgementTransactionSet)
                {
                    comboBoxTransactionSets.SelectedItem = set;
                }
            }
        }

        private EdiPartner Partner
        {
            get
            {
                // A failed load leaves _Partner null, so each later read tries the file again; a
                // missing file or an empty path gives null without trying.
                if (_Partner == null && ItemData.Partner != null && !string.IsNullOrEmpty(ItemData.Partner.UncPath))
                {
                    try
                    {
                        if (ItemData.Partner.FileExists())
                        {
                            _Partner = new EdiPartnerPersister().Load(ItemData.Partner.UncPath);
                        }
                    }
                    catch (Core.CPException)
                    {
                    }
                }

                return _Partner;
            }
        }

        private void SetEnabling()
        {
            // The group holds the acknowledgement path, the transaction set list and both check
            // boxes, so all of them are disabled until a partner profile loads.
            groupBoxAckSettings.Enabled = Partner != null;

        }

        private void FillAckTransactionSets()
        {
            // With no partner there is no dialect or version to ask, so the current list is left
            // as it is.
            if (Partner == null) return;

            // The dialect is looked up by the name of the partner's EdiDialectType enum value.
            var dialect = EdiDialectProvider.Create(Partner.EdiDialectType.ToString());
            comboBoxTransactionSets.Items.Clear();
            // The offered sets depend on the dialect version in the partner's settings, so two
            // partners of one dialect but different versions can get different lists.
            var ackTransactionSets = dialect.GetAcknowledgementTransactionSets(Partner.DialectSetting.Version);
            for (int i = 0; i < ackTransactionSets.Length; i++)
            {
                comboBoxTransactionSets.Items.Add(ackTransactionSets[i]);
            }

            // The list shows each set's DisplayName property, while the handler below stores its
            // TransactionSetId.
            comboBoxTransactionSets.DisplayMember = "DisplayName";
        }

        private void comboBoxTransactionSets_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            ItemData.AcknowledgementTransactionSet = ((AcknowledgementTransactionSet)comboBoxTransactionSets.SelectedItem).TransactionSetId;
        }

        private void checkBoxPrettyPrint_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            ItemData.PrettyPrint = checkBoxPrettyPrint.Checked;

        }

        private void CheckBoxOmitBOM_CheckedChanged(object sender, EventArgs e)
        {
            if(_Suspended) return;
            ItemData.OmitBOM = checkBoxOmitBOM.Checked;
        }

        private void filePathTextBoxAndButtonControlPartner_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            ItemData.Partner = filePathTextBoxAndButtonControlPartner.FilePath;
            // Drops the cached profile so that SetEnabling and FillAckTransactionSets load the
            // newly chosen file instead of the old one.
            _Partner = null;
            SetEnabling();
            FillAckTransactionSets();
        }

        private void filePathTextBoxAndButtonControlInputFilePath_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            ItemData.InputFile = filePathTextBoxAndButtonControlInputFilePath.FilePath;

        }

        private void filePathTextBoxAndButtonControlAck_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            ItemData.AcknowledgementFilePath = filePathTextBoxAndButtonControlAck.FilePath;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label2.Text = Localizable.Controls.EdiAckControl_label2_Text;
            labelPartner.Text = Localizable.Controls.EdiAckControl_labelPartner_Text;
            labelInputFile.Text = Localizable.Controls.EdiAckControl_labelInputFile_Text;
            labelAckPath.Text = Localizable.Controls.EdiAckControl_labelAckPath_Text;
            labelAckType.Text = Localizable.Controls.EdiAckControl_labelAckType_Text;
            groupBoxAckSettings.Text = Localizable.Controls.EdiAckControl_groupBoxAckSettings_Text;
            checkBoxPrettyPrint.Text = Localizable.Controls.EdiAckControl_checkBoxPrettyPrint_Text;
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
            this.label2 = new System.Windows.Forms.Label();
            this.labelPartner = new System.Windows.Forms.Label();
            this.filePathTextBoxAndButtonControlPartner = new Selmerel.WindowsControls.FilePathTextBoxAndButtonControl();
            this.labelInputFile = new System.Windows.Forms.Label();
            this.filePathTextBoxAndButtonControlInputFilePath = new Selmerel.WindowsControls.FilePathTextBoxAndButtonControl();
            this.labelAckPath = new System.Windows.Forms.Label();
            this.filePathTextBoxAndButtonControlAck = new Selmerel.WindowsControls.FilePathTextBoxAndButtonControl();
            this.labelAckType = new System.Windows.Forms.Label();
            this.groupBoxAckSettings = new System.Windows.Forms.GroupBox();
            this.checkBoxOmitBOM = new System.Windows.Forms.CheckBox();
            this.checkBoxPrettyPrint = new System.Windows.Forms.CheckBox();
            this.comboBoxTransactionSets = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBoxAckSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label2.Location = new System.Drawing.Point(106, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(480, 17);
            this.label2.TabIndex = 21;
            this.label2.Text = "(Partner profile contains information that governs EDI exchange with a specific customer or vendor)";
            // 
            // labelPartner
            // 
            this.labelPartner.AutoEllipsis = true;
            this.labelPartner.BackColor = System.Drawing.SystemColors.Window;
            this.labelPartner.Location = new System.Drawing.Point(1, 12);
            this.labelPartner.Name = "labelPartner";
            this.labelPartner.Size = new System.Drawing.Size(100, 17);
            this.labelPartner.TabIndex = 20;
            this.labelPartner.Text = "Partner Profile:";
            // 
            // filePathTextBoxAndButtonControlPartner
            // 
            this.filePathTextBoxAndButtonControlPartner.AllowFileEdit = true;
            this.filePathTextBoxAndButtonControlPartner.AllowSkinning = true;
            this.filePathTextBoxAndButtonControlPartner.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonControlPartner.BackColor = System.Drawing.SystemColors.Window;
            this.filePathTextBoxAndButtonControlPartner.FileTypes = Selmerel.Core.FileTypes.EdiPartner;
            this.filePathTextBoxAndButtonControlPartner.FileUsage = Selmerel.Core.FileUsage.Read;
            this.filePathTextBoxAndButtonControlPartner.IsDirectory = false;
            this.filePathTextBoxAndButtonControlPartner.Location = new System.Drawing.Point(108, 12);
            this.filePathTextBoxAndButtonControlPartner.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.filePathTextBoxAndButtonControlPartner.Name = "filePathTextBoxAndButtonControlPartner";
            this.filePathTextBoxAndButtonControlPartner.Size = new System.Drawing.Size(478, 41);
            this.filePathTextBoxAndButtonControlPartner.TabIndex = 19;
            // 
            // labelInputFile
            // 
            this.labelInputFile.AutoEllipsis = true;
            this.labelInputFile.BackColor = System.Drawing.SystemColors.Window;
            this.labelInputFile.Location = new System.Drawing.Point(1, 74);
            this.labelInputFile.Name = "labelInputFile";
            this.labelInputFile.Size = new System.Drawing.Size(100, 17);
            this.labelInputFile.TabIndex = 23;
            this.labelInputFile.Text = "Input File:";
            // 
            // filePathTextBoxAndButtonControlInputFilePath
            // 
            this.filePathTextBoxAndButtonControlInputFilePath.AllowFileEdit = true;
            this.filePathTextBoxAndButtonControlInputFilePath.AllowSkinning = true;
            this.filePathTextBoxAndButtonControlInputFilePath.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonControlInputFilePath.BackColor = System.Drawing.SystemColors.Window;
            this.filePathTextBoxAndButtonControlInputFilePath.FileTypes = Selmerel.Core.FileTypes.Edi;
            this.filePathTextBoxAndButtonControlInputFilePath.FileUsage = Selmerel.Core.FileUsage.Read;
            this.filePathTextBoxAndButtonControlInputFilePath.IsDirectory = false;
            this.filePathTextBoxAndButtonControlInputFilePath.Location = new System.Drawing.Point(108, 74);
            this.filePathTextBoxAndButtonControlInputFilePath.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.filePathTextBoxAndButtonControlInputFilePath.Name = "filePathTextBoxAndButtonControlInputFilePath";
            this.filePathTextBoxAndButtonControlInputFilePath.Size = new System.Drawing.Size(478, 41);
            this.filePathTextBoxAndButtonControlInputFilePath.TabIndex = 22;
            // 
            // labelAckPath
            // 
            this.labelAckPath.AutoEllipsis = true;
            this.labelAckPath.BackColor = System.Drawing.SystemColors.Window;
            this.labelAckPath.Location = new System.Drawing.Point(6, 28);
            this.labelAckPath.Name = "labelAckPath";
            this.labelAckPath.Size = new System.Drawing.Size(92, 17);
            this.labelAckPath.TabIndex = 25;
            this.labelAckPath.Text = "File Path:";
            // 
            // filePathTextBoxAndButtonControlAck
            // 
            this.filePathTextBoxAndButtonControlAck.AllowFileEdit = true;
            this.filePathTextBoxAndButtonControlAck.AllowSkinning = true;
            this.filePathTextBoxAndButtonControlAck.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonControlAck.BackColor = System.Drawing.SystemColors.Window;
            this.filePathTextBoxAndButtonControlAck.FileTypes = Selmerel.Core.FileTypes.Edi;
            this.filePathTextBoxAndButtonControlAck.FileUsage = Selmerel.Core.FileUsage.Write;
            this.filePathTextBoxAndButtonControlAck.IsDirectory = false;
            this.filePathTextBoxAndButtonControlAck.Location = new System.Drawing.Point(104, 28);
            this.filePathTextBoxAndButtonControlAck.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.filePathTextBoxAndButtonControlAck.Name = "filePathTextBoxAndButtonControlAck";
            this.filePathTextBoxAndButtonControlAck.Size = new System.Drawing.Size(466, 41);
            this.filePathTextBoxAndButtonControlAck.TabIndex = 24;
            // 
            // labelAckType
            // 
            this.labelAckType.AutoEllipsis = true;
            this.labelAckType.BackColor = System.Drawing.SystemColors.Window;
            this.labelAckType.Location = new System.Drawing.Point(6, 75);
            this.labelAckType.Name = "labelAckType";
            this.labelAckType.Size = new System.Drawing.Size(92, 17);
            this.labelAckType.TabIndex = 26;
            this.labelAckType.Text = "Transaction Set:";
            // 
            // groupBoxAckSettings
            // 
            this.groupBoxAckSettings.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxAckSettings.Controls.Add(this.checkBoxOmitBOM);
            this.groupBoxAckSettings.Controls.Add(this.checkBoxPrettyPrint);
            this.groupBoxAckSettings.Controls.Add(this.comboBoxTransactionSets);
            this.groupBoxAckSettings.Controls.Add(this.labelAckPath);
            this.groupBoxAckSettings.Controls.Add(this.labelAckType);
            this.groupBoxAckSettings.Controls.Add(this.filePathTextBoxAndButtonControlAck);
            this.groupBoxAckSettings.Location = new System.Drawing.Point(4, 121);
            this.groupBoxAckSettings.Name = "groupBoxAckSettings";
            this.groupBoxAckSettings.Size = new System.Drawing.Size(619, 161);
            this.groupBoxAckSettings.TabIndex = 27;
            this.groupBoxAckSettings.TabStop = false;
            this.groupBoxAckSettings.Text = "Acknowledgement Settings";
            // 
            // checkBoxOmitBOM
            // 
            this.checkBoxOmitBOM.AutoEllipsis = true;
            this.checkBoxOmitBOM.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxOmitBOM.Location = new System.Drawing.Point(105, 108);
            this.checkBoxOmitBOM.Name = "checkBoxOmitBOM";
            this.checkBoxOmitBOM.Size = new System.Drawing.Size(215, 21);
            this.checkBoxOmitBOM.TabIndex = 29;
            this.checkBoxOmitBOM.Text = "Omit Byte Order Mark ";
            this.checkBoxOmitBOM.UseVisualStyleBackColor = false;
            // 
            // checkBoxPrettyPrint
            // 
            this.checkBoxPrettyPrint.AutoEllipsis = true;
            this.checkBoxPrettyPrint.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxPrettyPrint.Location = new System.Drawing.Point(9, 108);
            this.checkBoxPrettyPrint.Name = "checkBoxPrettyPrint";
            this.checkBoxPrettyPrint.Size = new System.Drawing.Size(88, 21);
            this.checkBoxPrettyPrint.TabIndex = 28;
            this.checkBoxPrettyPrint.Text = "Pretty Print";
            this.checkBoxPrettyPrint.UseVisualStyleBackColor = false;
            this.checkBoxPrettyPrint.CheckedChanged += new System.EventHandler(this.checkBoxPrettyPrint_CheckedChanged);
            // 
            // comboBoxTransactionSets
            // 
            this.comboBoxTransactionSets.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxTransactionSets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTransactionSets.FormattingEnabled = true;
            this.comboBoxTransactionSets.Location = new System.Drawing.Point(105, 72);
            this.comboBoxTransactionSets.Name = "comboBoxTransactionSets";
            this.comboBoxTransactionSets.Size = new System.Drawing.Size(216, 21);
            this.comboBoxTransactionSets.TabIndex = 27;
            this.comboBoxTransactionSets.SelectedIndexChanged += new System.EventHandler(this.comboBoxTransactionSets_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(644, 335);
            this.panel1.TabIndex = 28;
            // 
            // EdiAckControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.panel1.Controls.Add(this.groupBoxAckSettings);
            this.panel1.Controls.Add(this.labelInputFile);
            this.panel1.Controls.Add(this.filePathTextBoxAndButtonControlInputFilePath);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.labelPartner);
            this.panel1.Controls.Add(this.filePathTextBoxAndButtonControlPartner);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "EdiAckControl";
            this.Size = new System.Drawing.Size(644, 335);
            this.groupBoxAckSettings.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
