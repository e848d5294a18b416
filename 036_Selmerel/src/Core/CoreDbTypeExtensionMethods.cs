/*
 * Maps each CoreDbType to an ADO.NET DbType, a DataType and a CoreDbTypeInfo, and maps each
 * DataType to the CoreDbTypes that can hold it. The field initializers build the lookup tables
 * first, and then the static constructor runs once. It defines one info per base type through
 * DefineCoreDbType, copies each target's DbType, DataType and info onto the alias types listed in
 * _behavesAs, and finally links the synonym pairs in both directions. After that, the public
 * extension methods read these tables. GetDbType and GetCoreDbTypeInfo throw for an unknown type,
 * GetDataType falls back to Unknown, and GetCompatibleCoreDbTypes falls back to an empty sequence.
 */
using System.Data;

namespace Selmerel.Core;

/// <summary>
/// All state is held in static dictionaries that the static constructor completes, so the first use
/// of any member triggers the whole setup; an exception thrown there leaves the class unusable,
/// because every later use then fails with TypeInitializationException.
/// </summary>
public static class CoreDbTypeExtensionMethods
{
    #region Dictionaries with DbType, DataType

    /// <summary>
    /// Base CoreDbType to DbType table read by GetDbType. The field is readonly but the dictionary
    /// is not: the static constructor adds one entry per _behavesAs alias, copied from its target,
    /// e.g. Clob gets DbType.String through LongText. Several CoreDbTypes share one DbType, so this
    /// map cannot be inverted to recover a CoreDbType.
    /// </summary>
    private static readonly Dictionary<CoreDbType, DbType> _coreDbTypeToDbType = new()
    {
        { CoreDbType.Base64, DbType.String },
        { CoreDbType.Binary, DbType.Binary },
        { CoreDbType.BitArray, DbType.Binary },
        { CoreDbType.Blob, DbType.Binary },
        { CoreDbType.Boolean, DbType.Boolean },
        { CoreDbType.Char, DbType.String },
        { CoreDbType.Date, DbType.Date },
        { CoreDbType.DateTime, DbType.DateTime },
        { CoreDbType.DateTimeWithZone, DbType.DateTimeOffset },
        { CoreDbType.Decimal, DbType.Decimal },
        { CoreDbType.Double, DbType.Double },
        { CoreDbType.Geography, DbType.Object },
        { CoreDbType.Geometry, DbType.Object },
        { CoreDbType.Guid, DbType.Guid },
        { CoreDbType.Int8, DbType.SByte },
        { CoreDbType.Int16, DbType.Int16 },
        { CoreDbType.Int32, DbType.Int32 },
        { CoreDbType.Int64, DbType.Int64 },
        { CoreDbType.LongBlob, DbType.Binary },
        { CoreDbType.LongText, DbType.String },
        { CoreDbType.MediumBlob, DbType.Binary },
        { CoreDbType.MediumText, DbType.String },
        { CoreDbType.Money, DbType.Currency },
        { CoreDbType.NChar, DbType.String },
        { CoreDbType.NText, DbType.String },
        { CoreDbType.NVarChar, DbType.String },
        { CoreDbType.NVarcharMax, DbType.String },
        { CoreDbType.Number, DbType.Decimal },
        { CoreDbType.RowId, DbType.Binary },
        { CoreDbType.SByte, DbType.SByte },
        { CoreDbType.Single, DbType.Single },
        { CoreDbType.SmallDateTime, DbType.DateTime },
        { CoreDbType.SmallMoney, DbType.Currency },
        { CoreDbType.Text, DbType.String },
        { CoreDbType.Time, DbType.Time },
        { CoreDbType.TimeSpan, DbType.Time },
        { CoreDbType.Timestamp, DbType.DateTime2 },
        { CoreDbType.TimestampWithTimezone, DbType.DateTime2 },
        { CoreDbType.TimestampWithoutTimezone, DbType.DateTime2 },
        { CoreDbType.TinyBlob, DbType.Binary },
        { CoreDbType.TinyText, DbType.String },
        { CoreDbType.UByte, DbType.Byte },
        { CoreDbType.UInt16, DbType.UInt16 },
        { CoreDbType.UInt32, DbType.UInt32 },
        { CoreDbType.UInt64, DbType.Int64 },
        { CoreDbType.Unsupported, DbType.String },
        { CoreDbType.VarBinary, DbType.Binary },
        { CoreDbType.VarBinaryMax, DbType.Binary },
        { CoreDbType.VarChar, DbType.String },
        { CoreDbType.VarCharMax, DbType.String },
        { CoreDbType.Xml, DbType.String },
        { CoreDbType.Vector, DbType.Object },
        { CoreDbType.BVector, DbType.Object },
        { CoreDbType.SVector, DbType.Object },
        { CoreDbType.TsVector, DbType.Object }, 
    };

