/*
 * Hosts the sync-settings editor: a name bar on top and a split view with the entity checklist on
 * the left and the selected entity's settings on the right. Assigning SyncSettings through the
 * base class calls Init, which binds the name bar, and then RefreshControls. Checking or
 * unchecking an entity in the list runs RefreshControls again, so the right pane follows the
 * list's selected node.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class SyncSettingsConfigControl : SyncSettingsControlBase
    {
        private IContainer components;
        private Panel panel1;
        private SplitContainer splitContainer1;
        private EntityListSyncSettingsControl entityListControl1;
        private SyncSettingsEntitySettingsControl syncSettingsEntitySettingsControl1;
        private DataModelNameControl dataModelNameControl1;

        public SyncSettingsConfigControl() 
        {
            InitializeComponent();
            // Set after InitializeComponent, so the localized header replaces the designer's
            // literal text.
            entityListControl1.HeaderText = Localizable.Strings.IncludedEntities;
            entityListControl1.OnIndexCheckedChanged += EntityListControl1_OnIndexCheckedChanged;
        }

        public void SetDocument()
        {
            entityListControl1.SetDocumentActionFilter();
        }

        private void EntityListControl1_OnIndexCheckedChanged()
        {
            RefreshControls();
        }

        protected override void Init()
        {
            dataModelNameControl1.NamedObject = SyncSettings;
        }

        protected override void RefreshControls()
        {
            // _Refresh stays true while the right pane is filled, marking these updates as
            // programmatic rather than user edits.
            _Refresh = true;
            if (entityListControl1.SelectedNode != null)
            {
                if (entityListControl1.SelectedNode.Checked)
                {
                    // The checked node is looked up by its text in SyncSettings.Entities, and the
                    // destination meta object by the entity's Name, so both lookups rely on the
                    // node text and the names matching.
                    var entity = SyncSettings.Entities[entityListControl1.SelectedNode.Text];
                    syncSettingsEntitySettingsControl1.SetEntity(
                        entity,
                        SyncSettings.DestinationDataModel.MetaObjects[entity.Name]);
                }
                else
                {
                    syncSettingsEntitySettingsControl1.NotIncluded(entityListControl1.SelectedNode.Text);
                }
            }
            else
            {
                syncSettingsEntitySettingsControl1.NoneSelected();
            }
            _Refresh = false;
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
            this.panel1 = new Panel();
            this.splitContainer1 = new SplitContainer();
            this.entityListControl1 = new EntityListSyncSettingsControl();
            this.syncSettingsEntitySettingsControl1 = new SyncSettingsEntitySettingsControl();
            this.dataModelNameControl1 = new DataModelNameControl();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = SystemColors.Window;
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Controls.Add(this.dataModelNameControl1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(529, 357);
            this.panel1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = SystemColors.Window;
            this.splitContainer1.BorderStyle = BorderStyle.None;
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 48);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.BackColor = SystemColors.Window;
            this.splitContainer1.Panel1.Controls.Add(this.entityListControl1);
            this.splitContainer1.Panel2.BackColor = SystemColors.Window;
            this.splitContainer1.Panel2.Controls.Add(this.syncSettingsEntitySettingsControl1);
            this.splitContainer1.Size = new Size(529, 309);
            this.splitContainer1.SplitterDistance = 222;
            this.splitContainer1.TabIndex = 10;
            // 
            // entityListControl1
            // 
            this.entityListControl1.AllowSkinning = true;
            this.entityListControl1.BackColor = SystemColors.Window;
            this.entityListControl1.Dock = DockStyle.Fill;
            this.entityListControl1.HeaderText = "Destination Entities";
            this.entityListControl1.Location = new Point(0, 0);
            this.entityListControl1.Name = "entityListControl1";
            this.entityListControl1.Size = new Size(220, 307);
            this.entityListControl1.TabIndex = 0;
            // 
            // syncSettingsEntitySettingsControl1
            // 
            this.syncSettingsEntitySettingsControl1.AllowSkinning = true;
            this.syncSettingsEntitySettingsControl1.BackColor = SystemColors.Window;
            this.syncSettingsEntitySettingsControl1.Dock = DockStyle.Fill;
            this.syncSettingsEntitySettingsControl1.Location = new Point(0, 0);
            this.syncSettingsEntitySettingsControl1.Name = "syncSettingsEntitySettingsControl1";
            this.syncSettingsEntitySettingsControl1.Size = new Size(301, 307);
            this.syncSettingsEntitySettingsControl1.TabIndex = 0;
            // 
            // dataModelNameControl1
            // 
            this.dataModelNameControl1.AllowSkinning = true;
            this.dataModelNameControl1.BackColor = SystemColors.Window;
            this.dataModelNameControl1.Dock = DockStyle.Top;
            this.dataModelNameControl1.Location = new Point(0, 0);
            this.dataModelNameControl1.Name = "dataModelNameControl1";
            this.dataModelNameControl1.NamedObject = null;
            this.dataModelNameControl1.Size = new Size(529, 48);
            this.dataModelNameControl1.TabIndex = 11;
            // 
            // SyncSettingsConfigControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "SyncSettingsConfigControl";
            this.Size = new Size(529, 357);
            this.panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
