/*
 * Builds an information vault on a private copy of a data model and reshapes the selected entities
 * into facts. The constructor copies every model object into the document as a detached "DmTable"
 * action, copies the relationships, and only then creates the merger that later steps edit
 * through. StartTask denormalizes each selected fact by merging in its chosen hubs and its
 * connected links with link statements. It then marks the fact as a Fact and, if the option is
 * set, strips its non-numeric fields. Last, it can merge facts that share a hub.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer.DataVault
{
    public class InformationVaultBuilder : DataVaultEntityBuilder
    {
        public DataModelItemDataInformationVaultWizard? ItemData { get; set; }

        /// <summary>
        /// Throws InvalidOperationException when the wizard carries no options.
        /// </summary>
        public InformationVaultBuilderOptions Options => (ItemData!.Options) ?? throw new InvalidOperationException();
        
        public override DataModelEntityMerger Modifier { get; }

        public InformationVaultBuilder(DataModelItemDataInformationVaultWizard itemData) : base(new DataModelDocument { DbInfo = itemData.DbInfo })
        {
            ItemData = itemData;
            CopyDataModelEntitiesTo(Document);
            Modifier = new DataModelEntityMerger(Document, new FlowDocumentTransaction("Building Information Vault"));
        }

        public override void StartTask()
        {
            // Denormalizing runs first, so ConvertToFact sees each fact table as it is after its
            // merges.
            DenormalizeHubsAndSatellitesInto(ItemData!.SelectedEntitiesAsFacts);
            ConvertToFact(ItemData.SelectedEntitiesAsFacts);
            if (Options.MergeFactsWithCommonHubs)
            {
                MergeFactsWithCommonHubs();
            }
        }

        private void MergeFactsWithCommonHubs()
        {
            // Flattens the selections into (fact, hub) pairs and groups them by hub. With
            // selections F1: {H1, H2} and F2: {H1}, the groups are H1: [F1, F2] and H2: [F1].
            var tables = ItemData!.HubsToDenormalize
                .SelectMany(selection => selection.Hubs, (selection, entity) => new {selection.Fact, Hub = entity})
                .GroupBy(selection => selection.Hub);

            // Only hubs shared by at least two distinct facts survive. In the example above only
            // the H1 group remains, so F2 is merged into F1.
            var factsWithCommonHubs = tables
                .Where(group => group
                    .Select(x => x.Fact)
                    .Distinct()
                    .Count() >= 2);

            var mergedFacts = new HashSet<string>();
            foreach (var group in factsWithCommonHubs)
            {
                // The first fact name in the group is the merge target and the rest are merged
                // into it. With facts A, B and C sharing a hub, B and C merge into A. The names
                // are made distinct, and a fact merged by an earlier group is not merged again.
                var factNames = group.Select(x => x.Fact.Name).Distinct().ToList();
                Merge(factNames.First(), factNames.Skip(1).Where(name => mergedFacts.Add(name)).ToList());
            }
        }

        private void CopyDataModelEntitiesTo(FlowDocument document)
        {
            // Throws when the wizard has no data model.
            DbDataModel dataModel = ItemData!.DataModel ?? throw new InvalidOperationException();

            var actions = dataModel.MetaObjects
                .Cast<DbMetaObject>()
                .Select(obj =>
                {
                    // Every meta object becomes an action named after it. The later Actions[name]
                    // lookups for facts and hubs depend on this.
                    var actionType = "DmTable";

                    var action = new FlowDocumentItemAction(actionType, obj.Name)
                    {
                        SourceActionRole = FlowActionRole.Detached,
                        ItemData = new DataModelItemDataEntityTable(obj)
                    };

                    return action;
                }).ToList();

            document.AddActions(actions);

            var relationships = dataModel.Relationships
                .Select(dbRel => new FlowDocumentItemRelationship(dbRel));

            document.Relationships.AddRange(relationships);
        }

        private void ConvertToFact(IEnumerable<DbMetaObject> entities)
        {
            // When this option is off, the filter below lets no field through.
            var onlyNumericFields = Options.ExtractNumericFieldsOnly;
            var actions = entities.Select(fact => Actions[fact.Name]);
            foreach (var action in actions)
            {
                var tableItem = (action.ItemData as DataModelItemDataEntityTable) ?? throw new InvalidOperationException();
                // The action's table is retyped in place.
                tableItem.EntityType = DataModelEntityType.Fact;

                var fields = tableItem.DbFields.Where(field => onlyNumericFields && !field.DataType.IsNumeric());
                foreach (var field in fields)
                {
                    Modifier.RemoveField(action.Name, field);
                }
            }
        }

        private void DenormalizeHubsAndSatellitesInto(List<DbMetaObject> entities)
        {
            // An action whose item data is not a table yields null here, which the loop rejects
            // with InvalidOperationException.
            var itemData = entities.Select(fact => Actions[fact.Name].ItemData as DataModelItemDataEntityTable);
            foreach (var item in itemData)
            {
                if (item == null)
                {
                    throw new InvalidOperationException();
                }

                IEnumerable<string> toDenormalize = GetObjectsToDenormalize(item)
                    .Select(obj => obj.Name);

                Merge(item.Name, toDenormalize);
            }
        }

        void Merge(string targetAction, IEnumerable<string> actionsToMerge)
        {
            actionsToMerge.ForEach(action =>
            {
                // The merger takes the action being absorbed first and the surviving target
                // second.
                Modifier.Merge(action, targetAction);
            });
        }

        private IEnumerable<DataModelItemDataEntityTable> GetObjectsToDenormalize(DataModelItemDataEntityTable linkOrBridge)
        {
            // Hubs are gathered only from the selection for this fact, so each fact gets the hubs
            // chosen for it.
            IEnumerable<DbMetaObject> hubs = ItemData!.HubsToDenormalize
                .Where(selection => selection.Fact.Name == linkOrBridge.Name)
                .SelectMany(selection => selection.Hubs);

            IEnumerable<DataModelItemDataEntityTable> itemDataes = hubs.Select(hub => Actions[hub.Name].ItemData as DataModelItemDataEntityTable);
            // Every selected hub must map to a table action, otherwise InvalidOperationException
            // is thrown.
            List<DataModelItemDataEntityTable> toDenormalize = itemDataes
                .Select(itemData => itemData ?? throw new InvalidOperationException())
                .ToList();

            // Besides the selected hubs, every entity of type LinkWithLinkStatement connected to
            // the fact is denormalized as well.
            IEnumerable<DataModelItemDataEntityTable> linksWithLinkStatements = Traverser.GetConnectedEntities(linkOrBridge, DataModelEntityType.LinkWithLinkStatement);

            toDenormalize.AddRange(linksWithLinkStatements);
            return toDenormalize;
        }
    }
}
