// Stand-in for the SAP .NET Connector (namespace SAP.Middleware.Connector), which no registry serves: the
// data containers (functions, structures, tables and their fields), written from the product's calls. It
// is not the vendor's code. Containers hold and convert values in memory; calling a function needs the SAP
// system, which cannot be reached.
using System.Collections;
using System.Globalization;

namespace SAP.Middleware.Connector
{
    /// <summary>An ABAP object; the product only names the type.</summary>
    public interface IRfcAbapObject
    {
    }

    /// <summary>One value of a container: a field of a structure or a parameter of a function.</summary>
    public interface IRfcElement
    {
        object GetValue();

        string GetString();

        void SetValue(object value);

        IRfcStructure GetStructure();

        IRfcTable GetTable();
    }

    public interface IRfcField : IRfcElement
    {
        RfcFieldMetadata Metadata { get; }
    }

    public interface IRfcParameter : IRfcElement
    {
        RfcParameterMetadata Metadata { get; }
    }

    /// <summary>Value access by position or name, shared by functions and structures.</summary>
    public interface IRfcDataContainer
    {
        int ElementCount { get; }

        object GetValue(int index);

        object GetValue(string name);

        string GetString(int index);

        string GetString(string name);

        void SetValue(int index, object value);

        void SetValue(string name, object value);

        IRfcStructure GetStructure(int index);

        IRfcStructure GetStructure(string name);

        /// <summary>The flag is taken for the connector's signature: the container held is always returned.</summary>
        IRfcStructure GetStructure(int index, bool noCopy);

        IRfcStructure GetStructure(string name, bool noCopy);

        IRfcTable GetTable(int index);

        IRfcTable GetTable(string name);

        /// <summary>The flag is taken for the connector's signature: the container held is always returned.</summary>
        IRfcTable GetTable(int index, bool noCopy);

        IRfcTable GetTable(string name, bool noCopy);
    }

    public interface IRfcStructure : IRfcDataContainer, IEnumerable<IRfcField>
    {
        RfcStructureMetadata Metadata { get; }

        int Count { get; }

        IRfcField this[int index] { get; }

        IRfcField this[string name] { get; }
    }

    public interface IRfcTable : IEnumerable<IRfcStructure>
    {
        RfcTableMetadata Metadata { get; }

        /// <summary>The number of fields of a line.</summary>
        int ElementCount { get; }

        int RowCount { get; }

        IRfcStructure this[int row] { get; }

        /// <summary>Appends an empty line.</summary>
        void Append();

        void Append(IRfcStructure row);
    }

    public interface IRfcFunction : IRfcDataContainer, IEnumerable<IRfcParameter>
    {
        RfcFunctionMetadata Metadata { get; }

        IRfcParameter this[int index] { get; }

        IRfcParameter this[string name] { get; }

        /// <summary>Runs the function in the destination's SAP system.</summary>
        void Invoke(RfcDestination destination);
    }

    /// <summary>Holds one value, typed by its element's metadata.</summary>
    internal abstract class RfcElement : IRfcElement
    {
        private readonly RfcElementMetadata _Metadata;
        private object _Value;

        protected RfcElement(RfcElementMetadata metadata)
        {
            _Metadata = metadata;
            _Value = InitialValue();
        }

        public object GetValue() => _Value;

        public string GetString() => _Value switch
        {
            null => string.Empty,
            string text => text,
            byte[] bytes => Convert.ToHexString(bytes),
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            _ => _Value.ToString()
        };

        public void SetValue(object value) => _Value = value == null || value is DBNull ? InitialValue() : ConvertValue(value);

        public IRfcStructure GetStructure() => _Value as IRfcStructure ?? throw WrongType(RfcDataType.STRUCTURE);

        public IRfcTable GetTable() => _Value as IRfcTable ?? throw WrongType(RfcDataType.TABLE);

        private RfcInvalidParameterException WrongType(RfcDataType expected) =>
            new RfcInvalidParameterException($"Element '{_Metadata.Name}' is of type {_Metadata.DataType}, not {expected}.");

