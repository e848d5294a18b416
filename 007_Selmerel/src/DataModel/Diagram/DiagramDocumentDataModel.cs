/*
 * Keeps a Go diagram document and a DbDataModel in step in both directions. RefreshDocument
 * rebuilds nodes and links from the model with IsLoading set, so OnChanged passes those edits
 * straight to the base handler. Outside loading, OnChanged turns diagram removals into model
 * removals, offers user-drawn links to RelationshipAdding handlers, and marks the model dirty.
 * Nodes are matched to meta objects by Text. Links are matched to relationships by parent alias
 * plus parent and child object names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Northwoods.Go;

namespace Selmerel.DataModel.Diagram
{
    public class DiagramDocumentDataModel : DiagramDocumentBase
    {
        public DiagramDocumentDataModel()
        {
            this.AllowResize = true;
        }

        /// <summary>
        /// Each node reads this when it is created or refreshed, so a change shows only after the
        /// next refresh.
        /// </summary>
        public bool ShowDataTypes { get; set; } = true;

        public DbDataModel DataModel
        {
            get;
            private set;
        }

        public bool IsLoading
        {
            get;
            set;
        }

        public bool ShowLabels
        {
            get; set;
        }

        public IEnumerable<DataModelObjectNode> DataModelObjects
        {
            get
            {
                foreach (GoObject obj in this)
                    if (obj is DataModelObjectNode)
                        yield return obj as DataModelObjectNode;
            }
        }

        public IEnumerable<DataModelRelationshipLink> DataModelRelationships
        {
            get
            {
                return this.OfType<DataModelRelationshipLink>();
            }
        }

        public void SetDataModel(DbDataModel model, DiagramViewDataModel view)
        {
            this.DataModel = model;
            this.RefreshDocument(view);
        }

        /// <summary>
        /// While loading, every change goes to the base handler without touching the model or the
        /// dirty flag.
        /// </summary>
        protected override void OnChanged(GoChangedEventArgs e)
        {
            if (this.IsLoading)
            {
                base.OnChanged(e);
                return;
            }

            // Hint 903 sends a node or link to the method that deletes its counterpart from the
            // model.
            if (e.Hint == 903)
            {
                if (e.Object is DataModelObjectNode)
                    this.DataModelObjectRemoved(e.Object as DataModelObjectNode);
                else if (e.Object is DataModelRelationshipLink)
                    this.DataModelRelationshipRemoved(e.Object as DataModelRelationshipLink);
            }
            else if (e.Hint == 902)
            {
                // Hint 902 with a relationship link runs the adding check, and that check may
                // remove the link again.
                if (e.Object is DataModelRelationshipLink)
                    this.ProcessRelationshipAdding(e.Object as DataModelRelationshipLink);
            }
            else if (e.Hint == 901 && e.SubHint == 1052)
            {
                if (e.OldValue is DataModelElementNode)
                {
                    // Rows cleared by InitializeErrorNode come from a node with SuspendsUpdates
                    // set and are skipped here. This early return also skips the dirty flag and
                    // the base handler.
                    if (e.GoObject.TopLevelObject.SuspendsUpdates)
                        return;

                    this.DataModelElementRemoved(e.GoObject.TopLevelObject as DataModelObjectNode, e.OldValue as DataModelElementNode);
                }
            }

            // All other changes made outside loading, including ones not handled above, mark the
            // model dirty.
            if (this.DataModel != null)
                this.DataModel.IsDirty = true;

            base.OnChanged(e);
        }

        public void RemoveRelationship(DataModelRelationshipLink relationshipLink)
        {
            this.DefaultLayer.Remove(relationshipLink);
        }

        public void RemoveObject(DataModelObjectNode objectNode)
        {
            this.DefaultLayer.Remove(objectNode);
        }

        public void RemoveElement(DataModelElementNode elementNode)
        {
            this.DefaultLayer.Remove(elementNode);
        }

        private void DataModelRelationshipRemoved(DataModelRelationshipLink relationshipLink)
        {
            // Looks up the relationship object itself, so a link whose relationship is not in the
            // list leaves the model unchanged.
            var index = this.DataModel.Relationships.IndexOf(relationshipLink.Relationship);
            if (index >= 0)
                this.DataModel.Relationships.RemoveAt(index);
        }

        private void DataModelElementRemoved(DataModelObjectNode objectNode, DataModelElementNode elementNode)
        {
            this.DataModel.MetaObjects[objectNode.Meta.Name].Elements.Remove(elementNode.Meta.Name);
        }

        private void DataModelObjectRemoved(DataModelObjectNode objectNode)
        {
            // Matches by node Text, not by the Meta reference. A name that is not in the list is
            // ignored.
            var index = this.DataModel.MetaObjects.IndexOf(objectNode.Text);
            if (index >= 0)
                this.DataModel.MetaObjects.RemoveAt(index);
        }

        /// <summary>
        /// A new undo manager is set and recording is off, so loading leaves nothing to undo.
        /// Objects are refreshed before relationships because each new link finds its end nodes by
        /// name.
        /// </summary>
        public void RefreshDocument(DiagramViewDataModel view)
        {
            this.IsLoading = true;
            this.UndoManager = new GoUndoManager();
            this.SkipsUndoManager = true;

            this.RestoreSizesAndPositions(view);

            this.RefreshObjects(view);
            this.RefreshRelationships();

            this.RestoreSizesAndPositions(view);

            this.SkipsUndoManager = false;
            this.IsLoading = false;
        }

        private void RestoreSizesAndPositions(DiagramViewDataModel view)
        {
            DataModelDiagramPersister persister = new DataModelDiagramPersister();
            persister.RestoreModelInfo(view, this.DataModel);
        }

        public void SaveSizesAndPositions(DiagramViewDataModel view)
        {
            DataModelDiagramPersister persister = new DataModelDiagramPersister();
            persister.SaveModelInfo(view, this.DataModel);
        }

        public void RefreshObjects(DiagramViewDataModel view)
        {
            // Nodes whose names have left the model are removed first, then every model object is
            // added or refreshed.
            this.RemoveObjectsNotInModel();
            AddNewObjects(view);
        }

        private void RefreshObjects()
        {
            foreach (DbMetaObject meta in this.DataModel.MetaObjects)
            {
                var node = (DataModelObjectNode)this.FindNode(meta.Name);
                if (node == null)
                {
                    node = this.AddObject(meta);
                }
                else
                {
                    node.ShowDataTypes = this.ShowDataTypes;
                node.RefreshObject(meta, this);
}
            }
        }

        private void AddNewObjects(DiagramViewDataModel view)
        {
            foreach (DbMetaObject meta in this.DataModel.MetaObjects)
            {
                var node = (DataModelObjectNode)this.FindNode(meta.Name);
                if (node == null)
                {
                    node = this.AddObject(meta);
                }
                else
                {
                    // An existing node gets the current ShowDataTypes before RefreshObject
                    // rebuilds its rows.
                    node.ShowDataTypes = this.ShowDataTypes;
                    node.RefreshObject(meta, this);
                }
            }
        }

        private DataModelObjectNode AddObject(DbMetaObject meta)
        {
            var node = new DataModelObjectNode(meta, this);
            this.Add(node);
            return node;
        }

        private void RemoveObjectsNotInModel()
        {
            // The list is copied first because Remove changes the document while it is being
            // enumerated.
            foreach (var obj in this.DataModelObjects.ToList())
            {
                if (!this.DataModel.MetaObjects.Contains(obj.Text))
                    this.Remove(obj);
            }
        }

        public void RefreshRelationships()
        {
            this.RemoveRelationshipsNotInModel();
            this.AddNewRelationships();
        }

        private void AddNewRelationships()
        {
            // A model relationship with no matching link gets a new link. A matching link is
            // refreshed from its own relationship, not from the model's instance.
            foreach (DbRelationship relationship in this.DataModel.Relationships)
            {
                var relationshipNode = this.GetRelationshipNode(relationship);
                if (relationshipNode == null)
                {
                    this.Add(new DataModelRelationshipLink(this, this.DataModel, relationship));
                }
                else
                    relationshipNode.Refresh();
            }
        }

        private DataModelRelationshipLink GetRelationshipNode(DbRelationship relationship)
        {
            foreach (var obj in this)
                if (obj is DataModelRelationshipLink)
                {
                    var iRelationship = ((DataModelRelationshipLink)obj).Relationship;
                    // Uses the same three-field key as RelationshipExistsInModel. Links without a
                    // relationship never match.
                    if (iRelationship != null
                        && relationship.ParentAlias == iRelationship.ParentAlias
                        && relationship.ParentObjectName == iRelationship.ParentObjectName
                        && relationship.ChildObjectName == iRelationship.ChildObjectName)
                        return obj as DataModelRelationshipLink;
                }

            return null;
        }

        private void RemoveRelationshipsNotInModel()
        {
            foreach (DataModelRelationshipLink link in this.DataModelRelationships.ToList())
            {
                var relationship = link.Relationship;
                // Links whose Relationship is null are never removed here.
                if (relationship != null && !this.RelationshipExistsInModel(relationship))
                    this.Remove(link);
            }
        }

        private bool RelationshipExistsInModel(DbRelationship relationship)
        {
            foreach (DbRelationship modelRelationship in this.DataModel.Relationships)
            {
                if (relationship.ParentAlias == modelRelationship.ParentAlias
                    && relationship.ParentObjectName == modelRelationship.ParentObjectName
                    && relationship.ChildObjectName == modelRelationship.ChildObjectName)
                    return true;
            }

            return false;
        }

        public event EventHandler<RelationshipAddingEventArgs> RelationshipAdding;
        private void ProcessRelationshipAdding(DataModelRelationshipLink link)
        {
            // With no subscriber the new link stays in the diagram without a relationship.
            if (this.RelationshipAdding == null)
                return;

            DbRelationship relationship = this.CreateRelationship(link);
            var args = new RelationshipAddingEventArgs(relationship);
            this.RelationshipAdding(this, args);

            // A handler can set Cancel to delete the drawn link. Otherwise the link takes the new
            // relationship, which also refreshes its label and pen.
            if (args.Cancel)
            {
                this.Remove(link);
                return;
            }

            link.Relationship = relationship;
        }

        public bool CreatesCircularDependency(DbRelationship relationship)
        {
            var verifier = new ModelVerifier();
            return verifier.CreatesCircurlarRelationship(this.DataModel, relationship.ParentObjectName, relationship.ChildObjectName);
        }

        private DbRelationship CreateRelationship(DataModelRelationshipLink relationshipLink)
        {
            // Returns null when either end is not an entity node, and the link then gets a null
            // relationship.
            var from = relationshipLink.FromNode;
            var to = relationshipLink.ToNode;

            if (from is DataModelObjectNode && to is DataModelObjectNode)
                return this.MakeRelationship(from as DataModelObjectNode, to as DataModelObjectNode);

            return null;
        }

        private DbRelationship MakeRelationship(DataModelObjectNode parentNode, DataModelObjectNode childNode)
        {
            var parentObject = this.DataModel.MetaObjects[parentNode.Text];
            var childObject = this.DataModel.MetaObjects[childNode.Text];
            var relationship = new DbRelationship();
            relationship.ParentObjectName = parentObject.Name;
            relationship.ChildObjectName = childObject.Name;
            // New relationships start as optional, so they are drawn dashed.
            relationship.RelationshipType = RelationshipType.HasOptional;

            if (parentObject.PrimaryKeyCount > 0)
            {
                // Each primary key column of the parent whose name also exists in the child
                // becomes a field mapped to itself. For example, a parent key Id and a child
                // column Id give one field Id to Id.
                this.AddRelationshipFields(parentObject, childObject, relationship);
            }

            // Called when no fields could be matched, which includes a parent with no primary key.
            if (relationship.Fields.Count == 0)
                this.ShowRelationshipDialog(relationship);

            return relationship;
        }

        private void ShowRelationshipDialog(DbRelationship relationship)
        {
        }

        private void AddRelationshipFields(DbMetaObject parent, DbMetaObject child, DbRelationship relationship)
        {
            foreach (DbMetaElement element in parent.Elements)
            {
                if (element.IsPrimaryKey)
                {
                    if (child.Elements.Contains(element.Name))
                    {
                        var field = new DbRelationshipField();
                        field.ParentElementName = field.ChildElementName = element.Name;
                        relationship.Fields.Add(field);
                    }
                }
            }
        }
    }
}
