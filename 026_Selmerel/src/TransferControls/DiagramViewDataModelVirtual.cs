/*
 * Diagram view for the virtual data model: it creates its own document type, limits the entity
 * types it accepts, and opens relationships in FormRelationshipFieldEditorVirtual. Confirmed
 * relationships are written to DataModel.FlowDocument and reported to observers through a
 * transaction. Drop overrides let the base class create the action and then build its ADM layout.
 * Most cache methods forward to the FlowDocument using the item's name, which is how commands such
 * as the schedule command reach it. Cache editing swaps the item's ActionTemplateName to
 * "VmdlEntityCache", keeps the old name in a field, and restores it after the editor returns or
 * when it closes.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.Go;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class DiagramViewDataModelVirtual : DiagramViewDataModelBase
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the template name an item had before
        /// StoreOriginalTemplateNameAndAssignForCacheEditing replaced it; it starts as string.Empty
        /// until the first store.
        /// </summary>
        string _currentlyEditingTemplateName = string.Empty;
        public DiagramViewDataModelVirtual()
        {
            InitializeComponent();
            // Swaps the default GoToolDragging for a FlowDraggingTool bound to this view.
            base.ReplaceMouseTool(typeof(GoToolDragging), new FlowDraggingTool(this));
        }

        protected override void AssignDocument()
        {
            Document = new DiagramDocumentDataModelVirtual();
            EntityTypesAllowed = new DataModelEntityType[] { DataModelEntityType.AggregateSourceEntity, DataModelEntityType.AggregateEntity, DataModelEntityType.Hierarchy, DataModelEntityType.AggregateDestinationEntity };
        }

        /// <summary>
        /// Cast with as, so this is null if Document is of another type, and every member below
        /// that uses it would then throw.
        /// </summary>
        internal DiagramDocumentDataModelVirtual DataModel => (Document as DiagramDocumentDataModelVirtual);


        protected override void OnRelationshipLinkCreated(IGoLink goLink)
        {
            // While suspended, no relationship is built for a new link.
            if (_Suspend) return;

            IFlowNode fromNode = (IFlowNode)goLink.FromNode.GoObject.TopLevelObject;
            IFlowNode toNode = (IFlowNode)goLink.ToNode.GoObject.TopLevelObject;

            // Containment link mode gives a Lookup relationship and every other mode gives a Join;
            // cardinality is always OneToMany.
            var m_relationshipType = LinkModeDefault == LinkMode.Containment ? RelationshipType.Lookup : RelationshipType.Join;

            FlowDocumentItemRelationship relationship = new FlowDocumentItemRelationship
            {
                ParentActionName = fromNode.Item.Name,
                ParentAlias = fromNode.Item.Name,
                ChildActionName = toNode.Item.Name,
                ChildAlias = DataModelHelper.GetChildAlias(fromNode.Item.Name, toNode.Item.Name),
                RelationshipType = m_relationshipType,
                Cardinality = RelationshipCardinality.OneToMany,
            };

            // Both layouts come from cache info. If either entity lacks cache info or a layout,
            // the editor opens with no pre-filled element.
            var toLayout = DataModel.FlowDocument.GetCacheInfo(toNode.Item.Name)?.VirtualModelLayout;
            var fromLayout = DataModel.FlowDocument.GetCacheInfo(fromNode.Item.Name)?.VirtualModelLayout;

            if (fromLayout != null && toLayout != null)
            {

                // Parent fields are ordered with primary keys first, and the loop stops at the
                // first one whose name exists in the child layout, so at most one element is
                // pre-filled. Example: parent fields Name and Id (key), both present in the child,
                // pick Id.
                var filteredFields = fromLayout.Fields.ToArray().ToList().OrderByDescending(o => o.IsPrimaryKey);

                foreach (var field in filteredFields)
                {
                    if (toLayout.Fields.Contains(field.Name))
                    {
                        string parentElement = field.Name;
                        string childElement = toLayout.Fields[parentElement, false]?.Name;

                        relationship.Elements.Add(new FlowDocumentRelationshipElement
                        {
                            ChildElement = childElement,
                            ParentElement = parentElement,
                            ChildDbColumnName = (toLayout.Fields[parentElement, false] as DbLayoutField)?.ColumnName,
                            ParentDbColumnName = (field as DbLayoutField)?.ColumnName
                        });
                        break;
                    }
                }
            }

            // The alias is recomputed from the data model and the matched fields, replacing the
            // entity name set above.
            relationship.ParentAlias = DataModelHelper.GetParentAlias(DataModel.FlowDocument.DbDataModel, fromNode.Item.Name , GetRelationshipFields(relationship.Elements));

            var editor = new FormRelationshipFieldEditorVirtual(DataModel.FlowDocument, relationship) { StartPosition = FormStartPosition.CenterParent };
            // On cancel nothing is added to Relationships; the diagram is only redrawn.
            if (editor.ShowDialog(this) != DialogResult.OK)
            {
                DiagramDocument.RefreshDiagram();
                return;
            }
            // The collection receives editor.Relationship, while the transaction below records the
            // local relationship instance.
            DataModel.FlowDocument.Relationships.Add(editor.Relationship);

            var transaction = new FlowDocumentTransaction { Description = "Cretead " + relationship.ParentAlias };

            transaction.Items.Add(relationship, TransactionActionType.Add);

            base.FlowDocument.NotifyObservers(transaction);

            DiagramDocument.RefreshDiagram();
        }

        protected override void OpenRelationshipEditor(FlowDocumentItemRelationship relationship)
        {
            // Follows the same path as link creation: on OK the editor's relationship is added to
            // the collection and an Add transaction is sent.
            var editor = new FormRelationshipFieldEditorVirtual(DataModel.FlowDocument, relationship) { StartPosition = FormStartPosition.CenterParent };
            if (editor.ShowDialog(this) != DialogResult.OK)
            {
                DiagramDocument.RefreshDiagram();
                return;
            }

            DataModel.FlowDocument.Relationships.Add(editor.Relationship);

            var transaction = new FlowDocumentTransaction { Description = "Cretead " + relationship.ParentAlias }; ;

            transaction.Items.Add(relationship, TransactionActionType.Add);

            base.FlowDocument.NotifyObservers(transaction);

            DiagramDocument.RefreshDiagram();
        }

        protected override void ProcessTableInfoDragDrop(DragEventArgs e)
        {
            try
            {
                // Only drags carrying a DatabaseTableInfoList are handled here; any other data is
                // ignored.
                if (e.Data.GetDataPresent(typeof(DatabaseTableInfoList).FullName, false))
                {
                    DatabaseTableInfoList list = (DatabaseTableInfoList)e.Data.GetData(typeof(DatabaseTableInfoList).FullName);

                    // Tables from a virtual database provider are rejected with an error before
                    // the base handler runs.
                    if (list.DbInfo.DataProvider == DataProviderType.VirtualDbProvider)
                    {
                        InfoBox.ShowError(Localizable.Messages.CannotAddAVirtualDatabaseTableToAVirtualModel.Text);
                        return;
                    }
                    // The base handler runs first, then each table gets a view entry in the view
                    // named after this control.
                    base.ProcessTableInfoDragDropBase(e);

                    foreach (TableInfo tableInfo in list)
                    {
                        // Stop if the view is missing or already holds an action with the same name
                        if (DataModel.FlowDocument.Views == null || !DataModel.FlowDocument.Views.Contains(Name) || DataModel.FlowDocument.Views[this.Name].Actions.Contains(tableInfo.Name))
                        {
                            // This return ends the whole loop, so the tables after a duplicate are
                            // not placed either.
                            return;
                        }

                        // Every table in one drop gets the same point.
                        PointF tablePoint = GetAbsolutePoint(e);

                        // Create a new view for the current ActionItem
                        ActionViewInfo view = new ActionViewInfo
                        {
                            Name = tableInfo.Name,
                            BoundsInfo = new NodeBoundsInfo { NormalBounds = new NodeBounds { X = tablePoint.X, Y = tablePoint.Y } },
                            IsVisible = true
                        };

                        DataModel.FlowDocument.AddToView(new[] { view }, Name, transaction: null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user instead of leaving the drag handler.
                InfoBox.ShowError(this, ex);
            }
        }

        protected override void DropSource(PointF pt, DatabaseTableInfoList tableList)
        {
            AddTables(pt, tableList);
        }

        private void AddTables(PointF pt, DatabaseTableInfoList tableList)
        {
            try
            {
                // The reverse engineer creates the actions from the table list at the drop point;
                // layouts are then built in parallel, each action looked up by
                // Common.MakeValidName of its table name. Parallel.ForEach wraps failures in an
                // AggregateException, which the catch below shows.
                Model2ReverseEngineer vmReverseEngineer = new Model2ReverseEngineer(tableList.DbInfo, DataModel.FlowDocument, null);
                vmReverseEngineer.ReverseEngineer(tableList, pt);

                Parallel.ForEach(tableList, table => BuildADMLayout(DataModel.FlowDocument.Actions[Core.Common.MakeValidName(table.Name)]));
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        protected override FlowDocumentItemAction DropCsv(PointF pt, string file, ActionType fileDropType)
        {
            // Each Drop override lets the base class create the action first and then builds its
            // ADM layout.
            FlowDocumentItemAction source = base.DropCsv(pt, file, fileDropType);

            BuildADMLayout(source);

            return source;
        }

        protected override FlowDocumentItemAction DropExcel(PointF pt, string file, IFlowContext context, ActionType fileDropType)
        {
            // The base call is given null in place of the context argument.
            FlowDocumentItemAction source = base.DropExcel(pt, file, null, fileDropType);

            BuildADMLayout(source);

            return source;
        }

        protected override FlowDocumentItemAction DropReportModel(PointF pt, string path)
        {
            var source = base.DropReportModel(pt, path);

            BuildADMLayout(source);

            return source;
        }

        protected override FlowDocumentItemAction DropSubflow(PointF pt, string path)
        {
            var source = base.DropSubflow(pt, path);

            BuildADMLayout(source);

            return source;
        }

        protected override FlowDocumentItemAction DropFileSharedAction(PointF pt, string path)
        {
            var source = base.DropFileSharedAction(pt, path);

            BuildADMLayout(source);

            return source;
        }

        protected override bool ItemDataValid(IFlowItemData itemData)
        {
            // Only items with the VirtualDataModelEntityCache template are accepted; null is
            // rejected.
            return itemData != null && itemData.TemplateType == FlowActionTemplateType.VirtualDataModelEntityCache;
        }

        /// <summary>
        /// Generates the source object layout.
        /// </summary>
        /// <param name="action">The source object.</param>
        private void BuildADMLayout(FlowDocumentItemAction action)
        {
            // The layout is built from the document's CacheInfo for this action's name.
            DataModel.FlowDocument.BuildADMLayout(DataModel.FlowDocument.CacheInfo, action.Name);
        }

        internal override void EditRelationship(FlowDocumentItemRelationship relationship)
        {
            var editor = new FormRelationshipFieldEditorVirtual(DataModel.FlowDocument, relationship) { StartPosition = FormStartPosition.CenterParent };
            // Unlike creation, a cancelled edit returns without redrawing.
            if (editor.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            var transaction = new FlowDocumentTransaction { Description = "Edited " + relationship.ParentAlias }; ;
            transaction.Items.Add(relationship, TransactionActionType.Update);

            base.FlowDocument.NotifyObservers(transaction);

            // The edited result replaces the entry found by alias at the same position. A negative
            // index leaves the collection untouched, although observers were already told of the
            // update.
            var relationshipIndex = DataModel.FlowDocument.Relationships.IndexByAlias(relationship);
            if (relationshipIndex >= 0)
            {
                DataModel.FlowDocument.Relationships.RemoveAt(relationshipIndex);
                DataModel.FlowDocument.Relationships.Insert(relationshipIndex, editor.Relationship);
            }

            DiagramDocument.RefreshDiagram();
        }

        public override void ShowEditor(FlowDocumentItemAction flowDocumentItem, bool useFixedTemplate = false)
        {
            // Virtual data mode is set on the template before any editor opens.
            flowDocumentItem.ActionTemplate.VirtualDataMode = true;
            if (flowDocumentItem.IsSharedItem)
            {
                // A shared item goes to the shared editor unless a cache edit from ShowCacheEditor
                // is in progress; a null current object also leads to the shared editor.
                if (_CurrentlyEditingObject?.ActionTemplateName != "VmdlEntityCache")
                {
                    ShowSharedEditor(flowDocumentItem);
                    return;
                }
            }
            base.ShowEditor(flowDocumentItem, useFixedTemplate);
        }

        public override void ReplaceItem(FlowDocumentItemAction action)
        {
            DiagramDocument.RaiseActionChanged(action);
            // The layout is rebuilt only when cache info exists with zero fields; missing cache
            // info gives a null count, so the rebuild is skipped.
            var cacheInfo = DataModel.FlowDocument.GetCacheInfo(action.Name)?.VirtualModelLayout;

            var cacheFieldCount = cacheInfo?.Fields?.Count;

            if(cacheFieldCount == 0)
            {
                BuildADMLayout(action);
                RefreshDiagram();
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            RefreshDiagram();
        }

        public void ShowCacheEditor(FlowDocumentItemAction flowDocumentItemAction)
        {
            try
            {
                // The order matters: set the object, store and swap the template, show the editor,
                // then revert. A TransferException or DbProviderException skips the revert,
                // leaving CleanUpEditorHeldObjects to restore the name; other exceptions
                // propagate.
                SetCurrentlyEditingObject(flowDocumentItemAction);

                StoreOriginalTemplateNameAndAssignForCacheEditing();

                ShowEditor(_CurrentlyEditingObject, true);

                RevertTemplateForCurrentlyEditingObject();
            }
            catch (TransferException trEx)
            {
                InfoBox.ShowError(trEx);
            }
            catch (DbProviderException dbEx)
            {
                InfoBox.ShowError(dbEx);
            }
        }

        internal void StoreOriginalTemplateNameAndAssignForCacheEditing()
        {
            // Needs SetCurrentlyEditingObject to have run first; a null current object throws
            // here.
            _currentlyEditingTemplateName = _CurrentlyEditingObject.ActionTemplateName;
            _CurrentlyEditingObject.ActionTemplateName = "VmdlEntityCache";
        }

        internal void SetCurrentlyEditingObject(FlowDocumentItemAction flowDocumentItemAction)
        {
            _CurrentlyEditingObject = flowDocumentItemAction;
        }

        internal void RevertTemplateForCurrentlyEditingObject()
        {
            if (_CurrentlyEditingObject != null)
            {
                _CurrentlyEditingObject.ActionTemplateName = _currentlyEditingTemplateName;
            }
        }

        public bool IsCacheEnabled(FlowDocumentItemAction flowDocumentItem)
        {
            return DataModel.FlowDocument.IsCacheEnabled(flowDocumentItem);
        }

        public bool IsUsingSchedule(FlowDocumentItemAction flowDocumentItem, string schedule)
        {
            return DataModel.FlowDocument.IsUsingSchedule(flowDocumentItem, schedule);
        }

        public bool IsUsingCDC(FlowDocumentItemAction flowDocumentItem)
        {
            return DataModel.FlowDocument.IsUsingCDC(flowDocumentItem);
        }

        public bool IsCDCEligible(FlowDocumentItemAction flowDocumentItem)
        {
            // Eligibility depends only on the item data implementing IHasDbLayout, not on document
            // state.
            return flowDocumentItem.ItemData is IHasDbLayout;
        }

        public bool IsCacheEnabledForAny()
        {
            // Both checks return false when there are no actions, and both are true when cache
            // states are mixed.
            return DataModel.FlowDocument.Actions.Any(action => DataModel.FlowDocument.IsCacheEnabled(action));
        }

        public bool IsCacheDisabledForAny()
        {
            return DataModel.FlowDocument.Actions.Any(action => !DataModel.FlowDocument.IsCacheEnabled(action));
        }

        public void SetCacheStatus(FlowDocumentItemAction flowDocumentItem, bool status, FlowDocumentTransaction transaction, bool supressRefresh = false)
        {
            // Items are passed to the document by name; supressRefresh is passed through
            // unchanged.
            DataModel.FlowDocument.SetCacheStatus(flowDocumentItem.Name, status, transaction, supressRefresh);
        }

        public void AddTransaction(FlowDocumentTransaction transaction)
        {
            DataModel.FlowDocument.AddTransaction(transaction);
        }

        public void EnableCacheWithDefaultValues(FlowDocumentItemAction flowDocumentItem, FlowDocumentTransaction transaction, bool supressRefresh = false)
        {
            DataModel.FlowDocument.EnableCacheWithDefaultValues(flowDocumentItem.Name, transaction, supressRefresh);
        }

        public void EnableCDCWithDefaultValues(FlowDocumentItemAction flowDocumentItem, FlowDocumentTransaction transaction, bool supressRefresh = false)
        {
            DataModel.FlowDocument.EnableCDCWithDefaultValues(flowDocumentItem.Name, transaction, supressRefresh);
        }

        public void RefreshADMAndCacheLayouts(FlowDocumentItemAction flowDocumentItem, FlowDocumentTransaction transaction, bool supressRefresh = false)
        {
            DataModel.FlowDocument.RefreshADMAndCacheLayouts(flowDocumentItem.Name, transaction, supressRefresh);
        }

        public void SetCacheSchedule(FlowDocumentItemAction flowDocumentItem, string scheduleName, FlowDocumentTransaction transaction)
        {
            DataModel.FlowDocument.SetCacheSchedule(flowDocumentItem.Name, scheduleName, transaction);
        }

        public void NotifyObservers(FlowDocumentTransaction transaction)
        {
            DataModel.FlowDocument.NotifyObservers(transaction);
        }

        public void RefreshDiagram()
        {
            DiagramDocument.RefreshDiagram();
        }

        public void EnableCacheForAllEntities()
        {
            DataModel.FlowDocument.EnableCacheForAllEntities();

            RefreshDiagram();
        }

        public void DisableCacheForAllEntities()
        {
            DataModel.FlowDocument.DisableCacheForAllEntities();

            RefreshDiagram();
        }

        protected override void CloseEditor()
        {
            // Held objects are released before the base editor closes.
            CleanUpEditorHeldObjects();
            base.CloseEditor();
        }

        protected override void CleanUpEditorHeldObjects()
        {
            DataModel.FlowDocument.CurrentlyEditingCacheInfo = null;

            // The template is restored only while it is still swapped, so a second restore after
            // RevertTemplateForCurrentlyEditingObject changes nothing.
            if (_CurrentlyEditingObject?.ActionTemplateName == "VmdlEntityCache")
            {
                _CurrentlyEditingObject.ActionTemplateName = _currentlyEditingTemplateName;
            }
        }

        protected override void FlowDiagramViewBase_SelectionDeleting(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The selection is gathered into a Remove transaction and handed with the cancel args
            // to ProcessDelete.
            FlowDocumentTransaction transaction = this.GetSelectedItems(action: TransactionActionType.Remove, description: "Delete with cache");

            ProcessDelete(e, transaction);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
