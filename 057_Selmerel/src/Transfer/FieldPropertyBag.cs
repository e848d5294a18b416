/*
 * Stores field properties by name in a dictionary owned by each instance. For any name that was
 * never set, it falls back to one static table of defaults shared by all instances. A value set
 * explicitly wins over the default, even when that value is null, and a name found in neither
 * table reads as null. Values are held as object, so value-type properties are boxed on the way in
 * and must be unboxed to their exact type on the way out.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	/// <summary>
	/// A name-keyed store used in place of separate backing fields. The property names are plain
	/// strings, so a misspelt name gives no compile-time error and quietly reads the default or
	/// null.
	/// </summary>
	internal class FieldPropertyBag
	{
        /// <summary>
        /// Holds only the values set on this instance. The dictionary uses the default string
        /// comparer, so keys are case-sensitive: "Length" and "length" are different entries.
        /// </summary>
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        /// <summary>
        /// Shared by every instance and only read in this class. The boxed types matter to callers.
        /// Length and MaxFieldLengthInLayoutBuilding are long (0L, -1L),
        /// MaxNumericValueInLayoutBuilding is double, and TimeToLive and DecimalLength are int.
        /// Unboxing an int default as long throws InvalidCastException, so a cast must match the
        /// type stored here. FieldRoles defaults to the combined Input | Output flags. Entries set
        /// to null behave the same as names missing from the table, because both return null.
        /// </summary>
        private static readonly Dictionary<string, object> _defaultValues = new Dictionary<string, object>()
        {
                                                          {  "AllowsNull", true },
                                                          {  "AlternateHeaders", null },
                                                          {  "CompositeComponentType", CompositeDataComponentType.None },
                                                          {  "CompositeType", CompositeDataType.None },
                                                          {  "DataType", DataType.Unknown },
                                                          {  "Description", null },
                                                          {  "DefaultValue", null },
                                                          {  "DBDefaultValue", null },
                                                          {  "DomainId", IdRef.Empty },
                                                          {  "Expression", null },
                                                          {  "FieldRoles", FieldRoles.Input | FieldRoles.Output },
                                                          {  "HasCollections", false },
                                                          {  "Header", null },
                                                          {  "Index", 0 },
                                                          {  "IsCategorical", false },
                                                          {  "IsDependent", false },
                                                          {  "IsFormulaField", false },
                                                          {  "IsIncluded", true },
                                                          {  "IsLagVariable", false },
                                                          {  "IsOrdinal", false },
                                                          {  "IsPrimaryKey", false },
                                                          {  "IsRegressionEnabled", true },
                                                          {  "IsResponseVariable", false },
                                                          {  "IsTimeVariable", false },
                                                          {  "IsVirtual", false },
                                                          {  "IsWritable", true },
                                                          {  "Length", 0L },
                                                          {  "MaxDecimalPlacesInLayoutBuilding", 0 },
                                                          {  "MaxFieldLengthInLayoutBuilding", -1L },
                                                          {  "MaxNumericValueInLayoutBuilding", 0.0 },
                                                          {  "MultipartFieldType", MultipartFieldType.None },
                                                          {  "RegressionType", FieldRegressionComparisonType.None },
                                                          {  "SourceFieldPath", null },
                                                          {  "TimeSeriesNullTreatment", NullTreatment.None },
                                                          {  "TimeSeriesXReg", false },
                                                          {  "UniqueId", Guid.Empty },
                                                          {  "UserPrompt", null },
                                                          {  "ActiveValue", null },
                                                          {  "AggregateFunction", AggregateMapFunctionType.None },
                                                          {  "CoreDbType", CoreDbType.None },
                                                          {  "CurrentRecordNewValue", null },
                                                          {  "DataModelRole", DataModelFieldRole.Unknown },
                                                          {  "DbDataTypeName", null },
                                                          {  "DecimalLength", 0 },
                                                          {  "FactFieldType", FactFieldType.None },
                                                          {  "InactiveValue", null },
                                                          {  "IsCalculated", false },
                                                          {  "IsColumnRenamed", false },
                                                          {  "IsCreateable", true },
                                                          {  "IsCreateableDateDim", true },
                                                          {  "IsCreateableTimeDim", true },
                                                          {  "IsDecimalAllowed", false },
                                                          {  "IsDistributionKey", false },
                                                          {  "IsExternalId", false },
                                                          {  "IsFilterable", true },
                                                          {  "IsForeignKey", false },
                                                          {  "IsLengthAllowed", false },
                                                          {  "IsLengthRequired", false },
                                                          {  "IsQueryable", true },
                                                          {  "IsSelected", false },
                                                          {  "IsSyncComparison", true },
                                                          {  "IsSystemGenerated", false },
                                                          {  "IsUpdateable", true },
                                                          {  "PredefinedValues", null },
                                                          {  "PreviousColumnName", null },
                                                          {  "ReferencedTable", null },
                                                          {  "RelatedScdFieldName", null },
                                                          {  "ScdFieldType", ScdFieldType.NotUsed },
                                                          {  "SequenceObjectName", null },
                                                          {  "SurvivorValueType", SyncSurvivedValueType.New },
                                                          {  "DomainName", null },
                                                          {  "RelationshipId", IdRef.Empty },
                                                          {  "PrimaryKeyFieldId", IdRef.Empty },
                                                          {  "DbDefaultName", null },
                                                          {  "AggregateType", AggregateTypes.None },
                                                          {  "ColumnName", null },
                                                          {  "ParameterType", RestParameterLocationType.Query },
                                                          {  "PaginationFieldType", PaginationFieldType.None },
                                                          {  "IsRequired", true },
                                                          {  "SendValueAsPlaintext", false },
                                                          {  "ParameterDescription", null },
                                                          {  "RestParameterRequired", false },
                                                          {  "ParameterKey", null },
                                                          {  "IsSharedConnectionParameter", false },
                                                          {  "IsResourceParameter", false },
                                                          {  "OverrideInheritedParameter", false },
                                                          {  "AccessPermission", FileAccessPermission.Self },
                                                          {  "TimeToLive", 1 },
                                                          {  "Content", null },
                                                          {  "DestinationFolder", null },
                                                          {  "ContentType", null },
                                                          {  "DefaultName", null },
                                                    }; 

        /// <summary>
        /// Adds or overwrites the instance value. Storing null still hides the default, so after
        /// SetValue("AllowsNull", null), GetValue returns null rather than true.
        /// </summary>
        public void SetValue(string name, object value)
        {
            _properties[name] = value;
        }

        /// <summary>
        /// Checks the instance values first, then the defaults. With nothing set,
        /// GetValue("IsIncluded") returns a boxed true. After SetValue("IsIncluded", false) it
        /// returns false, and GetValue of a name in neither table returns null.
        /// </summary>
        public object GetValue(string name)
        {
            if (!_properties.TryGetValue(name, out var result))
            {
                // The default table is consulted only when this instance has no entry for the
                // name.
                if (!_defaultValues.TryGetValue(name, out result))
                    return null;
                else
                    return result;
            }
            return result;
        }

    }
}