    /// <summary>
    /// Binary CoreDbTypes shared as one list instance by the ByteArray and Image entries of
    /// _CompatibleTypes. It must stay declared above that dictionary: static field initializers run
    /// in textual order, and if this came later both entries would capture null, which
    /// GetCompatibleCoreDbTypes would then turn into an empty sequence.
    /// </summary>
    private static readonly List<CoreDbType> binaryTypes =
    [
        CoreDbType.VarBinary,
        CoreDbType.VarBinaryMax,
        CoreDbType.Blob,
        CoreDbType.Binary,
        CoreDbType.LongBlob,
        CoreDbType.MediumBlob,
        CoreDbType.TinyBlob,
        CoreDbType.Base64,
        CoreDbType.BitArray,
    ];

    /// <summary>
    /// CoreDbTypes that may store a value of a given DataType, read by GetCompatibleCoreDbTypes. It
    /// is not the inverse of _coreDbTypeToDataType: Guid also accepts VarChar, Date also accepts
    /// Time and Timestamp, and TimeSpan accepts DateTime, while GetDataType(Timestamp) returns
    /// TimeStamp. Aliases from _behavesAs are never added here, so e.g. Clob does not appear under
    /// String, and DataType.Base64 has no entry at all.
    /// </summary>
    private static readonly Dictionary<DataType, List<CoreDbType>> _CompatibleTypes = new()
    {
        { DataType.ByteArray, binaryTypes },
        { DataType.Image, binaryTypes },
        {
            DataType.Date,
            [
                CoreDbType.DateTime,
                CoreDbType.TimestampWithoutTimezone,
                CoreDbType.SmallDateTime,
                CoreDbType.Date,
                CoreDbType.Time,
                CoreDbType.Timestamp
            ]
        },
        { DataType.DateTimeWithOffset, [CoreDbType.DateTimeWithZone, CoreDbType.TimestampWithTimezone] },
        {
            DataType.Decimal,
            [CoreDbType.Decimal, CoreDbType.Money, CoreDbType.SmallMoney, CoreDbType.Number]
        },
        { DataType.Geography, [CoreDbType.Geography] },
        { DataType.Geometry, [CoreDbType.Geometry] },
        { DataType.Guid, [CoreDbType.Guid, CoreDbType.VarChar] },
        {
            DataType.Integer,
            [
                CoreDbType.Int32,
                CoreDbType.Int64,
                CoreDbType.Int16,
                CoreDbType.SByte,
                CoreDbType.UInt16,
                CoreDbType.UInt32,
                CoreDbType.UInt64,
                CoreDbType.UByte,
                CoreDbType.Int8,
            ]
        },
        { DataType.Real, [CoreDbType.Double, CoreDbType.Single] },
        {
            DataType.String,
            [
                CoreDbType.NVarChar,
                CoreDbType.VarChar,
                CoreDbType.VarCharMax,
                CoreDbType.NVarcharMax,
                CoreDbType.Char,
                CoreDbType.NChar,
                CoreDbType.NText,
                CoreDbType.Text,
                CoreDbType.TinyText,
                CoreDbType.MediumText,
                CoreDbType.LongText,
                CoreDbType.Xml,
            ]
        },
        { DataType.TimeSpan, [CoreDbType.TimeSpan, CoreDbType.Time, CoreDbType.DateTime] },
        { DataType.Time, [CoreDbType.TimeSpan, CoreDbType.Time] },
        { DataType.TimeStamp, [CoreDbType.Timestamp, CoreDbType.TimestampWithoutTimezone] },
        { DataType.Boolean, [CoreDbType.Boolean] },
        { DataType.Vector, [CoreDbType.Vector] },
        { DataType.BVector, [CoreDbType.BVector] },
        { DataType.SVector, [CoreDbType.SVector] },
        { DataType.TsVector, [CoreDbType.TsVector] },
    };

