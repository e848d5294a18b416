using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Core;

[DebuggerDisplay("{Name}")]
public class DbProviderDataType : IDbProviderDataType
{
    /// <summary>
    /// Each nullable backing field means "not overridden". While it is null, the matching property
    /// falls back to CoreDbTypeInfo, so setting any property pins that value for this instance.
    /// </summary>
    private CharType? _charType;
    private ICoreDbTypeInfo _coreDbTypeInfo;
    private bool? _isLengthOrPrecisionRequired;
    private bool? _isLengthOrPrecisionSupported;
    private bool? _isScaleRequired;
    private bool? _isScaleSupported;
    private long? _lengthOrPrecision;
    private long? _maxLengthOrPrecision;
    private int? _maxScale;
    private string _name;
    private string _providerEnumName;
    private int? _scale;

    /// <summary>
    /// <para>The null ("0") format is used if a value less than zero is passed in;</para>
    /// <para>The "L" format is used if a value greater than zero is passed in;</para>
    /// <para>The "L, S" format is used if a precision greater than zero and a scale greater than -1 is passed in.</para>
    /// </summary>
    private string _DisplayNameFormat;
    public bool IsNullAllowed { get; set; } = true;

    /// <summary>
    /// A parameterless constructor is needed for XML serialization. It leaves every override unset,
    /// so all values come from CoreDbType.
    /// </summary>
    public DbProviderDataType()
    {
    }

    public DbProviderDataType(
        string name,
        CoreDbType coreDbType,
        object providerEnumValue,
        long maxLengthOrPrecision = 0,
        int lengthOrPrecision = 0,
        int scale = 0,
        bool? isLengthOrPrecisionSupported = null,
        bool? isLengthOrPrecisionRequired = null,
        bool? isScaleSupported = null,
        string nameFormat = null,
        bool canConvertTo = true
    )
    {
        // These three are always assigned, even with their zero defaults. A type built through
        // this constructor therefore never falls back to CoreDbTypeInfo for max length, length or
        // scale.
        _maxLengthOrPrecision = maxLengthOrPrecision;
        LengthOrPrecision = lengthOrPrecision;
        _scale = scale;
        // Name must be set before CoreDbType only by convention. The two are independent, and
        // CoreDbTypeInfo is resolved lazily on first use.
        Name = name;
        CoreDbType = coreDbType;
        CanConvertTo = canConvertTo;
        ProviderEnumValue = providerEnumValue;

        // Unset flags stay null so that the CoreDbTypeInfo defaults still apply. Passing false is
        // a real override.
        if (isScaleSupported.HasValue)
        {
            IsScaleSupported = isScaleSupported.Value;
        }

        if (isLengthOrPrecisionSupported.HasValue)
        {
            IsLengthOrPrecisionSupported = isLengthOrPrecisionSupported.Value;
        }

        if (isLengthOrPrecisionRequired.HasValue)
        {
            IsLengthOrPrecisionRequired = isLengthOrPrecisionRequired.Value;
        }

        // A blank format is ignored, so GetTypeString builds the display name from Name and the
        // length and scale flags.
        if (!string.IsNullOrWhiteSpace(nameFormat))
        {
            DisplayNameFormat = nameFormat;
        }
    }

