/*
 * Edits the map of one destination field of a sync entity. Assigning FieldsData drives a refresh:
 * the map type is read from the field's existing map, and a matching editor (constant, direct
 * source field or expression) is placed in the panel, backed by a MapUiController built from the
 * source and destination meta-object trees and the entity's maps. SetEntity must run with
 * SyncSettings in place for that controller to exist. Edits in the inner editor are passed outward
 * through OnFieldMapChanged.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using TableInfo = Selmerel.Core.TableInfo;

namespace Selmerel.TransferControls
{
    public class SyncMapDataMappingFieldMapControl : SyncSettingsControlBase, IMapDataModelMapTypeOwner
    {
        /// <summary>
        /// Read by RefreshMapControl to choose the editor; RefreshMapTypeControl sets it from the
        /// field's existing map.
        /// </summary>
        public DataModelMapType MapType { get; set; }

        public DataModelEntitySync Entity;

        public event Action OnFieldMapChanged;

        private MappingFieldsData _FieldsData;

        public MappingFieldsData FieldsData
        {
            get => _FieldsData;
            // Assigning the same instance again is ignored; a new instance refreshes the panel,
            // though a null one makes RefreshControls return early and leaves the panel as it was.
            set
            {
                if (ReferenceEquals((_FieldsData), value))
                    return;
                _FieldsData = value;
                RefreshControls();
            }
        }

        /// <summary>
        /// The editor currently shown; its OnChanged handler is detached before the panel is
        /// rebuilt.
        /// </summary>
        private MappingFieldMapControlBase _FieldMapControl;

        private System.ComponentModel.IContainer components = null;
        private Panel panelFieldMapControl;
        public SelmerelToolbar selmerelToolbar1;
        /// <summary>
        /// Creates, finds and removes maps for the current entity; null when
        /// CreateMapUiController's checks fail, and then no new map is created.
        /// </summary>
        private MapUiController _UiController;
        protected SelmerelNavigationBarPanel navigationBarPanel1;
        private Label labelInfo;

        public SyncMapDataMappingFieldMapControl()
        {
            this.InitializeComponent();
            BuildToolbar();
        }

        private void BuildToolbar()
        {
            var ideMananger = IdeManager.Instance;
            DataModelMappingToolbarBuilder builder = new DataModelMappingToolbarBuilder();
            builder.BuildFieldsMapToolbar(this.selmerelToolbar1, this);
            ideMananger.ToolBars.Add(this.selmerelToolbar1);
        }

        public void SetEntity(DataModelEntitySync entity)
        {
            this.Entity = entity;
            CreateMapUiController();
        }

        /// <summary>
        /// The controller is built only when a source model exists, the entity has a source entity,
        /// and a destination table's ActionName contains the entity name, so entity Order would
        /// match an ActionName such as InsertOrder.
        /// </summary>
        private void CreateMapUiController()
        {
            try
            {
                if (SyncSettings?.SourceDataModel != null)
                {
                    if (Entity?.SourceEntity != null)
                    {
                        if (!(SyncSettings?.DestinationDataModel?.TableInfos?.Any(
                            i => i.ActionName.Contains(this.Entity.Name)) == false))
                        {
                            _UiController = new MapUiController(
                                SyncSettings.SourceDataModel.GetMetaObjectTree(Entity.SourceEntity),
                                SyncSettings.DestinationDataModel.GetMetaObjectTree(Entity.Name),
                                Entity.Maps);
                            return;
                        }
                    }
                }
                // Any failed check drops the controller and resets the editor to Either.
                _UiController = null;
                ClearControls();
            }
            catch (DbModelException)
            {
            }
            catch (DbProviderException)
            {
            }
            catch (Exception e)
            {
                // Model and provider errors are swallowed and leave the previous controller in
                // place; any other error is shown to the user.
                WindowsControls.InfoBox.ShowError(e);
            }
        }


        /// <summary>
        /// Rebuilds the controller and the editor, keeping _Refresh raised for the duration.
        /// </summary>
        public void RefreshMappingControls()
        {
            _Refresh = true;
            CreateMapUiController();
            this.RefreshMapControl();
            _Refresh = false;
        }

        private void RefreshMapString()
        {
        }

        /// <summary>
        /// No field or no existing map gives Either; otherwise the type is derived from the map's
        /// Source.
        /// </summary>
        private void RefreshMapTypeControl()
        {
            if (FieldsData == null || !FieldsData.HasFieldMap)
            {
                MapType = DataModelMapType.Either;
                return;
            }

            _Refresh = true;
            this.MapType = GetMapType(FieldsData.FieldMap.Source);
            _Refresh = false;
        }

        /// <summary>
        /// Detaching first keeps an old editor from raising events after it leaves the panel.
        /// </summary>
        public void RefreshMapControl()
        {
            if (_FieldMapControl != null)
            {
                this._FieldMapControl.OnChanged -= this._FieldMapControl_OnChanged;
            }

            this.panelFieldMapControl?.Controls?.Clear();
            // A missing source entity, settings or field leaves the panel empty.
            if (Entity?.SourceEntity == null || this.SyncSettings == null)
                return;
            if (FieldsData == null)
                return;
            // Read-only fields get only the info label instead of an editor.
            if (!FieldsData.CanWrite)
            {
                this.panelFieldMapControl?.Controls?.Add(this.labelInfo);
                this.labelInfo.Text = Localization.Localizable.Strings.WriteDisabled;
                return;
            }

            _FieldMapControl = null;
            switch (MapType)
            {
                case DataModelMapType.Constant:
                    _FieldMapControl = new MappingFieldMapConstantControl();
                    break;
                case DataModelMapType.Direct:
                    // The direct editor offers the fields of the source entity's meta object to
                    // pick from.
                    _FieldMapControl = new MappingFieldMapDirectControl
                    {
                        SourceEntity = Entity.SourceEntity, Fields = this.SyncSettings?.SourceDataModel
                            ?.MetaObjects[Entity.SourceEntity]?.Elements?.Cast<IMetaElement>()
                    };
                    break;
                case DataModelMapType.Expression:
                    _FieldMapControl = new MappingFieldMapExpressionControl();
                    break;
                // Either means unmapped: any existing map is removed and the change is reported so
                // the grid row updates. Without a controller the map is left as it is.
                case DataModelMapType.Either:
                    if (_UiController == null)
                        break;
                    if (FieldsData.FieldMap != null)
                        _UiController?.RemoveMap(this.FieldsData.FieldMap);
                    FieldsData.FieldMap = null;
                    RefreshMapString();
                    OnFieldMapChanged?.Invoke();
                    break;
            }

            // An existing map is reused only when its type matches MapType: a field mapped as
            // Constant with MapType switched to Expression gets a new Expression UI object over
            // the same map. A field with no map first gets one from the controller.
            if (_FieldMapControl != null)
            {
                IMapUiObject uiObject = null;
                if (FieldsData.HasFieldMap)
                {
                    if (GetMapType(FieldsData.FieldMap?.Source) == this.MapType)
                        uiObject = _UiController?.GetMapUiObject(FieldsData.FieldMap, FieldsData.DataType);
                }
                else
                {
                    FieldsData.FieldMap = _UiController?.CreateMap(this.Entity.Name, FieldsData.Name);
                }

                if (uiObject == null)
                    uiObject = _UiController?.CreateMapUiObject(FieldsData.FieldMap, MapType, FieldsData.DataType);
                _FieldMapControl.UiMapObject = uiObject;
                
                _FieldMapControl.OnChanged += this._FieldMapControl_OnChanged;
                panelFieldMapControl.Controls.Add(this._FieldMapControl);
            }
        }

        /// <summary>
        /// Falls back to Expression when there is no controller or the source cannot be classified.
        /// </summary>
        private DataModelMapType GetMapType(string source)
        {
            try
            {
                return _UiController?.GetMapType(source) ?? DataModelMapType.Expression;
            }
            catch (Exception)
            {
                return DataModelMapType.Expression;
            }
        }

        /// <summary>
        /// Forwards edits made in the inner editor to OnFieldMapChanged listeners, only once an
        /// entity is set.
        /// </summary>
        private void _FieldMapControl_OnChanged()
        {
            _Refresh = true;
            if (this.Entity != null)
            {
                this.OnFieldMapChanged?.Invoke();
                RefreshMapString();
            }
            _Refresh = false;
        }

        /// <summary>
        /// Clears the field name from the header and switches to Either; when a controller,
        /// settings and field are all present, that also removes the current field's map.
        /// </summary>
        public void ClearControls()
        {
            this.navigationBarPanel1.Text = Localization.Localizable.Strings.EditingMapForField;
            MapType = DataModelMapType.Either;
            RefreshMapControl();
        }

        /// <summary>
        /// The type must be read from the field before RefreshMapControl builds the editor from it.
        /// </summary>
        protected override void RefreshControls()
        {
            if (this.Entity == null)
                return;
            if (FieldsData == null)
                return;
            this.navigationBarPanel1.Text = Localization.Localizable.Strings.EditingMapForField + FieldsData.Name;
            RefreshMapString();
            RefreshMapTypeControl();
            RefreshMapControl();
            IdeManager.Instance.RefreshEnabledDisabled(this.selmerelToolbar1.CommandLinks);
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
            this.panelFieldMapControl = new System.Windows.Forms.Panel();
            this.selmerelToolbar1 = new Selmerel.IDE.SelmerelToolbar();
            this.navigationBarPanel1 = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.labelInfo = new System.Windows.Forms.Label();
            this.panelFieldMapControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFieldMapControl
            // 
            this.panelFieldMapControl.BackColor = System.Drawing.SystemColors.Window;
            this.panelFieldMapControl.Controls.Add(this.labelInfo);
            this.panelFieldMapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFieldMapControl.Location = new System.Drawing.Point(0, 41);
            this.panelFieldMapControl.Name = "panelFieldMapControl";
            this.panelFieldMapControl.Size = new System.Drawing.Size(486, 231);
            this.panelFieldMapControl.TabIndex = 7;
            // 
            // selmerelToolbar1
            // 
            this.selmerelToolbar1.BackColor = System.Drawing.SystemColors.Window;
            this.selmerelToolbar1.Cursor = System.Windows.Forms.Cursors.Default;
            this.selmerelToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar1.Location = new System.Drawing.Point(0, 18);
            this.selmerelToolbar1.Name = "selmerelToolbar1";
            this.selmerelToolbar1.Size = new System.Drawing.Size(486, 23);
            this.selmerelToolbar1.TabIndex = 0;
            this.selmerelToolbar1.Text = "toolBar1";
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel1.Controls.Add(this.panelFieldMapControl);
            this.navigationBarPanel1.Controls.Add(this.selmerelToolbar1);
            this.navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel1.Name = "navigationBarPanel1";
            this.navigationBarPanel1.Size = new System.Drawing.Size(486, 272);
            this.navigationBarPanel1.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Flat;
            this.navigationBarPanel1.TabIndex = 4;
            this.navigationBarPanel1.Text = "Edit Map";
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.BackColor = System.Drawing.SystemColors.Window;
            this.labelInfo.Location = new System.Drawing.Point(8, 6);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(47, 13);
            this.labelInfo.TabIndex = 0;
            this.labelInfo.Text = "labelInfo";
            this.labelInfo.Visible = false;
            // 
            // SyncMapDataMappingFieldMapControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel1);
            this.Name = "SyncMapDataMappingFieldMapControl";
            this.Size = new System.Drawing.Size(486, 272);
            this.panelFieldMapControl.ResumeLayout(false);
            this.panelFieldMapControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
