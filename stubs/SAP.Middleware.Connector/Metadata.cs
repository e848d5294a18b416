// Stand-in for the SAP .NET Connector (namespace SAP.Middleware.Connector), which no registry serves:
// the metadata of functions, structures and tables, written from the product's calls. It is not the
// vendor's code. Metadata built here creates the matching data containers.
namespace SAP.Middleware.Connector
{
    /// <summary>What fields and parameters share: name, ABAP type, lengths and text.</summary>
    public abstract class RfcElementMetadata
    {
        protected RfcElementMetadata(string name, RfcDataType dataType, int nucLength, int ucLength, int decimals)
        {
            Name = name;
            DataType = dataType;
            NucLength = nucLength;
            UcLength = ucLength;
            Decimals = decimals;
        }

        public string Name { get; }

        public RfcDataType DataType { get; }

        /// <summary>Length in a non-Unicode system.</summary>
        public int NucLength { get; }

        /// <summary>Length in a Unicode system.</summary>
        public int UcLength { get; }

        public int Decimals { get; }

        public string Documentation { get; set; }

        /// <summary>The line layout when DataType is STRUCTURE.</summary>
        public RfcStructureMetadata ValueMetadataAsStructureMetadata { get; set; }

        /// <summary>The table layout when DataType is TABLE.</summary>
        public RfcTableMetadata ValueMetadataAsTableMetadata { get; set; }
    }

    /// <summary>One field of a structure.</summary>
    public class RfcFieldMetadata : RfcElementMetadata
    {
        public RfcFieldMetadata(string name, RfcDataType dataType, int nucLength, int ucLength, int decimals = 0)
            : base(name, dataType, nucLength, ucLength, decimals)
        {
        }
    }

    /// <summary>One parameter of a function.</summary>
    public class RfcParameterMetadata : RfcElementMetadata
    {
        public RfcParameterMetadata(string name, RfcDataType dataType, RfcDirection direction, int nucLength, int ucLength, int decimals = 0)
            : base(name, dataType, nucLength, ucLength, decimals)
        {
            Direction = direction;
        }

        public RfcDirection Direction { get; }

        public bool Optional { get; set; }
    }

    /// <summary>An ordered, named list of element metadata.</summary>
    public abstract class RfcContainerMetadata<T> where T : RfcElementMetadata
    {
        private readonly List<T> _Elements = new List<T>();

        protected RfcContainerMetadata(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public abstract RfcContainerType ContainerType { get; }

        protected IReadOnlyList<T> Elements => _Elements;

        protected void Add(T element) => _Elements.Add(element);

        public T this[int index] => _Elements[index];

        public T this[string name] => _Elements[IndexOf(name)];

        public int IndexOf(string name)
        {
            var index = _Elements.FindIndex(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                throw new RfcInvalidParameterException($"Element '{name}' of '{Name}' does not exist.");
            }

            return index;
        }
    }

    /// <summary>The layout of a structure (or of a table line).</summary>
    public class RfcStructureMetadata : RfcContainerMetadata<RfcFieldMetadata>
    {
        public RfcStructureMetadata(string name) : base(name)
        {
        }

        public override RfcContainerType ContainerType => RfcContainerType.STRUCTURE;

        public int FieldCount => Elements.Count;

        public void AddField(RfcFieldMetadata field) => Add(field);

        public IRfcStructure CreateStructure() => new RfcStructure(this);
    }

    /// <summary>The layout of a table: its line type.</summary>
    public class RfcTableMetadata
    {
        public RfcTableMetadata(string name, RfcStructureMetadata lineType)
        {
            Name = name;
            LineType = lineType;
        }

        public string Name { get; }

        public RfcContainerType ContainerType => RfcContainerType.TABLE;

        public RfcStructureMetadata LineType { get; }

        public IRfcTable CreateTable() => new RfcTable(this);
    }

    /// <summary>The parameters of a function module.</summary>
    public class RfcFunctionMetadata : RfcContainerMetadata<RfcParameterMetadata>
    {
        private readonly string _Description;

        public RfcFunctionMetadata(string name, string description = null) : base(name)
        {
            _Description = description;
        }

        public override RfcContainerType ContainerType => RfcContainerType.FUNCTION;

        public int ParameterCount => Elements.Count;

        public void AddParameter(RfcParameterMetadata parameter) => Add(parameter);

        /// <summary>The short text of the function module.</summary>
        public string GetDescription() => _Description;

        public IRfcFunction CreateFunction() => new RfcFunction(this);
    }
}
