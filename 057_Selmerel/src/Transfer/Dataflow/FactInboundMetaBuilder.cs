/*
 * Assembles the inbound layout for loading a fact table from a dimensional model. Build turns each
 * relationship where the fact is the child into a lookup. AddDimKeyElement adds a business key
 * prefixed with the parent alias and records the replaced field in FieldsProcessed. Build's final
 * pass skips the recorded fields and adds the fact's other elements.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    public class FactInboundMetaBuilder : DataModelEntityInboundMetaBuilderBase
    {
        public FactInboundMetaBuilder(string actionName, IDbDataModel dimModel, string entityName)
            : base(dimModel, actionName, null, null)
        {
            EntityName = entityName;
        }

        public FactInboundMetaBuilder(DataflowDocument dataflowDocument, string actionName,
            DataModelInfo dataModelInfo, IDbDataModel dimModel = null) :
            base(dimModel, actionName, dataflowDocument, dataModelInfo)
        {
            // The action's item data must be a fact-load item or the cast throws.
            EntityName = ((DataflowItemDataFactLoad)dataflowDocument.Actions[actionName].ItemData).TableInfo.Name;
        }

        public override DbLayout Build()
        {
            // Clearing first stops a repeated Build from adding lookups twice.
            LoadLookups.Clear();
            if (DimModel != null)
            {
                DimModel.Relationships.GetAllForChildAction(EntityName)
                    .Select(AddLookupKey).Where(item => item != null)
                    .ForEach(LoadLookups.Add);
            }

            DimModel?.MetaObjects[EntityName]?
                .Elements.Cast<IDbMetaElement>()
                .Where(item => !FieldsProcessed.ContainsKey(item.Name))
                .ForEach(AddNonKeyElement);

            return _DbLayout;
        }

        protected override IDbMetaElement CreateField(IRelationship rs, IDbMetaObject entityMeta) =>
            entityMeta.Elements[rs.Fields.Cast<IRelationshipField>().First().ChildElementName];

        protected override void AddDimKeyElement(IDbMetaElement businessKey, LoadLookupInfo lookupInfo,
            IRelationship rs, IDbMetaElement field)
        {
            // ParentAlias "Cust" and key "Code" give "Cust_Code".
            var alias = rs.ParentAlias + "_" + businessKey.Name;

            _DbLayout.Fields.Add(new DbLayoutField(businessKey) { Name = alias });
            FieldsProcessed[field.Name] = businessKey;
            // For action "Load" this reads map "Load.Cust_Code"; without a document or that map,
            // no business-key map is added.
            var map = _DataflowDocument?.Maps[$"{ActionName}.{alias}"];
            if (map == null)
            {
                return;
            }
            // Keeps the alias map's start but ends at the key itself, e.g. "Load.Code".
            var businessKeyMap = new FlowDocumentItemMap
            {
                Start = map.Start,
                End = $"{ActionName}.{businessKey.Name}"
            };

            lookupInfo.BusinessKeyMaps.Add(businessKeyMap);
        }
    }
}
