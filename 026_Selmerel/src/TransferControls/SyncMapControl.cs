using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Editor of a load-settings document: the settings' properties, and the entity settings and
    /// data mapping of the entity picked in the load settings browser. Loading settings attaches
    /// it to that browser.
    /// </summary>
    public class SyncMapControl : SyncSettingsControlBase
    {
        private System.ComponentModel.IContainer components = null;
        private TabControl tabControl1;
        private TabPage tabPageProperties;
        private TabPage tabPageEntitySettings;
        private TabPage tabPageDataMapping;
        private SyncMapPropertiesControl syncMapPropertiesControl1;
        private SyncMapEntityConfigControl syncMapEntitySettingsControl1;
        private SyncMapEntityConfigControl syncMapDataMappingControl1;

        public IFileContext FileContext { get; set; }

        public SyncMapControl()
        {
            InitializeComponent();
        }

        protected override void Init()
        {
            syncMapPropertiesControl1.SyncSettings = SyncSettings;
            syncMapEntitySettingsControl1.SyncSettings = SyncSettings;
            syncMapDataMappingControl1.SyncSettings = SyncSettings;
            RefreshBrowserTree();
        }

        /// <summary>
        /// Shows the named destination entity; an entity that the settings do not include is
        /// reported as not included, and no name shows the none message.
        /// </summary>
        public void SetEntity(string entityName)
        {
            if (SyncSettings == null || string.IsNullOrEmpty(entityName))
            {
                ClearControls();
                return;
            }

            if (!SyncSettings.Entities.Contains(entityName))
            {
                syncMapEntitySettingsControl1.NotIncluded(entityName);
                syncMapDataMappingControl1.NotIncluded(entityName);
                return;
            }

            syncMapEntitySettingsControl1.SetEntity(entityName);
            syncMapDataMappingControl1.SetEntity(entityName);
        }

        public void ClearControls()
        {
            syncMapEntitySettingsControl1.NoneSelected();
            syncMapDataMappingControl1.NoneSelected();
        }

        /// <summary>
        /// Attaches this control to the load settings browser, which points its tree at the
        /// destination model of the current settings.
        /// </summary>
        public void RefreshBrowserTree()
        {
            var browser = LoadSettingsBrowser;
            if (browser != null)
            {
                browser.SyncMapControl = this;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageProperties = new System.Windows.Forms.TabPage();
            this.tabPageEntitySettings = new System.Windows.Forms.TabPage();
            this.tabPageDataMapping = new System.Windows.Forms.TabPage();
            this.syncMapPropertiesControl1 = new Selmerel.TransferControls.SyncMapPropertiesControl();
            this.syncMapEntitySettingsControl1 = new Selmerel.TransferControls.SyncMapEntityConfigControl();
            this.syncMapDataMappingControl1 = new Selmerel.TransferControls.SyncMapEntityConfigControl();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageProperties);
            this.tabControl1.Controls.Add(this.tabPageEntitySettings);
            this.tabControl1.Controls.Add(this.tabPageDataMapping);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.TabIndex = 0;
            // 
            // tabPageProperties
            // 
            this.tabPageProperties.Controls.Add(this.syncMapPropertiesControl1);
            this.tabPageProperties.Name = "tabPageProperties";
            this.tabPageProperties.Text = "Properties";
            // 
            // tabPageEntitySettings
            // 
            this.tabPageEntitySettings.Controls.Add(this.syncMapEntitySettingsControl1);
            this.tabPageEntitySettings.Name = "tabPageEntitySettings";
            this.tabPageEntitySettings.Text = "Entity Settings";
            // 
            // tabPageDataMapping
            // 
            this.tabPageDataMapping.Controls.Add(this.syncMapDataMappingControl1);
            this.tabPageDataMapping.Name = "tabPageDataMapping";
            this.tabPageDataMapping.Text = "Data Mapping";
            // 
            // syncMapPropertiesControl1
            // 
            this.syncMapPropertiesControl1.BackColor = System.Drawing.SystemColors.Window;
            this.syncMapPropertiesControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.syncMapPropertiesControl1.Name = "syncMapPropertiesControl1";
            // 
            // syncMapEntitySettingsControl1
            // 
            this.syncMapEntitySettingsControl1.BackColor = System.Drawing.SystemColors.Window;
            this.syncMapEntitySettingsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.syncMapEntitySettingsControl1.Mode = Selmerel.TransferControls.SyncMapEntityConfigMode.Settings;
            this.syncMapEntitySettingsControl1.Name = "syncMapEntitySettingsControl1";
            // 
            // syncMapDataMappingControl1
            // 
            this.syncMapDataMappingControl1.BackColor = System.Drawing.SystemColors.Window;
            this.syncMapDataMappingControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.syncMapDataMappingControl1.Mode = Selmerel.TransferControls.SyncMapEntityConfigMode.DataMapping;
            this.syncMapDataMappingControl1.Name = "syncMapDataMappingControl1";
            // 
            // SyncMapControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "SyncMapControl";
            this.Size = new System.Drawing.Size(694, 481);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