    /// <summary>
    /// Many-to-one map read by GetDataType. Unsupported has a DbType entry but none here, so
    /// GetDataType(Unsupported) returns Unknown. The static constructor adds an entry for each
    /// _behavesAs alias, e.g. Numeric takes Number's DataType.Real.
    /// </summary>
    private static readonly Dictionary<CoreDbType, DataType> _coreDbTypeToDataType = new()
    {
        { CoreDbType.Base64, DataType.Base64 },
        { CoreDbType.Binary, DataType.ByteArray },
        { CoreDbType.BitArray, DataType.ByteArray },
        { CoreDbType.Blob, DataType.Image },
        { CoreDbType.Boolean, DataType.Boolean },
        { CoreDbType.Char, DataType.String },
        { CoreDbType.Date, DataType.Date },
        { CoreDbType.DateTime, DataType.Date },
        { CoreDbType.DateTimeWithZone, DataType.DateTimeWithOffset },
        { CoreDbType.Decimal, DataType.Decimal },
        { CoreDbType.Double, DataType.Real },
        { CoreDbType.Geography, DataType.Geography },
        { CoreDbType.Geometry, DataType.Geometry },
        { CoreDbType.Guid, DataType.Guid },
        { CoreDbType.Int16, DataType.Integer },
        { CoreDbType.Int32, DataType.Integer },
        { CoreDbType.Int64, DataType.Integer },
        { CoreDbType.Int8, DataType.Integer },
        { CoreDbType.LongBlob, DataType.Image },
        { CoreDbType.LongText, DataType.String },
        { CoreDbType.MediumBlob, DataType.Image },
        { CoreDbType.MediumText, DataType.String },
        { CoreDbType.Money, DataType.Decimal },
        { CoreDbType.NChar, DataType.String },
        { CoreDbType.NText, DataType.String },
        { CoreDbType.NVarChar, DataType.String },
        { CoreDbType.NVarcharMax, DataType.String },
        { CoreDbType.Number, DataType.Real },
        { CoreDbType.RowId, DataType.String },
        { CoreDbType.SByte, DataType.Integer },
        { CoreDbType.Single, DataType.Real },
        { CoreDbType.SmallDateTime, DataType.Date },
        { CoreDbType.SmallMoney, DataType.Decimal },
        { CoreDbType.Text, DataType.String },
        { CoreDbType.Time, DataType.Date },
        { CoreDbType.TimeSpan, DataType.TimeSpan },
        { CoreDbType.Timestamp, DataType.TimeStamp },
        { CoreDbType.TimestampWithTimezone, DataType.DateTimeWithOffset },
        { CoreDbType.TimestampWithoutTimezone, DataType.TimeStamp },
        { CoreDbType.TinyBlob, DataType.Image },
        { CoreDbType.TinyText, DataType.String },
        { CoreDbType.UByte, DataType.Integer },
        { CoreDbType.UInt16, DataType.Integer },
        { CoreDbType.UInt32, DataType.Integer },
        { CoreDbType.UInt64, DataType.Integer },
        { CoreDbType.VarBinary, DataType.ByteArray },
        { CoreDbType.VarBinaryMax, DataType.ByteArray },
        { CoreDbType.VarChar, DataType.String },
        { CoreDbType.VarCharMax, DataType.String },
        { CoreDbType.Xml, DataType.String },
        { CoreDbType.Vector, DataType.Vector },
        { CoreDbType.BVector, DataType.BVector },
        { CoreDbType.TsVector, DataType.TsVector },
        { CoreDbType.SVector, DataType.SVector },
    };

    /// <summary>
    /// Represents a dictionary mapping CoreDbType values to their synonyms.
    /// </summary>
    /// <remarks>
    /// Each CoreDbType key has one or more synonyms, which are alternative types for that data type.
    /// </remarks>
    private static readonly Dictionary<CoreDbType, List<CoreDbType>> Synonyms = new()
    {
        {
            CoreDbType.Text,
            [
                CoreDbType.VarChar,
                CoreDbType.NText,
                CoreDbType.Text,
                CoreDbType.LongText
            ]
        },
        {
            CoreDbType.Char,
            [
                CoreDbType.Char,
            ]
        },
        {
            CoreDbType.NVarChar,
            [
                CoreDbType.VarCharMax,
                CoreDbType.Text,
                CoreDbType.LongText,
                CoreDbType.NVarcharMax,
            ]
        },
        {
            CoreDbType.VarCharMax,
            [
                CoreDbType.VarCharMax,
                CoreDbType.Text,
                CoreDbType.LongText,
                CoreDbType.NText
            ]
        },
        {
            CoreDbType.NText,
            [
                CoreDbType.NText,
                CoreDbType.Text,
                CoreDbType.LongText,
                CoreDbType.NVarcharMax
            ]
        },
        {
            CoreDbType.MediumText,
            [
                CoreDbType.VarCharMax,
                CoreDbType.Text,
                CoreDbType.NText,
                CoreDbType.NVarcharMax,
            ]
        },
        {
            CoreDbType.NVarcharMax,
            [
                CoreDbType.VarCharMax,
                CoreDbType.LongText,
                CoreDbType.NText,
                CoreDbType.NVarcharMax,
            ]
        },
        {
            CoreDbType.VarChar,
            [
                CoreDbType.VarChar
            ]
        },
        {
            CoreDbType.LongText,
            [
                CoreDbType.VarCharMax,
                CoreDbType.NText,
                CoreDbType.Text,
                CoreDbType.LongText,
            ]
        },
        {
            CoreDbType.TinyText,
            [
                CoreDbType.VarChar,
            ]
        },
        {
            CoreDbType.Blob,
            [
                CoreDbType.Blob,
                CoreDbType.LongBlob,
            ]
        },
        {
            CoreDbType.VarBinary,
            [
                CoreDbType.VarBinaryMax,
                CoreDbType.LongBlob,
                CoreDbType.MediumBlob,
            ]
        },
        {
            CoreDbType.VarBinaryMax,
            [
                CoreDbType.VarBinaryMax,
                CoreDbType.Blob,
            ]
        },
        {
            CoreDbType.Int8,
            [
                CoreDbType.UByte,
                CoreDbType.SByte,
            ]
        },
        {
            CoreDbType.UInt16,
            [
                CoreDbType.UInt16,
            ]
        },
        {
            CoreDbType.UInt32,
            [
                CoreDbType.UInt32,
                CoreDbType.UInt64,
            ]
        },
        {
            CoreDbType.UByte,
            [
                CoreDbType.UByte,
            ]
        },
        {
            CoreDbType.Timestamp,
            [
                CoreDbType.Timestamp,
                CoreDbType.TimestampWithoutTimezone,
            ]
        },
        {
            CoreDbType.TimestampWithoutTimezone,
            [
                CoreDbType.TimestampWithTimezone,
                CoreDbType.Timestamp,
                CoreDbType.DateTime,
            ]
        }
    };

