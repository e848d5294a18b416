using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Core
{
  /// <summary>
  /// MetaElement
  /// A standard implementation of an IMetaElement
  /// </summary>
    [DataContract]
    [Serializable]
    [DebuggerDisplay("{GetType().Name} {Name}")]
    [XmlInclude(typeof(OpenApiMetaElement))]
    public class MetaElement : IMetaElementWithReadWrite, IMetaElementWithSettableKey, IMetaElementWithCoreDbType, IHasDefaultValue, IDescribeable, IHasDbProvider, IMetaElementWithDbDataTypeName, IHasLength, IHasScale
    {
        /// <summary>
        /// Default construtor
        /// </summary>
        public MetaElement() { }

        /// <summary>
        /// Construtor from system.data column
        /// </summary>
        public MetaElement(DataColumn column) : this()
        {
            // Invalid column names are replaced by a valid form, so Name may differ from the
            // source column name.
            Name = Common.IsValidName(column.ColumnName, false) ? column.ColumnName : Common.MakeValidName(column.ColumnName);
            // Type is set by the DataType setter from the logical type, not from the column's CLR
            // type.
            DataType = column.DataType.GetDataTypeForNetType();
        }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="name">Name of the element</param>
        /// <param name="dataType">The element type</param>
        public MetaElement(string name, DataType dataType = DataType.String)
        {
            Name = name;
            DataType = dataType;
        }

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="name">Name of the element</param>
        /// <param name="defaultValue">Default value of the element</param>
        /// <param name="dataType">The element data type</param>
        public MetaElement(string name, string defaultValue, DataType dataType = DataType.String)
        {
            Name = name;
            DefaultValue = defaultValue;
            DataType = dataType;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The element name</param>
        /// <param name="dataType">The logical type</param>
        /// <param name="type">The CLR type</param>
        public MetaElement(string name, DataType dataType, Type type)
        {
            // DataType is assigned before Type, so when Type is null the setter fills it from the
            // data type first and then it is overwritten here.
            Name = name;
            DataType = dataType;
            Type = type;
        }

        /// <summary>
        /// Copy constructor: only the capabilities the source implements are copied, and the rest
        /// keep their defaults such as CanRead and CanWrite true.
        /// </summary>
        public MetaElement(IMetaElement element)
        {
            Name = element.Name;
            // DataType is set before Type, so the setter can derive a type that the next line then
            // replaces, even with null.
            DataType = element.DataType;
            Type = element.Type;
            HasCollections = element.HasCollections;
            if (element is IMetaElementWithKey key)
            {
                IsPrimaryKey = key.IsPrimaryKey;
            }
            if (element is IMetaElementWithReadWrite read)
            {
                CanRead = read.CanRead;
                CanWrite = read.CanWrite;
            }
            if (element is IMetaElementWithDbDataTypeName withDataType)
            {
                DbDataTypeName = withDataType.DbDataTypeName;
            }
            if (element is IHasDbProvider ovr)
            {
                DbProviderType = ovr.DbProviderType;
            }
            if (element is IMetaElementWithCoreDbType withDbType)
            {
                CoreDbType = withDbType.CoreDbType;
            }
            // Null when the source has no default value or does not implement the interface.
            DefaultValue = (element as IHasDefaultValue)?.DefaultValue ?? null;
            Description = (element as IDescribeable)?.Description ?? null;
            if (element is IHasLength iHasLength)
            {
                Length = iHasLength.Length;
            }
            if (element is IHasScale iHasScale)
            {
                DecimalLength = iHasScale.DecimalLength;
            }
        }

        [DataMember]
        [XmlIgnore]
        public object Tag { get; set; }

        /// <summary>DbDataTypeName</summary>
        public string DbDataTypeName { get; set; }

        /// <summary>Description de l'élément</summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>DefaultValue is the default value for the element.</summary>
        [DataMember]
        public string DefaultValue { get; set; }

        private CoreDbType _CoreDbType;
        public CoreDbType CoreDbType
        {
            // A default CoreDbType means unset, and the value is derived from Type then; a null
            // Type goes to that conversion as it is.
            get => _CoreDbType != default(CoreDbType) ? _CoreDbType : Type.GetCoreDbType();
            set => _CoreDbType = value;
        }

        /// <summary>Name of the element.</summary>
        [DataMember]
        public virtual string Name { get; set; }

        /// <summary>Indicates if this element has collections or not. Used for Tabular-Entity output.</summary>
        public bool HasCollections { get; set; }

        /// Primary key
        [DataMember]
        public bool IsPrimaryKey { get; set; }

        private DataType _DataType;

        /// <summary>
        /// LogicalType is the data type of the row within the environment.
        /// </summary>
        [DataMember]
        public DataType DataType
        {
            get => _DataType;
            set
            {
                // Setting the default DataType never derives a Type, and a Type already present is
                // kept even when the data type changes.
                _DataType = value;

                // Only set the type if we've not already got one.
                if (Type == null && _DataType != default(DataType))
                    Type = _DataType.GetSystemType();
            }
        }

        /// <summary>
        /// The type of this element.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public Type Type { get; set; }

        /// <summary>A backup of the Metdata from the source type system.</summary>
        public DataProviderType DbProviderType { get; set; }

        /// <summary>CanRead is a bit indicating if the value of this element should be populated during Extraction.</summary>
        [DataMember]
        public bool CanRead { get; set; } = true;

        /// <summary>CanWrite is a bit indicating if the value of this element should be populated during Loading.</summary>
        [DataMember]
        public bool CanWrite { get; set; } = true;

        /// <summary>
        /// Specifies the length of the incoming value
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// Specifies the decimal length of the incoming value
        /// </summary>
        public int DecimalLength { get; set; }
    }
}
