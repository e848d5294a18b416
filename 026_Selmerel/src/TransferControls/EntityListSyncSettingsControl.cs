/*
 * Keeps a collection of DataModelEntitySync objects in step with the names shown by the base
 * EntityListControl, and acts as an ISyncOwner. The caller first sets SyncSettings, then calls
 * SetDocumentActionFilter, which reads SyncSettings.Entities and lists their names. The base
 * control's add, remove and remove-all events change that bound list directly. RaiseChanged lets
 * other code signal a mapping change to OnEntityMappingChanged subscribers.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class EntityListSyncSettingsControl : EntityListControl, ISyncOwner
    {
        private System.ComponentModel.IContainer components;

        public event Action OnEntityMappingChanged;

        public DataModelSyncSetting SyncSettings { get; set; }
        private EntityListControlCollection<DataModelEntitySync> _Collection = new EntityListControlCollection<DataModelEntitySync>();

        public EntityListSyncSettingsControl()
        {
            InitializeComponent();

            AddToolbar();

            OnAddEntity += EntityListControl1_OnAddEntity;
            OnRemoveEntity += EntityListControl1_OnRemoveEntity;
            OnRemoveAllEntities += EntityListControl1_OnRemoveAllEntities;
        }

        public void RaiseChanged()
        {
            // With no subscribers the null-conditional call does nothing.
            OnEntityMappingChanged?.Invoke();
        }
        private void AddToolbar()
        {
        }

        public void RefreshMappingControls()
        {
            // Relists names from the bound collection as it now stands, without reading
            // SyncSettings again.
            FillEntityList(_Collection.Entities.Select(n => n.Name));
        }

        #region --[ Collection methods ]--

        public DataModelEntitySync GetEntitySelected()
        {
            return _Collection.GetEntity(SelectedNode.Text);
        }


        public void SetDocumentActionFilter()
        {
            // This reads SyncSettings, so that property must be set before this call.
            _Collection.Entities = SyncSettings.Entities;
            FillEntityList(_Collection.Entities.Select(n => n.Name));
        }

        private void EntityListControl1_OnAddEntity(string name)
        {
            // A new entity carries only its Name; all other settings keep their defaults.
            DataModelEntitySync entity = new DataModelEntitySync { Name = name };
            _Collection.AddEntity(entity);
        }

        private void EntityListControl1_OnRemoveEntity(string name)
        {
            _Collection.RemoveEntity(name);
        }
        private void EntityListControl1_OnRemoveAllEntities()
        {
            _Collection.RemoveAllEntities();
        }

        #endregion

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
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
