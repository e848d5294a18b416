/*
 * Names the kinds of context an item can belong to, such as settings, records, fields, maps,
 * rules, layouts, dataflow ends and data models. The values are implicit from Unknown = 0 (Setting
 * is 1, SourceRecord is 2), so inserting a member renumbers every later one.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

[Serializable]
public enum ContextType
{
    Unknown,
    Setting,
    SourceRecord,
    SourceField,
    DestinationRecord,
    DestinationField,
    Mapper,
    MapAnchor,
    SourceFilterRule,
    CodeLookupEntry,
    TableLookup,
    /// <summary>
    /// These two members display as Data Quality rather than as validation rule names.
    /// </summary>
    [EnumDescription("Source Data Quality")]
    SourceValidationRule,
    [EnumDescription("Destination Data Quality")]
    DestinationValidationRule,
    PrimaryKey,
    ReaderOptions,
    WriterOptions,
    WriteCondition,
    FilterPath,
    ResultPath,
    OrderByPath,
    UnmappedValueDefault,
    RecordMapper,
    RecordMapperSet,
    PrimaryLayout,
    SecondaryLayout,
    ReferenceLayout,
    PrimaryMap,
    SecondaryMap,
    Reconciler,
    DataflowDestination,
    DataflowSource,
    DataflowDestinationWithSharedConnection,
    DataflowSourceWithSharedConnection,
    RecordLayout,
    DataModelForReadAndWriteDeployment,
    DataModelForFE,
    DataModelForReadOnlyDeployment,
    AggregationFunctions,
    /// <summary>
    /// All is an ordinary member, not a combination of flags, since this enum has no [Flags].
    /// </summary>
    All,
    ChecksLayout,
    Constants,
    CustomAiFunctions,
    CustomFunctions,
    DataModel,
    DataModels,
    GlobalCustomFunctions,
    Job,
    Project,
    ReturnsDetailError,
    Subflow
}
