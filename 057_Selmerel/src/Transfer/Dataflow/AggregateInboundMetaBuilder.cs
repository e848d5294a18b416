/*
 * Builds the destination layout of an aggregate load from a dimensional model. Build clears
 * LoadLookups, turns each non-Ghost relationship that has matching aggregate fields into a lookup
 * through the base class's AddLookupKey, then adds the remaining table elements as non-key fields.
 * CreateField and AddDimKeyElement override base hooks. CreateField picks the business key and
 * refills _RelatedAggregateFields. AddDimKeyElement adds the renamed key field, records it in
 * FieldsProcessed and adds a map from source to lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer.Dataflow
{

    public class AggregateInboundMetaBuilder : DataModelEntityInboundMetaBuilderBase
    {
        /// <summary>
        /// Wizard item whose FinalLayout supplies the candidate fields; its Name becomes EntityName
        /// in the constructor.
        /// </summary>
        private readonly DataModelItemAggregateWizard _AggregateEntityItemdata;
        /// <summary>
        /// Action name placed in front of the surrogate key column in each business key map.
        /// </summary>
        private readonly string _SourceActionName;
        public AggregateInboundMetaBuilder(string sourceActionName,
            DataModelItemAggregateWizard aggregateEntityItemdata,
            IDbDataModel dimModel,
            DataModelInfo dataModelInfo,
            string aggregateActionName,
            DataflowDocument dataflowDocument) :
            base(dimModel, aggregateActionName, dataflowDocument, dataModelInfo)
        {
            _SourceActionName = sourceActionName;
            _AggregateEntityItemdata = aggregateEntityItemdata;
            EntityName = _AggregateEntityItemdata.Name;
        }

        public override DbLayout Build()
        {
            // Cleared first so a repeated Build does not add lookups twice.
            LoadLookups.Clear();
            if (DimModel == null)
            {
                throw new System.NullReferenceException(nameof(DimModel));
            }

            // Indexed by EntityName, the wizard item's name, so the model must hold a meta object
            // under that name.
            var _TableMeta = DimModel.MetaObjects[EntityName];

            var ghostRels = GetAggregateGhostRelations();

            // AddLookupKey may return null for a relationship; only non-null lookups are kept.
            ghostRels
                .Select(item => AddLookupKey(item.Relation))
                .Where(item => item != null)
                .ForEach(LoadLookups.Add);

            // Elements already in FieldsProcessed, which AddDimKeyElement fills, are skipped, so
            // this pass must follow the lookup pass or key fields would also be added as plain
            // fields.
            _TableMeta.Elements.Cast<IDbMetaElement>()
                .Where(item => !FieldsProcessed.ContainsKey(item.Name))
                .ForEach(AddNonKeyElement);

            return _DbLayout;
        }

        /// <summary>
        /// Finds the relationship entry equal to rs; First throws if none matches. It replaces
        /// _RelatedAggregateFields with the name and DbDefaultName of each matched field and
        /// returns the element of entityMeta named after the first matched field. Each call rescans
        /// the relationships.
        /// </summary>
        protected override IDbMetaElement CreateField(IRelationship rs, IDbMetaObject entityMeta)
        {
            var ghostRels = GetAggregateGhostRelations();

            var ghostRel = ghostRels.First(rel => rel.Relation.Equals(rs));
            var relatedFields = ghostRel.relatedFields;

            _RelatedAggregateFields.Clear();

            _RelatedAggregateFields.AddRange(relatedFields.Select( layout => new AggregateField{Name=layout.Name, Column = layout.DbDefaultName}));
            
            var firstDateColumn = relatedFields.First().Name;
            var businessKey = entityMeta.Elements[firstDateColumn];
            return businessKey;
        }

        /// <summary>
        /// Adds a copy of businessKey named ParentAlias, an underscore and the key name, so alias
        /// Cust and key Id give Cust_Id. It stores the key in FieldsProcessed under the original
        /// field name. It then adds a map from the source action's surrogate key column to the
        /// first primary key column of the dimension layout; First throws if that layout has no
        /// primary key.
        /// </summary>
        protected override void AddDimKeyElement(IDbMetaElement businessKey, LoadLookupInfo lookupInfo, IRelationship rs, IDbMetaElement field)
        {
            var parentPrefix = rs.ParentAlias;
            var childAlias = businessKey.Name;
            var newName = $"{parentPrefix}_{childAlias}";          

            _DbLayout.Fields.Add(
                new DbLayoutField(businessKey)
                {
                    Name = newName,
                }
            );

            FieldsProcessed[field.Name] = businessKey;

            string GetParentElementName() => lookupInfo.DimLayout.PrimaryKeyFields.First().ColumnName;
            var map = new FlowDocumentItemMap
            {
                Start = $"{_SourceActionName}.{lookupInfo.SurrogateKeyInFactTable}",
                End = $"{ActionName}.{GetParentElementName()}"
            };
            lookupInfo.BusinessKeyMaps.Add(map);
        }

        /// <summary>
        /// Lazy sequence that, for each relationship whose type is not Ghost, collects the
        /// aggregate fields GetMatching accepts and yields an AggregateRelationShip only when at
        /// least one field matched. The query reruns on every enumeration, so Build and CreateField
        /// each scan the relationships again.
        /// </summary>
        IEnumerable<AggregateRelationShip> GetAggregateGhostRelations()
        {

            var ghostRelations = DimModel?.Relationships
                       .Cast<IDbRelationship>()
                       .Where(x => x.RelationshipType != RelationshipType.Ghost);


            foreach (var relation in ghostRelations)
            {
                var matchedFields = GetMatching(relation);
                var matchedFieldsArray = matchedFields as DbLayoutField[] ?? matchedFields.ToArray();
                if (matchedFieldsArray.Length != 0)
                {
                    var aggregateRelationship = new AggregateRelationShip()
                    {
                        Relation = relation
                    };
                    foreach (var matchedField in matchedFieldsArray)
                    {
                        aggregateRelationship.AddRelatedField(matchedField);
                    }
                    yield return aggregateRelationship;
                }

            }
        }

        /// <summary>
        /// Keeps FinalLayout fields whose Description is non-empty and contains at least one dot,
        /// then applies Matches; because each relationship is tested separately, one field can
        /// match several relationships.
        /// </summary>
        IEnumerable<DbLayoutField> GetMatching(IRelationship relation)
        {
            return _AggregateEntityItemdata.FinalLayout.DbFields.Where(
                x => !string.IsNullOrEmpty(x.Description) &&
                     x.Description.Split('.').Count() > 1 && Matches(x, relation));
        }

        /// <summary>
        /// True when the model has any non-Ghost relationship, the description's first node equals
        /// relation.ChildObjectName, and the last node of the description with its last node
        /// stripped equals relation.ParentAlias; the name comparisons use the relation passed in.
        /// </summary>
        bool Matches(DbLayoutField field, IRelationship relation) =>
            DimModel.Relationships
                .Cast<DbRelationship>()
                .Any(x => x.RelationshipType != RelationshipType.Ghost &&
                          field.Description.GetFirstNode('.') == relation.ChildObjectName &&
                          field.Description.StripLastNode('.').GetLastNode('.') == relation.ParentAlias);
    }
}
