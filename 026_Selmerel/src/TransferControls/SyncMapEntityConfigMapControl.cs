/*
 * Edits two per-entity values: whether a user-created flow runs, and the path of that flow file.
 * SetEntity stores the entity and RefreshControls copies its values into the check box and path
 * box while _Refresh is set. That flag makes the change handlers return early instead of writing
 * back. User edits are written straight into the entity and then OnChanged is raised. The path box
 * is enabled only while the run flag is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{

    public class SyncMapEntityConfigMapControl : SyncSettingsControlBase
    {
        /// <summary>
        /// Entity being edited; it stays null until SetEntity is called.
        /// </summary>
        private DataModelEntitySync _Entity;
        private System.ComponentModel.IContainer components = null;
        private Panel panelMain;
        private Label labelSourceModel;
        private FilePathTextBoxAndButtonControl filePathUserCreateFlowPath;
        private CheckBox checkBoxRunUserCreatedFlow;
        /// <summary>
        /// Raised only after a user edit has been written into the entity, never during
        /// RefreshControls.
        /// </summary>
        public event Action OnChanged;

        public SyncMapEntityConfigMapControl()
        {
            InitializeComponent();
            checkBoxRunUserCreatedFlow.CheckedChanged += CheckBoxRunUserCreatedFlow_CheckedChanged;
            filePathUserCreateFlowPath.FilePathChanged += FilePathUserCreateFlowPath_FilePathChanged;
        }

        public void SetEntity(DataModelEntitySync entity)
        {
            _Entity = entity;
            RefreshSource();
            RefreshControls();
        }

        private void RaiseChanged()
        {
            OnChanged?.Invoke();
        }

        private void FilePathUserCreateFlowPath_FilePathChanged(object sender, EventArgs e)
        {
            // Skips changes caused by RefreshControls, which would otherwise write the entity's
            // own values back and raise OnChanged.
            if (_Refresh)
                return;
            _Entity.UserCreatedFlowPath = filePathUserCreateFlowPath.FilePath;
            RaiseChanged();
        }

        private void CheckBoxRunUserCreatedFlow_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refresh)
                return;
            _Entity.RunUserCreatedFlow = checkBoxRunUserCreatedFlow.Checked;
            // Updates the path box's enabled state before listeners are notified.
            RefreshUserCreateFlowPath();
            RaiseChanged();
        }

        protected override void Init()
        {
            RefreshSource();
        }

        public void RefreshSource()
        {
        }

        /// <summary>
        /// Fills the combo box with a placeholder at index 0, followed by each source table name.
        /// For tables "A" and "B" the items are the placeholder, "A" and "B". When GetSourceActions
        /// returns null, only the placeholder remains.
        /// </summary>
        protected void BuildSourceEntityComboBox(ComboBox comboBoxEntity)
        {
            comboBoxEntity.Items.Clear();
            comboBoxEntity.Items.Add(Localization.Localizable.Strings.SelectAnEntity);
            foreach (var action in GetSourceActions() ?? Enumerable.Empty<string>())
            {
                comboBoxEntity.Items.Add(action);
            }
        }

        public IEnumerable<string> GetSourceActions()
        {
            // Returns null rather than an empty sequence when SyncSettings or its SourceDataModel
            // is null.
            return SyncSettings?.SourceDataModel?.TableInfos.Select(item => item.Name);
        }

        protected override void RefreshControls()
        {
            // The flag is set before the null check, so with a null entity it stays set and the
            // handlers keep returning early.
            _Refresh = true;
            if (_Entity == null)
            {
                return;
            }

            checkBoxRunUserCreatedFlow.Checked = _Entity.RunUserCreatedFlow;
            filePathUserCreateFlowPath.FilePath = _Entity.UserCreatedFlowPath;
            // Runs after both values are copied, so the enabled state matches the flag just
            // loaded.
            RefreshUserCreateFlowPath();
            _Refresh = false;
        }

        private void RefreshUserCreateFlowPath()
        {
            filePathUserCreateFlowPath.Enabled = _Entity.RunUserCreatedFlow;
        }

        private void RefreshSourceTree()
        {
         
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelSourceModel.Text = Localization.Localizable.Controls.labelUserCreatedFlowPath;
            checkBoxRunUserCreatedFlow.Text = Localization.Localizable.Controls.CheckboxRunUserCreatedFlow;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelMain = new System.Windows.Forms.Panel();
            this.labelSourceModel = new System.Windows.Forms.Label();
            this.filePathUserCreateFlowPath = new Selmerel.WindowsControls.FilePathTextBoxAndButtonControl();
            this.checkBoxRunUserCreatedFlow = new System.Windows.Forms.CheckBox();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.SystemColors.Window;
            this.panelMain.Controls.Add(this.labelSourceModel);
            this.panelMain.Controls.Add(this.filePathUserCreateFlowPath);
            this.panelMain.Controls.Add(this.checkBoxRunUserCreatedFlow);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Padding = new System.Windows.Forms.Padding(6);
            this.panelMain.Size = new System.Drawing.Size(322, 110);
            this.panelMain.TabIndex = 16;
            // 
            // labelSourceModel
            // 
            this.labelSourceModel.AutoSize = true;
            this.labelSourceModel.BackColor = System.Drawing.SystemColors.Window;
            this.labelSourceModel.Location = new System.Drawing.Point(13, 32);
            this.labelSourceModel.Name = "labelSourceModel";
            this.labelSourceModel.Size = new System.Drawing.Size(122, 13);
            this.labelSourceModel.TabIndex = 13;
            this.labelSourceModel.Text = "User Created Flow Path:";
            // 
            // filePathUserCreateFlowPath
            // 
            this.filePathUserCreateFlowPath.AllowSkinning = true;
            this.filePathUserCreateFlowPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.filePathUserCreateFlowPath.BackColor = System.Drawing.SystemColors.Window;
            this.filePathUserCreateFlowPath.FileTypes = Selmerel.Core.FileTypes.Df;
            this.filePathUserCreateFlowPath.FileUsage = Selmerel.Core.FileUsage.Read;
            this.filePathUserCreateFlowPath.IsDirectory = false;
            this.filePathUserCreateFlowPath.Location = new System.Drawing.Point(13, 48);
            this.filePathUserCreateFlowPath.Name = "filePathUserCreateFlowPath";
            this.filePathUserCreateFlowPath.Size = new System.Drawing.Size(290, 42);
            this.filePathUserCreateFlowPath.TabIndex = 14;
            // 
            // checkBoxRunUserCreatedFlow
            // 
            this.checkBoxRunUserCreatedFlow.AutoSize = true;
            this.checkBoxRunUserCreatedFlow.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxRunUserCreatedFlow.Location = new System.Drawing.Point(13, 12);
            this.checkBoxRunUserCreatedFlow.Name = "checkBoxRunUserCreatedFlow";
            this.checkBoxRunUserCreatedFlow.Size = new System.Drawing.Size(136, 17);
            this.checkBoxRunUserCreatedFlow.TabIndex = 12;
            this.checkBoxRunUserCreatedFlow.Text = "Run User Created Flow";
            this.checkBoxRunUserCreatedFlow.UseVisualStyleBackColor = false;
            // 
            // SyncMapEntityConfigMapControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Name = "SyncMapEntityConfigMapControl";
            this.Size = new System.Drawing.Size(322, 110);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
