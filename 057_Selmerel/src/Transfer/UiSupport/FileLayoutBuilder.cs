/*
 * Infers a file layout from a file's header row and a sample of its records: field names, data
 * types, maximum lengths, largest absolute numeric values and decimal places. Build gets an empty
 * layout from the virtual GetNewLayout, names fields from the record GetHeader returns, and then
 * reads sampled records through ReadNextRecord. Wider records add fields, and each value can widen
 * its field's type. Subclasses supply the layout, field, header and record hooks, while the static
 * type-guessing helpers are shared and also callable on their own. SetFieldDataType moves a field
 * from Unknown to a type and falls back to String on conflict, and fields still unknown after
 * sampling become String.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.UiSupport;

public partial class FileLayoutBuilder : ILayoutBuilder
{
    protected readonly IEnumerable<string> Lines;
    protected readonly FileReaderOptions _ReaderOptions;
    /// <summary>
    /// Suffix counter shared by every MakeNameUnique call on this instance, so suffixes keep rising
    /// across one build instead of restarting for each duplicated name.
    /// </summary>
    private int _NameTieBreaker = 1;
    /// <summary>
    /// Set by Build from the context's parameter resolution and preferred by FilePath; it is null
    /// when Build gets no context.
    /// </summary>
    protected string _ResolvedFilePath;

    public FileLayoutBuilder()
    {            
        _ReaderOptions = new FileReaderOptions();
    }

    public FileLayoutBuilder(FileReaderOptions options)
    {
        _ReaderOptions = options;
    }

    public FileLayoutBuilder(IEnumerable<string> lines, FileReaderOptions options)
    {
        _ReaderOptions = options;
        this.Lines = lines;
    }

    private FileReaderOptions ReaderOptions => _ReaderOptions;

    /// <summary>
    /// Before Build, or when Build had no context, this falls back to the configured UNC path.
    /// </summary>
    public string FilePath
        => _ResolvedFilePath ?? ReaderOptions.FilePathResolved.UncPath;

    public int NumberOfRecordsToRead
    {
        get => ReaderOptions.NumberOfRecordsToReadForLayoutBuilding;
        set => ReaderOptions.NumberOfRecordsToReadForLayoutBuilding = value;
    }

    public string Encoding => ReaderOptions.Encoding;

    public bool FirstRowHeader => ReaderOptions.FirstRowContainsHeaders;
    /// <summary>
    /// Checked once per sampled record; setting it ends the scan before the next read, and fields
    /// still unknown then become String.
    /// </summary>
    public bool StopRequested { get; set; }
    /// <summary>
    /// One-based record number that counts the header row as record 1, so with a header the first
    /// sampled data record is 2.
    /// </summary>
    public int CurrentRecordIndex { get; set; }

    /// <summary>
    /// Order matters: the path is resolved before GetNewLayout so the layout and any reader see
    /// FilePath, and the header is processed before the scan so header names are kept and the scan
    /// only adds fields for extra columns. A subclass that relies on this must return a FileLayout
    /// from GetNewLayout, or the cast fails.
    /// </summary>
    public virtual ILayout Build(IFlowContext context = null)
    {
        _ResolvedFilePath = context?.ResolveParameters(ReaderOptions.FilePathResolved.UncPath);
        var layout = (FileLayout)GetNewLayout();
        if (FirstRowHeader)
        {
            var headerRecord = GetHeader();
            if (headerRecord == null)
                throw new LayoutBuilderException(Localizable.Messages.FileDoesNotContainAnyRecords.Text);

            ProcessHeaderRecord(layout, headerRecord);
        }

        // In this mode no records beyond the header are read, so fields come only from the header
        // and whatever the new layout already holds.
        if (ReaderOptions.MakeAllFieldsAsStringInBuildLayout)
            layout.Fields.Cast<BaseField>().ForEach(item => item.DataType = DataType.String);
        else
            ScanRecordsToDetermineDataTypes(layout);


        return layout;
    }

    /// <summary>
    /// Runs the same steps as Build with no awaits, so the work completes before the task is
    /// returned.
    /// </summary>
    public virtual async Task<ILayout> BuildAsync(IFlowContext context = null)
    {
        _ResolvedFilePath = context?.ResolveParameters(ReaderOptions.FilePathResolved.UncPath);
        var layout = (FileLayout)GetNewLayout();
        if (FirstRowHeader)
        {
            var headerRecord = GetHeader();
            if (headerRecord == null)
                throw new LayoutBuilderException(Localizable.Messages.FileDoesNotContainAnyRecords.Text);
            ProcessHeaderRecord(layout, headerRecord);
        }

        if (ReaderOptions.MakeAllFieldsAsStringInBuildLayout)
            layout.Fields.Cast<BaseField>().ForEach(item => item.DataType = DataType.String);
        else
            ScanRecordsToDetermineDataTypes(layout);


        return layout;
    }


    /// <summary>
    /// Columns the layout already covers keep their existing fields; only columns past the current
    /// field count are added, each with its zero-based index.
    /// </summary>
    private void ProcessHeaderRecord(FileLayout layout, Record headerRecord)
    {
        for (var i = 0; i < headerRecord.RecordValues.Count; i++)
        {
            //add field only if header has more columns than those already in the layout
            if (layout.Fields.Count > i)
            {
                continue;
            }
            var newField = GetNewField(i);
            var heading  = Convert.ToString(headerRecord.RecordValues[i]);

            //if the column name is empty or we're not using header row
            if (string.IsNullOrEmpty(heading?.Trim()) || !FirstRowHeader)
            {
                // Blank headings get a generated name formatted from Field_P0 with the column
                // index, and such names are not passed through MakeNameUnique here.
                newField.Name = string.Format(Localizable.Strings.Field_P0, i);
            }
            else
            {
                //use the supplied column name (removing spaces on both ends), replacing invalid characters
                try
                {
                    // Header keeps the trimmed text as written, while Name is the sanitized form
                    // from GetNameForHeading.
                    newField.Header = heading.Trim();
                    newField.Name   = GetNameForHeading(heading.Trim());
                }
                catch (SettingVerificationException e)
                {
                    // Verification failures from setting Header or Name are rewrapped so callers
                    // of Build deal only with LayoutBuilderException.
                    throw new LayoutBuilderException(e.Message, e);
                }

                MakeNameUnique(layout, newField);
            }

            newField.Index = i;
            layout.Fields.Add(newField);
        }
    }

    protected void MakeNameUnique(ILayout layout, BaseField field)
    {
        // The field is not yet in the layout, so it never matches itself. Suffixes append to the
        // already suffixed name: with "Amount" and "Amount_1" present and the counter at 1, the
        // name becomes "Amount_1" and then "Amount_1_2".
        while (layout.Fields.IndexOf(field.Name) >= 0)
        {
            field.Name += string.Format("_{0}", _NameTieBreaker);
            _NameTieBreaker++;
        }
    }

    private void ScanRecordsToDetermineDataTypes(ILayout layout)
    {

        // NumberOfRecordsToRead bounds the record number including the header row, so a limit of
        // 100 with a header samples at most 99 data records.
        var firstRecordIndex = FirstRowHeader ? 2 : 1;
        for (var i = firstRecordIndex; i <= NumberOfRecordsToRead; i++)
        {
            CurrentRecordIndex = i;
            if (StopRequested)
                break;

            Record record;
            try
            {
                // A record the reader rejects is skipped but still uses up one slot of the sample
                // limit.
                record = (Record)ReadNextRecord();
            }
            catch (ReaderRecordException)
            {
                continue;
            }


            // With a header, a null second record means the file holds only the header. Either way
            // defaults are applied, so this return and the break below end the same.
            if (record == null && i == 2)
            {
                //probable header read
                SetDefaultTypesForFields(layout);

                return;
            }

            if (record == null)
                break;

            // Extra columns get generated fields before typing, so values past the header's width
            // are still sampled.
            if (layout.Fields.Count < record.RecordValues.Count)
                AddFieldsToLayout(layout, record);

            SetDataTypeInLayout(layout, record);
        }

        // Fields that never saw a non-blank value are still unknown here and become String.
        SetDefaultTypesForFields(layout);
    }

    private void AddFieldsToLayout(ILayout layout, Record record)
    {
        //add new fields to layout if the current record has more columns than those already in the layout
        for (var j = layout.Fields.Count; j < record.RecordValues.Count; j++)
        {
            var field = GetNewField(j);
            // Generated names use the column index and are deduplicated, for example when a header
            // already used the same text.
            field.Name = string.Format(Localizable.Strings.Field_P0, j);
            MakeNameUnique(layout, field);

            layout.Fields.Add(field);
        }
    }

    private void SetDataTypeInLayout(ILayout layout, Record record)
    {
        for (var j = 0; j < layout.Fields.Count; j++)
        {
            // Columns a shorter record lacks, and null values, leave that field's type and
            // statistics unchanged.
            if (j >= record.RecordValues.Count || 
                record.RecordValues[j] == null || 
                record.RecordValues[j] == null)
                continue;

            var field = layout.Fields[j];
            // The Excel flag lets SetFieldDataType keep enough length when a numeric or date
            // column turns out to be text.
            SetFieldDataType(field, record.RecordValues[j], layout is ExcelLayout);
        }
    }

    /// <summary>
    /// Only the type is reset, so length and numeric maximums already on the field keep
    /// accumulating; the result is the widest type the values force.
    /// </summary>
    public static void GuessFieldDataType(BaseField field, IEnumerable<object> values)
    {
        field.DataType = DataType.Unknown;
        foreach (var value in values)
            SetFieldDataType(field, value);
    }

    /// <summary>
    /// Handles one value: it records its length, then keeps the current type if the value still
    /// fits it and only updates maximums. Otherwise it derives a type, by parsing for strings or by
    /// CLR type code for other values, and merges it through SetDataType. Null values and
    /// whitespace-only strings never change the type.
    /// </summary>
    public static void SetFieldDataType(BaseField field, object value, bool isExcelLayout = false)
    {
        if (value is null)
            return;

        // max length has to be detected before skipping logic 
        if (value is string valueString)
        {
            // String values always update the maximum length even if the type check below returns
            // early; other values count their text length only when the field is already String or
            // Real.
            field.MaxFieldLengthInLayoutBuilding =
                Math.Max(field.MaxFieldLengthInLayoutBuilding, valueString.Length);
        }
        else if (field.DataType == DataType.String)
        {
            field.MaxFieldLengthInLayoutBuilding
                = Math.Max(field.MaxFieldLengthInLayoutBuilding, value.ToString().Length);
        }
        else if (field.DataType == DataType.Real)
        {
            field.MaxFieldLengthInLayoutBuilding =
                Math.Max(field.MaxFieldLengthInLayoutBuilding, value.ToString().Length);
        }

        //if stored newValue data type is correct do not check further
        //verification to check whether has been made or not
        if (!field.IsDataTypeUnknown && IsValueValidForDataType(field, field.DataType, value))
        {
            // Max length has to be detected before skipping logic
            SetMaxValue(field, field.DataType, value);
            return;
        }

        DataType dataType;
        
        if (value is string valueStr)
        {
            if (string.IsNullOrWhiteSpace(valueStr))
                return; // Skip whitespace strings (don't set data type, keep as Unknown)
            var len = valueStr.Length;
            if (len != 0 && len > field.MaxFieldLengthInLayoutBuilding)
                field.MaxFieldLengthInLayoutBuilding = len;

            // Once a field has settled on String no later string can change it, so parsing is
            // skipped.
            if (field is {IsDataTypeUnknown: false, DataType: DataType.String})
                return;
            
            // GetDataType probes in a fixed order of integer, real, date, date with offset,
            // boolean, geography, byte array and Guid, so "42" is Integer rather than Real, and
            // anything unmatched is String.
            dataType = GetDataType(field, valueStr);

            if (isExcelLayout)
            {
                // A numeric column that turns to text keeps at least the length of its largest
                // value's text, for example 6 for a maximum of 123456, while a date column that
                // turns to text reserves at least 50 characters.
                if (field.DataType is DataType.Integer or DataType.Real && dataType == DataType.String)
                    field.MaxFieldLengthInLayoutBuilding = Math.Max(field.MaxFieldLengthInLayoutBuilding,
                        field.MaxNumericValueInLayoutBuilding.ToString().Length);
                else if (field.DataType == DataType.Date && dataType == DataType.String)
                    field.MaxFieldLengthInLayoutBuilding = Math.Max(field.MaxFieldLengthInLayoutBuilding, 50);
            }
        }
        else
        {
            // Types with no mapping give Unknown, which the mismatch rule in SetDataType turns
            // into String for an already typed field.
            dataType = MapDataType(value.GetType());
        }

        SetDataType(field, dataType, value);
        SetMaxValue(field, dataType, value);
    }

    /// <summary>
    /// Merge rules: String is final and the same type only updates maximums. A field without a type
    /// adopts the new one. Integer followed by Real widens to Real, while Real absorbs later
    /// integers. Any other mismatch, such as Date then Integer, becomes String.
    /// </summary>
    private static void SetDataType(BaseField field, DataType dataType, object value)
    {
        if (field is {DataType: DataType.String} && !field.IsDataTypeUnknown)
            {
                return;
            }
        if (field.DataType == dataType && !field.IsDataTypeUnknown)
        {
            SetMaxValue(field, dataType, value);
            return;
        }

        if (field.IsDataTypeUnknown)
        {
            field.DataType = dataType;
            if (field.DataType is DataType.Integer or DataType.Real)
            {
                try
                {
                    if (field.DataType == DataType.Integer)
                    {
                        // The first integer sets the maximum from its absolute value, so "-7"
                        // gives 7.
                        field.MaxNumericValueInLayoutBuilding = Math.Abs(ConvertToDouble(value));
                    }
                    else
                    {
                        SetMaxValue(field, DataType.Real, ConvertToDouble(value));
                    }
                }
                catch (FormatException)
                {
                    field.DataType = DataType.String;
                }
            }

            return;
        }

        switch (field.DataType)
        {
            case DataType.String:
                return;
            case DataType.Real when dataType == DataType.Integer:
                SetMaxValue(field, dataType, value);
                return;
            case DataType.Integer when dataType == DataType.Real:
                SetMaxValue(field, dataType, value);
                field.DataType = DataType.Real;
                return;
        }

        if (field.DataType != DataType.Unknown && field.DataType != dataType)
            field.DataType = DataType.String;
    }

    /// <summary>
    /// Tracks the largest absolute value and the most digits after the decimal separator of
    /// Common.CultureInfo in the value's text. For example, "-12.345" with a '.' separator gives a
    /// maximum of at least 12.345 and at least 3 places. A trailing separator, as in "5.", adds no
    /// places, and non-numeric types change nothing.
    /// </summary>
    private static void SetMaxValue(BaseField field, DataType newValueDataType, object newValue)
    {
        if (newValueDataType is DataType.Integer or DataType.Real && newValue != null)
        {
            var value = ConvertToDouble(newValue);

            field.MaxNumericValueInLayoutBuilding = Math.Max(
                field.MaxNumericValueInLayoutBuilding, Math.Abs(value)
            );

            var valueStr = newValue.ToString();
            var decPos = valueStr.IndexOf(Common.CultureInfo.NumberFormat.NumberDecimalSeparator, JaldaLinContext.Comparers.CaseSensitiveStringComparison);

            if (decPos >= 0 && decPos < valueStr.Length - 1)
            {
                var decimalPlaces = valueStr[(decPos + 1)..].Length;
                field.MaxDecimalPlacesInLayoutBuilding = Math.Max(
                    field.MaxDecimalPlacesInLayoutBuilding, decimalPlaces
                );
            }
        }
    }

    /// <summary>
    /// Null values and text that double.Parse rejects both give 0, so a failed conversion never
    /// raises a maximum. Parsing uses NumberStyles.Any with the current culture.
    /// </summary>
    private static double ConvertToDouble(object newValue)
    {
        var value = 0.0;

        try
        {
            if (newValue == null)
                return 0;

            value = double.Parse(newValue.ToString() ?? string.Empty, NumberStyles.Any);
        }
        catch (FormatException)
        {
            // FormatException will be thrown in the following scenarios:
            //  - The newValue is of type DateTime
            //  - The newValue has values like 1.2 E+16, even tho the string is numeric.
        }

        return value;
    }

    /// <summary>
    /// The empty layout that a file type's builder fills; builders that build their layout
    /// another way (by overriding Build) have none.
    /// </summary>
    protected virtual ILayout GetNewLayout()
    {
        return null;
    }

    /// <summary>
    /// Starts as Unknown so the first non-blank value decides the type.
    /// </summary>
    protected virtual BaseField GetNewField(int index)
    {
        return new BaseField { Index = index, DataType = DataType.Unknown };
    }

    /// <summary>
    /// The next sampled record of the file, or null at its end.
    /// </summary>
    protected virtual RecordObject ReadNextRecord()
    {
        return null;
    }

    /// <summary>
    /// The base returns null, which makes Build throw when FirstRowHeader is set; builders that
    /// read a header override this.
    /// </summary>
    protected virtual Record GetHeader()
    {
        return null;
    }

    /// <summary>
    /// Only these type codes map to a layout type; byte, char, unsigned and other types give
    /// Unknown.
    /// </summary>
    private static DataType MapDataType(Type type)
    {
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Int16:
                return DataType.Integer;
            case TypeCode.Int32:
                return DataType.Integer;
            case TypeCode.Int64:
                return DataType.Integer;
            case TypeCode.Double:
                return DataType.Real;
            case TypeCode.Single:
                return DataType.Real;
            case TypeCode.Decimal:
                return DataType.Real;
            case TypeCode.DateTime:
                return DataType.Date;
            case TypeCode.Boolean:
                return DataType.Boolean;
            case TypeCode.String:
                return DataType.String;
            default:
                return DataType.Unknown;
        }
    }

    /// <summary>
    /// Allows signs, thousands separators, currency symbols and surrounding spaces but no decimal
    /// point, so "1.0" fails here and reaches IsValidReal. A successful parse raises the field's
    /// maximum even while GetDataType is only probing.
    /// </summary>
    private static bool IsValidInteger(BaseField field, string data)
    {
        var result = long.TryParse(
            data, NumberStyles.AllowLeadingWhite |
                  NumberStyles.AllowTrailingWhite |
                  NumberStyles.AllowLeadingSign |
                  NumberStyles.AllowTrailingSign |
                  NumberStyles.AllowThousands |
                  NumberStyles.AllowCurrencySymbol, 
            Common.CultureInfo, out var numValue
        );

        if (result)
        {
            field.MaxNumericValueInLayoutBuilding = Math.Max(
               field.MaxNumericValueInLayoutBuilding, Math.Abs(ConvertToDouble(numValue))
            );
        }

        return result;
    }

    private static DataType GetDataType(BaseField field, object dataObj)
    {
        string data;

        if (dataObj != null)
        {
            data = dataObj.ToString();
            data = data.Trim();
        }
        else data = string.Empty;

        if (IsValidInteger(field, data))
            return DataType.Integer;
        
        if (IsValidReal(field, data))
            return DataType.Real;
       
        if (IsValidDate(data))
            return DataType.Date;
        
        // Text that IsValidDate rejects for carrying a zone or offset reaches this check.
        if (IsValidDateTimeOffset(data))
            return DataType.DateTimeWithOffset;
        
        if (IsValidBoolean(data))
            return DataType.Boolean;
        
        if (IsWktGeography(data))
            return DataType.Geography;
        
        if (IsBase64(data))
            return DataType.ByteArray;
        return IsGuid(data)? DataType.Guid: DataType.String;
    }

    public static bool IsGuid(string data)
    {
        //regexp for guids
        var pattern = @"^\{0[xX][0-9a-fA-F]{8}\-[0xX][0-9a-fA-F]{4}\-[0xX][0-9a-fA-F]{4}\-[0xX][0-9a-fA-F]{4}\-[0xX][0-9a-fA-F]{4}[0-9a-fA-F]{8}\}$";
        return Regex.IsMatch(data, pattern);
    }

    /// <summary>
    /// WKT tags, matched case-insensitively.
    /// </summary>
    private static readonly HashSet<string> GeographyTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        "POINT", "LINESTRING", "POLYGON", "MULTIPOINT", "MULTILINESTRING", "MULTIPOLYGON",
        "GEOMETRYCOLLECTION"
    };

    private static bool IsWktGeography(string data)
    {
        // Extract the first word before '(' or ' '
        var tag = data.Split([' ', '(']).FirstOrDefault();
        return tag != null && GeographyTypes.Contains(tag);
    }


    private static bool IsBase64(string data)
    {
        return false;
    }

    /// <summary>
    /// For strings, the value is re-parsed for the given type, and types outside this switch, such
    /// as String, return false. Other values must map exactly to the field's type, and numeric ones
    /// raise the maximum.
    /// </summary>
    private static bool IsValueValidForDataType(BaseField field, DataType dataType, object value)
    {
        if (value is string valueStr)
        {
            field.MaxFieldLengthInLayoutBuilding = Math.Max(valueStr.Length, field.MaxFieldLengthInLayoutBuilding);
            
            return dataType switch
            {
                DataType.Integer => IsValidInteger(field, valueStr),
                DataType.Real => IsValidReal(field, valueStr),
                DataType.Boolean => IsValidBoolean(valueStr),
                DataType.Date => IsValidDate(valueStr),
                DataType.DateTimeWithOffset => IsValidDateTimeOffset(valueStr),
                _ => false
            };
        }

        var dataTypeTmp = MapDataType(value.GetType());
        if (dataTypeTmp != dataType)
            return false;
        
        if (dataType is DataType.Integer or DataType.Real)
            field.MaxNumericValueInLayoutBuilding = Math.Max(
                field.MaxNumericValueInLayoutBuilding, Math.Abs(ConvertToDouble(value))
            );

        return true;
    }

    private static bool IsValidBoolean(string data)
    {
        return bool.TryParse(data, out _);
    }

    private static bool IsValidDate(string data)
    {
        // A failed parse leaves a default value whose kind is Unspecified, so the parse result
        // decides. A parse yielding Utc or Local kind, as from a "Z" or an offset, is rejected
        // here.
        var result = DateTime.TryParse(data, Common.CultureInfo, DateTimeStyles.None, out var parsedDate);
        if (parsedDate.Kind != DateTimeKind.Unspecified)
            return false;
        
        return result;
    }
    private static bool IsValidDateTimeOffset(string data)
    {
        var result = DateTimeOffset.TryParse(data, Common.CultureInfo, DateTimeStyles.AllowWhiteSpaces, out _);

        return result;
    }

    /// <summary>
    /// Also accepts a decimal point and exponents. Decimal places are counted from the text of the
    /// parsed double, so the trailing zero in "1.50" is not counted.
    /// </summary>
    private static bool IsValidReal(BaseField field, string data)
    {
        var result = double.TryParse(
            data,
            NumberStyles.AllowLeadingWhite |
            NumberStyles.AllowTrailingWhite |
            NumberStyles.AllowLeadingSign |
            NumberStyles.AllowTrailingSign |
            NumberStyles.AllowDecimalPoint |
            NumberStyles.AllowThousands |
            NumberStyles.AllowExponent |
            NumberStyles.AllowCurrencySymbol,
            Common.CultureInfo, out var realValue
        );

        if (result)
            SetMaxValue(field, DataType.Real, ConvertToDouble(data));

        return result;
    }

    private void SetDefaultTypesForFields(ILayout layout)
    {
        foreach (BaseField field in layout.Fields)
            if (field.IsDataTypeUnknown)
                field.DataType = DataType.String;
    }

    /// <summary>
    /// If IsValidName rejects a heading, it is rebuilt character by character. A leading non-letter
    /// becomes "_", and a leading digit is kept after it. Whitespace and other symbols become "_".
    /// For example, "2nd Qty" becomes "_2nd_Qty" and "#id" becomes "_id".
    /// </summary>
    protected string GetNameForHeading(string heading)
    {
        //first see if the column name is already kosher; in that case we don't need to replace chars
        if (CoreCommon.IsValidName(heading))
        {
            return heading;
        }

        //replace invalid chars with underscores
        var sb = new StringBuilder(heading.Length);
        for (var i = 0; i < heading.Length; i++)
        {
            var c = heading[i];

            if (i == 0 && !char.IsLetter(c))
            {
                sb.Append("_");
                if (char.IsDigit(c))
                {
                    sb.Append(c);
                }
            }
            else if (char.IsWhiteSpace(c))
            {
                sb.Append("_");
            }
            else if (!(char.IsDigit(c) || char.IsLetter(c) || (c == '_')))
            {
                sb.Append("_");
            }
            else
            {
                sb.Append(c);
            }
        }

        return sb.ToString();
    }
}
