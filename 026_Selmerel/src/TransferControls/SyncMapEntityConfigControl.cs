/*
 * Shows the settings of one destination entity in one of two modes. In Settings mode, the entity
 * settings control and the config map control are stacked in a table layout. In DataMapping mode,
 * only the data mapping control is shown. SetEntity looks the entity up by name, passes it to all
 * three child controls whatever the mode, and calls RefreshMode to restore visibility. That step
 * is needed because ShowNoneMessage hides every child control while a message is shown.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class SyncMapEntityConfigControl : SyncSettingsControlBase
    {
        /// <summary>
        /// Backing field for Mode; assigning through the property also reapplies child visibility.
        /// </summary>
        private SyncMapEntityConfigMode _Mode;
        private System.ComponentModel.IContainer components = null;
        protected SelmerelNavigationBarPanel navigationBarPanel1;
        private SyncMapDataMappingControl syncMapDataMappingControl1;
        private TableLayoutPanel tableLayoutPanelEntities;
        private SyncMapEntityConfigMapControl syncMapEntityConfigMapControl1;
        private SyncMapEntitySettingsControl syncSettingsEntitySettingsControl1;

        public SyncMapEntityConfigMode Mode
        {
            get
            {
                return _Mode;
            }
            set
            {
                _Mode = value;
                // Reapplying visibility here lets a mode switch swap panels at once, without
                // reloading the entity.
                RefreshMode();
            }
        }

        public SyncMapEntityConfigControl()
        {
            InitializeComponent();
            // The designer gives this control only a fixed Location and Size, so filling the panel
            // is set here.
            syncMapDataMappingControl1.Dock = DockStyle.Fill;
            // Starting in Settings mode also hides the data mapping control from the outset.
            Mode = SyncMapEntityConfigMode.Settings;
        }

        /// <summary>
        /// An enum value matching neither case leaves the current visibility as it is.
        /// </summary>
        private void RefreshMode()
        {
            switch (Mode)
            {
                case SyncMapEntityConfigMode.Settings:
                    {
                        syncSettingsEntitySettingsControl1.Visible = true;
                        syncMapEntityConfigMapControl1.Visible = true;
                        syncMapDataMappingControl1.Visible = false;
                        break;
                    }
                case SyncMapEntityConfigMode.DataMapping:
                    {
                        syncSettingsEntitySettingsControl1.Visible = false;
                        syncMapEntityConfigMapControl1.Visible = false;
                        syncMapDataMappingControl1.Visible = true;
                        break;
                    }
            }
        }


        internal void NoneSelected()
        {
            var text = Strings.NoEntitySelected;
            ShowNoneMessage(text);
        }
        internal void NotIncluded(string text)
        {
            // The localized suffix is appended to the entity name, so "Orders" becomes "Orders"
            // followed by Strings.IsNotIncluded.
            var newText = text + Strings.IsNotIncluded;
            ShowNoneMessage(newText);
        }

        /// <summary>
        /// Hides all three child controls regardless of Mode and leaves only the header message;
        /// the next SetEntity call restores visibility through RefreshMode.
        /// </summary>
        void ShowNoneMessage(string text)
        {
            syncSettingsEntitySettingsControl1.Visible = false;
            syncMapEntityConfigMapControl1.Visible = false;
            syncMapDataMappingControl1.Visible = false;
            navigationBarPanel1.Text = text;
        }

        internal void SetEntity(string text)
        {
            // Runs first so that controls hidden by an earlier ShowNoneMessage reappear for the
            // current Mode.
            RefreshMode();
            // The same name is the key into both SyncSettings.Entities and the destination model's
            // MetaObjects.
            var entity = SyncSettings.Entities[text];
            var dtDbObj = SyncSettings.DestinationDataModel.MetaObjects[text];
            syncSettingsEntitySettingsControl1.SetEntity(entity, dtDbObj.PrimaryKeyElements, dtDbObj.Elements);
            syncMapEntityConfigMapControl1.SetEntity(entity);
            // Every child receives the entity, even hidden ones, so a later Mode switch shows
            // current data.
            syncMapDataMappingControl1.SetEntity(entity);
            navigationBarPanel1.Text = Strings.EntitySettingsFor;
        }

        protected override void Init()
        {
            // The entity settings control gets no SyncSettings here; it receives its data only
            // through SetEntity.
            syncMapEntityConfigMapControl1.SyncSettings = SyncSettings;
            syncMapDataMappingControl1.SyncSettings = SyncSettings;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            navigationBarPanel1.Text = Strings.EntitySettings;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.navigationBarPanel1 = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.tableLayoutPanelEntities = new System.Windows.Forms.TableLayoutPanel();
            this.syncMapEntityConfigMapControl1 = new Selmerel.TransferControls.SyncMapEntityConfigMapControl();
            this.syncMapDataMappingControl1 = new Selmerel.TransferControls.SyncMapDataMappingControl();
            this.syncSettingsEntitySettingsControl1 = new Selmerel.TransferControls.SyncMapEntitySettingsControl();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            this.tableLayoutPanelEntities.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.AutoScroll = true;
            this.navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel1.Controls.Add(this.tableLayoutPanelEntities);
            this.navigationBarPanel1.Controls.Add(this.syncMapDataMappingControl1);
            this.navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel1.Name = "navigationBarPanel1";
            this.navigationBarPanel1.Size = new System.Drawing.Size(485, 409);
            this.navigationBarPanel1.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.NavigationBar;
            this.navigationBarPanel1.TabIndex = 33;
            this.navigationBarPanel1.Text = "Entity Settings";
            // 
            // tableLayoutPanelEntities
            // 
            this.tableLayoutPanelEntities.AutoSize = true;
            this.tableLayoutPanelEntities.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelEntities.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanelEntities.ColumnCount = 1;
            this.tableLayoutPanelEntities.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEntities.Controls.Add(this.syncMapEntityConfigMapControl1, 0, 1);
            this.tableLayoutPanelEntities.Controls.Add(this.syncSettingsEntitySettingsControl1, 0, 0);
            this.tableLayoutPanelEntities.Location = new System.Drawing.Point(0, 21);
            this.tableLayoutPanelEntities.Name = "tableLayoutPanelEntities";
            this.tableLayoutPanelEntities.RowCount = 2;
            this.tableLayoutPanelEntities.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEntities.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelEntities.Size = new System.Drawing.Size(334, 322);
            this.tableLayoutPanelEntities.TabIndex = 9;
            // 
            // syncMapEntityConfigMapControl1
            // 
            this.syncMapEntityConfigMapControl1.AllowSkinning = true;
            this.syncMapEntityConfigMapControl1.ApplyControlFormatting = false;
            this.syncMapEntityConfigMapControl1.BackColor = System.Drawing.SystemColors.Window;
            this.syncMapEntityConfigMapControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.syncMapEntityConfigMapControl1.Location = new System.Drawing.Point(3, 226);
            this.syncMapEntityConfigMapControl1.Name = "syncMapEntityConfigMapControl1";
            this.syncMapEntityConfigMapControl1.Size = new System.Drawing.Size(328, 93);
            this.syncMapEntityConfigMapControl1.SyncSettings = null;
            this.syncMapEntityConfigMapControl1.TabIndex = 12;
            // 
            // syncMapDataMappingControl1
            // 
            this.syncMapDataMappingControl1.AllowSkinning = true;
            this.syncMapDataMappingControl1.ApplyControlFormatting = false;
            this.syncMapDataMappingControl1.BackColor = System.Drawing.SystemColors.Window;
            this.syncMapDataMappingControl1.Entity = null;
            this.syncMapDataMappingControl1.Location = new System.Drawing.Point(3, 267);
            this.syncMapDataMappingControl1.Name = "syncMapDataMappingControl1";
            this.syncMapDataMappingControl1.Size = new System.Drawing.Size(471, 180);
            this.syncMapDataMappingControl1.SyncSettings = null;
            this.syncMapDataMappingControl1.TabIndex = 8;
            // 
            // syncSettingsEntitySettingsControl1
            // 
            this.syncSettingsEntitySettingsControl1.AllowSkinning = true;
            this.syncSettingsEntitySettingsControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.syncSettingsEntitySettingsControl1.ApplyControlFormatting = false;
            this.syncSettingsEntitySettingsControl1.AutoSize = true;
            this.syncSettingsEntitySettingsControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.syncSettingsEntitySettingsControl1.BackColor = System.Drawing.SystemColors.Window;
            this.syncSettingsEntitySettingsControl1.Location = new System.Drawing.Point(3, 3);
            this.syncSettingsEntitySettingsControl1.Name = "syncSettingsEntitySettingsControl1";
            this.syncSettingsEntitySettingsControl1.Size = new System.Drawing.Size(328, 217);
            this.syncSettingsEntitySettingsControl1.TabIndex = 13;
            // 
            // SyncMapEntityConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel1);
            this.Name = "SyncMapEntityConfigControl";
            this.Size = new System.Drawing.Size(485, 409);
            this.Controls.SetChildIndex(this.navigationBarPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            this.navigationBarPanel1.PerformLayout();
            this.tableLayoutPanelEntities.ResumeLayout(false);
            this.tableLayoutPanelEntities.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
