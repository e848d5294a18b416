/*
 * Keeps a collection of DataModelEntityMap objects in step with the names shown by the base
 * EntityListControl. SetDocument binds a DataModelEntityMapList to the collection and lists its
 * names. The base control's add, remove and remove-all events are forwarded to that collection,
 * and each added name gets a new, otherwise empty map. GetEntitySelected turns the selected node's
 * text back into the matching map by name.
 */
using Selmerel.Transfer;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class EntityListMapControl : EntityListControl
    {
        private System.ComponentModel.IContainer components;
        private EntityListControlCollection<DataModelEntityMap> _Collection = new EntityListControlCollection<DataModelEntityMap>();

        public  EntityListMapControl()
        {
            InitializeComponent();

            OnAddEntity += EntityListControl1_OnAddEntity;
            OnRemoveEntity += EntityListControl1_OnRemoveEntity;
            OnRemoveAllEntities += EntityListControl1_OnRemoveAllEntities;

        }

        

        public DataModelEntityMap GetEntitySelected() 
        {
            // The lookup key is the node's display text, so it works only while node text equals
            // the entity Name given in SetDocument or on add.
            return _Collection.GetEntity(SelectedNode.Text);
        }

        public void SetDocument(DataModelEntityMapList entities)
        {
            // The list is bound before the names are filled, so later add and remove events change
            // this same list.
            _Collection.Entities = entities;
            FillEntityList(_Collection.Entities.Select(n => n.Name));
        }


        #region --[ Collection methods ]--

        private void EntityListControl1_OnAddEntity(string name)
        {
            DataModelEntityMap entity = new DataModelEntityMap();
            entity.Name = name;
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
