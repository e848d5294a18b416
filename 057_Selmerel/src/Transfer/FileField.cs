/*
 * Turns one field value into the text that is written to a file, and checks the field's settings
 * before a transfer. ConvertDestination chooses a conversion by DataType and applies Format when
 * it is not empty. For null or empty input it falls back to the writer options' NullText, and
 * FormatBoolean and ReadBlob handle two of its cases. Any failure other than a FieldLevelException
 * is wrapped in one that names the data. Verify reports a missing Header and a DataType outside
 * the file data types, and the copy constructors share Init so that Header, Format and Length
 * travel with a copy.
 */
using System.Diagnostics;
using System.Globalization;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Microsoft.SqlServer.Types;

namespace Selmerel.Transfer;

[Serializable]
[DebuggerTypeProxy(typeof(BaseLayoutDebugView))]
public class FileField : BaseField, IMetaElementWithFormat
{
    /// <summary>
    /// Excluded from XML serialization, so a field deserialized from XML starts with this delegate
    /// null.
    /// </summary>
    [XmlIgnore]
    public Func<object, string> CustomWriter;

    /// <summary>
    /// Parameterless constructor
    /// </summary>
    public FileField()
    {
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    public FileField(FileField source)
        : base(source)
    {
        Init(source);
    }

    /// <summary>
    /// Clone from IMetaElement constructor 
    /// </summary>
    public FileField(IMetaElement element)
        : base(element)
    {
        // Header, Format and Length are copied only when the element is itself a FileField; any
        // other element gives only what the base constructor takes.
        if (element is FileField fileField)
            Init(fileField);
    }

    public FileField(BaseField source)
        : base(source)
    {
        if (source is FileField fileField)
            Init(fileField);
    }

    private void Init(FileField field)
    {
        Header = field.Header;
        Format = field.Format;
        Length = field.Length;
    }

    /// <summary>
    /// Collapses an empty Format to null, so callers test one value: both "" and null return null.
    /// </summary>
    public string GetFieldOrLayoutFormat()
    {
        if (string.IsNullOrEmpty(Format))
        {
            return null;
        }
        return Format;
    }

    /// <summary>
    /// The format holds the true and false texts split by '/', '\' or '-', looked for in that
    /// order, so "Yes/No" gives "Yes" for true and "No" for false. A format that splits into
    /// anything other than two parts, such as "A-B-C", throws FieldLevelException, and a null or
    /// blank format gives "True" or "False".
    /// </summary>
    internal static string FormatBoolean(bool boolvalue, string format)
    {
        if (format != null && format.Trim().Length > 0)
        {
            var delimiter = '-';
            if (format.Contains("/"))
                delimiter = '/';
            else if (format.Contains("\\"))
                delimiter = '\\';

            var values = format.Split(delimiter);
            if (values.Length != 2)
                throw new FieldLevelException(
                    string.Format(Localizable.Messages.ErrorFormattingDataP0_FormatP1IsInvalid.Text, boolvalue.ToString(),
                        format));

            if (boolvalue)
                return values[0];
            return values[1];
        }

        return boolvalue.ToString();
    }

    internal override object ConvertDestination(object data)
    {
        var valueAsString = string.Empty;
        string dateFormat = null;
        var format = GetFieldOrLayoutFormat();
        try
        {
            // Despite its name, dateFormat holds the field's Format for every data type, used
            // below as the .NET format string for numbers, dates, time spans and GUIDs.
            if (format is { Length: > 0 })
            {
                dateFormat = format;
            }

            // Null and the empty string go to the null branch below; every other value, including
            // a whitespace-only string, is converted by DataType.
            if (data != null && (data.GetType() != typeof(string) || ((string)data).Length != 0))
            {
                switch (DataType)
                {
                    case DataType.String:
                        valueAsString = data as string ?? data.ToString();
                        break;

                    case DataType.Integer:
                        var intVal = Convert.ToInt64(data);
                        valueAsString = dateFormat != null ? intVal.ToString(dateFormat) : intVal.ToString();
                        break;

                    case DataType.Real:
                        var doubleValue = Convert.ToDouble(data);
                        // NaN and both zeros, including -0.0, are written as 0; without a Format,
                        // G15 keeps at most 15 significant digits.
                        doubleValue = double.IsNaN(doubleValue) || Math.Sign(doubleValue) == 0 ? 0 : doubleValue;
                        valueAsString = dateFormat != null ? doubleValue.ToString(dateFormat) : doubleValue.ToString("G15");
                        break;

                    case DataType.Decimal:
                        var decimalValue = Convert.ToDecimal(data);
                        valueAsString = dateFormat != null ? decimalValue.ToString(dateFormat) : decimalValue.ToString();
                        break;

                    case DataType.Boolean:
                        valueAsString = FormatBoolean(ValueConverter.ConvertBoolean(data.ToString()), dateFormat);
                        break;

                    case DataType.Date:
                        var dateTime = Convert.ToDateTime(data);
                        // Only a custom format uses the invariant culture; without one, ToString
                        // follows the current culture.
                        valueAsString = dateFormat != null ? dateTime.ToString(dateFormat, DateTimeFormatInfo.InvariantInfo) : dateTime.ToString();
                        break;

                    case DataType.DateTimeWithOffset:
                        // The value is turned into a string and parsed again, so both a
                        // DateTimeOffset and a string that the current culture can parse are
                        // accepted.
                        var dateTimeOffset = DateTimeOffset.Parse(data.ToString());
                        valueAsString = dateFormat != null ? dateTimeOffset.ToString(dateFormat, DateTimeFormatInfo.InvariantInfo) : dateTimeOffset.ToString();
                        break;

                    case DataType.BlobKey:
                        var blobKey = data as BlobKey;
                        // A BlobKey is read in full and written as Base64; any other value is
                        // written through ToString.
                        valueAsString = blobKey != null ? ReadBlob(blobKey) : data.ToString();
                        break;

                    case DataType.TimeSpan:
                        var timeSpan = (TimeSpan)Convert.ChangeType(data, typeof(TimeSpan));
                        valueAsString = dateFormat != null ? timeSpan.ToString(dateFormat) : timeSpan.ToString();
                        break;

                    case DataType.Guid:
                        var guidValue = (Guid)data;
                        valueAsString = dateFormat != null ? guidValue.ToString(dateFormat) : guidValue.ToString();
                        break;

                    case DataType.Geography:
                        var geography = (SqlGeography)data;
                        valueAsString = geography.ToString();
                        break;

                    case DataType.Geometry:
                        var geometry = (SqlGeometry)data;
                        valueAsString = geometry.ToString();
                        break;

                    case DataType.Any:
                    case DataType.Array:
                        var jsonValue = data?.ToString() ?? string.Empty;

                        // Text that does not already start with [ or { is wrapped in brackets, so
                        // 5 becomes [5] while {"a":1} stays as it is; blank text stays empty.
                        if (!string.IsNullOrWhiteSpace(jsonValue) && !jsonValue.StartsWith("[") && !jsonValue.StartsWith("{"))
                        {
                            jsonValue = "[" + jsonValue + "]";
                        }
                        valueAsString = jsonValue;
                        break;
                    default:
                        throw new FieldLevelException(string.Format(Localizable.Messages.InvalidDataTypeP0.Text, DataType));
                }
            }
            else
            {
                // Without NullText in FileWriterOptions, null and empty values are written as the
                // empty string whatever the data type.
                var nullReplacementText = (Layout.WriterOptions as FileWriterOptions)?.NullText;
                if (string.IsNullOrWhiteSpace(nullReplacementText))
                {
                    return valueAsString;
                }

                if (DataType == DataType.String)
                {
                    // A null string becomes the quoted empty text only when
                    // WriteNullStringAsEmptyString is set and NullText otherwise; an empty
                    // non-null string always becomes the quoted empty text.
                    if (data == null)
                    {
                        valueAsString = Layout.WriterOptions.WriteNullStringAsEmptyString ? FileWriterOptions.EmptyQuotedText : nullReplacementText;
                    }
                    else
                    {
                        valueAsString = FileWriterOptions.EmptyQuotedText;
                    }
                }

                // Integer and Real take NullText only when zeros are not requested; otherwise the
                // empty string is kept.
                if (DataType is DataType.Integer or DataType.Real && Layout.WriterOptions.WriteNullNumericValuesAsZeros == false)
                {
                    valueAsString = nullReplacementText;
                }

                if (DataType != DataType.String && DataType != DataType.Integer && DataType != DataType.Real)
                {
                    valueAsString = nullReplacementText;
                }
            }
        }
        catch (FieldLevelException)
        {
            // Rethrown unchanged so that its message is not wrapped a second time by the handler
            // below.
            throw;
        }
        catch (Exception ex)
        {
            throw new FieldLevelException(string.Format(Localizable.Messages.ErrorFormattingDataP0.Text, data), ex);
        }

        return valueAsString;
    }

    public static string ReadBlob(BlobKey blobKey)
    {
        try
        {
            // The buffer is sized from blobKey.Length and filled by one Retrieve call before
            // Base64 encoding; a BlobKeeperException becomes a WriterException carrying its
            // message.
            var bytes = new byte[blobKey.Length];
            blobKey.Retrieve(bytes, 0, blobKey.Length);
            return Convert.ToBase64String(bytes);
        }
        catch (BlobKeeperException ex)
        {
            throw new WriterException(
                Localizable.Messages.ErrorReadingImageTemporaryFile.Text + ex.Message, ex);
        }
    }

    [XmlAttribute]
    public string Format { get; set; }

    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        // Base checks run first, then the header check, then the data-type check; problems are
        // added to context.Errors rather than thrown.
        base.Verify(context, contextIndex, contextType);
        VerifyHeader(context, contextIndex, contextType);

        //verify if datatype used in file is allowed
        if (!DataType.GetFileDataTypes().Contains(DataType))
        {
            var errorMessage = string.Format(Localizable.Messages.DataTypeP0IsNotAllowed.Text, DataType);
            context.Errors.Add(new VerificationMessage(errorMessage,  Name, contextIndex, contextType));
        }
    }

    private void VerifyHeader(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        if (string.IsNullOrEmpty(Header))
        {
            var message = string.Format(Localizable.Messages.HeaderIsNullForFieldP0.Text, Name);
            context.Errors.Add(new VerificationMessage(message, Name, contextIndex, contextType));
        }
    }
}
