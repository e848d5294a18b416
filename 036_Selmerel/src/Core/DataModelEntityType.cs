namespace Selmerel.Core;

/// <summary>
/// General through DvSatellite are single bits from 1 to 2048. The members after them are not
/// single bits.
/// </summary>
public enum DataModelEntityType
{
    [EnumDescription("Other")]
    Unknown = 0,
    General = 1 << 0,
    Fact = 1 << 1,
    Dimension = 1 << 2,
    Snowflake = 1 << 3,
    Aggregate = 1 << 4,
    Transaction = 1 << 5,
    Master = 1 << 6,
    DateDimension = 1 << 7,
    TimeDimension = 1 << 8,


    /// <summary>
    /// Defines the Data Vault concept of a Hub.
    /// </summary>
    [EnumDescription("Hub")]
    DvHub = 1 << 9,


    /// <summary>
    /// Defines the Data Vault concept of a Link.
    /// </summary>
    [EnumDescription("Link")]
    DvLink = 1 << 10,

    /// <summary>
    /// Defines the Data Vault concept of a Satellite.
    /// </summary>
    [EnumDescription("Satellite")]
    DvSatellite = 1 << 11,

    /// <summary>
    /// Value 3 equals General | Fact, so it cannot be told apart from that combination.
    /// </summary>
    [EnumDescription("Effectivity Satellite")]
    EffectivitySatellite = 3,

    /// <summary>
    /// Value 7 equals General | Fact | Dimension.
    /// </summary>
    [EnumDescription("Status Tracking Satellite")]
    StatusTrackingSatellite = 7,       // captures state & changes across business keys

    /// <summary>
    /// Value 5 equals General | Dimension.
    /// </summary>
    [EnumDescription("Point-In-Time")]
    PointInTime = 5,             // snapshot / time window over other structures

    /// <summary>
    /// Value 6; a mask test for Fact or Dimension also matches Bridge.
    /// </summary>
    Bridge = Dimension | Fact,                  // helper to flatten many-to-many relationships

    /// <summary>
    /// All is 255, covering bits 0 to 7 only, so TimeDimension and the Data Vault bits fall outside
    /// it.
    /// </summary>
    All = 255,
    Custom_User_Table = 2049,
    Dependent = 2050,
    HashKeyDataField = 2051,
    Link_Table = 2052,
    RawVault = 2053,
    RecordLastSeenDataField = 2054,
    RecordSourceDataField = 2055,
    RecordUpdatedDataField = 2056,
    Reporting = 2057,
    Attribute = 2058,
    Entity = 2059,
    LinkWithLinkStatement = 2060,
    Reference = 2061,
    Table = 2062,
    Lookup = 2063,
    SlowlyChangingDimension = 2064,
    WeekDimension = 2065,
    Note = 2066,
    MapObject = 2067,
    TypeTableDimension = 2068,
    BusinessView = 2069,
    AggregateDestinationEntity = 2070,
    AggregateEntity = 2071,
    AggregateSourceEntity = 2072,
    Artificial = 2073,
    BsonTable = 2074,
    CalculationEntity = 2075,
    Class = 2076,
    CommonTable = 2077,
    Composite = 2078,
    Computed = 2079,
    Conformed = 2080,
    DataTable = 2081,
    DataVaultHubWithLoadDate = 2082,
    Efficient = 2083,
    Emdl = 2084,
    Hierarchy = 2085,
    HubSatellite = 2086,
    Intrinsic = 2087,
    JsonTable = 2088,
    Level = 2089,
    LinkSatellite = 2090,
    MasterJoin = 2091,
    MiniDimension = 2092,
    NonIntrinsic = 2093,
    RecursiveStructure = 2095,
    ReferenceEntity = 2096,
    Report = 2097,
    Scd = 2098,
    SelfReferencing = 2099,
    SourceDestination = 2100,
    SourceQuery = 2101,
    StageDimension = 2102,
    StageEntity = 2103,
    StarDimension = 2104,
    Structure = 2105,
    StructuredFormattedLayout = 2106,
    SystemTable = 2107,
    TableDestination = 2108,
    TableSource = 2109,
    Transformation = 2110,
    UnstructuredLayout = 2112,
    UserDefined = 2113,
    View = 2114,
    XmlTable = 2115,
    YamlTable = 2116
}

/// <summary>
/// The entity types a user may set on a data-model entity (data vault system types excluded).
/// </summary>
public static class DataModelEntityTypeExtensions
{
    public static DataModelEntityType[] GetCoreDataModelEntities(this DataModelEntityType _) =>
    [
        DataModelEntityType.Table, DataModelEntityType.View, DataModelEntityType.Dimension,
        DataModelEntityType.Structure, DataModelEntityType.HubSatellite, DataModelEntityType.LinkSatellite
    ];
}
