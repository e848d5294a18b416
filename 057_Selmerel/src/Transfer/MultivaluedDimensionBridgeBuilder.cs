/*
 * Builds a bridge structure for a multivalued dimension in a data model document. StartTask adds a
 * group entity, a bridge entity and a fact entity named from the selected and unselected entities,
 * then links them. It then removes the flow actions named like the selected action and processes
 * both original entities. Each step opens its own transaction through CreateTransaction, and the
 * first transaction's id is kept for MergeTransactionsInUndoStack, which runs last. The Bridge_
 * prefix, _Group postfix and _Grp_Key key suffix given here drive the base class's naming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class MultivaluedDimensionBridgeBuilder : BridgeBuilderBase
    {
        public MultivaluedDimensionBridgeBuilder(DataModelDocument document, string selectedEntityName, string nonSelectedEntity,
            string selectedActionName) : base(document, selectedEntityName, nonSelectedEntity, selectedActionName)
        {
            // The fact name joins both entity names, so Patient and Diagnosis give
            // Patient_Diagnosis.
            FactEntityName = selectedEntityName + "_" + nonSelectedEntity;
        }

        protected override string Prefix => "Bridge_";

        protected override string Postfix => "_Group";

        /// <summary>
        /// Suffix for key in a group entity
        /// </summary>
        protected override string GroupEntityKeyPostfix => "_Grp_Key";

        public override string Description => "Multivalued Dimension Bridge Builder";

        private string FactEntityName { get; }

        public override void StartTask()
        {
            // All three entities must exist before AddRelationships looks them up in
            // Document.Actions.
            AddGroupEntity();
            AddBridgeEntity();

            AddFactEntity();

            AddRelationships();

            Remove(Document.FlowActions.Where(fa => fa.Name == SelectedActionName));

            var entitiesToBeProcessed = new[]
            {
                SelectedEntityName,
                UnSelectedEntityName
            };

            ProcessEntity(entitiesToBeProcessed);

            MergeTransactionsInUndoStack();

            RaiseProgressEvent(Localizable.Strings.FinishedBuilding, true);
        }

        protected override FlowDocumentTransaction CreateTransaction()
        {
            var txn = new FlowDocumentTransaction(Localizable.Strings.BuildMultivaluedDimensionBridge);

            // Only the first transaction records its id, so later steps merge back to it.
            if (FirstTransaction == Guid.Empty)
            {
                FirstTransaction = txn.UniqueId;
            }

            return txn;
        }

        private void AddFactEntity()
        {
            void DesignateEntityTypes()
            {
                var item = GetItemData(FactEntityName);
                // An entity that is already a fact needs no extra transaction.
                if (item.EntityType == DataModelEntityType.Fact)
                    return;

                var modifier = new DataModelModifier(Document, CreateTransaction());
                Document.ChangeEntityType(modifier, FactEntityName, DataModelEntityType.Fact);
                modifier.NotifyObservers();
            }

            RaiseProgressEvent(Localizable.Strings.AddingFactEntityP0, FactEntityName);

            var model = new DataModelModifier(Document, CreateTransaction());

            // The entity is added as a table and then switched to a fact in a separate
            // transaction.
            model.AddEntity(FactEntityName, DataModelEntityType.Table);
            model.NotifyObservers();

            DesignateEntityTypes();
        }

        private void AddRelationships()
        {
            RaiseProgressEvent(Localizable.Strings.AddingRelationships);

            var relationships = new List<FlowDocumentItemRelationship>();

            // The group links to the bridge as one-to-many; the other three links are created
            // as one-to-one, including the selected and unselected entities to the bridge and fact.
            relationships.Add(CreateRelationship(Document.Actions[GroupEntityName],
                Document.Actions[BridgeEntityName],
                RelationshipType.OneToMany));

            relationships.Add(CreateRelationship(Document.Actions[UnSelectedEntityName],
                Document.Actions[FactEntityName],
                RelationshipType.OneToOne));

            relationships.Add(CreateRelationship(Document.Actions[GroupEntityName],
                Document.Actions[FactEntityName],
                RelationshipType.OneToOne));

            relationships.Add(CreateRelationship(Document.Actions[SelectedEntityName],
                Document.Actions[BridgeEntityName],
                RelationshipType.OneToOne));

            AddRelationships(relationships);
        }
    }
}
