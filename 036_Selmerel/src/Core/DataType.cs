using Selmerel.Core;

namespace Selmerel.Core{public enum DataType
{
    /// <summary>
    /// Members use implicit sequential values; add new types at the end so the numbers already
    /// stored keep their meaning.
    /// </summary>
    Unknown, 
    Integer,
    Real,
    String,
    Boolean,
    Date,
    [EnumDescription("TimeStamp")]TimeStamp,
    Null,
    Image,
    ConstructedData = Image,
    [EnumDescription("ByteArray")]ByteArray, 
    [EnumDescription("Base64")]Base64,
    Any, 
    DbInfo,
    WebInfo,
    Guid,
    [EnumDescription("TimeSpan")]TimeSpan,
    Decimal,
    Stream,
    FtpInfo,
    RestApiInfo,
    [EnumDescription("DateTimeWithOffset")]DateTimeWithOffset,
    AS2Info,
    Geography,
    Geometry,
    Vector,
    BVector,
    SVector,
    TsVector,
    Dictionary,
    Template,
    AiDataResult,
    Int32,
    Double,
    DateTime,
    Time,
    Byte,
    SByte,
    Int16,
    Binary,



}}
