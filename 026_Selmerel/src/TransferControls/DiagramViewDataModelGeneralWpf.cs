/*
 * Connects a general data-model diagram to its flow document and turns the user's selected
 * relationship links into document operations: deleting, changing type, toggling mandatory,
 * editing key fields and creating mini dimensions. AssignDocument sets up the
 * DiagramDocumentDataModelGeneral that the DataModel property later reads, so every operation
 * depends on it having run first. Edits are made on XML-serialized clones of the selected
 * relationships, and those clones are handed to the document's Modify methods. Relationships that
 * touch a data vault system entity are left out of removal and skipped by the field editor. Most
 * operations catch any exception and show it in an error box rather than letting it propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPF.WPFWrappers.Helper;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Factory;

namespace Selmerel.TransferControls
{
    public class DiagramViewDataModelGeneralWpf : DiagramViewDataModelBaseWpf
    {
        #region Constructor

        public DiagramViewDataModelGeneralWpf()
            : base()
        {
        }

        #endregion


        /// <summary>
        /// Builds the document from the current DiagramViewComponent, so the document is tied to
        /// whichever component exists when this override runs.
        /// </summary>
        protected override void AssignDocument()
        {
            DiagramDocument = new DiagramDocumentDataModelGeneral(DiagramViewComponent);

            // Thirteen entity types are allowed in this view, covering plain, structured,
            // format-specific, data vault and system tables.
            EntityTypesAllowed = new DataModelEntityType[]
            {
                DataModelEntityType.SourceDestination,
                DataModelEntityType.View,
                DataModelEntityType.Structure,
                DataModelEntityType.RecursiveStructure,
                DataModelEntityType.CommonTable,
                DataModelEntityType.JsonTable,
                DataModelEntityType.XmlTable,
                DataModelEntityType.BsonTable,
                DataModelEntityType.YamlTable,
                DataModelEntityType.DvHub,
                DataModelEntityType.DvLink,
                DataModelEntityType.DvSatellite,
                DataModelEntityType.SystemTable
            };
        }

        /// <summary>
        /// Because of the 'as' cast this is null when DiagramDocument is another document type;
        /// callers dereference it directly, so that case surfaces as an exception caught by their
        /// handlers.
        /// </summary>
        internal DiagramDocumentDataModelGeneral DataModel
        {
            get { return DiagramDocument as DiagramDocumentDataModelGeneral; }
        }

        /// <summary>
        /// Removes only the selected relationships and passes false, so foreign key columns stay.
        /// </summary>
        internal override void DeleteRelationship()
        {
            RemoveRelationship(false);
        }

        /// <summary>
        /// Same removal as DeleteRelationship, but passes true so foreign keys are removed as well.
        /// </summary>
        internal override void DeleteRelationshipWithForeignKeys()
        {
            RemoveRelationship(true);
        }

        /// <summary>
        /// Works on the whole document regardless of the current selection.
        /// </summary>
        public void DeleteAllRelationships()
        {
            try
            {
                this.DataModel.FlowDocument.RemoveAllRelationships();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        public void ResetAllPrimaryKeys()
        {
            try
            {
                this.DataModel.FlowDocument.ResetAllPrimaryKeys();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        /// <summary>
        /// The query stays lazy and is only enumerated inside Remove; links to or from data vault
        /// system entities are dropped silently, so a selection made only of those passes an empty
        /// sequence.
        /// </summary>
        private void RemoveRelationship(bool removeForeignKeys)
        {
            try
            {
                var relationships = SelectedLinks.Select(model2Link => model2Link.RelationshipConnector)
                    .Where(itemRelationship => !IsRelationshipToOrFromDataVaultSystemEntity(itemRelationship));
                DataModel.FlowDocument.Remove(relationships, Selmerel.Localization.Localizable.Strings.RemoveRelationship, removeForeignKeys);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        /// <summary>
        /// Relationships are matched by action names, not by identity: a relationship qualifies
        /// when its child name is among the selected children and its parent name among the
        /// selected parents. With selected links P1→C1 and P2→C2, a document relationship P1→C2 is
        /// also picked up.
        /// </summary>
        internal override void CreateMiniDimension()
        {
            IEnumerable<FlowDocumentItemRelationship> ExtractActionsWithChildAndParentActions(IEnumerable<string> selectedChildActions, IEnumerable<string> selectedParentActions)
            {
                return DataModel.FlowDocument.Relationships.Where(itemRelationship =>
                    selectedChildActions.Contains(itemRelationship.ChildActionName) &&
                    selectedParentActions.Contains(itemRelationship.ParentActionName));
            }

            IEnumerable<string> ExtractChildActionsFromSelectedLinks()
            {
                return SelectedLinks.Select(model2Link => model2Link.RelationshipConnector.ChildActionName);
            }

            IEnumerable<string> ExtractParentActionsFromSelectedLinks()
            {
                return SelectedLinks.Select(model2Link => model2Link.RelationshipConnector.ParentActionName);
            }

            try
            {
                var selectedParentActions = ExtractParentActionsFromSelectedLinks();
                var selectedChildActions = ExtractChildActionsFromSelectedLinks();

                var actionsWithChildAndParentActions = ExtractActionsWithChildAndParentActions(selectedChildActions, selectedParentActions);

                // The true flag selects the plain mini dimension; CreateMiniDimensionWithOutrigger
                // passes false for the same call.
                DataModel.FlowDocument.CreateMiniDimensionOrMiniDimensionWithOutrigger(actionsWithChildAndParentActions, true, Selmerel.Localization.Localizable.Strings.CreateMiniDimension);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        /// <summary>
        /// The control receives this view so it can report back to it.
        /// </summary>
        protected override IDiagramViewComponent CreateDiagramComponent()
        {
            return new DiagramControl(this);
        }

        /// <summary>
        /// Uses the same name-based cross matching as CreateMiniDimension, written inline, and
        /// passes false to request the outrigger variant.
        /// </summary>
        internal override void CreateMiniDimensionWithOutrigger()
        {
            try
            {
                var selectedParentActions = SelectedLinks.Select(model2Link => model2Link.RelationshipConnector.ParentActionName);
                var selectedChildActions = SelectedLinks.Select(model2Link => model2Link.RelationshipConnector.ChildActionName);

                var actionsWithChildAndParentActions = DataModel.FlowDocument.Relationships.Where(documentItemRelationship =>
                    selectedChildActions.Contains(documentItemRelationship.ChildActionName) &&
                    selectedParentActions.Contains(documentItemRelationship.ParentActionName));

                DataModel.FlowDocument.CreateMiniDimensionOrMiniDimensionWithOutrigger(actionsWithChildAndParentActions, false,
                    Selmerel.Localization.Localizable.Strings.CreateMiniDimensionWithOutrigger);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        /// <summary>
        /// When the target type is OneToOne, self relationships are excluded from the change; for
        /// any other target type every selected relationship is kept.
        /// </summary>
        internal override void EditRelationshipType(RelationshipType relationshipType)
        {
            try
            {
                var relationships = SelectedLinks
                .Select(sl => sl.RelationshipConnector)
                .Where(rel => relationshipType != RelationshipType.OneToOne || !rel.IsSelfRelationship);

                // ToArray materializes the clones once, so the type set on the next line is
                // applied to the very objects sent to Modify; re-enumerating the lazy Select would
                // produce fresh clones without the change.
                var relationshipsToUpdate = relationships.Select(item => item.CloneWithXmlSerialization()).ToArray();
                relationshipsToUpdate.ForEach(item => item.RelationshipType = relationshipType);

                DataModel.FlowDocument.Modify(relationshipsToUpdate, Selmerel.Localization.Localizable.Strings.ModifyRelationship);

            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }

        }

        /// <summary>
        /// ManyToMany relationships and those touching a data vault system entity are not opened in
        /// the field editor at all.
        /// </summary>
        protected override void EditRelationship(FlowDocumentItemRelationship relationship)
        {
            try
            {
                if (relationship.RelationshipType == RelationshipType.ManyToMany || IsRelationshipToOrFromDataVaultSystemEntity(relationship))
                {
                    return;
                }

                var editor = new FormRelationshipFieldEditorWPF(this.DataModel.FlowDocument, relationship)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                };

                // ShowDialog returns a nullable bool; reading Value on a null result throws, and
                // that exception is handled by the catch below.
                var result = editor.ShowDialog();

                if (!result.Value)
                {
                    return;
                }

                ForeignKeyCollisionInfo collision = null;

                // A collision exists when a modified element keeps an original parent element but
                // points it at a different child element. For example, if the original maps parent
                // key Id to child CustId and the edit maps Id to CustomerId, this returns true.
                bool HasForeignKeyCollision()
                {
                    return editor.Modified.Elements.Any(
                        flowDocumentRelationshipElement =>
                            relationship.Elements.Any(documentRelationshipElement =>
                                documentRelationshipElement.ParentElementId == flowDocumentRelationshipElement?.ParentElementId &&
                                documentRelationshipElement.ChildElement !=
                                flowDocumentRelationshipElement?.ChildElement));
                }

                // Any difference in the serialized XML counts as a modification, including changes
                // that are not key related.
                bool HasModification()
                {
                    return XmlConverter.GetXml(editor.Modified) != XmlConverter.GetXml(relationship);
                }

                if (HasForeignKeyCollision())
                {
                    // The child action's ItemData is cast to an entity table; if it is another
                    // kind of item, the cast throws and the error box is shown.
                    collision = ForeignKeyCollisionInfo.Create(editor.Modified, (DataModelItemDataEntityTable)DataModel.FlowDocument.Actions[relationship.ChildActionName].ItemData);
                }

                if (collision != null)
                {
                    // Init runs only after ForeignKeyCollisionInfo is assigned, so the dialog is
                    // prepared with the collision data.
                    var dialog = new FormRelationshipKeyConflictWPF
                    {
                        ForeignKeyCollisionInfo = collision
                    };

                    dialog.Init();

                    dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    var retVal = dialog.ShowDialog().GetValueOrDefault();

                    // The change is applied only when the user confirms the conflict dialog;
                    // cancelling discards the whole edit, including any non-key changes.
                    if (retVal)
                    {
                        var docBase = DataModel.FlowDocument;
                        docBase.ModifyRelationship(editor.Modified, collision);

                    }
                }
                else if (HasModification())
                {
                    // Reached only when there is no collision; a null collision tells
                    // ModifyRelationship that no key conflict has to be resolved.
                    DataModel.FlowDocument.ModifyRelationship(editor.Modified, null);
                }
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        /// <summary>
        /// Looks up both ends by action name and returns true if either one is an entity table
        /// whose type is in the data vault system list. The type list is rebuilt on every call.
        /// </summary>
        private bool IsRelationshipToOrFromDataVaultSystemEntity(FlowDocumentItemRelationship relationship)
        {
            var dataVaultSystemEntities = DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes().ToList();

            // The Actions indexer is keyed by the relationship's parent and child action names.
            var parentEntity = DataModel.FlowDocument.Actions[relationship.ParentActionName].ItemData;
            var childEntity = DataModel.FlowDocument.Actions[relationship.ChildActionName].ItemData;

            if ((parentEntity is DataModelItemDataEntityTable parentTable &&
                dataVaultSystemEntities.Contains(parentTable.EntityType)))
            {
                return true;
            }

            if ((childEntity is DataModelItemDataEntityTable childTable &&
                 dataVaultSystemEntities.Contains(childTable.EntityType)))
            {
                return true;
            }

            return false;

        }

        internal override void ChangeRelationshipMandatoryValue()
        {
            // Each relationship is flipped on its own, so in a mixed selection mandatory ones
            // become optional and optional ones become mandatory, rather than all getting one
            // shared value.
            void ChangeMandatoryValue(FlowDocumentItemRelationship relationship)
            {
                relationship.IsMandatory = !relationship.IsMandatory;
            }

            try
            {
                // Self relationships are excluded, and the clones are materialized with ToArray so
                // the toggled objects are the ones passed to Modify.
                var relationships = SelectedLinks.Select(model2Link => model2Link.RelationshipConnector)
                    .Where(documentItemRelationship => !documentItemRelationship.IsSelfRelationship)
                    .Select(item => item.CloneWithXmlSerialization())
                    .ToArray();

                relationships.ForEach(ChangeMandatoryValue);

                DataModel.FlowDocument.Modify(relationships, Selmerel.Localization.Localizable.Strings.ModifyRelationship);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        internal void AddSelfReference(FlowDocumentItemRelationship relationship)
        {
            try
            {
                DataModel.FlowDocument.AddSelfReferenceRelation(relationship);
                // The diagram is refreshed only after the self reference is added to the document;
                // if adding throws, the refresh is skipped.
                DataModel.RefreshDiagram();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        /// <summary>
        /// Returns early without a message if there is no data, the format is missing, the list is
        /// empty or it carries no DbInfo; only exceptions reach the error box.
        /// </summary>
        protected override void ProcessTableInfoDragDrop(DragEventArgs dragEventArgs)
        {
            var dataObject = dragEventArgs.Data;

            if (dataObject == null)
            {
                return;
            }

            try
            {
                // With autoConvert false, only data stored under exactly this format name is
                // accepted.
                if (!dataObject.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false))
                {
                    return;
                }

                dragEventArgs.GetPosition(this).ToDrawingPoint();

                var tableList = (DatabaseTableInfoList)dataObject.GetData("Selmerel.Core.DatabaseTableInfoList");

                if (tableList.Count == 0)
                {
                    return;
                }

                var dbInfo = tableList.DbInfo;

                if (dbInfo == null)
                {
                    return;
                }

                var document = DataModel.FlowDocument;

                // The document takes a clone of the dropped database info only when it has none
                // yet; an existing DbInfo is never replaced.
                if (document.DbInfo == null)
                {
                    document.DbInfo = dbInfo.Clone() as DatabaseInfo;
                }

                // if the item that we are dropping is already in the document, prompt the user to pick an option.
                var matchingAction = DataModel.FlowDocument.Actions
                    .FirstOrDefault(o =>
                        o.ItemData is DataModelItemDataEntityTable table &&
                        table.Name == tableList[0].Name &&
                        table.TableInfo?.Schema == tableList[0].Schema);

                if (matchingAction is not null)
                {
                    var control = new RefreshEntityControlWPF(tableList);

                    if (!control.ShowDialog().GetValueOrDefault())
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        /// <summary>
        /// The sender is not used; deletion depends on the current selection and on the document's
        /// current view.
        /// </summary>
        protected override void FlowDiagramViewBase_SelectionDeleting(object sender, EventArgs cancelEventArgs)
        {
            // these transactions will either be deleted or added to the document. 
            // appropriate transactions will be added as needed.
            var txn = new FlowDocumentTransaction();
            var selectedActions = GetSelectedItems(TransactionActionType.Remove, Selmerel.Localization.Localizable.Strings.DeleteWithCache);
            var isFlowDiagramView = ((DataModelDocument)FlowDocument).CurrentView is FlowDiagramView; // deleting item in flow diagram view so reflect this change in the action view info

            // In other views the selected items are added unchanged.
            txn.Items.AddRange(isFlowDiagramView ? ReplaceWithActionViewInfo(selectedActions) : selectedActions.Items);

            ProcessDelete(cancelEventArgs, txn);

            // The selection is cleared only if the transaction still holds items after
            // ProcessDelete has run.
            if (txn.Items.Count > 0)
            {
                ClearSelection();
            }
        }

        /// <summary>
        /// Casts the current view to DataModelFlowDiagramInfo, so it assumes that view type, and
        /// returns null when no view info has the action's ActionId.
        /// </summary>
        private ActionViewInfo GetActionViewInfo(FlowDocumentItemAction action)
        {
            return ((Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo)((DataModelDocument)FlowDocument).CurrentView).Actions.FirstOrDefault(actionViewInfo => actionViewInfo.ActionId == action.ActionId);
        }

        /// <summary>
        /// Actions become their view info entries with the same action type, relationships touching
        /// any action in the transaction are dropped, and every other item passes through
        /// unchanged. For example, removing action Orders with relationship Orders→Customers yields
        /// only the view info for Orders.
        /// </summary>
        private TransactionItemList ReplaceWithActionViewInfo(FlowDocumentTransaction txn)
        {
            // The names are collected before the Select below, which ContainsActionWithNames reads
            // through the closure; AddRange enumerates right away, so the list is already filled
            // when it is used.
            var actionNames = txn.Items.Where(item => item.Value is FlowDocumentItemAction).Select(item => ((FlowDocumentItemAction)item.Value).Name).ToList();
            var replacementItems = new TransactionItemList();

            replacementItems.AddRange(txn.Items.Select(item =>
            {
                // if this item is an action and it is selected to be deleted
                // replace it with the action view info container
                if (item.Value is FlowDocumentItemAction action)
                {
                    return new TransactionItem(GetActionViewInfo(action), item.ActionType);
                }

                // if this item is a relationship and it will not be deleted
                if (item.Value is FlowDocumentItemRelationship rel && ContainsActionWithNames(rel))
                {
                    return null; // ignore this item
                }

                return item;

            }).Where(item => item != null));

            return replacementItems;

            // Local Functions
            // checks if the parent action in the relationship is deleted.
            // because the relationship is not selected for deletion
            // it means it will remain in the view document with
            // a reference to a non-existing or deleted parent/source action.
            // [source action] ----> [nonExistingAction (deleted)]
            // thus, we need to look for all the actions deleted and not
            // remove the relationship to that action when processing the
            // deletion.
            bool ContainsActionWithNames(FlowDocumentItemRelationship rel)
            {
                // Either end matching is enough, so a relationship whose parent or child action is
                // in the transaction is excluded.
                return actionNames.Contains(rel.ParentActionName) || actionNames.Contains(rel.ChildActionName);
            }
        }
    }
}