    /// <summary>
    /// This starts empty and is filled exactly once by the static constructor. It is keyed by
    /// CoreDbType, and each key must be unique.
    /// </summary>
    /// <summary>
    /// CoreDbTypes that the drivers' type lists name and that behave as an older CoreDbType: each takes that
    /// type's DbType, DataType and type info.
    /// </summary>
    private static readonly Dictionary<CoreDbType, CoreDbType> _behavesAs = new()
    {
        { CoreDbType.DateTime2, CoreDbType.DateTime },
        { CoreDbType.VariableNumeric, CoreDbType.Number },
        { CoreDbType.Numeric, CoreDbType.Number },
        { CoreDbType.Memo, CoreDbType.Text },
        { CoreDbType.Clob, CoreDbType.LongText },
        { CoreDbType.NClob, CoreDbType.NText },
        { CoreDbType.DateTimeOffset, CoreDbType.DateTimeWithZone },
        { CoreDbType.SqlMaxLengthString, CoreDbType.NVarcharMax },
        { CoreDbType.SqlMaxLengthAnsiString, CoreDbType.VarCharMax },
        { CoreDbType.SqlMaxLengthGuid, CoreDbType.Guid },
        { CoreDbType.SingleCurrency, CoreDbType.SmallMoney },
        { CoreDbType.SmallCurrency, CoreDbType.SmallMoney },
        { CoreDbType.CharString, CoreDbType.Char },
        { CoreDbType.BlobString, CoreDbType.Blob },
        { CoreDbType.ByteArray, CoreDbType.VarBinaryMax },
        { CoreDbType.Image, CoreDbType.Blob },
        { CoreDbType.NetworkAddress, CoreDbType.VarChar },
        { CoreDbType.StringVariableLength, CoreDbType.Text },
        { CoreDbType.StringMax, CoreDbType.NVarcharMax },
        { CoreDbType.AnsiStringMax, CoreDbType.VarCharMax },
        { CoreDbType.StructuredString, CoreDbType.VarBinary },
        { CoreDbType.Object, CoreDbType.Text },
        { CoreDbType.LargeVector, CoreDbType.Vector },
        { CoreDbType.Float, CoreDbType.Single },
    };

    /// <summary>
    /// Filled only by DefineCoreDbType, which uses Add, so each CoreDbType can be defined once; it
    /// stays empty until the static constructor runs, and GetCoreDbTypeInfo and AddSynonym index it
    /// directly.
    /// </summary>
    private static readonly Dictionary<CoreDbType, CoreDbTypeInfo> CoreDbTypeInfos = [];
    #endregion

    /// <summary>
    /// Looks the type up in _coreDbTypeToDbType, which after static setup holds both base types and
    /// _behavesAs aliases; e.g. Timestamp yields DbType.DateTime2, while DateTime2, an alias of
    /// DateTime, yields DbType.DateTime.
    /// </summary>
    public static DbType GetDbType(this CoreDbType coreDbType)
    {
        if (_coreDbTypeToDbType.TryGetValue(coreDbType, out var dbType))
        {
            return dbType;
        }

        // A CoreDbType with no mapping is reported as an argument error instead of being given a
        // default DbType.
        throw new ArgumentOutOfRangeException(nameof(coreDbType));
    }

    /// <summary>
    /// Returns the stored list instance itself, not a copy, so ByteArray and Image hand back the
    /// same binaryTypes list. A DataType without an entry gets the fresh empty list passed as
    /// default; the ?? only takes effect if a stored value were null.
    /// </summary>
    public static IEnumerable<CoreDbType> GetCompatibleCoreDbTypes(
        this DataType dataType) => _CompatibleTypes.GetValueOrDefault(dataType, new()) ?? Enumerable.Empty<CoreDbType>();