        private object InitialValue()
        {
            switch (_Metadata.DataType)
            {
                case RfcDataType.INT1:
                case RfcDataType.INT2:
                case RfcDataType.INT4:
                    return 0;
                case RfcDataType.INT8:
                case RfcDataType.UTCLONG:
                case RfcDataType.UTCSECOND:
                case RfcDataType.UTCMINUTE:
                case RfcDataType.DTDAY:
                case RfcDataType.DTWEEK:
                case RfcDataType.DTMONTH:
                case RfcDataType.TSECOND:
                case RfcDataType.TMINUTE:
                case RfcDataType.CDAY:
                    return 0L;
                case RfcDataType.FLOAT:
                    return 0d;
                case RfcDataType.BCD:
                case RfcDataType.DECF16:
                case RfcDataType.DECF34:
                    return 0m;
                case RfcDataType.BYTE:
                case RfcDataType.XSTRING:
                    return Array.Empty<byte>();
                case RfcDataType.NUM:
                    return new string('0', _Metadata.NucLength);
                case RfcDataType.DATE:
                    return "00000000";
                case RfcDataType.TIME:
                    return "000000";
                case RfcDataType.STRUCTURE:
                    return _Metadata.ValueMetadataAsStructureMetadata?.CreateStructure();
                case RfcDataType.TABLE:
                    return _Metadata.ValueMetadataAsTableMetadata?.CreateTable();
                case RfcDataType.CLASS:
                    return null;
                default:
                    return string.Empty;
            }
        }

        private object ConvertValue(object value)
        {
            var culture = CultureInfo.InvariantCulture;
            switch (_Metadata.DataType)
            {
                case RfcDataType.INT1:
                case RfcDataType.INT2:
                case RfcDataType.INT4:
                    return System.Convert.ToInt32(value, culture);
                case RfcDataType.INT8:
                case RfcDataType.UTCLONG:
                case RfcDataType.UTCSECOND:
                case RfcDataType.UTCMINUTE:
                case RfcDataType.DTDAY:
                case RfcDataType.DTWEEK:
                case RfcDataType.DTMONTH:
                case RfcDataType.TSECOND:
                case RfcDataType.TMINUTE:
                case RfcDataType.CDAY:
                    return System.Convert.ToInt64(value, culture);
                case RfcDataType.FLOAT:
                    return System.Convert.ToDouble(value, culture);
                case RfcDataType.BCD:
                case RfcDataType.DECF16:
                case RfcDataType.DECF34:
                    return System.Convert.ToDecimal(value, culture);
                case RfcDataType.BYTE:
                case RfcDataType.XSTRING:
                    return value as byte[] ?? System.Convert.FromHexString(System.Convert.ToString(value, culture));
                case RfcDataType.NUM:
                    return System.Convert.ToString(value, culture).PadLeft(_Metadata.NucLength, '0');
                case RfcDataType.DATE:
                    return value is DateTime date ? date.ToString("yyyyMMdd", culture) : System.Convert.ToString(value, culture);
                case RfcDataType.TIME:
                    return value is DateTime time ? time.ToString("HHmmss", culture)
                        : value is TimeSpan span ? span.ToString("hhmmss", culture) : System.Convert.ToString(value, culture);
                case RfcDataType.STRUCTURE:
                    return value as IRfcStructure ?? throw WrongType(RfcDataType.STRUCTURE);
                case RfcDataType.TABLE:
                    return value as IRfcTable ?? throw WrongType(RfcDataType.TABLE);
                case RfcDataType.CLASS:
                    return value;
                default:
                    return System.Convert.ToString(value, culture);
            }
        }
    }

    internal sealed class RfcField : RfcElement, IRfcField
    {
        public RfcField(RfcFieldMetadata metadata) : base(metadata)
        {
            Metadata = metadata;
        }

        public RfcFieldMetadata Metadata { get; }
    }

