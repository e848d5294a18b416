/*
 * Turns one entity table, and optionally one of its fields, into flat scalar values that a rules
 * engine can evaluate as a filter. The constructor works out every value once, from the table's
 * field lists, its layout, the flow's relationships and the optional field.
 * BuildRuntimeInterpreter then copies those values into a CDataObject shaped by
 * BuildFilterPropertiesMeta and wraps it in a RuntimeInterpreter. The element names and types
 * declared in the meta must stay in step with the SetValue calls. Enum-valued properties reach the
 * engine as text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Holds two kinds of values. Entity-level values are the same for every field of one table.
    /// Field-level values describe only the field passed in, and become null, 0 or false when no
    /// field is given.
    /// </summary>
    public class FilterProperties
    {
        public string EntityName { get; set; }

        public string EntitySchema { get; set; }

        public bool ContainsPrimaryKey { get; set; }

        public bool ContainsForeignKey { get; set; }

        public bool ContainsSystemGeneratedField { get; set; }

        public bool ContainsSurrogateKey { get; set; }

        public bool ContainsBusinessKey { get; set; }

        public bool ContainsSCD { get; set; }

        public bool ContainsActiveRowIdentifier { get; set; }

        public bool ContainsTransactionDateKey { get; set; }

        /// <summary>
        /// This counts DbLayout.Fields, whereas the Contains* flags and SCDFieldCount scan
        /// DbFields.
        /// </summary>
        public int AttributeCount { get; set; }

        public int SCDFieldCount { get; set; }

        /// <summary>
        /// This holds the field name only when the name contains the literal text "Field";
        /// otherwise it is null, even when a field is given.
        /// </summary>
        public string FieldNameContains { get; set; }

        public string FieldNamePrefix { get; set; }

        public string FieldNameSuffix { get; set; }

        public string FieldDataType { get; set; }

        public long FieldLength { get; set; }

        public int FieldScale { get; set; }

        public bool FieldContainsDefaultValue { get; set; }

        public string FieldDefaultValue { get; set; }

        public bool FieldAllowsNull { get; set; }

        public bool FieldIsPrimaryKey { get; set; }

        public bool FieldIsForeignKey { get; set; }

        public bool FieldIsBusinessKey { get; set; }

        public bool FieldIsSurrogateKey { get; set; }

        public bool FieldIsTransactionDateKey { get; set; }

        public bool FieldIsActiveRowIdentifier { get; set; }

        public bool FieldContainsSCD { get; set; }

        /// <summary>
        /// This holds the description text that EnumProcessor.GetDescription returns for the
        /// entity's DataModelEntityType value.
        /// </summary>
        public string EntityType { get; set; }

        public ScdFieldType SCDType { get; set; }

        public DimLookupCurrentRowIdentification ActiveRowIdentifierType { get; set; }

        public DimLookupCurrentRowIdentification FieldActiveRowIdentifierType { get; set; }

        public ScdFieldType FieldSCDType { get; set; }

        public string FieldName { get; set; }

        public bool ContainsOneToManyRelationship { get; set; }

        public bool ContainsManyToOneRelationship { get; set; }

        /// <summary>
        /// entityTable and relationships are dereferenced directly, so both must be non-null.
        /// dbField may be null, which gives an entity-only snapshot: text field values are null,
        /// numbers are 0, flags are false and FieldSCDType is NotUsed.
        /// </summary>
        public FilterProperties(DataModelItemDataEntityTable entityTable, IEnumerable<FlowDocumentItemRelationship> relationships,
            DbLayoutField dbField, string entityNamePrefix = null, string entityNameSuffix = null, string entityNameContains = null)
        {
            EntityName = entityTable.Name;
            AttributeCount = entityTable.DbLayout.Fields.Count;
            // Any layout identification type other than None counts as an active row identifier,
            // whether or not a field carries that SCD role.
            ContainsActiveRowIdentifier = entityTable.DbLayout.CurrentRowIdentificationType != DimLookupCurrentRowIdentification.None;
            ContainsBusinessKey = entityTable.DbFields.Any(field => field.ScdFieldType == ScdFieldType.BusinessKey);
            ContainsForeignKey = entityTable.DbFields.Any(field => field.IsForeignKey);
            ContainsPrimaryKey = entityTable.DbFields.Any(field => field.IsPrimaryKey);
            // This is true when at least one field has any SCD role. An empty DbFields list makes
            // this and every other Any-based flag false.
            ContainsSCD = entityTable.DbFields.Any(field => field.ScdFieldType != ScdFieldType.NotUsed);
            ContainsSurrogateKey = entityTable.DbFields.Any(field => field.ScdFieldType == ScdFieldType.SurrogateKey);
            ContainsSystemGeneratedField = entityTable.DbFields.Any(field => field.IsSystemGenerated);
            ContainsTransactionDateKey = entityTable.DbFields.Any(field => field.ScdFieldType == ScdFieldType.TransactionDate);
            EntitySchema = entityTable.TableInfo?.Schema;
            EntityType = EnumProcessor.GetDescription(typeof(DataModelEntityType), entityTable.EntityType);
            ActiveRowIdentifierType = entityTable.DbLayout.CurrentRowIdentificationType;
            // This counts only fields whose ScdFieldType orders after NotUsed in the enum, while
            // ContainsSCD tests for inequality with NotUsed.
            SCDFieldCount = entityTable.DbFields.Count(field => field.ScdFieldType > ScdFieldType.NotUsed);
            FieldName = dbField?.Name;
            FieldNameContains = dbField?.Name?.Contains("Field") == true ? dbField.Name : null;
            // The prefix and suffix checks use the literal texts "Prefix" and "Suffix" in the same
            // way as the contains check above.
            FieldNamePrefix = dbField?.Name?.StartsWith("Prefix") == true ? dbField.Name : null;
            FieldNameSuffix = dbField?.Name?.EndsWith("Suffix") == true ? dbField.Name : null;
            // The null-conditional covers the whole chain, so a null dbField gives null here
            // instead of calling ToString.
            FieldDataType = dbField?.DataType.ToString();
            FieldLength = dbField?.Length ?? 0;
            FieldScale = dbField?.DecimalLength ?? 0;
            // A default made only of whitespace counts as no default, while FieldDefaultValue
            // keeps the raw text. For example, a default of "  " gives false here and "  " there.
            FieldContainsDefaultValue = !string.IsNullOrWhiteSpace(dbField?.DefaultValue);
            FieldDefaultValue = dbField?.DefaultValue;
            FieldAllowsNull = dbField?.AllowsNull ?? false;
            FieldIsPrimaryKey = dbField?.IsPrimaryKey ?? false;
            FieldIsForeignKey = dbField?.IsForeignKey ?? false;
            // When dbField is null, the null-propagated ScdFieldType is null, and comparing it
            // with any member yields false. So these role flags need no ?? fallback.
            FieldIsBusinessKey = dbField?.ScdFieldType == ScdFieldType.BusinessKey;
            FieldIsSurrogateKey = dbField?.ScdFieldType == ScdFieldType.SurrogateKey;
            FieldIsTransactionDateKey = dbField?.ScdFieldType == ScdFieldType.TransactionDate;
            // A missing field is mapped to NotUsed before the comparison, so a null dbField gives
            // false.
            FieldContainsSCD = (dbField?.ScdFieldType ?? ScdFieldType.NotUsed) != ScdFieldType.NotUsed;
            FieldSCDType = dbField?.ScdFieldType ?? ScdFieldType.NotUsed;
            FieldIsActiveRowIdentifier = dbField?.ScdFieldType == ScdFieldType.ActiveRowIdentifierField;
            // This reads the same table layout value as ActiveRowIdentifierType and falls back to
            // None.
            FieldActiveRowIdentifierType = entityTable?.DbLayout?.CurrentRowIdentificationType ?? DimLookupCurrentRowIdentification.None;
            // Only OneToMany relationships are checked, and the table is matched on the parent
            // side. For a parent Customer and child Order, Customer gets true here and Order gets
            // true for ContainsManyToOneRelationship below.
            ContainsOneToManyRelationship = relationships.Any(r => r.ParentActionName == entityTable.Name && r.Cardinality == RelationshipCardinality.OneToMany);
            ContainsManyToOneRelationship = relationships.Any(r => r.ChildActionName == entityTable.Name && r.Cardinality == RelationshipCardinality.OneToMany);
        }

        /// <summary>
        /// Each call builds a new data object, so property changes made afterwards reach rules only
        /// through a new interpreter. Every name passed to SetValue matches an element declared in
        /// BuildFilterPropertiesMeta. A new property must be both set here and declared there.
        /// </summary>
        public RuntimeInterpreter BuildRuntimeInterpreter()
        {
            var filterProperties = new CDataObject(BuildFilterPropertiesMeta());
            filterProperties.SetValue(nameof(EntityName), EntityName);
            filterProperties.SetValue(nameof(AttributeCount), AttributeCount);
            filterProperties.SetValue(nameof(ContainsActiveRowIdentifier), ContainsActiveRowIdentifier);
            filterProperties.SetValue(nameof(ContainsBusinessKey), ContainsBusinessKey);
            filterProperties.SetValue(nameof(ContainsForeignKey), ContainsForeignKey);
            filterProperties.SetValue(nameof(ContainsOneToManyRelationship), ContainsOneToManyRelationship);
            filterProperties.SetValue(nameof(ContainsManyToOneRelationship), ContainsManyToOneRelationship);
            filterProperties.SetValue(nameof(ContainsPrimaryKey), ContainsPrimaryKey);
            filterProperties.SetValue(nameof(ContainsSCD), ContainsSCD);
            filterProperties.SetValue(nameof(ContainsSurrogateKey), ContainsSurrogateKey);
            filterProperties.SetValue(nameof(ContainsSystemGeneratedField), ContainsSystemGeneratedField);
            filterProperties.SetValue(nameof(ContainsTransactionDateKey), ContainsTransactionDateKey);
            filterProperties.SetValue(nameof(EntitySchema), EntitySchema);
            filterProperties.SetValue(nameof(SCDFieldCount), SCDFieldCount);
            filterProperties.SetValue(nameof(EntityType), EntityType.ToString());


            // Field-level values follow. When no field was given, they carry the constructor's
            // null, 0 or false defaults.
            filterProperties.SetValue(nameof(FieldName), FieldName);
            filterProperties.SetValue(nameof(FieldDataType), FieldDataType);
            filterProperties.SetValue(nameof(FieldLength), FieldLength);
            filterProperties.SetValue(nameof(FieldScale), FieldScale);
            filterProperties.SetValue(nameof(FieldContainsDefaultValue), FieldContainsDefaultValue);
            filterProperties.SetValue(nameof(FieldDefaultValue), FieldDefaultValue);
            filterProperties.SetValue(nameof(FieldAllowsNull), FieldAllowsNull);
            filterProperties.SetValue(nameof(FieldIsPrimaryKey), FieldIsPrimaryKey);
            filterProperties.SetValue(nameof(FieldIsForeignKey), FieldIsForeignKey);
            filterProperties.SetValue(nameof(FieldIsBusinessKey), FieldIsBusinessKey);
            filterProperties.SetValue(nameof(FieldIsSurrogateKey), FieldIsSurrogateKey);
            filterProperties.SetValue(nameof(FieldIsTransactionDateKey), FieldIsTransactionDateKey);
            filterProperties.SetValue(nameof(FieldIsActiveRowIdentifier), FieldIsActiveRowIdentifier);
            filterProperties.SetValue(nameof(FieldContainsSCD), FieldContainsSCD);
            // Enum values are passed as their member names because the meta declares these
            // elements as String, so rules compare against names such as NotUsed.
            filterProperties.SetValue(nameof(FieldSCDType), FieldSCDType.ToString());
            filterProperties.SetValue(nameof(SCDType), SCDType.ToString());
            filterProperties.SetValue(nameof(ActiveRowIdentifierType), ActiveRowIdentifierType.ToString());
            filterProperties.SetValue(nameof(FieldActiveRowIdentifierType), FieldActiveRowIdentifierType.ToString());
            var runtimeInterpreter = new RuntimeInterpreter(filterProperties);
            return runtimeInterpreter;
        }

        /// <summary>
        /// This needs no instance, so the element layout is available without any entity. Names
        /// come from nameof, so renaming a property keeps the meta and the SetValue calls aligned.
        /// </summary>
        public static MetaObject BuildFilterPropertiesMeta()
        {
            var metaObject = new MetaObject(nameof(FilterProperties));
            metaObject.AddElement(nameof(EntityName), DataType.String);
            metaObject.AddElement(nameof(AttributeCount), DataType.Integer);
            metaObject.AddElement(nameof(ContainsActiveRowIdentifier), DataType.Boolean);
            metaObject.AddElement(nameof(ContainsBusinessKey), DataType.Boolean);
            metaObject.AddElement(nameof(ContainsForeignKey), DataType.Boolean);
            metaObject.AddElement(nameof(ContainsPrimaryKey), DataType.Boolean);
            metaObject.AddElement(nameof(ContainsOneToManyRelationship), DataType.Boolean);
            metaObject.AddElement(nameof(ContainsManyToOneRelationship), DataType.Boolean);
            metaObject.AddElement(nameof(ContainsSCD), DataType.Boolean);
            metaObject.AddElement(nameof(ContainsSurrogateKey), DataType.Boolean);
            metaObject.AddElement(nameof(ContainsSystemGeneratedField), DataType.Boolean);
            metaObject.AddElement(nameof(ContainsTransactionDateKey), DataType.Boolean);
            metaObject.AddElement(nameof(EntitySchema), DataType.String);
            metaObject.AddElement(nameof(SCDFieldCount), DataType.Integer);
            metaObject.AddElement(nameof(EntityType), DataType.String);

            // These field-level elements mirror the second group of SetValue calls in
            // BuildRuntimeInterpreter.
            metaObject.AddElement(nameof(FieldName), DataType.String);
            metaObject.AddElement(nameof(FieldDataType), DataType.String);
            metaObject.AddElement(nameof(FieldLength), DataType.Integer);
            metaObject.AddElement(nameof(FieldScale), DataType.Integer);
            metaObject.AddElement(nameof(FieldContainsDefaultValue), DataType.Boolean);
            metaObject.AddElement(nameof(FieldDefaultValue), DataType.String);
            metaObject.AddElement(nameof(FieldAllowsNull), DataType.Boolean);
            metaObject.AddElement(nameof(FieldIsPrimaryKey), DataType.Boolean);
            metaObject.AddElement(nameof(FieldIsForeignKey), DataType.Boolean);
            metaObject.AddElement(nameof(FieldIsBusinessKey), DataType.Boolean);
            metaObject.AddElement(nameof(FieldIsSurrogateKey), DataType.Boolean);
            metaObject.AddElement(nameof(FieldIsTransactionDateKey), DataType.Boolean);
            metaObject.AddElement(nameof(FieldIsActiveRowIdentifier), DataType.Boolean);
            metaObject.AddElement(nameof(FieldContainsSCD), DataType.Boolean);
            metaObject.AddElement(nameof(FieldSCDType), DataType.String);
            metaObject.AddElement(nameof(SCDType), DataType.String);
            metaObject.AddElement(nameof(ActiveRowIdentifierType), DataType.String);
            metaObject.AddElement(nameof(FieldActiveRowIdentifierType), DataType.String);
            return metaObject;
        }
    }
}
