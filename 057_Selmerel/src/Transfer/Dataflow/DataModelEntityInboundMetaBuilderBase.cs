/*
 * Builds the inbound database layout for a data model entity's load. For each relationship to a
 * parent entity, it also builds a load lookup that describes how the parent's surrogate key is
 * found. Subclasses implement Build, CreateField and AddDimKeyElement. They call AddLookupKey for
 * each relationship, which creates the fact-side field and dispatches on the parent's dimension
 * type, and AddNonKeyElement for plain columns. Both paths add fields to the shared _DbLayout and
 * record them in FieldsProcessed by name. Lookups for link entities are collected in LoadLookups
 * and also pull in lookups for the relationships in which the link itself is the child.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataModelEntityInboundMetaBuilderBase : IDbLayoutBuilder
    {
        /// <summary>
        /// Within this class only AddLinkKeyLookup appends to this list. Date, time, general and
        /// lookup-table lookups are only returned to the caller of AddLookupKey.
        /// </summary>
        public readonly LoadLookupList LoadLookups = new LoadLookupList();
        protected string EntityName;
        private readonly IDbDataModel _DimModel;
        private readonly DataModelInfo _DataModelInfo;
        protected readonly DataflowDocument _DataflowDocument;
        protected readonly DbLayout _DbLayout;
        protected readonly string ActionName;
        /// <summary>
        /// Keyed by element name, so a later write for the same name replaces the earlier entry
        /// rather than throwing.
        /// </summary>
        protected readonly Dictionary<string, IDbMetaElement> FieldsProcessed;
        protected readonly List<AggregateField> _RelatedAggregateFields;

        protected DataModelEntityInboundMetaBuilderBase(IDbDataModel dimModel, string actionName,
            DataflowDocument dataflowDocument, DataModelInfo dataModelInfo)
        {
            _DimModel = dimModel;
            _DataModelInfo = dataModelInfo;

            _RelatedAggregateFields = new List<AggregateField>();
            _DataflowDocument = dataflowDocument;
            _DbLayout = new DbLayout();
            ActionName = actionName;
            FieldsProcessed = new Dictionary<string, IDbMetaElement>();
        }

        public abstract DbLayout Build();

        protected abstract void AddDimKeyElement(IDbMetaElement businessKey, LoadLookupInfo lookupInfo,
            IRelationship rs, IDbMetaElement field);

        protected abstract IDbMetaElement CreateField(IRelationship rs, IDbMetaObject entityMeta);

        /// <summary>
        /// Prefers the model passed to the constructor and falls back to the one held by the
        /// DataModelInfo, so at least one of them must be supplied for lookups to resolve.
        /// </summary>
        protected IDbDataModel DimModel => _DimModel ?? _DataModelInfo.DataModel;

        /// <summary>
        /// Date and Time add an integer key column, General and LookupTable build a surrogate-key
        /// lookup, and DvLink builds a link lookup. A null parent or any other dimension type
        /// yields null.
        /// </summary>
        private LoadLookupInfo AddLookupsAndDimensions(IRelationship rs, IDbMetaObject parent, IDbMetaElement field)
        {
            switch (parent?.DimensionType)
            {
                case DimensionType.Date:
                    return AddDateOrTimeDimension(field, DimensionType.Date);

                case DimensionType.Time:
                    return AddDateOrTimeDimension(field, DimensionType.Time);

                case DimensionType.General:
                case DimensionType.LookupTable:
                    return AddSurrogateKeyLookup(parent, rs, field);

                case DimensionType.DvLink:
                    return AddLinkKeyLookup(parent, rs, field);
            }

            return null;
        }

        private LoadLookupInfo AddDateOrTimeDimension(IDbMetaElement field, DimensionType dimensionType)
        {
            LoadLookupInfo AddDateDimensionInfo()
            {
                var lookupInfo = new LoadLookupInfo
                {
                    DimensionType = dimensionType,
                    SurrogateKeyInFactTable = field.Name
                };

                return lookupInfo;
            }

            // The date or time key is stored as a 32-bit integer column that is neither primary
            // nor foreign key, whatever type the created field had.
            var dateDimensionKey = new DbLayoutField(field)
            {
                DataType = DataType.Integer,
                CoreDbType = CoreDbType.Int32,
                IsPrimaryKey = false,
                IsForeignKey = false
            };

            _DbLayout.Fields.Add(dateDimensionKey);

            FieldsProcessed[field.Name] = field;

            return AddDateDimensionInfo();
        }

        private LoadLookupInfo AddSurrogateKeyLookup(IDbMetaObject parent, IRelationship rs, IDbMetaElement field)
        {
            // A parent counts as an SCD dimension only if one of its elements has the PrimaryKey
            // SCD role. Without such an element no lookup is made and the caller receives null.
            var isScd = parent.Elements.Cast<IDbMetaElement>().Any(item => item.ScdFieldType == ScdFieldType.PrimaryKey);

            if (!isScd)
            {
                return null;
            }

            // The fact-table surrogate key is the child column of the relationship's first field,
            // and First throws if the relationship has no fields.
            var lookupInfo = new LoadLookupInfo
            {
                Name = rs.ParentAlias,
                Relationship = rs,
                DimensionType = parent.DimensionType,
                SurrogateKeyInFactTable = rs.Fields.Cast<IRelationshipField>().First().ChildElementName,
                RelatedFieldsForAggregates = _RelatedAggregateFields.CloneObject(),
                Entity = parent,
                HasSurrogateKey = true,
                DimLayout = parent.CreateDbLayout(),
            };

            // The parent's business-key elements are handed to the subclass's AddDimKeyElement
            // while DimLayout still holds the layout produced by CreateDbLayout.
            if (parent.DimensionType != DimensionType.Date)
            {
                parent.Elements.Cast<IDbMetaElement>().Where(IsBusinessKey)
                      .ForEach(item => AddDimKeyElement(item, lookupInfo, rs, field));
            }

            // DimLayout is then replaced by the DbLayout of the parent's action in the model
            // document. When the document is absent or the action's item data has no DbLayout, it
            // becomes null, and SetDimensionAttributes then finds no active values and no
            // placeholder.
            var dimensionAction = _DataModelInfo?.ModelDocument?.Actions[rs.ParentObjectName];
            lookupInfo.DimLayout = (dimensionAction?.ItemData as IHasDbLayout)?.DbLayout;
            SetDimensionAttributes(lookupInfo, parent);

            return lookupInfo;
        }

        private LoadLookupInfo AddLinkKeyLookup(IDbMetaObject parent, IRelationship rs, IDbMetaElement field)
        {
            // The link's own lookup is built like a surrogate-key lookup and added to LoadLookups.
            var lookupInfo = AddSurrogateKeyLookup(parent, rs, field);
            LoadLookups.Add(lookupInfo);

            if (lookupInfo == null)
                return null;

            // Each relationship in which the link entity is the child goes through AddLookupKey,
            // and the result is appended to LinkToHubLookups. If DimModel is null, this step is
            // skipped and the link lookup is returned without hub lookups.
            DimModel?.Relationships.GetAllForChildAction(parent.Name)
                     .Select(AddLookupKey)
                     .ForEach(lookupInfo.LinkToHubLookups.Add);

            return lookupInfo;
        }

        private static bool IsBusinessKey(IDbMetaElement item)
        {
            return item.ScdFieldType == ScdFieldType.BusinessKey;
        }

        private void SetDimensionAttributes(LoadLookupInfo lookupInfo, IDbMetaObject parent)
        {
            // Effectivity and placeholder attributes are read only for General; lookup tables and link
            // lookups keep their defaults.
            if (parent.DimensionType != DimensionType.General)
            {
                return;
            }

            // Active and inactive values come from the first WhetherActive field of the dimension
            // layout. HasPlaceholder is true only if some field has the PlaceHolderDimension role.
            lookupInfo.ActiveValue = lookupInfo?.DimLayout?.DbFields
                .FirstOrDefault(item => item.ScdFieldType == ScdFieldType.WhetherActive)?.ActiveValue;

            lookupInfo.InactiveValue = lookupInfo?.DimLayout?.DbFields
               .FirstOrDefault(item => item.ScdFieldType == ScdFieldType.WhetherActive)?.InactiveValue;

            lookupInfo.HasPlaceholder =
                lookupInfo?.DimLayout?.DbFields.Any(item => item.ScdFieldType == ScdFieldType.PlaceHolderDimension) ??
                false;
        }

        /// <summary>
        /// EntityName must be set first, because the child entity's meta is looked up by it.
        /// CreateField builds the fact-side column for the relationship before the parent's
        /// dimension type picks the lookup.
        /// </summary>
        protected LoadLookupInfo AddLookupKey(IRelationship rs)
        {
            if (DimModel == null)
            {
                throw new NullReferenceException(nameof(DimModel));
            }

            var parent = DimModel.MetaObjects[rs.ParentObjectName];
            var meta = DimModel.MetaObjects[EntityName];
            var field = CreateField(rs, meta);

            return AddLookupsAndDimensions(rs, parent, field);
        }

        /// <summary>
        /// Plain attribute columns are marked both input and output, never primary key, and are
        /// recorded as processed under their name.
        /// </summary>
        protected void AddNonKeyElement(IDbMetaElement field)
        {
            var nonKeyElement = new DbLayoutField(field)
            {
                IsPrimaryKey = false,
                IsOutput = true,
                IsInput = true
            };
            _DbLayout.Fields.Add(nonKeyElement);

            FieldsProcessed[field.Name] = field;
        }
    }
}
