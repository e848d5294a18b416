/*
 * Registers the PostgreSQL column types held by a DbDataTypeList, pairing each SQL type name with
 * a core type and an Npgsql parameter type. All registration happens in the constructor through
 * the base Add method, in the order written. A few entries are then adjusted through element [0]
 * of the value Add returns, which sets their length, precision and scale properties.
 */
using Selmerel.Core;
using NpgsqlTypes;

namespace Selmerel.Database.Drivers;

/// <summary>
/// Several SQL names share one Npgsql type: bigint and bigserial both use Bigint, and serial and
/// smallserial both use Integer. The provider type alone therefore does not identify one name.
/// </summary>
public class PostgreSqlDataTypes : DbDataTypeList
{
    /// <summary>
    /// Passes typeof(NpgsqlDbType) to the base constructor, naming the enum from which every third
    /// Add argument below is drawn.
    /// </summary>
    public PostgreSqlDataTypes() : base(typeof(NpgsqlDbType))
    {
        Add("bigint",                      CoreDbType.Int64,                NpgsqlDbType.Bigint,      19L,         true,  0, 0, null, null, null, null);
        Add("bigserial",                   CoreDbType.Int64,                NpgsqlDbType.Bigint,      0L,          false, 0, 0, null, null, null, null);
        // bit varying is registered and then marked so that a length may be given but is not
        // required; plain bit on the next entry gets no such adjustment.
        var npgsqlBitVarying=Add("bit varying", CoreDbType.Boolean,             NpgsqlDbType.Varbit,      83886080L,   false, 0, 0, null, null, null, null);
        npgsqlBitVarying[0].IsLengthOrPrecisionRequired = false;
        npgsqlBitVarying[0].IsLengthOrPrecisionSupported = true;
        Add("bit",                         CoreDbType.Boolean,                  NpgsqlDbType.Bit,         83886080L,   false, 0, 0, null, null, null, null);
        Add("boolean",                     CoreDbType.Boolean,              NpgsqlDbType.Boolean,     0L,          true,  0, 0, null, null, null, null);
        Add("bytea",                       CoreDbType.ByteArray,            NpgsqlDbType.Bytea,       1073741823L, true,  0, 0, null, null, null, null);
        // character varying is added with 0 as its fourth argument and gets its limit afterwards.
        // MaxLengthOrPrecision becomes 10485760, and a length is optional but supported. The entry
        // maps to CoreDbType.NChar.
        var npgsqlString=Add("character varying", CoreDbType.NChar, NpgsqlDbType.Varchar, 0L,          true,  0, 0, null, null, null, null);
        npgsqlString[0].MaxLengthOrPrecision = 10485760L;
        npgsqlString[0].IsLengthOrPrecisionRequired = false;
        npgsqlString[0].IsLengthOrPrecisionSupported = true;

        // Unlike character varying, character requires a length, and 10485760 is passed directly
        // in the Add call rather than set afterwards.
        var npgsqlChar=Add("character",    CoreDbType.CharString,           NpgsqlDbType.Char,        10485760L,   true,  0, 0, null, null, null, null);
        npgsqlChar[0].IsLengthOrPrecisionRequired = true;
        npgsqlChar[0].IsLengthOrPrecisionSupported = true;
        Add("cidr",                        CoreDbType.NetworkAddress,       NpgsqlDbType.Cidr,        65535L,      false, 0, 0, null, null, null, null);
        Add("circle",                      CoreDbType.Geometry,             NpgsqlDbType.Circle,      65535L,      false, 0, 0, null, null, null, null);
        Add("date",                        CoreDbType.Date,                 NpgsqlDbType.Date,        0L,          true,  0, 0, null, null, null, null);
        Add("double precision",            CoreDbType.Double,               NpgsqlDbType.Double,      0L,          true,  0, 0, null, null, null, null);
        Add("inet",                        CoreDbType.NetworkAddress,       NpgsqlDbType.Inet,        65535L,      false, 0, 0, null, null, null, null);
        Add("integer",                     CoreDbType.Int32,                NpgsqlDbType.Integer,     10L,         true,  0, 0, null, null, null, null);
        // interval is the first entry to pass a non-null value (false) in the ninth argument slot;
        // numeric and the time and timestamp types pass true there.
        Add("interval",                    CoreDbType.TimeSpan,             NpgsqlDbType.Interval,    0L,          false, 0, 0, null, false, null, null);
        // json is sent as NpgsqlDbType.Varchar rather than a JSON-specific type, with the same
        // 1073741823 figure as text and bytea.
        Add("json",                        CoreDbType.StringVariableLength, NpgsqlDbType.Varchar,     1073741823L, false, 0, 0, null, null, null, null);
        Add("line",                        CoreDbType.Geometry,             NpgsqlDbType.Line,        65535L,      false, 0, 0, null, null, null, null);
        Add("lseg",                        CoreDbType.Geometry,             NpgsqlDbType.LSeg,        65535L,      false, 0, 0, null, null, null, null);
        Add("macaddr",                     CoreDbType.NetworkAddress,       NpgsqlDbType.MacAddr,     65535L,      false, 0, 0, null, null, null, null);
        // money is registered with 0 and then given fixed limits: precision 19 and scale 4. The
        // chained assignment on the next line sets both the precision and scale support flags to
        // false in one statement.
        var npgsqlDecimal=Add("money",     CoreDbType.Money,                NpgsqlDbType.Money,       0L,          true,  0, 0, null, null, null, null);
        npgsqlDecimal[0].IsLengthOrPrecisionSupported = npgsqlDecimal[0].IsScaleSupported = false;
        npgsqlDecimal[0].MaxLengthOrPrecision = 19L;
        npgsqlDecimal[0].MaxScale = 4;
        // numeric passes 1000 and true in the ninth slot, and needs none of the follow-up
        // adjustments that money gets.
        Add("numeric",                     CoreDbType.Decimal,              NpgsqlDbType.Numeric,     1000L,       true,  0, 0, null, true, null, null);
        Add("path",                        CoreDbType.Geometry,             NpgsqlDbType.Path,        65535L,      false, 0, 0, null, null, null, null);
        Add("point",                       CoreDbType.Geometry,             NpgsqlDbType.Point,       65535L,      false, 0, 0, null, null, null, null);
        Add("polygon",                     CoreDbType.Geometry,             NpgsqlDbType.Polygon,     65535L,      false, 0, 0, null, null, null, null);
        // real passes false in both the ninth and eleventh slots; the vector entries below also
        // pass false in the eleventh.
        Add("real",                        CoreDbType.Single,               NpgsqlDbType.Real,        0L,          true,  0, 0, null, false, null, false);
        // serial and smallserial both map to CoreDbType.Int32 and NpgsqlDbType.Integer. Like
        // bigserial, they pass false as the fifth argument where their base integer types pass
        // true.
        Add("serial",                      CoreDbType.Int32,                NpgsqlDbType.Integer,     0L,          false, 0, 0, null, null, null, null);
        Add("smallint",                    CoreDbType.Int16,                NpgsqlDbType.Smallint,    5L,          true,  0, 0, null, null, null, null);
        Add("smallserial",                 CoreDbType.Int32,                NpgsqlDbType.Integer,     0L,          false, 0, 0, null, null, null, null);
        Add("text",                        CoreDbType.StringVariableLength, NpgsqlDbType.Text,        1073741823L, true,  0, 0, null, null, null, null);
        // Each time and timestamp name has a spelled-out form and a short form that share one
        // Npgsql type. The short forms time and timestamp pass false as the fifth argument. The
        // spelled-out forms pass true, except time with time zone, which passes false.
        Add("time with time zone",         CoreDbType.DateTimeOffset,       NpgsqlDbType.TimeTz,      6L,          false, 0, 0, null, true, null, null);
        Add("time without time zone",      CoreDbType.TimeSpan,             NpgsqlDbType.Time,        6L,          true,  0, 0, null, true, null, null);
        Add("time",                        CoreDbType.TimeSpan,             NpgsqlDbType.Time,        6L,          false, 0, 0, null, true, null, null);
        Add("timestamp with time zone",    CoreDbType.DateTimeOffset,       NpgsqlDbType.TimestampTz, 6L,          true,  0, 0, null, true, null, null);
        Add("timestamp without time zone", CoreDbType.DateTime,             NpgsqlDbType.Timestamp,   6L,          true,  0, 0, null, true, null, null);
        Add("timestamp",                   CoreDbType.DateTime,             NpgsqlDbType.Timestamp,   6L,          false, 0, 0, null, true, null, null);
        // vector, bvector and svector each have their own core type, but all map to
        // NpgsqlDbType.TsVector, the same Npgsql type as tsvector.
        Add("vector",                      CoreDbType.LargeVector,          NpgsqlDbType.TsVector,    0L,          true,  0, 0, null, true, null, false);
        Add("bvector",                     CoreDbType.BVector,            NpgsqlDbType.TsVector,    0L,          true,  0, 0, null, true, null, false);
        Add("svector",                     CoreDbType.SVector,         NpgsqlDbType.TsVector,    0L,          true,  0, 0, null, true, null, false);
        // tsvector is then marked as taking no length at all, neither required nor supported, even
        // though 65535 is passed to Add.
        var npgsqlTSVector=Add("tsvector", CoreDbType.TsVector,     NpgsqlDbType.TsVector,    65535L,      false, 0, 0, null, null, null, null);
        npgsqlTSVector[0].IsLengthOrPrecisionRequired  = false;
        npgsqlTSVector[0].IsLengthOrPrecisionSupported = false;
        Add("uuid",                        CoreDbType.Guid,                 NpgsqlDbType.Uuid,        0L,          true,  0, 0, null, null, null, null);
        Add("xml",                         CoreDbType.Xml,                  NpgsqlDbType.Xml,         0L,          true,  0, 0, null, null, null, null);
    }
}
