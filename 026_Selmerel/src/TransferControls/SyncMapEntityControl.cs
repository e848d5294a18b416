/*
 * Places a list of destination entities beside a SyncMapEntityConfigControl. RefreshControls
 * decides what the config side shows: the selected entity's settings if its node is checked, a
 * "not included" message if it is unchecked, or a "none selected" message when nothing is
 * selected. It runs when the list reports a change of checked state and when EntityConfigMode is
 * set. Init passes the shared SyncSettings to both child controls.
 */
using System.Windows.Forms;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class SyncMapEntityControl : SyncSettingsControlBase
    {
        private System.ComponentModel.IContainer components = null;
        private SplitContainer splitContainer1;
        private EntityListSyncSettingsControl entityListControl1;
        private SyncMapEntityConfigControl syncMapEntityConfigControl1;


        /// <summary>
        /// Forwards to the child control and then reruns RefreshControls, so the child reloads the
        /// selected entity in the new mode.
        /// </summary>
        public SyncMapEntityConfigMode EntityConfigMode
        {
            get
            {
                return syncMapEntityConfigControl1.Mode;
            }
            set
            {
                syncMapEntityConfigControl1.Mode = value;
                RefreshControls();
            }
        }


        public SyncMapEntityControl()
        {
            InitializeComponent();
            entityListControl1.OnIndexCheckedChanged += EntityListControl1_OnIndexCheckedChanged;
        }

        private void EntityListControl1_OnIndexCheckedChanged()
        {
            RefreshControls();
        }

        protected override void Init()
        {
            syncMapEntityConfigControl1.SyncSettings = SyncSettings;
            entityListControl1.SyncSettings = SyncSettings;
            entityListControl1.SetDocumentActionFilter();
        }

        protected override void RefreshControls()
        {
            _Refresh = true;
            if (entityListControl1.SelectedNode != null)
            {
                if (entityListControl1.SelectedNode.Checked)
                {
                    // The node's Text is the key that SyncMapEntityConfigControl.SetEntity uses to
                    // find both the entity and its destination meta-object.
                    syncMapEntityConfigControl1.SetEntity(entityListControl1.SelectedNode.Text);
                }
                else
                {
                    syncMapEntityConfigControl1.NotIncluded(entityListControl1.SelectedNode.Text);    
                }
            }
            else
            {
                syncMapEntityConfigControl1.NoneSelected();
            }
            _Refresh = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.entityListControl1 = new Selmerel.TransferControls.EntityListSyncSettingsControl();
            this.syncMapEntityConfigControl1 = new Selmerel.TransferControls.SyncMapEntityConfigControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel1.Controls.Add(this.entityListControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel2.Controls.Add(this.syncMapEntityConfigControl1);
            this.splitContainer1.Size = new System.Drawing.Size(694, 481);
            this.splitContainer1.SplitterDistance = 232;
            this.splitContainer1.TabIndex = 11;
            // 
            // entityListControl1
            // 
            this.entityListControl1.AllowSkinning = true;
            this.entityListControl1.BackColor = System.Drawing.SystemColors.Window;
            this.entityListControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entityListControl1.HeaderText = "Destination Entities";
            this.entityListControl1.Location = new System.Drawing.Point(0, 0);
            this.entityListControl1.Name = "entityListControl1";
            this.entityListControl1.Size = new System.Drawing.Size(230, 479);
            this.entityListControl1.TabIndex = 0;
            // 
            // syncMapEntityConfigControl1
            // 
            this.syncMapEntityConfigControl1.AllowSkinning = true;
            this.syncMapEntityConfigControl1.BackColor = System.Drawing.SystemColors.Window;
            this.syncMapEntityConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.syncMapEntityConfigControl1.Location = new System.Drawing.Point(0, 0);
            this.syncMapEntityConfigControl1.Mode = Selmerel.TransferControls.SyncMapEntityConfigMode.Settings;
            this.syncMapEntityConfigControl1.Name = "syncMapEntityConfigControl1";
            this.syncMapEntityConfigControl1.Size = new System.Drawing.Size(456, 479);
            this.syncMapEntityConfigControl1.TabIndex = 0;
            // 
            // SyncMapSyncControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SyncMapSyncControl";
            this.Size = new System.Drawing.Size(694, 481);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