    /// <summary>
    /// Falls back to DataType.Unknown instead of throwing, unlike GetDbType; the alias loop in
    /// PopulateCoreDbTypeInfos uses this lookup for each target type.
    /// </summary>
    public static DataType GetDataType(this CoreDbType coreDbType)
    {
        return _coreDbTypeToDataType.GetValueOrDefault(coreDbType, DataType.Unknown);
    }

    /// <summary>
    /// Retrieves the CoreDbTypeInfo object associated with the specified CoreDbType.
    /// </summary>
    /// <param name="coreDbType">The CoreDbType to retrieve the CoreDbTypeInfo for.</param>
    /// <returns>The CoreDbTypeInfo object associated with the specified CoreDbType.</returns>
    public static ICoreDbTypeInfo GetCoreDbTypeInfo(this CoreDbType coreDbType)
    {
        // The dictionary indexer throws KeyNotFoundException for a type never passed to
        // DefineCoreDbType; the result is the shared stored instance, exposed only through its
        // interface.
        return CoreDbTypeInfos[coreDbType];
    }


    /// <summary>
    /// Field initializers have already run when this body executes, so every lookup table exists;
    /// the body only derives CoreDbTypeInfos, the alias entries and the synonym links from them.
    /// </summary>
    static CoreDbTypeExtensionMethods()
    {
        PopulateCoreDbTypeInfos();
    }

