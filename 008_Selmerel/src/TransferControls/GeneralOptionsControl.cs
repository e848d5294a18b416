/*
 * Shows and edits the current Action's per-item options: record-error flags, continue-on-error for
 * loop iterators, sort optimization, a free-text comment and, in data-model documents, an entity
 * name. RefreshView copies Action's values into the controls and enables or shows each one only
 * when Action implements the matching option interface. Each Changed handler writes its control's
 * value back to Action. The _ModifiedByRefresh flag is held true for the whole refresh, so events
 * raised by the refresh's own assignments return without writing anything back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    class GeneralOptionsControl : BaseDataFlowItemEditorControl
    {
        private Panel panelEntity;
        private TextBox txtEntityName;
        private Label lblEntityName;

        public GeneralOptionsControl()
        {
            InitializeComponent();
        }

        private Panel panelTop;

        /// <summary>
        /// Refreshes the view of this control.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();
            // Set after base.RefreshView so that every assignment below that raises a Changed
            // event is ignored by the handlers. It must be cleared at the end, or later user edits
            // would never reach Action.
            _ModifiedByRefresh = true;

            // Bind controls with data
            // For Entities that support Clear Incoming Record Messages                        
            if (Action is ISupportRecordErrorOptions)
            {
                checkBoxClearErrors.Enabled = true;
                checkBoxDoNotOverwriteDefaultValuesWithNulls.Enabled = true;
                checkBoxClearErrors.Checked = (Action as ISupportRecordErrorOptions).ClearIncomingRecordErrors;
                // Removing the handler before adding it keeps exactly one subscription however
                // many times the view is refreshed; adding it alone would stack one more handler
                // on each refresh.
                checkBoxClearErrors.CheckedChanged -= checkBoxClearErrors_CheckedChanged;
                checkBoxClearErrors.CheckedChanged += checkBoxClearErrors_CheckedChanged;

                flowLayoutPanel1.Visible = true;
                checkBoxDoNotOverwriteDefaultValuesWithNulls.CheckedChanged -= checkBoxDoNotOverwriteDefaultValuesWithNulls_CheckedChanged;
                checkBoxDoNotOverwriteDefaultValuesWithNulls.CheckedChanged += checkBoxDoNotOverwriteDefaultValuesWithNulls_CheckedChanged;
                // This is assigned after subscribing, yet the handler returns at once because
                // _ModifiedByRefresh is still true.
                checkBoxDoNotOverwriteDefaultValuesWithNulls.Checked = (Action as ISupportRecordErrorOptions).DoNotOverwriteDefaultsWithNullValues;
            }
            else
                checkBoxClearErrors.Enabled = checkBoxDoNotOverwriteDefaultValuesWithNulls.Enabled = false;

            //For Entities that can handle records that failed validation
            if (Action is ISupportDoNotProcessRecordsWithErrors)
            {
                checkBoxDoNotProcess.Enabled = true;
                checkBoxDoNotProcess.Checked = (Action as ISupportDoNotProcessRecordsWithErrors).DoNotProcessRecordsWithErrors;
                checkBoxDoNotProcess.CheckedChanged -= checkBoxDoNotProcess_CheckedChanged;
                checkBoxDoNotProcess.CheckedChanged += checkBoxDoNotProcess_CheckedChanged;
            }
            else
                checkBoxDoNotProcess.Enabled = false;

            //For Iterators
            if (Action is ISupportsIteratorOptions && DesignerContext.Document is WorkflowDocumentBase)
            {
                // The checkbox shows only when the designer's action is a loop, even though
                // flowLayoutPanel1 is shown for any iterator.
                checkBoxIteratorContinueOnError.Visible = DesignerContext.Action.IsLoop;
                flowLayoutPanel1.Visible = true;
                // The CheckedChanged handler is attached once in InitializeComponent.
                checkBoxIteratorContinueOnError.Checked = ((ISupportsIteratorOptions)Action).ContinueIterationOnError;
            }
            else
                checkBoxIteratorContinueOnError.Visible = false;

            if (Action is ICanControlSortOptimization)
            {
                checkBoxEnableSortOptimization.Enabled = true;
                checkBoxEnableSortOptimization.Checked = (Action as ICanControlSortOptimization).EnableSortOptimization;
                checkBoxEnableSortOptimization.CheckedChanged -= CheckBoxEnableSortOptimization_CheckedChanged;
                checkBoxEnableSortOptimization.CheckedChanged += CheckBoxEnableSortOptimization_CheckedChanged;
            }
            else
            {
                checkBoxEnableSortOptimization.Enabled = false;
            }

            // The entity name is editable only in data-model documents. Setting Text here raises
            // txtEntityName_TextChanged, which the refresh flag suppresses.
            if (DesignerContext?.Document is DataModelDocumentBase)
            {
                panelEntity.Visible = true;
                txtEntityName.Text = Action.EntityName;
            }
            else
                panelEntity.Visible = false;
            panelListenerId.Visible = false;
            
            // This raises textBoxComments_TextChanged, which returns because the flag is still
            // set.
            textBoxComments.Text = Action.Comment;
            checkBoxAutoLog.Visible = false;

            _ModifiedByRefresh = false;
        }

        private void CheckBoxEnableSortOptimization_CheckedChanged(object sender, EventArgs e)
        {
            // Besides ignoring changes made by a refresh, the type check keeps the write away from
            // actions without this option.
            if (_ModifiedByRefresh || !(Action is ICanControlSortOptimization)) return;

            (Action as ICanControlSortOptimization).EnableSortOptimization = checkBoxEnableSortOptimization.Checked;
        }

        private void checkBoxDoNotOverwriteDefaultValuesWithNulls_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || !(Action is ISupportRecordErrorOptions)) return;

            (Action as ISupportRecordErrorOptions).DoNotOverwriteDefaultsWithNullValues = checkBoxDoNotOverwriteDefaultValuesWithNulls.Checked;
        }

        private void checkBoxAutoLog_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || !(Action is ISupportsAutoLog)) return;
            (Action as ISupportsAutoLog).AutoLog = checkBoxAutoLog.Checked;

        }

        private void checkBoxClearErrors_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || !(Action is ISupportRecordErrorOptions)) return;

            (Action as ISupportRecordErrorOptions).ClearIncomingRecordErrors = checkBoxClearErrors.Checked;
        }

        private void checkBoxDoNotProcess_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || !(Action is ISupportDoNotProcessRecordsWithErrors)) return;

            (Action as ISupportDoNotProcessRecordsWithErrors).DoNotProcessRecordsWithErrors = checkBoxDoNotProcess.Checked;
        }

        private void checkBoxIteratorContinueOnError_CheckedChanged(object sender, EventArgs e)
        {
            // Writes only when the designer's action is a loop, the same condition that makes the
            // checkbox visible in RefreshView.
            if (_ModifiedByRefresh || !DesignerContext.Action.IsLoop) return;

            ((ISupportsIteratorOptions)Action).ContinueIterationOnError = checkBoxIteratorContinueOnError.Checked;
        }

        private void textBoxComments_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // Runs on every keystroke, so Action.Comment follows the box text character by
            // character.
            Action.Comment = textBoxComments.Text;
        }

        /// <summary>
        /// Top-docked siblings stack from the last one added upward. Inside panelTop, panelEntity
        /// therefore sits at 0, the comments box at 32 (0+32), General Options at 132 (32+100), the
        /// iterator row at 268 (132+136) and the listener row at 302 (268+34), ending at 340 within
        /// the 348 panel height.
        /// </summary>
        private void InitializeComponent()
        {
            panelTop = new System.Windows.Forms.Panel();
            panelListenerId = new System.Windows.Forms.Panel();
            labelEventListener = new System.Windows.Forms.Label();
            EnumComboboxListeners = new System.Windows.Forms.ComboBox();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            checkBoxIteratorContinueOnError = new System.Windows.Forms.CheckBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            checkBoxEnableSortOptimization = new System.Windows.Forms.CheckBox();
            checkBoxAutoLog = new System.Windows.Forms.CheckBox();
            checkBoxDoNotOverwriteDefaultValuesWithNulls = new System.Windows.Forms.CheckBox();
            checkBoxDoNotProcess = new System.Windows.Forms.CheckBox();
            checkBoxClearErrors = new System.Windows.Forms.CheckBox();
            groupBoxComments = new System.Windows.Forms.GroupBox();
            textBoxComments = new System.Windows.Forms.TextBox();
            panelEntity = new System.Windows.Forms.Panel();
            txtEntityName = new System.Windows.Forms.TextBox();
            lblEntityName = new System.Windows.Forms.Label();
            panelTop.SuspendLayout();
            panelListenerId.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBoxComments.SuspendLayout();
            panelEntity.SuspendLayout();
            SuspendLayout();
            //
            // panelTop
            //
            panelTop.BackColor = System.Drawing.SystemColors.Window;
            panelTop.Controls.Add(panelListenerId);
            panelTop.Controls.Add(flowLayoutPanel1);
            panelTop.Controls.Add(groupBox1);
            panelTop.Controls.Add(groupBoxComments);
            panelTop.Controls.Add(panelEntity);
            panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            panelTop.Location = new System.Drawing.Point(0, 0);
            panelTop.Name = "panelTop";
            panelTop.Size = new System.Drawing.Size(773, 348);
            panelTop.TabIndex = 0;
            //
            // panelListenerId
            //
            panelListenerId.BackColor = System.Drawing.SystemColors.Window;
            panelListenerId.Controls.Add(labelEventListener);
            panelListenerId.Controls.Add(EnumComboboxListeners);
            panelListenerId.Dock = System.Windows.Forms.DockStyle.Top;
            panelListenerId.Location = new System.Drawing.Point(0, 302);
            panelListenerId.Name = "panelListenerId";
            panelListenerId.Size = new System.Drawing.Size(773, 38);
            panelListenerId.TabIndex = 12;
            //
            // labelEventListener
            //
            labelEventListener.BackColor = System.Drawing.SystemColors.Window;
            labelEventListener.Location = new System.Drawing.Point(0, 12);
            labelEventListener.Name = "labelEventListener";
            labelEventListener.Size = new System.Drawing.Size(190, 17);
            labelEventListener.TabIndex = 10;
            labelEventListener.Text = "Preview Using Listener:";
            //
            // EnumComboboxListeners
            //
            EnumComboboxListeners.BackColor = System.Drawing.SystemColors.Window;
            EnumComboboxListeners.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            EnumComboboxListeners.FormattingEnabled = true;
            EnumComboboxListeners.Location = new System.Drawing.Point(206, 10);
            EnumComboboxListeners.Name = "EnumComboboxListeners";
            EnumComboboxListeners.Size = new System.Drawing.Size(457, 21);
            EnumComboboxListeners.TabIndex = 11;
            //
            // flowLayoutPanel1
            //
            flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            flowLayoutPanel1.Controls.Add(checkBoxIteratorContinueOnError);
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            flowLayoutPanel1.Location = new System.Drawing.Point(0, 268);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            flowLayoutPanel1.Size = new System.Drawing.Size(773, 34);
            flowLayoutPanel1.TabIndex = 11;
            flowLayoutPanel1.Visible = false;
            //
            // checkBoxIteratorContinueOnError
            //
            checkBoxIteratorContinueOnError.AutoSize = true;
            checkBoxIteratorContinueOnError.BackColor = System.Drawing.SystemColors.Window;
            checkBoxIteratorContinueOnError.Location = new System.Drawing.Point(3, 8);
            checkBoxIteratorContinueOnError.Name = "checkBoxIteratorContinueOnError";
            checkBoxIteratorContinueOnError.Size = new System.Drawing.Size(137, 17);
            checkBoxIteratorContinueOnError.TabIndex = 2;
            checkBoxIteratorContinueOnError.Text = "Continue Loop On Error";
            checkBoxIteratorContinueOnError.UseVisualStyleBackColor = false;
            checkBoxIteratorContinueOnError.CheckedChanged += checkBoxIteratorContinueOnError_CheckedChanged;
            checkBoxIteratorContinueOnError.Visible = false;
            //
            // groupBox1
            //
            groupBox1.BackColor = System.Drawing.SystemColors.Window;
            groupBox1.Controls.Add(checkBoxEnableSortOptimization);
            groupBox1.Controls.Add(checkBoxAutoLog);
            groupBox1.Controls.Add(checkBoxDoNotOverwriteDefaultValuesWithNulls);
            groupBox1.Controls.Add(checkBoxDoNotProcess);
            groupBox1.Controls.Add(checkBoxClearErrors);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox1.Location = new System.Drawing.Point(0, 132);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(773, 136);
            groupBox1.TabIndex = 8;
            groupBox1.TabStop = false;
            groupBox1.Text = "General Options";
            //
            // checkBoxEnableSortOptimization
            //
            checkBoxEnableSortOptimization.AutoSize = true;
            checkBoxEnableSortOptimization.BackColor = System.Drawing.SystemColors.Window;
            checkBoxEnableSortOptimization.Location = new System.Drawing.Point(13, 85);
            checkBoxEnableSortOptimization.Name = "checkBoxEnableSortOptimization";
            checkBoxEnableSortOptimization.Size = new System.Drawing.Size(141, 17);
            checkBoxEnableSortOptimization.TabIndex = 5;
            checkBoxEnableSortOptimization.Text = "Enable Sort Optimization";
            checkBoxEnableSortOptimization.UseVisualStyleBackColor = false;
            //
            // checkBoxAutoLog
            //
            checkBoxAutoLog.AutoSize = true;
            checkBoxAutoLog.BackColor = System.Drawing.SystemColors.Window;
            checkBoxAutoLog.Location = new System.Drawing.Point(13, 108);
            checkBoxAutoLog.Name = "checkBoxAutoLog";
            checkBoxAutoLog.Size = new System.Drawing.Size(512, 17);
            checkBoxAutoLog.TabIndex = 4;
            checkBoxAutoLog.Text = "Auto Log For Record Level Errors. (Using this option may severely degrade the performance of the flow)";
            checkBoxAutoLog.UseVisualStyleBackColor = false;
            //
            // checkBoxDoNotOverwriteDefaultValuesWithNulls
            //
            checkBoxDoNotOverwriteDefaultValuesWithNulls.AutoSize = true;
            checkBoxDoNotOverwriteDefaultValuesWithNulls.BackColor = System.Drawing.SystemColors.Window;
            checkBoxDoNotOverwriteDefaultValuesWithNulls.Location = new System.Drawing.Point(13, 62);
            checkBoxDoNotOverwriteDefaultValuesWithNulls.Name = "checkBoxDoNotOverwriteDefaultValuesWithNulls";
            checkBoxDoNotOverwriteDefaultValuesWithNulls.Size = new System.Drawing.Size(228, 17);
            checkBoxDoNotOverwriteDefaultValuesWithNulls.TabIndex = 3;
            checkBoxDoNotOverwriteDefaultValuesWithNulls.Text = "Do Not Overwrite Default Values with Nulls";
            checkBoxDoNotOverwriteDefaultValuesWithNulls.UseVisualStyleBackColor = false;
            //
            // checkBoxDoNotProcess
            //
            checkBoxDoNotProcess.AutoSize = true;
            checkBoxDoNotProcess.BackColor = System.Drawing.SystemColors.Window;
            checkBoxDoNotProcess.Enabled = false;
            checkBoxDoNotProcess.Location = new System.Drawing.Point(13, 39);
            checkBoxDoNotProcess.Name = "checkBoxDoNotProcess";
            checkBoxDoNotProcess.Size = new System.Drawing.Size(196, 17);
            checkBoxDoNotProcess.TabIndex = 2;
            checkBoxDoNotProcess.Text = "Do Not Process Records with Errors";
            checkBoxDoNotProcess.UseVisualStyleBackColor = false;
            //
            // checkBoxClearErrors
            //
            checkBoxClearErrors.AutoSize = true;
            checkBoxClearErrors.BackColor = System.Drawing.SystemColors.Window;
            checkBoxClearErrors.Location = new System.Drawing.Point(13, 16);
            checkBoxClearErrors.Name = "checkBoxClearErrors";
            checkBoxClearErrors.Size = new System.Drawing.Size(185, 17);
            checkBoxClearErrors.TabIndex = 1;
            checkBoxClearErrors.Text = "Clear Incoming Record Messages";
            checkBoxClearErrors.UseVisualStyleBackColor = false;
            //
            // groupBoxComments
            //
            groupBoxComments.BackColor = System.Drawing.SystemColors.Window;
            groupBoxComments.Controls.Add(textBoxComments);
            groupBoxComments.Dock = System.Windows.Forms.DockStyle.Top;
            groupBoxComments.Location = new System.Drawing.Point(0, 32);
            groupBoxComments.Name = "groupBoxComments";
            groupBoxComments.Size = new System.Drawing.Size(773, 100);
            groupBoxComments.TabIndex = 7;
            groupBoxComments.TabStop = false;
            groupBoxComments.Text = "Comments";
            //
            // textBoxComments
            //
            textBoxComments.BackColor = System.Drawing.SystemColors.Window;
            textBoxComments.Dock = System.Windows.Forms.DockStyle.Fill;
            textBoxComments.Location = new System.Drawing.Point(3, 16);
            textBoxComments.Multiline = true;
            textBoxComments.Name = "textBoxComments";
            textBoxComments.Size = new System.Drawing.Size(767, 81);
            textBoxComments.TabIndex = 0;
            textBoxComments.TextChanged += textBoxComments_TextChanged;
            //
            // panelEntity
            //
            panelEntity.BackColor = System.Drawing.SystemColors.Window;
            panelEntity.Controls.Add(txtEntityName);
            panelEntity.Controls.Add(lblEntityName);
            panelEntity.Dock = System.Windows.Forms.DockStyle.Top;
            panelEntity.Location = new System.Drawing.Point(0, 0);
            panelEntity.Name = "panelEntity";
            panelEntity.Size = new System.Drawing.Size(773, 32);
            panelEntity.TabIndex = 6;
            //
            // txtEntityName
            //
            txtEntityName.Location = new System.Drawing.Point(111, 9);
            txtEntityName.MaxLength = 255;
            txtEntityName.Name = "txtEntityName";
            txtEntityName.Size = new System.Drawing.Size(414, 20);
            txtEntityName.TabIndex = 11;
            txtEntityName.TextChanged += txtEntityName_TextChanged;
            //
            // lblEntityName
            //
            lblEntityName.BackColor = System.Drawing.SystemColors.Window;
            lblEntityName.Location = new System.Drawing.Point(0, 12);
            lblEntityName.Name = "lblEntityName";
            lblEntityName.Size = new System.Drawing.Size(105, 17);
            lblEntityName.TabIndex = 10;
            lblEntityName.Text = "Entity Name:";
            //
            // GeneralOptionsControl
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(panelTop);
            Margin = new System.Windows.Forms.Padding(4);
            Name = "GeneralOptionsControl";
            Size = new System.Drawing.Size(773, 540);
            panelTop.ResumeLayout(false);
            panelListenerId.ResumeLayout(false);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBoxComments.ResumeLayout(false);
            groupBoxComments.PerformLayout();
            panelEntity.ResumeLayout(false);
            panelEntity.PerformLayout();
            ResumeLayout(false);

        }

        /// <summary>
        /// These child controls are created in InitializeComponent; RefreshView switches their
        /// Enabled and Visible state for each action.
        /// </summary>
        private GroupBox groupBoxComments;
        private TextBox textBoxComments;
        private Panel panelListenerId;
        private Label labelEventListener;
        private ComboBox EnumComboboxListeners;
        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox checkBoxIteratorContinueOnError;
        private GroupBox groupBox1;
        private CheckBox checkBoxAutoLog;
        private CheckBox checkBoxDoNotOverwriteDefaultValuesWithNulls;
        private CheckBox checkBoxDoNotProcess;
        private CheckBox checkBoxClearErrors;
        private CheckBox checkBoxEnableSortOptimization;

        /// <summary>
        /// Localizes the strings and translates them to different culture.
        /// </summary>
        protected override void LocalizeStrings()
        {
            // Overwrites the English designer captions with resource strings after the base class
            // has localized its own. Any new visible text needs an entry here to be translated.
            base.LocalizeStrings();

            checkBoxIteratorContinueOnError.Text = Selmerel.Localization.Localizable.Controls.GeneralOptionsControl_checkBoxIteratorContinueOnError_Text;
            groupBoxComments.Text = Selmerel.Localization.Localizable.Controls.GeneralOptionsControl_groupBoxComments_Text;
            groupBox1.Text = Selmerel.Localization.Localizable.Controls.GeneralOptionsControl_groupBox1_Text;
            checkBoxDoNotOverwriteDefaultValuesWithNulls.Text = Selmerel.Localization.Localizable.Controls.GeneralOptionsControl_checkBoxDoNotOverwriteDefaultValuesWithNulls_Text;
            checkBoxDoNotProcess.Text = Selmerel.Localization.Localizable.Controls.GeneralOptionsControl_checkBoxDoNotProcess_Text;
            checkBoxClearErrors.Text = Selmerel.Localization.Localizable.Controls.GeneralOptionsControl_checkBoxClearErrors_Text;
            labelEventListener.Text = Selmerel.Localization.Localizable.Controls.GeneralOptionsControl_labelEventListener_Text;
            checkBoxAutoLog.Text = Selmerel.Localization.Localizable.Controls.AutoLogForRecordLevelErrors;
            lblEntityName.Text = Selmerel.Localization.Localizable.Controls.GeneralOptionsControl_labelEntityName_Text;
           
        }

        private void txtEntityName_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || !(DesignerContext.Document is DataModelDocumentBase))
                return;

            // Surrounding spaces are trimmed before storing, so Action keeps the trimmed name
            // while the box still shows exactly what was typed.
            Action.EntityName = txtEntityName.Text.Trim();
        }
    }
}