    public bool IsSupported { get; set; }

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            // Names are stored upper-cased. A null or empty value is kept as is, because calling
            // ToUpper on null would throw.
            _name = string.IsNullOrEmpty(value)
                ? value
                : value.ToUpper();
        }
    }

    public CoreDbType CoreDbType { get; set; }

    public bool CanConvertTo { get; set; }

    /// <summary>
    /// This property gets or sets the database connector's provider-specific enum value.
    /// </summary>
    /// <value>
    /// The provider enum value.
    /// </value>
    public object ProviderEnumValue { get; set; }

    /// <summary>
    /// This property gets or sets the database connector's provider-specific flag that indicates whether a given data type
    /// uses ANSI or UNICODE characters.
    /// </summary>
    /// <value>
    /// The provider character type.
    /// </value>
    public CharType CharType
    {
        get
        {
            // An explicitly set CharType wins over the core type's default.
            return _charType ?? CoreDbTypeInfo.CharType;
        }
        set
        {
            _charType = value;
        }
    }

    /// <summary>
    /// This property returns the The database connector's provider-specific string that results from the enumeration of the
    /// type specified in the <see cref="ProviderEnumValue">ProviderEnumValue</see> property.
    /// </summary>
    /// <value>
    /// The provider enum name.
    /// </value>
    public string ProviderEnumName
    {
        get
        {
            // The resolved name is cached on first read. A null ProviderEnumValue yields null,
            // which is not cached, so the lookup runs again on the next read.
            return _providerEnumName
                ??= ProviderEnumValue == null
                    ? null
                    : EnumProcessor.GetName(ProviderEnumValue.GetType(), ProviderEnumValue);
        }
        set
        {
            _providerEnumName = value;
        }
    }

    /// <summary>
    /// This property returns a Boolean value that indicates whether the database type supports a length or precision
    /// specification.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is length or precision supported; otherwise, <c>false</c>.
    /// </value>
    public bool IsLengthOrPrecisionSupported
    {
        get
        {
            // When no override is set, a type counts as supporting length or precision if the core
            // type supports it or if it is required here.
            return _isLengthOrPrecisionSupported
                ?? CoreDbTypeInfo.IsLengthOrPrecisionSupported || IsLengthOrPrecisionRequired;
        }
        set
        {
            _isLengthOrPrecisionSupported = value;
        }
    }

    /// <summary>
    /// This property returns a Boolean value that indicates whether the database type requires a length or precision
    /// specification.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is length or precision required; otherwise, <c>false</c>.
    /// </value>
    public bool IsLengthOrPrecisionRequired
    {
        get
        {
            // When no override is set, the core requirement applies only if length or precision is
            // also supported here.
            return _isLengthOrPrecisionRequired
                ?? CoreDbTypeInfo.IsLengthOrPrecisionRequired && IsLengthOrPrecisionSupported;
        }
        set
        {
            _isLengthOrPrecisionRequired = value;
        }
    }

    /// <summary>
    /// This property returns the maximum permissible length or precision for the associated database type.
    /// </summary>
    /// <value>
    /// The maximum length or precision.
    /// </value>
    public long MaxLengthOrPrecision
    {
        get
        {
            return _maxLengthOrPrecision ?? CoreDbTypeInfo.MaxLengthOrPrecision;
        }
        set
        {
            _maxLengthOrPrecision = value;
        }
    }

    /// <summary>
    /// This property returns the default length or precision for the associated database type.
    /// </summary>
    /// <value>
    /// The length or precision.
    /// </value>
    public long LengthOrPrecision
    {
        get
        {
            return _lengthOrPrecision ?? CoreDbTypeInfo.DefaultLengthOrPrecision;
        }
        set
        {
            _lengthOrPrecision = value;
        }
    }

    /// <summary>
    /// This property returns an Selmerel.Core.DataType enum value that represents the most general type for a database
    /// provider type.
    /// </summary>
    /// <value>
    /// The data type.
    /// </value>
    public DataType DataType => CoreDbTypeInfo.DataType;

    [XmlIgnore]
    public ICoreDbTypeInfo CoreDbTypeInfo => _coreDbTypeInfo ??= CoreDbType.GetCoreDbTypeInfo();

    public bool IsSynonym { get; init; }

    /// <summary>
    /// This property returns the default scale for the associated database type.
    /// </summary>
    /// <value>
    /// The scale.
    /// </value>
    public int Scale
    {
        get
        {
            return _scale ?? CoreDbTypeInfo.Scale;
        }
        set
        {
            _scale = value;
        }
    }

    /// <summary>
    /// This property returns a Boolean value that indicates whether the associated database type requires a scale.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is scale required; otherwise, <c>false</c>.
    /// </value>
    public bool IsScaleRequired
    {
        get
        {
            // When no override is set, a scale is required only if the core type requires it and
            // scale is supported.
            return _isScaleRequired
                ?? CoreDbTypeInfo.IsScaleRequired && IsScaleSupported;
        }
        set
        {
            _isScaleRequired = value;
        }
    }

    /// <summary>
    /// This property returns the maximum scale for the associated database type.
    /// </summary>
    /// <value>
    /// The maximum scale.
    /// </value>
    public int MaxScale
    {
        get
        {
            return _maxScale ?? CoreDbTypeInfo.MaxScale;
        }
        set
        {
            _maxScale = value;
        }
    }

    /// <summary>
    /// This property returns a Boolean value that indicates whether the associated database type can include a scale.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is scale supported; otherwise, <c>false</c>.
    /// </value>
    public bool IsScaleSupported
    {
        get
        {
            return _isScaleSupported ?? CoreDbTypeInfo.IsScaleSupported;
        }
        set
        {
            _isScaleSupported = value;
        }
    }

    /// <summary>
    /// Name format for constructing <see cref="DisplayName"/>.
    /// This property gets or sets a string that specifies how to construct the display name for the associated database type
    /// name when including a length/precision or scale specification in the resulting text.
    /// </summary>
    /// <value>
    /// The name format.
    /// </value>
    /// <remarks>
    /// <para>The null ("0") format is used if a value less than zero is passed in;</para>
    /// <para>The "L" format is used if a value greater than zero is passed in;</para>
    /// <para>The "L, S" format is used if a precision greater than zero and a scale greater than -1 is passed in.</para>
    /// </remarks>
    public string DisplayNameFormat
    {
        get
        {
            return _DisplayNameFormat;
        }
        set
        {
            // The format is upper-cased like Name. Index placeholders such as {0} and {1} are
            // unaffected by this.
            _DisplayNameFormat = string.IsNullOrWhiteSpace(value) ? value : value.ToUpper();
        }
    }

    /// <summary>
    ///     This is a display string that includes the <see cref="LengthOrPrecision"/> and <see cref="Scale" /> in the Name.
    /// </summary>
    public string DisplayName => GetTypeString(LengthOrPrecision, Scale);

    /// <summary>
    /// This method returns the database type name, possibly including a length or scale specification.
    /// </summary>
    /// <param name="precisionOrLength">Length or precision</param>
    /// <param name="scale">Scale</param>
    /// <returns>
    /// The returned string will be comprised of the database type name, possibly including a length or scale specification.
    /// </returns>
    public string GetTypeString(long precisionOrLength, int scale)
    {
        // A custom format overrides every supported and required rule below. Example:
        // "DECIMAL({0},{1})" with 18 and 2 gives "DECIMAL(18,2)".
        if (!string.IsNullOrWhiteSpace(DisplayNameFormat))
        {
            // Placeholder {0} receives the length or precision and {1} receives the scale.
            return string.Format(DisplayNameFormat, precisionOrLength, scale);
        }

        // Name is returned bare when length is unsupported, or when it is 0 and not required.
        // Examples: VARCHAR with 50 gives "VARCHAR(50)"; DECIMAL with 18, scale 2 and scale
        // supported gives "DECIMAL(18,2)"; a scale of 0 is never shown.
        return !IsLengthOrPrecisionSupported || precisionOrLength == 0 && !IsLengthOrPrecisionRequired
            ? Name
            : $"{Name}({precisionOrLength}{(scale > 0 && IsScaleSupported ? $",{scale}" : "")})";
    }

    [XmlIgnore]
    public Type SystemType => CoreDbTypeInfo.DataType.GetSystemType();

    public BulkInsertDataType BulkInsertDataType => CoreDbTypeInfo.BulkInsertDataType;
}
