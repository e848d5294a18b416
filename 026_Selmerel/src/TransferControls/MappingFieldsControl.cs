/*
 * Pairs a grid of fields with the single-field map editor. Selecting an entity in the grid sets
 * Entity both here and on the editor. Selecting a field passes its data to the editor's
 * FieldsData. Changes in the editor refresh the grid's current row. The shared _Refresh flag makes
 * each handler return while another update is running, so changes triggered inside one handler are
 * not fed back. Init gives Map to both children, and the editor needs Map before Entity to build
 * its controller.
 */
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public partial class MappingFieldsControl : MappingControlBase, IMapEntityOwner
    {
        /// <summary>
        /// Holds the last field data received from the grid.
        /// </summary>
        private MappingFieldsData _CurrentFieldsData;

        public DataModelEntityMap Entity { get; set; }

        /// <summary>
        /// Null or empty values are ignored, so the grid keeps its previous selection.
        /// </summary>
        public string EntitySelected
        {
            get
            {
                return mappingFieldsGridControl1.EntitySelected;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                mappingFieldsGridControl1.EntitySelected = value;
            }
        }

        public MappingFieldsControl()
        { 
            InitializeComponent();
            BuildToolbar();

            mappingFieldsGridControl1.OnEntitySelectionChanged += MappingFieldsGridControl1_OnEntitySelectionChanged;
            mappingFieldsGridControl1.OnFieldSelectionChanged += MappingFieldsGridControl1_OnFieldSelectionChanged;
            mappingFieldEditMapControl1.OnFieldMapChanged += MappingFieldEditMapControl1_OnFieldMapChanged;
        }

        public void RefreshMappingControls()
        {
            mappingFieldsGridControl1.RefreshMappingControls();
        }

        private void BuildToolbar()
        {
            var ide = IdeManager.Instance;
            var builder = new DataModelMappingToolbarBuilder();
            // This control is passed as the IMapEntityOwner, and the toolbar is registered in the
            // IDE's ToolBars collection.
            builder.BuildFieldsGridToolBar(ToolBar, this);
            ide.ToolBars.Add(ToolBar);
        }

        void MappingFieldEditMapControl1_OnFieldMapChanged()
        {
            // Skipped while a refresh is running, so only edits made by the user update the grid
            // row.
            if (_Refresh)
                return;
            _Refresh = true;
            mappingFieldsGridControl1.RefreshCurrentRow();
            _Refresh = false;
        }

        void MappingFieldsGridControl1_OnFieldSelectionChanged(MappingFieldsData fieldsData)
        {
            if (_Refresh)
                return;
            _Refresh = true;
            _CurrentFieldsData = fieldsData;
            mappingFieldEditMapControl1.FieldsData = fieldsData;
            _Refresh = false;
        }

        /// <summary>
        /// Entity is assigned on the editor as well, which rebuilds its controller from Map.
        /// </summary>
        void MappingFieldsGridControl1_OnEntitySelectionChanged(DataModelEntityMap entity)
        {
            if (_Refresh)
                return;
            _Refresh = true;

            Entity = entity;
            mappingFieldEditMapControl1.Entity = entity;

            _Refresh = false;
        }

        protected override void Init()
        {
            mappingFieldsGridControl1.Map = Map;
            mappingFieldEditMapControl1.Map = Map;
        }


        /// <summary>
        /// Runs only once an entity is set. Any selection events the grid raises during its refresh
        /// are dropped by the handlers above, because _Refresh is set. The grid's Entity is then
        /// copied to the editor, which rebuilds its controller.
        /// </summary>
        protected override void RefreshControls()
        {
            _Refresh = true;

            if (Entity != null)
            {
                mappingFieldsGridControl1.RefreshMappingControls();

                mappingFieldEditMapControl1.Entity = mappingFieldsGridControl1.Entity;

            }
            _Refresh = false;

        }

        /// <summary>
        /// Switches between stacked (Horizontal) and side-by-side (Vertical) panes without changing
        /// SplitterDistance.
        /// </summary>
        public void ToggleSplitContainerOrientation()
        {
            if (splitContainer1.Orientation == Orientation.Horizontal)
                splitContainer1.Orientation = Orientation.Vertical;
            else
                splitContainer1.Orientation = Orientation.Horizontal;
        }

        public bool IsSplitContainerHorizontal
        {
            get
            {
                return splitContainer1.Orientation == Orientation.Horizontal;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            navigationBarPanel.Text = Localizable.Controls.DataFieldMappingforDestinationEntities;
        }
    }
}
