/*
 * Edits the map of one field within one entity map. Setting Entity builds a MapUiController from
 * the source and target meta-object trees, and FieldsData chooses the field. MapType then decides
 * which editor control fills the panel. Setting a new FieldsData runs RefreshControls, which reads
 * MapType from the field's existing map and then rebuilds the editor. Changes made in the editor
 * are passed on through OnFieldMapChanged. The controller is rebuilt on every Entity assignment,
 * and it stays null if building the trees fails.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public partial class MappingFieldEditMapControl : MappingControlBase, IMapDataModelMapTypeOwner
    {
        private DataModelEntityMap _Entity;
        private MappingFieldsData _FieldsData;
        private MappingFieldMapControlBase _FieldMapControl;
        private MapUiController _UiController;
        /// <summary>
        /// RefreshMapControl reads this value to choose the editor. RefreshMapTypeControl
        /// overwrites it from the field's current map.
        /// </summary>
        public DataModelMapType MapType { get; set; }

        public DataModelEntityMap Entity
        {
            get { return _Entity; }
            set
            {
                _Entity = value;
                CreateMapUiController();
            }
        }

        public MappingFieldsData FieldsData
        {
            get { return _FieldsData; }
            set
            {
                // Assigning the same instance again does nothing, so it does not rebuild the
                // editor. Call RefreshField to force a rebuild.
                if (_FieldsData != value)
                {
                    _FieldsData = value;
                    RefreshControls();
                }
            }
        }
        
        public event Action OnFieldMapChanged; 

        public MappingFieldEditMapControl()
        {      
            InitializeComponent();
            BuildToolbar();
        }

        private void BuildToolbar()
        {
            var ide = IdeManager.Instance;
            var builder = new DataModelMappingToolbarBuilder();
            // The builder receives this control, which implements IMapDataModelMapTypeOwner
            // through MapType. The toolbar is also registered in the IDE's ToolBars collection.
            builder.BuildFieldsMapToolbar(selmerelToolbar1, this);
            ide.ToolBars.Add(selmerelToolbar1);
        }

        public void RefreshField()
        {
            RefreshControls();
        }

        /// <summary>
        /// Does nothing while Map is unset, so setting Entity before Map leaves the controller null
        /// and later refreshes show no map editor.
        /// </summary>
        private void CreateMapUiController()
        {
            if (Map==null)
                return;

            // Any failure building the trees clears the controller, so no map editor is shown
            // for that entity.
            try
            {
                _UiController = new MapUiController(Map.SourceDataModel.GetMetaObjectTree(Entity.SourceEntity),
                                                    Map.TargetDataModel.GetMetaObjectTree(Entity.Name),
                                                    Entity.Maps);
            }
            catch (Exception exc)
            {
                _UiController = null;
            }
        }

        /// <summary>
        /// Unlike RefreshControls, this keeps the current MapType instead of reading it from the
        /// field map, so an editor for a newly chosen type can be built.
        /// </summary>
        public void RefreshMappingControls()
        {
            _Refresh = true;
            
            RefreshMapControl();
            _Refresh = false;
        }

        private void EnumComboBoxMapType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refresh)
                return;
            if (Entity==null)
                return;
            if (FieldsData==null)
                return;

            _Refresh = true;
            RefreshMapControl();
            _Refresh = false;
        }

        private void RefreshMapString()
        {
        }

       

  

        private void RefreshMapTypeControl()
        {
            // A missing field, or a field with no map, gives None.
            if (FieldsData == null || !FieldsData.HasFieldMap)
            {
                MapType = DataModelMapType.None;
                return;
            }
       
            _Refresh = true;

            MapType = GetMapType(FieldsData.FieldMap.Source);

            _Refresh = false;
        }

        private void RefreshMapControl()
        {
            // The old editor is unsubscribed before it is dropped, so its later events no longer
            // reach this control.
            if (_FieldMapControl != null)
            {
                _FieldMapControl.OnChanged -= _FieldMapControl_OnChanged;
            }


            // The panel is emptied even when the guards below return, so a missing entity, source
            // entity, field or controller leaves no stale editor shown.
            panelFieldMapControl.Controls.Clear();
            if (Entity == null)
                return;
            if (Entity.SourceEntity == null)
                return;
            if (FieldsData == null)
                return;
            if (_UiController == null)
                return;

            // Reset here so that the None case leaves the field null and no editor is added.
            _FieldMapControl = null;
            switch (MapType)
            {
                case DataModelMapType.Constant:
                    _FieldMapControl = new MappingFieldMapConstantControl();
                    break;
                case DataModelMapType.Direct:
                    // The Direct editor gets the source entity name and the element list of the
                    // source meta-object.
                    _FieldMapControl = new MappingFieldMapDirectControl
                                           {
                                               SourceEntity = Entity.SourceEntity,
                                               Fields = Map.SourceDataModel.MetaObjects[Entity.SourceEntity].Elements
                                           };
                    break;
                case DataModelMapType.Expression:
                    _FieldMapControl = new MappingFieldMapExpressionControl();
                    break;
                // None deletes the field's map from the controller and clears FieldsData.FieldMap.
                // It then notifies listeners, and no editor is shown.
                case DataModelMapType.None:
                    _UiController.RemoveMap(FieldsData.FieldMap);
                    FieldsData.FieldMap = null;
                    RefreshMapString();
                    if (OnFieldMapChanged != null)
                    {
                        OnFieldMapChanged();
                    }
                    break;
            }

            if (_FieldMapControl != null)
            {
                IMapUiObject uiObject = null;

                // An existing map is reused only when its source parses to the selected MapType.
                // For example, if a field is mapped as Constant and Direct is selected, a new UI
                // object of type Direct is created over the same FieldMap. If the field has no
                // map, one is first created from the entity name and field name.
                if (FieldsData.HasFieldMap)
                {

                    if (GetMapType(FieldsData.FieldMap.Source) == MapType)
                    {
                        uiObject = _UiController.GetMapUiObject(FieldsData.FieldMap, FieldsData.DataType);
                    }
                }
                else
                {
                    FieldsData.FieldMap = _UiController.CreateMap(Entity.Name, FieldsData.Name);

                }
    
                if (uiObject == null)
                {
                    uiObject = _UiController.CreateMapUiObject(FieldsData.FieldMap, MapType, FieldsData.DataType);
                }

                _FieldMapControl.UiMapObject = uiObject;
                _FieldMapControl.OnChanged += _FieldMapControl_OnChanged;
                panelFieldMapControl.Controls.Add(_FieldMapControl);
            }
        }

        /// <summary>
        /// Any exception during parsing, including a null _UiController, yields Expression. So
        /// source text that cannot be recognised opens the expression editor.
        /// </summary>
        private DataModelMapType GetMapType(string source)
        {
            try
            {
                return _UiController.GetMapType(source);
            }
            catch (Exception e)
            {
                return DataModelMapType.Expression;
            }
        }

        /// <summary>
        /// The change is forwarded only while an entity is set.
        /// </summary>
        private void _FieldMapControl_OnChanged()
        {
            _Refresh = true;
            if (Entity != null)
            {
                if (OnFieldMapChanged != null)
                {
                    OnFieldMapChanged();
                }
                RefreshMapString();
            }
            _Refresh = false;
        }

        /// <summary>
        /// Both Entity and FieldsData are required. The title is the localized prefix followed
        /// directly by the field name. MapType must be set before RefreshMapControl runs, because
        /// the editor is chosen from it.
        /// </summary>
        protected override void RefreshControls()
        {
            if (Entity == null)
                return;
            if (FieldsData == null)
                return;

            navigationBarPanel1.Text = Localizable.Strings.EditingMapForField + FieldsData.Name;
            RefreshMapString();

            RefreshMapTypeControl();

            RefreshMapControl();
        }
   }
}
