/*
 * Flags enum over a 64-bit unsigned value that names the properties a field can carry;
 * EnumDescription attributes give display text for some members. Most members are single bits,
 * running from 0x1 up to the top bit 0x8000000000000000, which does not fit a signed long. Several
 * members are not single bits but unions of other members' bits, and the block after ReportRole is
 * computed as ReportRole plus small offsets. A bitwise or HasFlag test against a composite member
 * needs all of its bits, and a test against one of its component members also succeeds.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Flags]
    public enum FieldPropertyTypes : ulong
    {
        None                                    = 0,

        Input                                   = 0x1,

        Output                                  = 0x2,

        Lookup                                  = 0x4,

        Variable                                = 0x8,

        Expression                              = 0x10,

        Return                                  = 0x20,

        ColumnName                              = 0x40,

        Description                             = 0x80,

        DefaultValue                            = 0x100,

        /// <summary>
        /// 0x120 is DefaultValue (0x100) plus Return (0x20), so a value holding DBDefaultValue also
        /// tests true for both of those flags.
        /// </summary>
        DBDefaultValue                          = 0x120,

        /// <summary>
        /// 0x160 is DefaultValue (0x100), ColumnName (0x40) and Return (0x20) together, so it
        /// contains every bit of DBDefaultValue as well.
        /// </summary>
        RegressionEnabled                       = 0x160,

        Name                                    = 0x200,

        DataType                                = 0x400,

        DbType                                  = 0x800,

        Length                                  = 0x1000,

        Scale                                   = 0x2000,

        Format                                  = 0x4000,

        Index                                   = 0x8000,

        StartPosition                           = 0x10000,

        Alignment                               = 0x20000,

        AllowsNull                              = 0x40000,

        PrimaryKey                              = 0x80000,

        Required                                = 0x100000,

        SystemGenerated                         = 0x200000,

        GeneratedKey                            = 0x400000,

        FilePath                                = 0x800000,

        SequenceObjectName                      = 0x1000000,

        AggregateFunction                       = 0x2000000,

        /// <summary>
        /// The FactFieldType bit 0x4000000 is also part of the Hub, Satellite, Link and
        /// EffectivitySatellite members below, and of Type, ContentType and Content.
        /// </summary>
        [EnumDescription("Fact Role")]
        FactFieldType                           = 0x4000000,

        [EnumDescription("Dimension Role")]
        ScdFieldType                            = 0x40000000,

        /// <summary>
        /// 0x4000001 is FactFieldType plus Input (0x1). The next three add Output (0x2), Input with
        /// Output (0x3) and Lookup (0x4), so each of these role members also tests true for
        /// FactFieldType.
        /// </summary>
        [EnumDescription("Hub Role")]
        HubFieldType                            = 0x4000001,

        [EnumDescription("Satellite Role")]
        SatelliteFieldType                      = 0x4000002,

        [EnumDescription("Link Role")]
        LinkFieldType                           = 0x4000003,

        [EnumDescription("Effectivity Satellite Role")]
        EffectivitySatelliteFieldType           = 0x4000004,

        SourceFieldPath                         = 0x8000000,

        Regression                              = 0x10000000,

        Header                                  = 0x20000000,

        AlternateHeaders                        = 0x200000000,

        SurvivorValue                           = 0x800000000,

        [EnumDescription("Survivor Type")]
        MergeSurvivorValue                      = 0x1000000000,

        [EnumDescription("Precedence")]
        MergeSurvivorValuePrecedence            = 0x80000000,

        /// <summary>
        /// 0x2200000000 is AlternateHeaders (0x200000000) plus bit 0x2000000000, which no member
        /// names on its own.
        /// </summary>
        [EnumDescription("Version")]
        MergeRecordVersion                      = 0x2200000000,

        Condition                               = 0x4000000000,

        CobolPicture                            = 0x8000000000,

        CobolUsage                              = 0x10000000000,

        Calculation                             = 0x20000000000,

        SyncSurvivorValue                       = 0x40000000000,

        SyncComparison                          = 0x400000000,

        [EnumDescription("Parameter Location")]
        RestParameterLocation                   = 0x80000000000,

        [EnumDescription("Inherited Parameter")] 
        InheritedParameter                      = 0x100000000000,

        [EnumDescription("Override Inherited Parameter")]
        OverrideInheritedParameter              = 0x200000000000,

        [EnumDescription("Required")]
        RestParameterRequired                   = 0x400000000000,

        ActiveValue                             = 0x800000000000,

        InactiveValue                           = 0x1000000000000,

        ForeignKey                              = 0x2000000000000,

        [EnumDescription("Dependent")]
        IsDependent                             = 0x4000000000000,

        [EnumDescription("Categorical")]
        IsCategorical                           = 0x8000000000000,

        [EnumDescription("Time Variable")]
        IsTimeVariable                          = 0x10000000000000,

        [EnumDescription("Ordinal")]
        IsOrdinal                               = 0x20000000000000,

        [EnumDescription("Null Treatment")]
        TimeSeriesNullTreatment                 = 0x40000000000000,

        [EnumDescription("External Regressor")]
        TimeSeriesXReg                          = 0x80000000000000,

        [EnumDescription("Response Variable")]
        IsResponseVariable                      = 0x100000000000000,

        [EnumDescription("Related Dimension Role")]
        RelatedScdFieldName                     = 0x200000000000000,

        ParameterDescription                    = 0x400000000000000,

        [EnumDescription("Parameter Key")]
        ParameterKey                            = 0x2000000000000000,

        [EnumDescription("Lag Variable")]
        IsLagVariable                           = 0x4000000000000000,

        /// <summary>
        /// IsIncluded takes the highest bit, 0x8000000000000000. DefaultName below also contains
        /// it.
        /// </summary>
        [EnumDescription("Included")]
        IsIncluded                              = 0x8000000000000000,

        [EnumDescription("FormulaField")]
        IsFormulaField                          = 0x1000000000000000,

        [EnumDescription("Access Permission")]
        AccessPermission                        = 0x800000000000000,

        /// <summary>
        /// 0x7000000 combines FactFieldType (0x4000000), AggregateFunction (0x2000000) and
        /// SequenceObjectName (0x1000000). ContentType (0x5000000), Content (0x6000000) and
        /// TimeToLive (0x3000000) are two-bit subsets of the same three bits.
        /// </summary>
        [EnumDescription("Type")]
        Type                                    = 0x7000000,

        [EnumDescription("Content Type")]
        ContentType                             = 0x5000000,

        [EnumDescription("Content")]
        Content                                 = 0x6000000,

        /// <summary>
        /// 0x50000000 is ScdFieldType (0x40000000) plus Regression (0x10000000).
        /// </summary>
        [EnumDescription("Destination Folder")]
        DestinationFolder                       = 0x50000000,

        [EnumDescription("Time to live (Hours)")]
        TimeToLive                              = 0x3000000,

        /// <summary>
        /// 0x9000000000000000 is IsIncluded (0x8000000000000000) plus IsFormulaField
        /// (0x1000000000000000).
        /// </summary>
        [EnumDescription("Default Name (file.ext)")]
        DefaultName                             = 0x9000000000000000,

        /// <summary>
        /// 0x3000000000000000 is ParameterKey (0x2000000000000000) plus IsFormulaField
        /// (0x1000000000000000).
        /// </summary>
        IsSelected                              = 0x3000000000000000,

        /// <summary>
        /// AggregateType is a single bit, 0x100000000, and no other member includes it.
        /// </summary>
        AggregateType                           = 0x100000000,

        /// <summary>
        /// 0x9000000000 is CobolPicture (0x8000000000) plus MergeSurvivorValue (0x1000000000).
        /// </summary>
        [EnumDescription("Data Validation Check")]
        IsDataValidationEnabled                 = 0x9000000000,

        /// <summary>
        /// PartitionKey (0x6…), ClusteringKey (0x7…) and PlainText (0x5…) are built from
        /// IsLagVariable 0x4000000000000000, ParameterKey 0x2000000000000000 and IsFormulaField
        /// 0x1000000000000000. ClusteringKey holds all three bits, so it contains both of the
        /// others.
        /// </summary>
        [EnumDescription("Partition Key")]
        PartitionKey                            = 0x6000000000000000,

        [EnumDescription("Clustering Key")]
        ClusteringKey                           = 0x7000000000000000,

        [EnumDescription("Plaintext")]
        PlainText                               = 0x5000000000000000,

        /// <summary>
        /// 0x300000000000000 is RelatedScdFieldName (0x200000000000000) plus IsResponseVariable
        /// (0x100000000000000).
        /// </summary>
        [EnumDescription("Predefined Values")]
        PredefinedValues = 0x300000000000000,

        /// <summary>
        /// 0x7000000000000 joins IsDependent (0x4000000000000), ForeignKey (0x2000000000000) and
        /// InactiveValue (0x1000000000000).
        /// </summary>
        [EnumDescription("Sort Key")]
        SortingKey = 0x7000000000000,

        /// <summary>
        /// 0x9000000000000 joins IsCategorical (0x8000000000000) and InactiveValue
        /// (0x1000000000000).
        /// </summary>
        [EnumDescription("User Prompt")]
        UserPrompt = 0x9000000000000,

        /// <summary>
        /// 0x5000000000 joins Condition (0x4000000000) and MergeSurvivorValue (0x1000000000).
        /// IsRegressionEnabled below adds bit 0x2000000000 to those two, so it contains every bit
        /// of this member.
        /// </summary>
        [EnumDescription("Vector Db Field Role")]
        VectorDatabaseFieldRole = 0x5000000000,

        [EnumDescription("Regression")]
        IsRegressionEnabled = 0x7000000000,

        /// <summary>
        /// ReportRole has the same value as CobolPicture, 0x8000000000, so the two names compare
        /// equal. Every offset member below contains that bit.
        /// </summary>
        ReportRole              = 0x8000000000,

        /// <summary>
        /// From here on, members are ReportRole plus an offset, and the offset sets low bits that
        /// are already named above. For example, +1 is Input and +3 (0x3) is Input with Output, so
        /// HasFlag(Input) is true for FieldRole.
        /// </summary>
        [EnumDescription("Field Role")]

        FieldRole              =  ReportRole + 1,

        [EnumDescription("Interpolated Prompt")]
        InterpolatedPrompt      =  FieldPropertyTypes.ReportRole + 2,
        [EnumDescription("Refresh Expression")]
        RefreshExpression       =  FieldPropertyTypes.ReportRole + 3,
        [EnumDescription("Pre Sync Delete Condition")]
        PreSyncDeleteCondition = FieldPropertyTypes.ReportRole + 4,
        [EnumDescription("Event Time Index")]
        IsEventTimeIndex = FieldPropertyTypes.ReportRole + 5,
        [EnumDescription("Actual Null Value")]
        ActualNullValue = FieldPropertyTypes.ReportRole + 6,
        [EnumDescription("Substituted Null Value")]
        SubstitutedNullValue = FieldPropertyTypes.ReportRole + 7,
        [EnumDescription("Rest Parameter Include")]
        RestParameterInclude = FieldPropertyTypes.ReportRole + 8,
        /// <summary>
        /// The offset jumps from 8 to 10, and no member uses ReportRole + 9. The value 10 is 0xA,
        /// which sets the Output (0x2) and Variable (0x8) bits.
        /// </summary>
        [EnumDescription("Add Api Key To")]
        AddApiKeyTo = FieldPropertyTypes.ReportRole + 10,
        [EnumDescription("Values Setter")]
        ValuesSetter = FieldPropertyTypes.ReportRole + 11,
        [EnumDescription("Parameter Type")]
        ParameterType = FieldPropertyTypes.ReportRole + 12,
        [EnumDescription("Username")]
        Username = FieldPropertyTypes.ReportRole + 13,
        [EnumDescription("Method Type")]
        MethodType = FieldPropertyTypes.ReportRole + 14,
        [EnumDescription("Json Sample")]
        JsonSample = FieldPropertyTypes.ReportRole + 15,
        /// <summary>
        /// Offset 16 is 0x10, the Expression bit, so offsets 16 through 26 all carry Expression.
        /// For example, +26 is 0x1A, which is Expression, Variable (0x8) and Output (0x2).
        /// </summary>
        [EnumDescription("Shared Connection Environment Parameter Name")]
        SharedConnectionEnvironmentParameterName = FieldPropertyTypes.ReportRole + 16,
        [EnumDescription("Record Field Shared Connection Response Status")]
        RecordFieldSharedConnectionResponseStatus = FieldPropertyTypes.ReportRole + 17,
        [EnumDescription("File Text Content")]
        FileTextContent = FieldPropertyTypes.ReportRole + 18,
        [EnumDescription("File Text Content Encodings")]
        FileTextContentEncodings = FieldPropertyTypes.ReportRole + 19,
        [EnumDescription("Schema Status Mode")]
        SchemaStatusMode = FieldPropertyTypes.ReportRole + 20,
        [EnumDescription("File Name Timestamp Generation")]
        FileNameTimestampGeneration = FieldPropertyTypes.ReportRole + 21,
        [EnumDescription("File Extension Timestamp Generation")]
        FileExtensionTimestampGeneration = FieldPropertyTypes.ReportRole + 22,
        [EnumDescription("Ambiguous Filtering Expression")]
        AmbiguousFilteringExpression = FieldPropertyTypes.ReportRole + 23,
        [EnumDescription("Rest Field Type")]
        RestFieldType = FieldPropertyTypes.ReportRole + 24,
        [EnumDescription("File Path Selection")]
        FilePathSelection = FieldPropertyTypes.ReportRole + 25,
        [EnumDescription("Field Names For Api Response Code")]
        FieldNamesForApiResponseCode = FieldPropertyTypes.ReportRole + 26,
    }
}
