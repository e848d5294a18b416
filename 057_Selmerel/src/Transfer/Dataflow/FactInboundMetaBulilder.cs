/*
 * Builds the column layout for loading a fact entity and, on the way, fills LoadLookups with one
 * lookup description per usable relationship in which the entity is the child. Build first runs
 * CreateLookup for each such relationship. Depending on the parent's dimension type, it either
 * adds the key column directly or adds business-key columns for a lookup. Each column added this
 * way is recorded in fieldsProcessed. Only then are the entity's remaining elements appended,
 * skipping those already recorded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;


namespace Selmerel.Transfer.Dataflow;

internal class FactInboundMetaBulilder
{
	/// <summary>
	/// Cleared at the start of each Build and filled with the non-null lookups CreateLookup
	/// returns; LookupForScd4 also adds its own lookup here directly.
	/// </summary>
	public readonly LoadLookupList LoadLookups = new LoadLookupList();
	
	private readonly DataModelInfo DataModelInfo;
	private readonly string ActionName;
	private readonly string EntityName;
	private readonly DataflowDocument Document;
	private IDbDataModel _dimModel;

    public FactInboundMetaBulilder(IDbDataModel dimModel, string actionName, string entityName)
    {
        DimModel   = dimModel;
        EntityName = entityName;
        ActionName = actionName;
    }

    /// <summary>
    /// Takes the entity name from the table of the action named actionName, which must exist and
    /// carry DataflowItemDataFactLoad item data or the cast fails. Only this constructor sets
    /// Document and DataModelInfo, which the business-key maps and the dimension layout depend on.
    /// </summary>
    public FactInboundMetaBulilder(DataModelInfo dimModel, string actionName, DataflowDocument document)
    {
        DataModelInfo = dimModel;
        EntityName    = ((DataflowItemDataFactLoad)document.Actions[actionName].ItemData).TableInfo.Name;
        ActionName    = actionName;
        Document      = document;
    }

    private IDbDataModel DimModel
	{
		// A model passed directly wins; otherwise the one held by DataModelInfo is used.
		get => _dimModel ?? DataModelInfo?.DataModel;
		set => _dimModel = value;
	}

	[SuppressMessage("Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public DbLayout Build()
    {
        LoadLookups.Clear();

        var meta       = DimModel.MetaObjects[EntityName];
        var dbLayout   = new DbLayout();

        var fieldsProcessed = new Dictionary<string, IDbMetaElement>();

        // The Select is lazy, so CreateLookup only runs when the ForEach below enumerates it. That
        // has to happen before the remaining elements are added, so that fieldsProcessed is
        // already filled.
        var lookups = DimModel.Relationships.GetAllForChildAction(EntityName)
                              .Select(relationship => CreateLookup(relationship, meta));

        // CreateLookup returns null for unhandled dimension types and for parents without a
        // surrogate key, and those are dropped.
        lookups.Where(item => item != null).ForEach(LoadLookups.Add);

        meta.Elements.Cast<IDbMetaElement>()
          .Where(item => !fieldsProcessed.ContainsKey(item.Name))
          .ForEach(field =>
          {
              // Elements not claimed by a lookup become plain columns that are both read and
              // written.
              var dbLayoutField = new DbLayoutField(field) { IsPrimaryKey = false, IsOutput = true, IsInput = true };
              dbLayout.Fields.Add(dbLayoutField);
              fieldsProcessed[field.Name] = field;
          });

        return dbLayout;

        #region "Local functions"

        // Used for flexible and inferred-member parents. The child's relationship field goes into
        // the layout as an integer non-key column, and the lookup only names that column and the
        // dimension type.
        LoadLookupInfo Adjacent(IDbMetaElement field, DimensionType dimensionType)
        {
            var dbLayoutField = new DbLayoutField(field) { DataType = DataType.Integer, IsPrimaryKey = false, IsForeignKey = false };
            dbLayout.Fields.Add(dbLayoutField);
            fieldsProcessed[field.Name] = field;

            return new LoadLookupInfo
            {
                DimensionType = dimensionType,
                SurrogateKeyInFactTable = field.Name,
            };
        }
        LoadLookupInfo CreateLookup(IRelationship rs, IDbMetaObject childMeta)
        {
            var parent = DimModel.MetaObjects[rs.ParentObjectName];
            // Only the first field of the relationship is used as the fact-side key column.
            var field = childMeta.Elements[rs.Fields.Cast<IRelationshipField>().First().ChildElementName];

            var lookupInfo = parent.DimensionType switch
            {

                DimensionType.Flexible => Adjacent(field, DimensionType.Flexible),
                DimensionType.InferredMember => Adjacent(field, DimensionType.InferredMember),
                DimensionType.Scd1 => LookupOnBusinessKeys(),
                DimensionType.Scd2 => LookupOnBusinessKeys(),
                DimensionType.Scd4 => LookupForScd4(),

                _ => null
            };

            return lookupInfo;
            
            #region "Local functions"
            // The parent's own relationships are resolved recursively with the parent as the
            // child, and the results become this lookup's hub links.
            LoadLookupInfo LookupForScd4()
            {
                var lookupInfo = LookupOnBusinessKeys();

                //Link to Hubs Lookup Mapping ("partial lookups")
                LoadLookups.Add(lookupInfo);
                DimModel.Relationships.GetAllForChildAction(parent.Name)
                        .Select(parentRelationship => CreateLookup(parentRelationship, parent))
                        .ForEach(lookupInfo.LinkToHubLookups.Add);

                return lookupInfo;
            }
            LoadLookupInfo LookupOnBusinessKeys()
            {
                // Without a surrogate key on the parent there is nothing to resolve, so no lookup
                // is made and no columns are added.
                if (!parent.Elements.Cast<IDbMetaElement>().Any(item => item.ScdFieldType == ScdFieldType.SurrogateKey))
                    return null;

                var lookupInfo = new LoadLookupInfo
                {
                    Name = rs.ParentAlias,
                    Relationship = rs,
                    DimensionType = parent.DimensionType,
                    SurrogateKeyInFactTable = rs.Fields.Cast<IDbRelationshipField>().First().ChildElementName,
                    Entity = parent,
                    HasSurrogateKey = true,
                };

                if (parent.DimensionType != DimensionType.Flexible)
                {
                    parent.Elements.Cast<IDbMetaElement>()
                          .Where(item => item.ScdFieldType == ScdFieldType.BusinessKey)
                          .ForEach(businessKey => 
                          {
                              // Each business key is added under the relationship alias, e.g.
                              // alias Cust and key Code give Cust_Code, so keys from different
                              // parents don't clash.
                              var newColumnName = $"{rs.ParentAlias}_{businessKey.Name}";

                              dbLayout.Fields.Add(new DbLayoutField(businessKey)
                              {
                                  Name = newColumnName
                              });
                              // The key recorded is the child's relationship field, so that field
                              // is not appended again as a plain column at the end of Build.
                              fieldsProcessed[field.Name] = businessKey;

                              // A map ending at Load.Cust_Code for action Load is copied to one
                              // from the same start to Load.Code; without a document or such a
                              // map, the key gets no map.
                              var map = Document?.Maps[$"{ActionName}.{newColumnName}"];
                              if (map == null)
                                  return;

                              var newMap = new FlowDocumentItemMap
                              {
                                  Start = map.Start,
                                  End   = $"{ActionName}.{businessKey.Name}"
                              };
                              lookupInfo.BusinessKeyMaps.Add(newMap);
                          });
                }

                // DimLayout stays null without DataModelInfo, without a parent action, or when its
                // item data has no layout.
                var dimAction  = DataModelInfo?.ModelDocument.Actions[rs.ParentObjectName];
                lookupInfo.DimLayout = (dimAction?.ItemData as IHasDbLayout)?.DbLayout;
                SetPlaceholders(lookupInfo);

                return lookupInfo;
            }
            void SetPlaceholders(LoadLookupInfo lookupInfo)
            {
                // Only Scd2 lookups get the active and inactive values, taken from the first
                // WhetherActive field of the dimension layout; all three stay unset or false when
                // that layout is null.
                if (parent.DimensionType != DimensionType.Scd2) 
                    return;

                lookupInfo.ActiveValue = lookupInfo.DimLayout?.DbFields
                  .FirstOrDefault(item => item.ScdFieldType == ScdFieldType.WhetherActive)?.ActiveValue;
                lookupInfo.InactiveValue = lookupInfo.DimLayout?.DbFields
                 .FirstOrDefault(item => item.ScdFieldType == ScdFieldType.WhetherActive)?.InactiveValue;
                lookupInfo.HasPlaceholder = lookupInfo.DimLayout?.DbFields
                 .Any(item => item.ScdFieldType == ScdFieldType.PlaceHolderDimension) ?? false;
            }
            #endregion
        }
        #endregion
    }
}
