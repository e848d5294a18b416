/*
 * Describes one core database type: the DbType and DataType it maps to, its length, precision and
 * scale limits, and flags saying which of these a column may or must specify. The constructor
 * derives SqlType and DataType from the given CoreDbType and turns its numeric arguments into
 * support flags. Synonyms, defaults, scale limits and the char and sign kinds are left for callers
 * to set afterwards.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace Selmerel.Core;

[DebuggerDisplay("{CoreDbType}")]
internal class CoreDbTypeInfo : ICoreDbTypeInfo
{
    public CoreDbTypeInfo(CoreDbType coreDbType, BulkInsertDataType bulkInsertDataType, long maxLengthOrPrecision = 0, int LengthOrPrecision = 0, int scale = 0, double maxValue = 0, bool isLengthOrPrecisionSupported = false, bool isLengthOrPrecisionRequired = false, bool isUnsigned = false)
    {
        CoreDbType = coreDbType;
        SqlType = coreDbType.GetDbType();
        DataType = coreDbType.GetDataType();
        MaxLengthOrPrecision = maxLengthOrPrecision;
        Scale = scale;
        IsLengthOrPrecisionSupported = maxLengthOrPrecision > 0;
        // A positive lengthOrPrecision only switches this flag on; the number itself is not
        // stored, and Precision keeps its default of 0.
        IsPrecisionSupported = LengthOrPrecision > 0;
        IsScaleSupported = scale > 0;
        BulkInsertDataType = bulkInsertDataType;
        MaxValue = maxValue;
        IsLengthOrPrecisionRequired = isLengthOrPrecisionRequired;
        // This last assignment decides the flag. It is true when support or the requirement was
        // passed in, so a required length counts as supported even if isLengthOrPrecisionSupported
        // is false.
        IsLengthOrPrecisionSupported = isLengthOrPrecisionSupported || IsLengthOrPrecisionRequired;
        IsUnsigned = isUnsigned;
    }
    public bool IsUnsigned { get; set; }
    public long MaxLengthOrPrecision { get; set; }
    public CoreDbType CoreDbType { get; set; }
    public DbType SqlType { get; set; }
    public DataType DataType { get; set; }
    public int Precision { get; set; }
    public int Scale { get; set; }
    /// <summary>
    /// Starts as an empty set, so callers can add to it without a null check.
    /// </summary>
    public HashSet<CoreDbType> Synonyms { get; set; } = [];
    public bool IsLengthOrPrecisionSupported { get; set; }
    public bool IsPrecisionSupported { get; set; }
    public bool IsScaleSupported { get; set; }
    public bool IsLengthOrPrecisionRequired { get; set; }
    public bool IsScaleRequired { get; set; }
    public int DefaultScale { get; set; }
    public int MaxScale { get; set; }
    public int DefaultPrecision { get; set; }
    public BulkInsertDataType BulkInsertDataType { get; set; }

    public int DefaultLengthOrPrecision
    {
        get;
        set;
    }

    public double MaxValue { get; set; }
    public CharType CharType { get; set; }
    public SignType SignType { get; set; }
}