    /// <summary>
    /// Populates the CoreDbTypeInfos dictionary with CoreDbTypeInfo objects for each CoreDbType.
    /// </summary>
    /// <remarks>
    /// This method is called to initialize the CoreDbTypeInfos dictionary with information about each CoreDbType.
    /// The CoreDbTypeInfo objects provide details such as the database type, maximum length, precision, scale,
    /// acceptable value range, and other relevant information.
    ///
    /// This method should only be called once during the static initialization of this class.
    /// </remarks>
    private static void PopulateCoreDbTypeInfos()
    {
        // Every base type is defined here before the alias loop and AddSynonyms run, because both
        // index CoreDbTypeInfos and would throw KeyNotFoundException for a type still missing.
        // Defining a type twice makes Dictionary.Add throw and aborts static setup.
        DefineCoreDbType(CoreDbType.Base64,                   BulkInsertDataType.VARBINARY,   maxLength: Int32.MaxValue);
        DefineCoreDbType(CoreDbType.Binary,                   BulkInsertDataType.VARBINARY,   maxLength: 2_000,          isLengthRequired:   true);
        DefineCoreDbType(CoreDbType.BitArray,                 BulkInsertDataType.VARBINARY,   maxLength: 8_000,          isLengthRequired:   true);
        // Types defined with only a BulkInsertDataType keep every length, precision, scale and
        // maxValue at zero, every flag false and CharType.None.
        DefineCoreDbType(CoreDbType.Boolean,                  BulkInsertDataType.BIT);
        DefineCoreDbType(CoreDbType.Char,                     BulkInsertDataType.CHAR,        maxLength: 8_000,          isLengthRequired:   true, charType: CharType.Ansi);
        DefineCoreDbType(CoreDbType.Date,                     BulkInsertDataType.DATE);
        DefineCoreDbType(CoreDbType.DateTime,                 BulkInsertDataType.DATETIME);
        DefineCoreDbType(CoreDbType.DateTimeWithZone,         BulkInsertDataType.DATETIME_WITH_TZ);
        DefineCoreDbType(CoreDbType.Decimal,                  BulkInsertDataType.DECIMAL,     isScaleRequired: true, isLengthSupported: true, isScaleSupported: true);
        DefineCoreDbType(CoreDbType.Double,                   BulkInsertDataType.DOUBLE_PRECISION);
        DefineCoreDbType(CoreDbType.Geography,                BulkInsertDataType.GEOGRAPHY);
        DefineCoreDbType(CoreDbType.Geometry,                 BulkInsertDataType.GEOMETRY);
        DefineCoreDbType(CoreDbType.Guid,                     BulkInsertDataType.GUID,        maxLength: 36);
        DefineCoreDbType(CoreDbType.Int16,                    BulkInsertDataType.SMALLINT,                                precision: 5,                                                       maxValue: Int16.MaxValue);
        DefineCoreDbType(CoreDbType.Int32,                    BulkInsertDataType.INTEGER,                                 precision: 10,                                                      maxValue: Int32.MaxValue);
        // maxValue is a double, so Int64.MaxValue (2^63 − 1) is stored rounded to 2^63.
        DefineCoreDbType(CoreDbType.Int64,                    BulkInsertDataType.BIGINT,                                  precision: 19,                                                      maxValue: Int64.MaxValue);
        // sbyte.MaxValue * 2 + 1 is 127 * 2 + 1 = 255, computed as an int and then widened to
        // double.
        DefineCoreDbType(CoreDbType.Int8,                     BulkInsertDataType.TINYINT,                                 precision: 3,                                                       maxValue: sbyte.MaxValue * 2 + 1);
        DefineCoreDbType(CoreDbType.Blob,                     BulkInsertDataType.VARBINARY,   maxLength: Int32.MaxValue,                                                                                         isLengthSupported: true);
        // maxLength is a long, which lets UInt32.MaxValue (4,294,967,295) pass without overflow;
        // LongText relies on the same.
        DefineCoreDbType(CoreDbType.LongBlob,                 BulkInsertDataType.VARBINARY,   maxLength: UInt32.MaxValue, isLengthSupported:  true);
        DefineCoreDbType(CoreDbType.MediumBlob,               BulkInsertDataType.VARBINARY,   maxLength: 16777214,        isLengthSupported:  true, charType: CharType.Ansi);
        DefineCoreDbType(CoreDbType.TinyBlob,                 BulkInsertDataType.VARBINARY,   maxLength: 255,             isLengthSupported:  true);
        DefineCoreDbType(CoreDbType.LongText,                 BulkInsertDataType.LONGVARCHAR, maxLength: UInt32.MaxValue, charType: CharType.Ansi);
        DefineCoreDbType(CoreDbType.TinyText,                 BulkInsertDataType.VARCHAR,     maxLength: 255,             charType: CharType.Ansi);
        DefineCoreDbType(CoreDbType.MediumText,               BulkInsertDataType.CLOB,        maxLength: 16777214,        charType: CharType.Ansi);
        // isLengthRequired also makes IsLengthOrPrecisionSupported true inside DefineCoreDbType,
        // while the scale of 4 is stored with both scale flags false. The decimal maxValue is a
        // double literal, so digits beyond double precision are rounded.
        DefineCoreDbType(CoreDbType.Money,                    BulkInsertDataType.DECIMAL,     maxLength: 19,              scale:   4, maxValue: 922337203685477.5807,   isLengthRequired: true);
        DefineCoreDbType(CoreDbType.NChar,                    BulkInsertDataType.UNICODE_CHAR, maxLength: 4000,           isLengthRequired:   true, charType: CharType.Unicode);
        DefineCoreDbType(CoreDbType.NText,                    BulkInsertDataType.UNICODE_LONGVARCHAR, maxLength: 2147483647, charType: CharType.Unicode);
        DefineCoreDbType(CoreDbType.NVarChar,                 BulkInsertDataType.UNICODE_VARCHAR, maxLength: 4000,        isLengthRequired:   true, charType: CharType.Unicode);
        DefineCoreDbType(CoreDbType.NVarcharMax,              BulkInsertDataType.UNICODE_VARCHAR, maxLength: 2147483647,  charType: CharType.Unicode);
        DefineCoreDbType(CoreDbType.Number,                   BulkInsertDataType.NUMERIC);
        DefineCoreDbType(CoreDbType.RowId,                    BulkInsertDataType.ROWID);
        DefineCoreDbType(CoreDbType.SByte,                    BulkInsertDataType.CHAR);
        // This maxValue is float.MaxValue widened to double.
        DefineCoreDbType(CoreDbType.Single,                   BulkInsertDataType.FLOAT,        maxValue: 3.4028234663852886E+38, isLengthRequired: true);
        DefineCoreDbType(CoreDbType.SmallDateTime,            BulkInsertDataType.DATETIME);
        DefineCoreDbType(CoreDbType.SmallMoney,               BulkInsertDataType.DECIMAL,      maxLength: 10,             scale: 4, maxValue: 214748.3647,             isLengthRequired: true);
        DefineCoreDbType(CoreDbType.Text,                     BulkInsertDataType.LONGVARCHAR, maxLength: 2147483647,      charType: CharType.Ansi);
        DefineCoreDbType(CoreDbType.Time,                     BulkInsertDataType.TIME);
        DefineCoreDbType(CoreDbType.TimeSpan,                 BulkInsertDataType.TIME);
        DefineCoreDbType(CoreDbType.Timestamp,                BulkInsertDataType.DATETIME);
        DefineCoreDbType(CoreDbType.TimestampWithTimezone,    BulkInsertDataType.DATETIME_WITH_TZ);
        DefineCoreDbType(CoreDbType.TimestampWithoutTimezone, BulkInsertDataType.DATETIME);
        DefineCoreDbType(CoreDbType.UByte,                    BulkInsertDataType.UNSIGNED_TINYINT);
        DefineCoreDbType(CoreDbType.UInt16,                   BulkInsertDataType.UNSIGNED_SMALLINT,                      precision: 6,               scale: 0, maxValue: 65535);
        DefineCoreDbType(CoreDbType.UInt32,                   BulkInsertDataType.UNSIGNED_INTEGER,                       precision: 11,              scale: 0, maxValue: 4294967295);
        // The ulong literal converts implicitly to double and rounds up to 2^64
        // (18,446,744,073,709,551,616).
        DefineCoreDbType(CoreDbType.UInt64,                   BulkInsertDataType.UNSIGNED_BIGINT,                        precision: 20,              scale: 0, maxValue: 18446744073709551615);
        DefineCoreDbType(CoreDbType.Unsupported,              BulkInsertDataType.UNKNOWN);
        DefineCoreDbType(CoreDbType.VarBinary,                BulkInsertDataType.VARBINARY, maxLength: 8_000,             isLengthRequired:   true);
        DefineCoreDbType(CoreDbType.VarBinaryMax,             BulkInsertDataType.LONGVARBINARY, maxLength: Int32.MaxValue);
        DefineCoreDbType(CoreDbType.VarChar,                  BulkInsertDataType.VARCHAR, maxLength: 8_000,               isLengthRequired:   true, charType: CharType.Ansi);
        DefineCoreDbType(CoreDbType.VarCharMax,               BulkInsertDataType.LONGVARCHAR, maxLength: 2147483647,      charType: CharType.Ansi);
        // Length is supported but not required here; LargeVector is an alias of Vector and
        // inherits these same settings in the loop below.
        DefineCoreDbType(CoreDbType.Vector,                   BulkInsertDataType.VARBINARY, maxLength: 0,                isLengthSupported: true);
        DefineCoreDbType(CoreDbType.Xml,                      BulkInsertDataType.LONGVARCHAR, maxLength: Int32.MaxValue);
        // For Postgres
        DefineCoreDbType(CoreDbType.TsVector,                 BulkInsertDataType.VARCHAR, maxLength: 8000,               isLengthRequired:   true, charType: CharType.Ansi);
        DefineCoreDbType(CoreDbType.SVector,                  BulkInsertDataType.VARBINARY, maxLength: 0,                isLengthSupported: true);
        DefineCoreDbType(CoreDbType.BVector,                  BulkInsertDataType.VARBINARY, maxLength: 0,                isLengthSupported: true);

        // Each alias reuses its target's mappings: the DbType and DataType entries are written
        // first, then an info is rebuilt from the target's stored fields. No target is itself a
        // key of _behavesAs, so the loop's enumeration order does not change the result. Example:
        // Clob copies LongText's DbType.String, DataType.String, LONGVARCHAR and maxLength
        // UInt32.MaxValue.
        foreach (var (coreDbType, existing) in _behavesAs)
        {
            // Indexing the target throws KeyNotFoundException if it lacks a DbType entry, which
            // stops static setup.
            _coreDbTypeToDbType[coreDbType] = _coreDbTypeToDbType[existing];
            // Goes through GetDataType, so a target without a DataType entry would give the alias
            // Unknown instead of throwing.
            _coreDbTypeToDataType[coreDbType] = existing.GetDataType();
            // A target not defined above throws here. Passing the stored flags back through
            // DefineCoreDbType reproduces them unchanged, because its two OR rules give the same
            // result when applied twice; the defaults are recomputed for the alias by
            // SetDefaultPrecisionAndScale.
            var info = CoreDbTypeInfos[existing];
            DefineCoreDbType(coreDbType, info.BulkInsertDataType, info.MaxLengthOrPrecision, info.Precision, info.Scale, info.MaxValue,
                info.IsLengthOrPrecisionRequired, info.IsScaleRequired, info.IsLengthOrPrecisionSupported, info.IsScaleSupported, info.CharType);
        }

        // Runs after the alias loop, so synonym links are made only between the types named in
        // Synonyms; aliases get none, even when their target has some.
        AddSynonyms();
    }

