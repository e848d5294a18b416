/*
 * Serializable description of one table column that implements IColumn. It holds the database type
 * name, core type, length, precision, key and nullability flags, default values and further
 * descriptive settings. Many simple values map to XML attributes; Type, Tag and the rename and
 * defaults flags are left out of XML, and Type is also left out of JSON. Setting DataType to
 * anything but Unknown also sets Type. The copy constructor fills the column from any IColumn
 * through Init.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Selmerel.Core;

[Serializable]
[DebuggerDisplay("{Name}")]
public class TableColumn : SchemaItem, IColumn
{
    private DataType _DataType;
    public string TypeName;
    /// <summary>
    /// Backing field of DbProviderType; because it is public, writing it directly has the same
    /// effect as setting the property.
    /// </summary>
    public DataProviderType _DbProviderType;
    public string SequenceObjectName { get; set; }
    public long Id { get; set; }

    [XmlAttribute]
    public bool IsFullTextSearch { get; set; }

    [XmlAttribute]
    public ValueDateTimeFormat DateTimeFormat { get; set; }

    public bool IsCalculated { get; set; }
    public bool IsCustomField { get; set; }

    [XmlAttribute]
    public bool HasCollections { get; set; }

    public string Description { get; set; }
    public ColumnDescriptor Descriptor { get; set; }
    public string PredefinedValues { get; set; }

    public bool IsExternalId { get; set; }
    public bool IsQueryable { get; set; }

    /// <summary>
    /// After deserialization this holds a value only if the DataType setter assigned one, since
    /// Type itself is not serialized.
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public Type Type { get; set; }

    public DataType DataType
    {
        get => _DataType;
        set
        {
            // Assigning Unknown leaves Type unchanged, so a previously set Type stays in place.
            _DataType = value;
            if (value != DataType.Unknown)
            {
                this.Type = value.GetSystemType();
            }
        }
    }

    public DataProviderType DbProviderType
    {
        set
        {
            _DbProviderType = value;
        }
        get => _DbProviderType;
    }

    [XmlAttribute]
    public CoreDbType CoreDbType { get; set; }

    [XmlAttribute]
    public long Length { get; set; }

    [XmlAttribute]
    public bool IsPrimaryKey { get; set; }

    [XmlAttribute]
    public bool IsDistributionKey { get; set; }

    [XmlAttribute]
    public int PrimaryKeySequence { get; set; }

    [XmlAttribute]
    public bool IsForeignKey { get; set; }

    [XmlAttribute]
    public string ReferencedTable { get; set; }

    [XmlIgnore]
    public object Tag { get; set; }

    [XmlAttribute]
    public bool AllowsNull { get; set; }

    [XmlAttribute]
    public bool IsSystemGenerated { get; set; }

    [XmlAttribute]
    public string DefaultConstraintName { get; set; }

    [XmlAttribute]
    public int DecimalLength { get; set; }

    [XmlAttribute]
    public string DbDataTypeName { get; set; }

    [XmlAttribute]
    public string DefaultValue { get; set; }

    [XmlAttribute]
    public string DBDefaultValue { get; set; }

    /// <summary>
    /// Sort key for ColumnList.SortOnSequence, in ascending order.
    /// </summary>
    [XmlAttribute]
    public int Sequence { get; set; }

    [XmlAttribute]
    public bool IsLengthAllowed { get; set; }

    [XmlAttribute]
    public bool IsDecimalAllowed { get; set; }

    [XmlAttribute]
    public bool IsLengthRequired { get; set; }

    [XmlAttribute]
    public bool IsVirtual { get; set; }

    public string RelatedScdFieldName { get; set; }

    [XmlAttribute]
    public bool IsCaseSensitive { get; set; }

    [XmlAttribute]
    public string ActiveValue { get; set; }

    [XmlAttribute]
    public string InactiveValue { get; set; }

    public ScdFieldType ScdFieldType { get; set; }
    public FactFieldType FactFieldType { get; set; }

    /// <summary>
    /// Provider-specific settings of the column, carried as XML in the CUSTOM_PROPERTIES schema
    /// column.
    /// </summary>
    public DbColumnCustomProperties CustomProperties { get; set; }

    public bool IsSelected { get; set; }

    [XmlIgnore]
    public bool IsColumnRenamed { get; set; }

    [XmlIgnore] 
    public string PreviousColumnName { get; set; }

    [XmlIgnore] 
    public bool IgnoreDefaults { get; set; }

    /// <summary>
    /// These three default to true; every other bool here starts false.
    /// </summary>
    public bool IsFilterable { get; set; } = true;
    public bool IsCreateable { get; set; } = true;
    public bool IsUpdateable { get; set; } = true;

    public TableColumn()
    {
    }

    public TableColumn(IColumn other)
    {
        Init(other);
    }

    /// <summary>
    /// Copies IColumn values onto this column. ReferencedTable, DefaultConstraintName,
    /// CustomProperties, Id, Tag and several other members are not copied and keep their current
    /// values.
    /// </summary>
    protected void Init(IColumn other)
    {
        Name = other.Name;
        Type = other.Type;
        // Type is assigned first, so a DataType other than Unknown replaces the copied Type with
        // the one derived from DataType, while Unknown keeps the copied Type.
        DataType = other.DataType;
        Length = other.Length;
        IsPrimaryKey = other.IsPrimaryKey;
        IsDistributionKey = other.IsDistributionKey;
        IsForeignKey = other.IsForeignKey;
        AllowsNull = other.AllowsNull;
        IsSystemGenerated = other.IsSystemGenerated;
        DecimalLength = other.DecimalLength;
        DbDataTypeName = other.DbDataTypeName;
        DbProviderType = other.DbProviderType;
        DefaultValue = other.DefaultValue;
        DBDefaultValue = other.DBDefaultValue;
        Sequence = other.Sequence;
        IsDecimalAllowed = other.IsDecimalAllowed;
        IsLengthAllowed = other.IsLengthAllowed;
        IsLengthRequired = other.IsLengthRequired;
        CoreDbType = other.CoreDbType;
        IsCalculated = other.IsCalculated;
        IsFilterable = other.IsFilterable;
        Description = other.Description;
        IsExternalId = other.IsExternalId;
        IsCreateable = other.IsCreateable;
        IsUpdateable = other.IsUpdateable;
        HasCollections = other.HasCollections;
        ScdFieldType = other.ScdFieldType;
        PredefinedValues = other.PredefinedValues;
        FactFieldType = other.FactFieldType;
        ActiveValue = other.ActiveValue;
        InactiveValue = other.InactiveValue;
    }
}
