/*
 * Lets the user pick how a table-copy batch reads its source (full load, audit fields or changes
 * since last read) and how it writes to the destination, storing each choice directly on the
 * shared TransferBatchTableCopy. Assigning Batch runs OnSettingChanged, which takes a hash
 * snapshot of the batch and sets the radio buttons and sub-option panels from it, while
 * _Refreshing mutes the change handlers. A user click on a read option goes through
 * HandleUserChangedLoadStrategy. That method narrows the allowed write strategies and checks a
 * default one, and the default's own CheckedChanged then records the write strategy. Leaving the
 * page in either direction pushes the options onto the transfers, but only when the current hash
 * differs from the snapshot.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Wizard page bound to one TransferBatchTableCopy. The read and write radio groups each place
    /// a sub-options control in the group box to their right, and a BatchDbmsOptions control at the
    /// bottom is given the same batch.
    /// </summary>
    [PageProperties(Title = "Data Synchronization Options for Data Loading and Writing",
        Tooltip = "Data Synchronization Options for Data Loading and Writing",
        ImageName = "SyncOptions16"
    )]
    public class WizardPageDbBatchLoadingAndWritingOptions : WizardPageBase, IWizardPageDbBatch, IEditorPage
    {
        private System.ComponentModel.IContainer components;
        private Label label3;
        private RadioButton radioButtonAuditFields;
        private Label label1;
        private RadioButton radioButtonFullLoad;
        private RadioButton radioButtonCDC;
        private Label label4;

        /// <summary>
        /// The sub-option controls are created anew each time their panel is shown, and these
        /// fields hold the current instance.
        /// </summary>
        private BatchAuditFieldOptions _AuditFieldOptionsControl;
        private TransferBatchTableCopy _Batch;
        private BatchInsertOptions _BatchInsertOptionsControl;
        /// <summary>
        /// Kept so that its BatchFullLoadOptionsChanged subscription can be removed before a new
        /// instance replaces it.
        /// </summary>
        private BatchCdcOptions _CdcOptionsControl;
        private GroupBox groupBoxLoad;
        private GroupBox groupBoxWriting;
        private RadioButton radioButtonAlwaysInsert;
        private Label label6;
        private RadioButton RadioButtonSynchronize;
        private RadioButton radioButtonApplyIncrementalRead;
        private Label label5;
        private GroupBox groupBoxReadStrategyOptions;
        private GroupBox groupBoxWriteStrategyOptions;
        private BatchDbmsOptions batchDbmsOptions;
        private Label labelMesg;
        /// <summary>
        /// True while OnSettingChanged copies batch values into the controls, so the CheckedChanged
        /// handlers return early instead of writing those same values back into Batch.
        /// </summary>
        private bool _Refreshing;

        public WizardPageDbBatchLoadingAndWritingOptions()
        {
            InitializeComponent();
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public TransferBatchTableCopy Batch
        {
            get
            {
                return _Batch;
            }

            // Setting a batch refreshes the whole page from it. Assigning null stores null but
            // leaves the controls and the hash snapshot as they were.
            set
            {
                _Batch = value;
                OnSettingChanged();
            }
        }

        /// <summary>
        /// Never blocks navigation and is read for its side effect. If any setting changed since
        /// the last snapshot (for example, the user switched from Full Load to audit fields), the
        /// hashes differ and ApplyOptionsToTransfers runs before the page is left.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (!Common.AreEqualHash(_StartHashCode, Common.ComputeHash(Batch)))
                {
                    Batch.ApplyOptionsToTransfers();
                }
                return true;
            }
        }

        /// <summary>
        /// Runs the same check as CanMoveNext, so the options are applied whichever way the user
        /// leaves the page.
        /// </summary>
        public override bool CanMoveBack
        {
            get
            {
                if (!Common.AreEqualHash(_StartHashCode, Common.ComputeHash(Batch)))
                {
                    Batch.ApplyOptionsToTransfers();
                }
                return true;
            }
        }

        protected override void OnSettingChanged()
        {
            if (_Batch == null) return;

            // The snapshot is taken before any control is touched, and both navigation properties
            // compare against it to detect user edits.
            _StartHashCode = Common.ComputeHash(Batch);

            _Refreshing = true;

            // An enum value not listed here leaves the read radio buttons and the read panel as
            // they were.
            switch (Batch.IncrementalReadStrategy)
            {
                case IncrementalReadStrategy.None:
                    radioButtonFullLoad.Checked = true;
                    ShowNoReadStrategyOptions();
                    // Only the changes-since-last-read strategy counts as incremental when the
                    // write buttons are enabled.
                    FilterWriteStrategyForDestination(false);
                    break;

                case IncrementalReadStrategy.AuditFields:
                    radioButtonAuditFields.Checked = true;
                    ShowAuditFieldsControl();
                    FilterWriteStrategyForDestination(false);
                    break;

                case IncrementalReadStrategy.ChangesSinceLastRead:
                    radioButtonCDC.Checked = true;
                    ShowCdcControl();
                    FilterWriteStrategyForDestination(true);
                    break;
            }

            switch (Batch.DbWriteStrategyType)
            {
                case DbWriteStrategyType.AlwaysInsert:
                    radioButtonAlwaysInsert.Checked = true;
                    ShowInsertOptions(false);
                    break;

                case DbWriteStrategyType.ApplyIncrementalRead:
                    radioButtonApplyIncrementalRead.Checked = true;
                    ShowNoWriteStrategyOptions();
                    break;

                case DbWriteStrategyType.Synchronize:
                    RadioButtonSynchronize.Checked = true;
                    ShowInsertOptions(true);
                    break;
            }

            // Handed on last, so the DBMS options control works on the same batch instance.
            batchDbmsOptions.Batch = Batch;

            _Refreshing = false;
        }

        private void ShowNoReadStrategyOptions()
        {
            groupBoxReadStrategyOptions.Visible = false;
        }

        private void ShowNoWriteStrategyOptions()
        {
            groupBoxWriteStrategyOptions.Visible = false;
        }

        /// <summary>
        /// Replaces the write panel's content with a fresh BatchInsertOptions bound to the batch.
        /// Synchronize passes true to switch that control to its sync options, and Insert All
        /// Records passes false.
        /// </summary>
        private void ShowInsertOptions(bool showOptionsForSync)
        {
            groupBoxWriteStrategyOptions.Visible = true;
            groupBoxWriteStrategyOptions.Controls.Clear();
            _BatchInsertOptionsControl = new BatchInsertOptions();
            _BatchInsertOptionsControl.Batch = Batch;
            _BatchInsertOptionsControl.Dock = DockStyle.Fill;

            if (showOptionsForSync)
            {
                _BatchInsertOptionsControl.ShowOptionsForSync();
            }

            groupBoxWriteStrategyOptions.Controls.Add(_BatchInsertOptionsControl);
        }

        private void ShowCdcControl()
        {
            groupBoxReadStrategyOptions.Visible = true;
            if (_CdcOptionsControl != null)
            {
                // Detach from the outgoing instance so a control removed from the panel can no
                // longer re-filter the write buttons.
                _CdcOptionsControl.BatchFullLoadOptionsChanged -= cdcOptionsControl_BatchFullLoadOptionsChanged;
            }
            groupBoxReadStrategyOptions.Controls.Clear();
            _CdcOptionsControl = new BatchCdcOptions();
            _CdcOptionsControl.BatchFullLoadOptionsChanged += cdcOptionsControl_BatchFullLoadOptionsChanged;
            _CdcOptionsControl.Batch = Batch;
            _CdcOptionsControl.Dock = DockStyle.Fill;
            groupBoxReadStrategyOptions.Controls.Add(_CdcOptionsControl);
        }

        /// <summary>
        /// Raised by the CDC control when its full-load setting changes. Re-filtering lets Insert
        /// All Records follow the current value of Batch.PerformFullLoad.
        /// </summary>
        private void cdcOptionsControl_BatchFullLoadOptionsChanged(object sender, EventArgs e)
        {
            FilterWriteStrategyForDestination(true);
        }

        private void ShowAuditFieldsControl()
        {
            groupBoxReadStrategyOptions.Visible = true;
            groupBoxReadStrategyOptions.Controls.Clear();
            _AuditFieldOptionsControl = new BatchAuditFieldOptions();
            _AuditFieldOptionsControl.Batch = Batch;
            _AuditFieldOptionsControl.Dock = DockStyle.Fill;
            groupBoxReadStrategyOptions.Controls.Add(_AuditFieldOptionsControl);
        }

        private void radioButtonFullReload_CheckedChanged(object sender, EventArgs e)
        {
            HandleUserChangedLoadStrategy();
        }

        private void radioButtonAuditFields_CheckedChanged(object sender, EventArgs e)
        {
            HandleUserChangedLoadStrategy();
        }

        private void radioButtonCDC_CheckedChanged(object sender, EventArgs e)
        {
            HandleUserChangedLoadStrategy();
        }

        private void radioButtonAlwaysInsert_CheckedChanged(object sender, EventArgs e)
        {
            HandleUserChangedWriteStrategy();
        }

        private void radioButtonApplyIncrementalRead_CheckedChanged(object sender, EventArgs e)
        {
            HandleUserChangedWriteStrategy();
        }

        private void RadioButtonSynchronize_CheckedChanged(object sender, EventArgs e)
        {
            HandleUserChangedWriteStrategy();
        }

        /// <summary>
        /// Handles a user change of read strategy: stores it, restricts and defaults the write
        /// strategy, then shows the matching read options panel.
        /// </summary>
        private void HandleUserChangedLoadStrategy()
        {
            if (_Refreshing) return;

            radioButtonAlwaysInsert.Enabled = RadioButtonSynchronize.Enabled = true;

            if (radioButtonFullLoad.Checked)
            {
                // The strategy must be stored before AssignDefaults, which reads it to choose
                // between Synchronize and Insert All Records.
                Batch.IncrementalReadStrategy = IncrementalReadStrategy.None;
                FilterWriteStrategyForDestination(false);
                AssignDefaults(false);
                ShowNoReadStrategyOptions();
            }
            else if (radioButtonAuditFields.Checked)
            {
                Batch.IncrementalReadStrategy = IncrementalReadStrategy.AuditFields;
                FilterWriteStrategyForDestination(false);
                AssignDefaults(false);
                ShowAuditFieldsControl();
            }
            else
            {
                // Any state with neither Full Load nor audit fields checked is treated as changes
                // since last read.
                Batch.IncrementalReadStrategy = IncrementalReadStrategy.ChangesSinceLastRead;
                FilterWriteStrategyForDestination(true);
                AssignDefaults(true);
                ShowCdcControl();
            }
        }

        /// <summary>
        /// An incremental read (true) enables only Apply Incremental Read Results, and any other
        /// read strategy enables only Insert All Records and Synchronize. For example, CDC with
        /// PerformFullLoad true ends with Apply and Insert All Records enabled and Synchronize
        /// disabled.
        /// </summary>
        private void FilterWriteStrategyForDestination(bool isIncrementalRead)
        {
            radioButtonAlwaysInsert.Enabled = RadioButtonSynchronize.Enabled = !isIncrementalRead;
            radioButtonApplyIncrementalRead.Enabled = isIncrementalRead;

            // BFD-6893
            // Always enable Insert All button if IncrementalReadStrategy is set but PerformFullLoad is set to true.
            if (isIncrementalRead)
            {
                if (Batch.PerformFullLoad)
                {
                    radioButtonAlwaysInsert.Enabled = true;
                }
            }    
        }

        /// <summary>
        /// Picks the default write strategy by checking a radio button. Because _Refreshing is
        /// false here, that button's CheckedChanged handler records the choice in Batch. Mapping:
        /// changes since last read gives Apply Incremental Read Results, audit fields gives
        /// Synchronize, and full load gives Insert All Records.
        /// </summary>
        private void AssignDefaults(bool isIncrementalRead)
        {
            radioButtonApplyIncrementalRead.Checked = isIncrementalRead;
            if (!isIncrementalRead)
            {
                if (Batch.IncrementalReadStrategy == IncrementalReadStrategy.AuditFields)
                {
                    RadioButtonSynchronize.Checked = true;
                }
                else
                {
                    radioButtonAlwaysInsert.Checked = true;
                }
            }
        }

        /// <summary>
        /// Records the checked write strategy and its table flags. Insert All Records sets
        /// TruncateTable, the other two clear it, and all three clear CreateNewTable.
        /// </summary>
        private void HandleUserChangedWriteStrategy()
        {
            if (_Refreshing) return;

            if (radioButtonAlwaysInsert.Checked)
            {
                Batch.DbWriteStrategyType = DbWriteStrategyType.AlwaysInsert;
                Batch.CreateNewTable = false;
                Batch.TruncateTable = true;
                ShowInsertOptions(false);
                // The early return keeps the else branch below from overwriting the strategy with
                // Synchronize.
                return;
            }

            if (radioButtonApplyIncrementalRead.Checked)
            {
                Batch.DbWriteStrategyType = DbWriteStrategyType.ApplyIncrementalRead;
                Batch.CreateNewTable = false;
                Batch.TruncateTable = false;
                ShowNoWriteStrategyOptions();
            }
            else
            {
                // Neither Insert All Records nor Apply checked means Synchronize.
                Batch.DbWriteStrategyType = DbWriteStrategyType.Synchronize;
                Batch.CreateNewTable = false;
                Batch.TruncateTable = false;
                ShowInsertOptions(true);
            }
        }

        /// <summary>
        /// Replaces the default English texts set in InitializeComponent with localized resources,
        /// after the base class has localized its own strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label3.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_label3_Text;
            radioButtonAuditFields.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_radioButtonAuditFields_Text;
            label1.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_label1_Text;
            radioButtonFullLoad.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_radioButtonFullLoad_Text;
            radioButtonCDC.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_radioButtonCDC_Text;
            label4.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_label4_Text;
            groupBoxLoad.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_groupBoxLoad_Text;
            groupBoxWriting.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_groupBoxWriting_Text;
            label5.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_label5_Text;
            label6.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_label6_Text;
            RadioButtonSynchronize.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_RadioButtonSynchronize_Text;
            radioButtonApplyIncrementalRead.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_radioButtonApplyIncrementalRead_Text;
            radioButtonAlwaysInsert.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_radioButtonAlwaysInsert_Text;
            labelMesg.Text = Localization.Localizable.Controls.WizardPageDbBatchLoadingAndWritingOptions_labelMesg_Text;
        }

        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the read group at the top, the write group below it and the DBMS options at the
        /// bottom, with the notice label docked on top. It also wires the radio buttons'
        /// CheckedChanged events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.label3 = new Label();
            this.radioButtonAuditFields = new RadioButton();
            this.label1 = new Label();
            this.radioButtonFullLoad = new RadioButton();
            this.radioButtonCDC = new RadioButton();
            this.label4 = new Label();
            this.groupBoxLoad = new GroupBox();
            this.groupBoxReadStrategyOptions = new GroupBox();
            this.groupBoxWriting = new GroupBox();
            this.groupBoxWriteStrategyOptions = new GroupBox();
            this.label5 = new Label();
            this.label6 = new Label();
            this.RadioButtonSynchronize = new RadioButton();
            this.radioButtonApplyIncrementalRead = new RadioButton();
            this.radioButtonAlwaysInsert = new RadioButton();
            this.batchDbmsOptions = new BatchDbmsOptions();
            this.labelMesg = new Label();
            this.groupBoxLoad.SuspendLayout();
            this.groupBoxWriting.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.BackColor = SystemColors.Window;
            this.label3.ForeColor = SystemColors.ControlDarkDark;
            this.label3.Location = new Point(36, 199);
            this.label3.Margin = new Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(241, 58);
            this.label3.TabIndex = 13;
            this.label3.Text = "(Reads source tables and updates destination tables  with changes since last transfer)";
            // 
            // radioButtonAuditFields
            // 
            this.radioButtonAuditFields.AutoEllipsis = true;
            this.radioButtonAuditFields.BackColor = SystemColors.Window;
            this.radioButtonAuditFields.Location = new Point(16, 96);
            this.radioButtonAuditFields.Margin = new Padding(4);
            this.radioButtonAuditFields.Name = "radioButtonAuditFields";
            this.radioButtonAuditFields.Size = new Size(304, 21);
            this.radioButtonAuditFields.TabIndex = 10;
            this.radioButtonAuditFields.TabStop = true;
            this.radioButtonAuditFields.Text = "Incremental Load Based on Audit Fields";
            this.radioButtonAuditFields.UseVisualStyleBackColor = false;
            this.radioButtonAuditFields.CheckedChanged += new EventHandler(this.radioButtonAuditFields_CheckedChanged);
            // 
            // label1
            // 
            this.label1.BackColor = SystemColors.Window;
            this.label1.ForeColor = SystemColors.ControlDarkDark;
            this.label1.Location = new Point(36, 55);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(245, 38);
            this.label1.TabIndex = 9;
            this.label1.Text = "(Reads all records from the source tables)";
            // 
            // radioButtonFullLoad
            // 
            this.radioButtonFullLoad.AutoEllipsis = true;
            this.radioButtonFullLoad.BackColor = SystemColors.Window;
            this.radioButtonFullLoad.Location = new Point(16, 31);
            this.radioButtonFullLoad.Margin = new Padding(4);
            this.radioButtonFullLoad.Name = "radioButtonFullLoad";
            this.radioButtonFullLoad.Size = new Size(304, 21);
            this.radioButtonFullLoad.TabIndex = 7;
            this.radioButtonFullLoad.TabStop = true;
            this.radioButtonFullLoad.Text = "Full Load";
            this.radioButtonFullLoad.UseVisualStyleBackColor = false;
            // 
            // radioButtonCDC
            // 
            this.radioButtonCDC.AutoEllipsis = true;
            this.radioButtonCDC.BackColor = SystemColors.Window;
            this.radioButtonCDC.Location = new Point(16, 172);
            this.radioButtonCDC.Margin = new Padding(4);
            this.radioButtonCDC.Name = "radioButtonCDC";
            this.radioButtonCDC.Size = new Size(304, 21);
            this.radioButtonCDC.TabIndex = 14;
            this.radioButtonCDC.TabStop = true;
            this.radioButtonCDC.Text = "Incremental Load";
            this.radioButtonCDC.UseVisualStyleBackColor = false;
            this.radioButtonCDC.CheckedChanged += new EventHandler(this.radioButtonCDC_CheckedChanged);
            // 
            // label4
            // 
            this.label4.BackColor = SystemColors.Window;
            this.label4.ForeColor = SystemColors.ControlDarkDark;
            this.label4.Location = new Point(36, 121);
            this.label4.Margin = new Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(245, 38);
            this.label4.TabIndex = 15;
            this.label4.Text = "(Specify the Audit Keys for each of the transfers)";
            // 
            // groupBoxLoad
            // 
            this.groupBoxLoad.BackColor = SystemColors.Window;
            this.groupBoxLoad.Controls.Add(this.groupBoxReadStrategyOptions);
            this.groupBoxLoad.Controls.Add(this.label1);
            this.groupBoxLoad.Controls.Add(this.radioButtonFullLoad);
            this.groupBoxLoad.Controls.Add(this.label4);
            this.groupBoxLoad.Controls.Add(this.radioButtonAuditFields);
            this.groupBoxLoad.Controls.Add(this.radioButtonCDC);
            this.groupBoxLoad.Controls.Add(this.label3);
            this.groupBoxLoad.Location = new Point(3, 16);
            this.groupBoxLoad.Margin = new Padding(4);
            this.groupBoxLoad.Name = "groupBoxLoad";
            this.groupBoxLoad.Padding = new Padding(4);
            this.groupBoxLoad.Size = new Size(796, 283);
            this.groupBoxLoad.TabIndex = 19;
            this.groupBoxLoad.TabStop = false;
            this.groupBoxLoad.Text = "Database Read Strategy";
            // 
            // groupBoxReadStrategyOptions
            // 
            this.groupBoxReadStrategyOptions.BackColor = SystemColors.Window;
            this.groupBoxReadStrategyOptions.Location = new Point(331, 9);
            this.groupBoxReadStrategyOptions.Margin = new Padding(4);
            this.groupBoxReadStrategyOptions.Name = "groupBoxReadStrategyOptions";
            this.groupBoxReadStrategyOptions.Padding = new Padding(4);
            this.groupBoxReadStrategyOptions.Size = new Size(447, 272);
            this.groupBoxReadStrategyOptions.TabIndex = 16;
            this.groupBoxReadStrategyOptions.TabStop = false;
            // 
            // groupBoxWriting
            // 
            this.groupBoxWriting.BackColor = SystemColors.Window;
            this.groupBoxWriting.Controls.Add(this.groupBoxWriteStrategyOptions);
            this.groupBoxWriting.Controls.Add(this.label5);
            this.groupBoxWriting.Controls.Add(this.label6);
            this.groupBoxWriting.Controls.Add(this.RadioButtonSynchronize);
            this.groupBoxWriting.Controls.Add(this.radioButtonApplyIncrementalRead);
            this.groupBoxWriting.Controls.Add(this.radioButtonAlwaysInsert);
            this.groupBoxWriting.Location = new Point(0, 299);
            this.groupBoxWriting.Margin = new Padding(4);
            this.groupBoxWriting.Name = "groupBoxWriting";
            this.groupBoxWriting.Padding = new Padding(4);
            this.groupBoxWriting.Size = new Size(799, 208);
            this.groupBoxWriting.TabIndex = 20;
            this.groupBoxWriting.TabStop = false;
            this.groupBoxWriting.Text = "Database Write Strategy";
            // 
            // groupBoxWriteStrategyOptions
            // 
            this.groupBoxWriteStrategyOptions.BackColor = SystemColors.Window;
            this.groupBoxWriteStrategyOptions.Location = new Point(331, 9);
            this.groupBoxWriteStrategyOptions.Margin = new Padding(4);
            this.groupBoxWriteStrategyOptions.Name = "groupBoxWriteStrategyOptions";
            this.groupBoxWriteStrategyOptions.Padding = new Padding(4);
            this.groupBoxWriteStrategyOptions.Size = new Size(447, 193);
            this.groupBoxWriteStrategyOptions.TabIndex = 17;
            this.groupBoxWriteStrategyOptions.TabStop = false;
            // 
            // label5
            // 
            this.label5.BackColor = SystemColors.Window;
            this.label5.ForeColor = SystemColors.ControlDarkDark;
            this.label5.Location = new Point(36, 150);
            this.label5.Margin = new Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new Size(287, 54);
            this.label5.TabIndex = 12;
            this.label5.Text = "(Compute differences between source and destination data sets and apply differences to destination)\r\n";
            // 
            // label6
            // 
            this.label6.BackColor = SystemColors.Window;
            this.label6.ForeColor = SystemColors.ControlDarkDark;
            this.label6.Location = new Point(36, 78);
            this.label6.Margin = new Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new Size(287, 50);
            this.label6.TabIndex = 11;
            this.label6.Text = "(Uses results of incremental Load to insert, update, or delete records in the destination)";
            // 
            // RadioButtonSynchronize
            // 
            this.RadioButtonSynchronize.AutoEllipsis = true;
            this.RadioButtonSynchronize.BackColor = SystemColors.Window;
            this.RadioButtonSynchronize.Location = new Point(11, 126);
            this.RadioButtonSynchronize.Margin = new Padding(4);
            this.RadioButtonSynchronize.Name = "RadioButtonSynchronize";
            this.RadioButtonSynchronize.Size = new Size(312, 21);
            this.RadioButtonSynchronize.TabIndex = 2;
            this.RadioButtonSynchronize.TabStop = true;
            this.RadioButtonSynchronize.Text = "Synchronize";
            this.RadioButtonSynchronize.UseVisualStyleBackColor = false;
            this.RadioButtonSynchronize.CheckedChanged += new EventHandler(this.RadioButtonSynchronize_CheckedChanged);
            // 
            // radioButtonApplyIncrementalRead
            // 
            this.radioButtonApplyIncrementalRead.AutoEllipsis = true;
            this.radioButtonApplyIncrementalRead.BackColor = SystemColors.Window;
            this.radioButtonApplyIncrementalRead.Location = new Point(11, 54);
            this.radioButtonApplyIncrementalRead.Margin = new Padding(4);
            this.radioButtonApplyIncrementalRead.Name = "radioButtonApplyIncrementalRead";
            this.radioButtonApplyIncrementalRead.Size = new Size(312, 21);
            this.radioButtonApplyIncrementalRead.TabIndex = 1;
            this.radioButtonApplyIncrementalRead.TabStop = true;
            this.radioButtonApplyIncrementalRead.Text = "Apply Incremental Read Results";
            this.radioButtonApplyIncrementalRead.UseVisualStyleBackColor = false;
            this.radioButtonApplyIncrementalRead.CheckedChanged += new EventHandler(this.radioButtonApplyIncrementalRead_CheckedChanged);
            // 
            // radioButtonAlwaysInsert
            // 
            this.radioButtonAlwaysInsert.AutoEllipsis = true;
            this.radioButtonAlwaysInsert.BackColor = SystemColors.Window;
            this.radioButtonAlwaysInsert.Location = new Point(11, 25);
            this.radioButtonAlwaysInsert.Margin = new Padding(4);
            this.radioButtonAlwaysInsert.Name = "radioButtonAlwaysInsert";
            this.radioButtonAlwaysInsert.Size = new Size(312, 21);
            this.radioButtonAlwaysInsert.TabIndex = 0;
            this.radioButtonAlwaysInsert.TabStop = true;
            this.radioButtonAlwaysInsert.Text = "Insert All Records";
            this.radioButtonAlwaysInsert.UseVisualStyleBackColor = false;
            this.radioButtonAlwaysInsert.CheckedChanged += new EventHandler(this.radioButtonAlwaysInsert_CheckedChanged);
            // 
            // batchDbmsOptions
            // 
            this.batchDbmsOptions.AllowSkinning = true;
            this.batchDbmsOptions.ApplyControlFormatting = false;
            this.batchDbmsOptions.BackColor = SystemColors.Window;
            this.batchDbmsOptions.Location = new Point(0, 506);
            this.batchDbmsOptions.Margin = new Padding(5);
            this.batchDbmsOptions.Name = "batchDbmsOptions";
            this.batchDbmsOptions.Size = new Size(799, 206);
            this.batchDbmsOptions.TabIndex = 0;
            // 
            // labelMesg
            // 
            this.labelMesg.AutoEllipsis = true;
            this.labelMesg.BackColor = SystemColors.Window;
            this.labelMesg.Dock = DockStyle.Top;
            this.labelMesg.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelMesg.ForeColor = SystemColors.Highlight;
            this.labelMesg.Location = new Point(0, 0);
            this.labelMesg.Margin = new Padding(4, 0, 4, 0);
            this.labelMesg.Name = "labelMesg";
            this.labelMesg.Size = new Size(827, 21);
            this.labelMesg.TabIndex = 21;
            this.labelMesg.Text = "These options will be applied to individual transfers when you move to the next or the previous page.";
            // 
            // WizardPageDbBatchLoadingAndWritingOptions
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelMesg);
            this.Controls.Add(this.batchDbmsOptions);
            this.Controls.Add(this.groupBoxWriting);
            this.Controls.Add(this.groupBoxLoad);
            this.Margin = new Padding(5);
            this.Name = "WizardPageDbBatchLoadingAndWritingOptions";
            this.Size = new Size(827, 738);
            this.groupBoxLoad.ResumeLayout(false);
            this.groupBoxWriting.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
