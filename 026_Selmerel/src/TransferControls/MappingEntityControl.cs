/*
 * Puts a destination-entity list beside an entity map editor and merges their change notifications
 * into one OnChanged event. Adding, removing or clearing entities in the list, and any change in
 * the map editor, raise OnChanged. A checked-index change in the list does not raise it. That
 * change refreshes the view instead, passing the selected node's text to the editor and to
 * EntitySelected. Init reads Map.EntityMaps, so Map must be set before Init runs.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public partial class MappingEntityControl : MappingControlBase
    {
        public event Action OnChanged;
        public string EntitySelected { get; set; }

        public MappingEntityControl()
        {
            InitializeComponent();
            entityListControl1.OnIndexCheckedChanged += EntityListControl1_OnIndexCheckedChanged;
            entityListControl1.OnAddEntity += EntityListControl1_OnAddEntity;
            entityListControl1.OnRemoveEntity += EntityListControl1_OnRemoveEntity;
            entityListControl1.OnRemoveAllEntities += EntityListControl1_OnRemoveAllEntities;
            dataModelEntityMapControl1.OnChanged += DataModelEntityMapControl1_OnChanged;
        }

        void DataModelEntityMapControl1_OnChanged()
        {
            RaiseChanged();
        }

        void EntityListControl1_OnRemoveAllEntities()
        {
            RaiseChanged();
        }

        void EntityListControl1_OnRemoveEntity(string name)
        {
            RaiseChanged();
        }

        void EntityListControl1_OnAddEntity(string name)
        {
            RaiseChanged();
        }

        /// <summary>
        /// With no subscribers, this does nothing.
        /// </summary>
        private void RaiseChanged()
        {
            if (OnChanged != null)
            {
                OnChanged();
            }
        }

        private void EntityListControl1_OnIndexCheckedChanged()
        {
            RefreshControls();
        }

        /// <summary>
        /// The list gets the map's entity maps, and the editor gets the whole map so it can look
        /// entities up by name.
        /// </summary>
        protected override void Init()
        {
            entityListControl1.SetDocument(Map.EntityMaps);
            dataModelEntityMapControl1.Map = Map;
        }

        /// <summary>
        /// _Refresh stays set while the editor is pointed at the new entity. With no selected node,
        /// both the editor and EntitySelected keep their previous values.
        /// </summary>
        protected override void RefreshControls()
        {
            _Refresh = true;
            if (entityListControl1.SelectedNode != null)
            {
                dataModelEntityMapControl1.SetEntityName(entityListControl1.SelectedNode.Text);
                EntitySelected = entityListControl1.SelectedNode.Text;
            }
            _Refresh = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            navigationBarPanel.Text = Localizable.Controls.DestinationEntityMappingandConfiguration;
        }

    }
}
