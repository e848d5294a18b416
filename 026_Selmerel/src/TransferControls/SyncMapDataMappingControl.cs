/*
 * Hosts the data-mapping editor for one sync entity: a source picker on top, and below it a split
 * view with the fields grid and its toolbar over the map editor for the selected field. SetEntity
 * hands the shared SyncSettings and the entity to the three child controls. Events then pass
 * between them: picking a grid field loads it into the map editor, editing a map refreshes the
 * grid row and the settings browser, and changing the source wipes the entity's destination maps
 * and rebuilds everything. The _Refresh flag keeps the selection and map-change handlers from
 * re-entering while one of them runs.
 */
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class SyncMapDataMappingControl : SyncSettingsControlBase, ISyncEntityOwner
    {
        private System.ComponentModel.IContainer components = null;
        public Selmerel.IDE.SelmerelToolbar ToolBar;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private SyncMapDataMappingGridControl syncMapDataMappingGridControl1;
        private SyncMapDataMappingSourceControl syncMapDataMappingSourceControl1;
        private SyncMapDataMappingFieldMapControl syncMapDataMappingFieldMapControl1;
        public DataModelEntitySync Entity { get; set; }

        /// <summary>
        /// BuildToolbar must follow InitializeComponent, since it fills the ToolBar field that
        /// InitializeComponent creates.
        /// </summary>
        public SyncMapDataMappingControl()
        {
            this.InitializeComponent();
            BuildToolbar();
            this.syncMapDataMappingSourceControl1.OnChanged +=
                this.SyncMapDataMappingSourceControl1_OnChanged;
            this.syncMapDataMappingGridControl1.OnFieldSelectionChanged +=
                this.SyncMapDataMappingGridControl1_OnFieldSelectionChanged;
            this.syncMapDataMappingFieldMapControl1.OnFieldMapChanged +=
                this.SyncMapDataMappingFieldMapControl1_OnFieldMapChanged;
        }

        /// <summary>
        /// Adds the fields-grid commands with this control as their ISyncEntityOwner, registers the
        /// toolbar with the IDE manager and then updates enabled states.
        /// </summary>
        private void BuildToolbar()
        {
            var ideMananger = IdeManager.Instance;
            DataModelSyncMapToolbarBuilder builder = new DataModelSyncMapToolbarBuilder();
            builder.BuildFieldsGridToolBar(ToolBar, this);
            ideMananger.ToolBars.Add(ToolBar);
            RefreshToolbars();
        }

        /// <summary>
        /// Skipped while _Refresh is set, so a map change raised during a field selection does not
        /// loop back into the grid.
        /// </summary>
        private void SyncMapDataMappingFieldMapControl1_OnFieldMapChanged()
        {
            if (_Refresh)
                return;
            _Refresh = true;
            this.syncMapDataMappingGridControl1.RefreshCurrentRow();
            this.LoadSettingsBrowser.ReDrawNodes();
            _Refresh = false;
        }

        /// <summary>
        /// SetEntity runs before FieldsData is assigned so the editor's map controller exists when
        /// the FieldsData setter triggers its refresh; with no Entity the editor keeps its previous
        /// field.
        /// </summary>
        private void SyncMapDataMappingGridControl1_OnFieldSelectionChanged(MappingFieldsData fieldsData)
        {
            if (_Refresh)
                return;
            _Refresh = true;
            if (this.Entity != null)
            {
                this.syncMapDataMappingFieldMapControl1.SetEntity(this.Entity);
                this.syncMapDataMappingFieldMapControl1.FieldsData = fieldsData;
            }
            _Refresh = false;
        }

        /// <summary>
        /// A new source invalidates existing maps, so the entity's destination maps are cleared
        /// before the grid and editor rebuild; nothing happens until SyncSettings is assigned.
        /// </summary>
        private void SyncMapDataMappingSourceControl1_OnChanged()
        {
            if (SyncSettings == null)
                return;
            this.SyncSettings.ClearDestinationEntityMaps(this.Entity?.Name);
            this.syncMapDataMappingGridControl1.RebuildControls();
            this.syncMapDataMappingFieldMapControl1.RefreshMappingControls();
            LoadSettingsBrowser.ReDrawNodes();
            LoadSettingsBrowser.RefreshEnabledDisabled();
            RefreshToolbars();
        }

        /// <summary>
        /// Recomputes enabled states for this control's toolbar and the map editor's toolbar, then
        /// repaints both.
        /// </summary>
        private void RefreshToolbars()
        {
            IdeManager.Instance.RefreshEnabledDisabled(this.ToolBar.CommandLinks);
            IdeManager.Instance.RefreshEnabledDisabled(this.syncMapDataMappingFieldMapControl1.selmerelToolbar1.CommandLinks);
            this.ToolBar.Refresh();
            this.syncMapDataMappingFieldMapControl1.selmerelToolbar1.Refresh();
        }


        /// <summary>
        /// SyncSettings must already be set: the children receive settings before their entity
        /// because the map editor's SetEntity builds its controller from SyncSettings.
        /// </summary>
        internal void SetEntity(DataModelEntitySync entity)
        {
            syncMapDataMappingSourceControl1.SyncSettings = this.SyncSettings;
            this.syncMapDataMappingGridControl1.SyncSettings = this.SyncSettings;
            this.syncMapDataMappingFieldMapControl1.SyncSettings = this.SyncSettings;
            this.Entity = entity;
            syncMapDataMappingSourceControl1.SetEntity(entity);
            syncMapDataMappingGridControl1.SetEntity(entity);
            syncMapDataMappingFieldMapControl1.SetEntity(entity);
            RefreshToolbars();
        }

        /// <summary>
        /// With an entity, drops its source entity, registers it in SyncSettings if absent and
        /// reloads the children; without one, detaches the children from the settings and empties
        /// them.
        /// </summary>
        public void HandleSourceModelUIChanges()
        {

            if (this.Entity != null)
            {
                this.Entity.SourceEntity = null;
                this.SyncSettings.AddEntityIfNotExist(this.Entity);
                syncMapDataMappingSourceControl1.SetEntity(this.Entity);
                syncMapDataMappingGridControl1.SetEntity(this.Entity);
                syncMapDataMappingFieldMapControl1.SetEntity(this.Entity);
                LoadSettingsBrowser.ReDrawNodes();
            }
            else
            {
                syncMapDataMappingSourceControl1.SyncSettings = null;
                this.syncMapDataMappingGridControl1.SyncSettings = null;
                this.syncMapDataMappingFieldMapControl1.SyncSettings = null;
                syncMapDataMappingSourceControl1.SetEntity(null);
                syncMapDataMappingGridControl1.ClearGrid();
                syncMapDataMappingFieldMapControl1.ClearControls();
            }
        }

        /// <summary>
        /// Called through ISyncEntityOwner, for example by the clear-map command after it erases
        /// the maps.
        /// </summary>
        public void RefreshMappingControls()
        {
            syncMapDataMappingGridControl1.RebuildControls();
            syncMapDataMappingFieldMapControl1.RefreshMappingControls();
            LoadSettingsBrowser.ReDrawNodes();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The two SetChildIndex calls put the split container at index 0, so the source picker
        /// docks to the top first and the fill-docked split container takes only the space left
        /// below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.syncMapDataMappingGridControl1 = new Selmerel.TransferControls.SyncMapDataMappingGridControl();
            this.ToolBar = new Selmerel.IDE.SelmerelToolbar();
            this.syncMapDataMappingFieldMapControl1 = new Selmerel.TransferControls.SyncMapDataMappingFieldMapControl();
            this.syncMapDataMappingSourceControl1 = new Selmerel.TransferControls.SyncMapDataMappingSourceControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 55);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel1.Controls.Add(this.syncMapDataMappingGridControl1);
            this.splitContainer1.Panel1.Controls.Add(this.ToolBar);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel2.Controls.Add(this.syncMapDataMappingFieldMapControl1);
            this.splitContainer1.Size = new System.Drawing.Size(792, 356);
            this.splitContainer1.SplitterDistance = 230;
            this.splitContainer1.TabIndex = 2;
            // 
            // syncMapDataMappingGridControl1
            // 
            this.syncMapDataMappingGridControl1.AllowSkinning = true;
            this.syncMapDataMappingGridControl1.ApplyControlFormatting = false;
            this.syncMapDataMappingGridControl1.AutoScroll = true;
            this.syncMapDataMappingGridControl1.BackColor = System.Drawing.SystemColors.Window;
            this.syncMapDataMappingGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.syncMapDataMappingGridControl1.FieldsData = null;
            this.syncMapDataMappingGridControl1.LoadSettingsBrowser = null;
            this.syncMapDataMappingGridControl1.Location = new System.Drawing.Point(0, 23);
            this.syncMapDataMappingGridControl1.Margin = new System.Windows.Forms.Padding(4);
            this.syncMapDataMappingGridControl1.Name = "syncMapDataMappingGridControl1";
            this.syncMapDataMappingGridControl1.Size = new System.Drawing.Size(792, 207);
            this.syncMapDataMappingGridControl1.SyncSettings = null;
            this.syncMapDataMappingGridControl1.TabIndex = 1;
            // 
            // ToolBar
            // 
            this.ToolBar.BackColor = System.Drawing.SystemColors.Window;
            this.ToolBar.Cursor = System.Windows.Forms.Cursors.Default;
            this.ToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.ToolBar.Location = new System.Drawing.Point(0, 0);
            this.ToolBar.Name = "ToolBar";
            this.ToolBar.Size = new System.Drawing.Size(792, 23);
            this.ToolBar.TabIndex = 1;
            this.ToolBar.Text = "toolBar1";
            // 
            // syncMapDataMappingFieldMapControl1
            // 
            this.syncMapDataMappingFieldMapControl1.AllowSkinning = true;
            this.syncMapDataMappingFieldMapControl1.ApplyControlFormatting = false;
            this.syncMapDataMappingFieldMapControl1.AutoScroll = true;
            this.syncMapDataMappingFieldMapControl1.BackColor = System.Drawing.SystemColors.Window;
            this.syncMapDataMappingFieldMapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.syncMapDataMappingFieldMapControl1.FieldsData = null;
            this.syncMapDataMappingFieldMapControl1.LoadSettingsBrowser = null;
            this.syncMapDataMappingFieldMapControl1.Location = new System.Drawing.Point(0, 0);
            this.syncMapDataMappingFieldMapControl1.MapType = Selmerel.Transfer.DataModelMapType.Either;
            this.syncMapDataMappingFieldMapControl1.Margin = new System.Windows.Forms.Padding(4);
            this.syncMapDataMappingFieldMapControl1.Name = "syncMapDataMappingFieldMapControl1";
            this.syncMapDataMappingFieldMapControl1.Size = new System.Drawing.Size(792, 122);
            this.syncMapDataMappingFieldMapControl1.SyncSettings = null;
            this.syncMapDataMappingFieldMapControl1.TabIndex = 0;
            // 
            // syncMapDataMappingSourceControl1
            // 
            this.syncMapDataMappingSourceControl1.AllowSkinning = true;
            this.syncMapDataMappingSourceControl1.ApplyControlFormatting = false;
            this.syncMapDataMappingSourceControl1.AutoScroll = true;
            this.syncMapDataMappingSourceControl1.BackColor = System.Drawing.SystemColors.Window;
            this.syncMapDataMappingSourceControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.syncMapDataMappingSourceControl1.LoadSettingsBrowser = null;
            this.syncMapDataMappingSourceControl1.Location = new System.Drawing.Point(0, 0);
            this.syncMapDataMappingSourceControl1.Margin = new System.Windows.Forms.Padding(4);
            this.syncMapDataMappingSourceControl1.Name = "syncMapDataMappingSourceControl1";
            this.syncMapDataMappingSourceControl1.Size = new System.Drawing.Size(792, 55);
            this.syncMapDataMappingSourceControl1.SyncSettings = null;
            this.syncMapDataMappingSourceControl1.TabIndex = 0;
            // 
            // SyncMapDataMappingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.syncMapDataMappingSourceControl1);
            this.Name = "SyncMapDataMappingControl";
            this.Size = new System.Drawing.Size(792, 411);
            this.Controls.SetChildIndex(this.syncMapDataMappingSourceControl1, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
