/*
 * Hands parts of the shared sync settings to four child editors and passes change notices from the
 * mapping editor on to listeners. Init gives the flow generation, source schema and target schema
 * options to their own editors, and the whole settings object to the mapping editor.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class SyncMapPropertiesControl : SyncSettingsControlBase
    {
        private System.ComponentModel.IContainer components;
        private DataModelSyncFlowGenOptionsControl dataModelSyncFlowGenOptionsControl1;
        private SyncSourceSchemaOptionsControl syncSourceSchemaOptionsControl1;
        private SyncTargetSchemaOptionsControl syncTargetSchemaOptionsControl1;
        private SyncMapPropertiesMappingControl syncMapPropertiesMappingControl1;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Raised only when the mapping editor reports a change; edits in the other child editors
        /// do not raise it.
        /// </summary>
        public event System.Action OnChanged;
        public SyncMapPropertiesControl()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, because the child editor does not exist before
            // that call.
            syncMapPropertiesMappingControl1.OnChanged += SyncMapPropertiesMappingControl1_OnChanged;
        }

        private void SyncMapPropertiesMappingControl1_OnChanged()
        {
            OnChanged?.Invoke();
        }

        /// <summary>
        /// Until this runs, every child editor holds the null options set in InitializeComponent.
        /// </summary>
        protected override void Init()
        {
            dataModelSyncFlowGenOptionsControl1.FlowGenOptions = SyncSettings.FlowGenerationOptions;
            syncSourceSchemaOptionsControl1.SourceOptions = SyncSettings.SourceOptions;
            syncTargetSchemaOptionsControl1.TargetOptions = SyncSettings.TargetSchemaOptions;
            syncMapPropertiesMappingControl1.SyncSettings = SyncSettings;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.syncTargetSchemaOptionsControl1 = new SyncTargetSchemaOptionsControl();
            this.syncSourceSchemaOptionsControl1 = new SyncSourceSchemaOptionsControl();
            this.syncMapPropertiesMappingControl1 = new SyncMapPropertiesMappingControl();
            this.dataModelSyncFlowGenOptionsControl1 = new DataModelSyncFlowGenOptionsControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel1.BackColor = SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.syncTargetSchemaOptionsControl1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.syncSourceSchemaOptionsControl1, 0, 0);
            this.tableLayoutPanel1.Location = new Point(16, 162);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new Size(538, 178);
            this.tableLayoutPanel1.TabIndex = 11;
            // 
            // syncTargetSchemaOptionsControl1
            // 
            this.syncTargetSchemaOptionsControl1.AllowSkinning = true;
            this.syncTargetSchemaOptionsControl1.ApplyControlFormatting = false;
            this.syncTargetSchemaOptionsControl1.BackColor = SystemColors.Window;
            this.syncTargetSchemaOptionsControl1.Dock = DockStyle.Fill;
            this.syncTargetSchemaOptionsControl1.Location = new Point(272, 3);
            this.syncTargetSchemaOptionsControl1.Name = "syncTargetSchemaOptionsControl1";
            this.syncTargetSchemaOptionsControl1.Size = new Size(263, 172);
            this.syncTargetSchemaOptionsControl1.TabIndex = 7;
            this.syncTargetSchemaOptionsControl1.TargetOptions = null;
            // 
            // syncSourceSchemaOptionsControl1
            // 
            this.syncSourceSchemaOptionsControl1.AllowSkinning = true;
            this.syncSourceSchemaOptionsControl1.ApplyControlFormatting = false;
            this.syncSourceSchemaOptionsControl1.BackColor = SystemColors.Window;
            this.syncSourceSchemaOptionsControl1.Dock = DockStyle.Fill;
            this.syncSourceSchemaOptionsControl1.Location = new Point(3, 3);
            this.syncSourceSchemaOptionsControl1.Name = "syncSourceSchemaOptionsControl1";
            this.syncSourceSchemaOptionsControl1.Size = new Size(263, 172);
            this.syncSourceSchemaOptionsControl1.SourceOptions = null;
            this.syncSourceSchemaOptionsControl1.TabIndex = 6;
            // 
            // syncMapPropertiesMappingControl1
            // 
            this.syncMapPropertiesMappingControl1.AllowSkinning = true;
            this.syncMapPropertiesMappingControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.syncMapPropertiesMappingControl1.ApplyControlFormatting = false;
            this.syncMapPropertiesMappingControl1.BackColor = SystemColors.Window;
            this.syncMapPropertiesMappingControl1.Location = new Point(19, 11);
            this.syncMapPropertiesMappingControl1.Name = "syncMapPropertiesMappingControl1";
            this.syncMapPropertiesMappingControl1.Size = new Size(532, 70);
            this.syncMapPropertiesMappingControl1.SyncSettings = null;
            this.syncMapPropertiesMappingControl1.TabIndex = 10;
            // 
            // dataModelSyncFlowGenOptionsControl1
            // 
            this.dataModelSyncFlowGenOptionsControl1.AllowSkinning = true;
            this.dataModelSyncFlowGenOptionsControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.dataModelSyncFlowGenOptionsControl1.ApplyControlFormatting = false;
            this.dataModelSyncFlowGenOptionsControl1.BackColor = SystemColors.Window;
            this.dataModelSyncFlowGenOptionsControl1.FlowGenOptions = null;
            this.dataModelSyncFlowGenOptionsControl1.Location = new Point(19, 87);
            this.dataModelSyncFlowGenOptionsControl1.Name = "dataModelSyncFlowGenOptionsControl1";
            this.dataModelSyncFlowGenOptionsControl1.Size = new Size(532, 69);
            this.dataModelSyncFlowGenOptionsControl1.TabIndex = 5;
            // 
            // SyncMapPropertiesControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.syncMapPropertiesMappingControl1);
            this.Controls.Add(this.dataModelSyncFlowGenOptionsControl1);
            this.Name = "SyncMapPropertiesControl";
            this.Size = new Size(571, 384);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