    /// <summary>
    /// Adds synonyms for CoreDbTypes to their respective CoreDbTypeInfo objects.
    /// </summary>
    private static void AddSynonyms()
    {
        // Add synonyms to for each CoreDbType
        Synonyms.Keys.ForEach(AddSynonymsToCoreDbTypeInfo);
        // Ends the method; the local function below can be called from the line above wherever it
        // is declared.
        return;

        // Calls AddSynonym for each listed entry, so links become two-way: TinyText listing
        // VarChar also makes TinyText a synonym of VarChar. A key that lists itself, such as Text,
        // calls Synonyms.Add(Text) twice on Text's own info, and a pair listed from both sides,
        // such as Text and LongText, is passed to AddSynonym twice.
        void AddSynonymsToCoreDbTypeInfo(CoreDbType coreDbType)
        {
            // Add each synonym of the core db type to the core db type info
            Synonyms[coreDbType].ForEach(synonym => AddSynonym(coreDbType, synonym));
        }
    }

    /// <summary>
    /// Sets the default precision and scale for the specified CoreDbTypeInfo based on its CoreDbType and DataType.
    /// </summary>
    private static void SetDefaultPrecisionAndScale(CoreDbTypeInfo type)
    {
        // Decimal is chosen by CoreDbType, not by DataType: Money and SmallMoney also have
        // DataType.Decimal but fall through to the switch, which has no Decimal case, so they get
        // no defaults here.
        if (type.CoreDbType == CoreDbType.Decimal)
        {
            type.DefaultPrecision = 18;
            type.DefaultLengthOrPrecision = 18;
            type.DefaultScale = 6;
        }
        else
        {
            // DataTypes not listed, such as Image, Date or Boolean, keep whatever defaults
            // CoreDbTypeInfo starts with. Example: Number maps to DataType.Real, so it and its
            // aliases Numeric and VariableNumeric get length or precision 16 and scale 6.
            switch (type.DataType)
            {
                // Only String and ByteArray get 4000; Blob, LongBlob, MediumBlob and TinyBlob map
                // to DataType.Image and Base64 to DataType.Base64, so those types are skipped.
                case DataType.String or DataType.ByteArray:
                    type.DefaultLengthOrPrecision = 4000;
                    break;
                case DataType.Integer:
                    type.DefaultLengthOrPrecision = 10;
                    break;
                case DataType.Real:
                    type.DefaultLengthOrPrecision = 16;
                    type.DefaultScale = 6;
                    break;
                case DataType.Guid:
                    type.DefaultLengthOrPrecision = 50;
                    break;
            }
        }
    }

