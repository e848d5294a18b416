/*
 * Adds an aggregate table action beneath an existing fact action. AddAggregateAction derives a
 * unique name from the fact's name and builds the action with aggregate wizard item data based on
 * the fact's entity table. It gives both layouts a generated primary key, then adds the action and
 * a fact-to-aggregate relationship to the document. For a fact named Sales the base name is
 * Sales_Aggregate, which GetUniqueName adjusts if that name is already taken.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI
{
    public class FactAggregateSupport
    {
        readonly FlowDocumentItemAction _FactAction;
        readonly DataModelDocument _DataModelDocument;

        public FactAggregateSupport(DataModelDocument dataModelDocument, FlowDocumentItemAction factAction)
        {
            _DataModelDocument  = dataModelDocument;
            _FactAction = factAction;
        }

        public void AddAggregateAction()
        {
            string                              name    = BuildActionName();
            // BuildAction hands back the fact's entity table and the new wizard through out
            // parameters for the layout step.
            FlowDocumentItemAction              action  = BuildAction(name, out DataModelItemDataEntityTable itemData, out DataModelItemAggregateWizard itemWizard);

            SetItemDataProperties(itemWizard, itemData);
            AddToDocument(action);
        }

        string BuildActionName()
        {
            string factName = $"{_FactAction.Name}_Aggregate";
            return _DataModelDocument.Actions.GetUniqueName(factName);
        }

        void AddToDocument(FlowDocumentItemAction action)
        {
            _DataModelDocument.AddAction(action, false);
            var transaction = new FlowDocumentTransaction(Localizable.Strings.AddRelationship);
            _DataModelDocument.AddRelationship(transaction, BuildRelationship(action));
            // Merges the top two undo transactions, a count that matches the two additions made
            // just above.
            _DataModelDocument.UndoManager.MergeTopTransactions(2);
        }

        FlowDocumentItemRelationship BuildRelationship(FlowDocumentItemAction action)
        {
            return new FlowDocumentItemRelationship
            {
                ParentActionName = _FactAction.Name,
                ChildActionName = action.Name,
                IsFactToAggregate = true,
                RelationshipType = RelationshipType.DimensionToFact
            };
        }

        void SetItemDataProperties(DataModelItemAggregateWizard itemdata, DataModelItemDataEntityTable parent)
        {
            itemdata.FinalLayout.DbInfo = parent.DbInfo;
            itemdata.FinalLayout.DbInfo.DataProvider = parent.DbInfo.DataProvider;
            // AddPrimaryKey is called once per layout, so FinalLayout and Layout each hold their
            // own field object.
            itemdata.FinalLayout.Fields.Add(AddPrimaryKey());

            itemdata.Layout.Fields.Add(AddPrimaryKey());
        }


        FlowDocumentItemAction BuildAction(string uniqueName, out DataModelItemDataEntityTable parent, out DataModelItemAggregateWizard itemdata)
        {
            var action  = new FlowDocumentItemAction("DataModelFactAggregate", uniqueName);
            // The fact action's ItemData must be a DataModelItemDataEntityTable, or the cast
            // throws.
            parent      = (DataModelItemDataEntityTable)_FactAction.ItemData;
            itemdata    = new DataModelItemAggregateWizard
            {
                DbInfo = parent.DbInfo,
                TableInfo = new TableInfo
                {
                    Name     = uniqueName,
                    Schema   = parent.TableInfo.Schema,
                    Database = _DataModelDocument.DbInfo.Database,
                },
                Name   = uniqueName
            };


            action.ItemData = itemdata;
            action.ActionTemplate.HideConfigParamOptions = true;
            action.ActionTemplate.HideGeneralOptions = true;
            action.NodeBounds = NodeBoundsInfo.Default;

            return action;
        }

        /// <summary>
        /// Each call returns a new non-nullable, system-generated AggregateId primary key typed as
        /// a 64-bit integer (BIGINT).
        /// </summary>
        DbLayoutField AddPrimaryKey()
        {
            var newcolumn = new DbLayoutField
            {
                Name             = "AggregateId",
                IsPrimaryKey     = true,
                AllowsNull       = false,
                IsSystemGenerated= true,
                DataType         = DataType.Integer,
                CoreDbType       = CoreDbType.Int64,
                DbDataTypeName   = "BIGINT",
            };

            return newcolumn;
        }
    }
}