    internal sealed class RfcParameter : RfcElement, IRfcParameter
    {
        public RfcParameter(RfcParameterMetadata metadata) : base(metadata)
        {
            Metadata = metadata;
        }

        public RfcParameterMetadata Metadata { get; }
    }

    /// <summary>Position and name access over a list of elements.</summary>
    internal abstract class RfcDataContainer<TElement> : IRfcDataContainer where TElement : RfcElement
    {
        protected readonly List<TElement> Items = new List<TElement>();

        public int ElementCount => Items.Count;

        protected abstract int IndexOf(string name);

        public object GetValue(int index) => Items[index].GetValue();

        public object GetValue(string name) => Items[IndexOf(name)].GetValue();

        public string GetString(int index) => Items[index].GetString();

        public string GetString(string name) => Items[IndexOf(name)].GetString();

        public void SetValue(int index, object value) => Items[index].SetValue(value);

        public void SetValue(string name, object value) => Items[IndexOf(name)].SetValue(value);

        public IRfcStructure GetStructure(int index) => Items[index].GetStructure();

        public IRfcStructure GetStructure(string name) => GetStructure(IndexOf(name));

        public IRfcStructure GetStructure(int index, bool noCopy) => GetStructure(index);

        public IRfcStructure GetStructure(string name, bool noCopy) => GetStructure(IndexOf(name));

        public IRfcTable GetTable(int index) => Items[index].GetTable();

        public IRfcTable GetTable(string name) => GetTable(IndexOf(name));

        public IRfcTable GetTable(int index, bool noCopy) => GetTable(index);

        public IRfcTable GetTable(string name, bool noCopy) => GetTable(IndexOf(name));
    }

    internal sealed class RfcStructure : RfcDataContainer<RfcField>, IRfcStructure
    {
        public RfcStructure(RfcStructureMetadata metadata)
        {
            Metadata = metadata;
            for (var i = 0; i < metadata.FieldCount; i++)
            {
                Items.Add(new RfcField(metadata[i]));
            }
        }

        public RfcStructureMetadata Metadata { get; }

        public int Count => Items.Count;

        public IRfcField this[int index] => Items[index];

        public IRfcField this[string name] => Items[IndexOf(name)];

        protected override int IndexOf(string name) => Metadata.IndexOf(name);

        public IEnumerator<IRfcField> GetEnumerator() => Items.Cast<IRfcField>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal sealed class RfcTable : IRfcTable
    {
        private readonly List<IRfcStructure> _Rows = new List<IRfcStructure>();

        public RfcTable(RfcTableMetadata metadata)
        {
            Metadata = metadata;
        }

        public RfcTableMetadata Metadata { get; }

        public int ElementCount => Metadata.LineType.FieldCount;

        public int RowCount => _Rows.Count;

        public IRfcStructure this[int row] => _Rows[row];

        public void Append() => _Rows.Add(Metadata.LineType.CreateStructure());

        public void Append(IRfcStructure row) => _Rows.Add(row);

        public IEnumerator<IRfcStructure> GetEnumerator() => _Rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal sealed class RfcFunction : RfcDataContainer<RfcParameter>, IRfcFunction
    {
        public RfcFunction(RfcFunctionMetadata metadata)
        {
            Metadata = metadata;
            for (var i = 0; i < metadata.ParameterCount; i++)
            {
                Items.Add(new RfcParameter(metadata[i]));
            }
        }

        public RfcFunctionMetadata Metadata { get; }

        public IRfcParameter this[int index] => Items[index];

        public IRfcParameter this[string name] => Items[IndexOf(name)];

        protected override int IndexOf(string name) => Metadata.IndexOf(name);

        /// <summary>The function runs in the SAP system, which this stand-in cannot reach.</summary>
        public void Invoke(RfcDestination destination)
        {
            throw destination.Unreachable();
        }

        public IEnumerator<IRfcParameter> GetEnumerator() => Items.Cast<IRfcParameter>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