    /// <summary>
    /// Adds information about a CoreDbType to the core db type infos dictionary.
    /// </summary>
    /// <param name="coreDbType">The CoreDbType, e.g. binary or varbinary.</param>
    /// <param name="bulkInsertDataType">The bulk insert data type used for the core db type.</param>
    /// <param name="maxLength">The maximum length of the core db type.</param>
    /// <param name="precision">The precision of the core db type.</param>
    /// <param name="scale">The scale of the core db type. This is the portion of the type after the decimal, e.g. for SQL Server Decimal(18,6) represents a range of -999,999,999,999.999999 to +999,999,999,999.999999. This value would be 6.</param>
    /// <param name="maxValue">The maximum value allowed for the core db type</param>
    /// <param name="isLengthRequired">Indicates whether the length parameter is required for the CoreDbType in e.g. a CREATE TABLE statement</param>
    /// <param name="isLengthSupported">Whether this CoreDbType supports the length parameter</param>
    /// <param name="isScaleRequired">Indicates whether the scale parameter is required for the CoreDbType in e.g. a CREATE TABLE statement</param>
    /// <param name="isScaleSupported">Whether this CoreDbType supports the scale parameter</param>
    /// <param name="charType">Whether this CoreDbType is an ANSI, Unicode, or not char type</param>
    internal static void DefineCoreDbType(
        CoreDbType coreDbType, BulkInsertDataType bulkInsertDataType,
        long maxLength = 0, int precision = 0, int scale = 0, double maxValue = 0,

        bool isLengthRequired          = false, bool isScaleRequired          = false,
        bool isLengthSupported         = false, bool isScaleSupported         = false,
        CharType charType              = CharType.None)
    {
        // The object initializer runs after the constructor, so the flags and CharType set here
        // are the final values. Two rules widen the inputs: supporting scale implies requiring it,
        // and requiring length implies supporting it. Example: Decimal passes isScaleRequired,
        // isLengthSupported and isScaleSupported as true, which gives IsScaleRequired,
        // IsScaleSupported and IsLengthOrPrecisionSupported true and IsLengthOrPrecisionRequired
        // false.
        var type = new CoreDbTypeInfo(coreDbType, bulkInsertDataType, maxLength, precision, scale, maxValue, isLengthSupported, false, false)
        {
            IsLengthOrPrecisionRequired      = isLengthRequired,
            IsScaleRequired                  = isScaleRequired        || isScaleSupported,
            IsLengthOrPrecisionSupported     = isLengthSupported      || isLengthRequired,
            IsScaleSupported                 = isScaleSupported,
            CharType                         = charType
        };

        // Defaults are filled in before the info becomes reachable through the dictionary.
        SetDefaultPrecisionAndScale(type);
        // Add throws ArgumentException when the CoreDbType is already defined, so a later call
        // from elsewhere in the assembly cannot replace an info. This method writes neither the
        // DbType map nor the DataType map.
        CoreDbTypeInfos.Add(coreDbType, type);
    }

    /// <summary>
    /// Both types must already be in CoreDbTypeInfos or the indexer throws KeyNotFoundException;
    /// the link is recorded on both infos, so one call makes each a synonym of the other.
    /// </summary>
    internal static void AddSynonym(CoreDbType coreDbType, CoreDbType synonym)
    {
        CoreDbTypeInfos[coreDbType].Synonyms.Add(synonym);
        CoreDbTypeInfos[synonym].Synonyms.Add(coreDbType);
    }


}
