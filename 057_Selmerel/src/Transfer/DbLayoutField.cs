/*
 * Describes one database column inside a DbLayout. It builds itself from another field, a column
 * description or a meta element, and keeps extra column properties in the base class's named
 * property store. Constructors copy values through Init, SetColumnValues and SetDbTypeFields, and
 * SyncWithColumn later overwrites type details from another field. Verify runs the base checks
 * first, then the provider column check, data type lookup and system-generated rules, but only
 * when the field has a DbDataTypeName and is not verified as part of a record layout.
 * AdjustDecimalValue nudges doubles away from zero using a table built once in the static
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

[Serializable]
[DebuggerTypeProxy(typeof(DbLayoutFieldDebugView))]
[DebuggerDisplay("{GetType().Name} {Name}")]
public class DbLayoutField : DbLayoutFieldBase, IColumn
{
    /*
     *  In order to mitigate the issue of too many digits after the decimal point getting truncated by the ToString method of doube
     *  we will create an array of values that will be used to adjust the amount which is currently being used.
     *  So if the amount is for example -1.38 with just 2 decimals, it would be internally adjusted to 
     * -1.3799999999999997
     * By adding a small value at the end of the double that will magically fix the whole issue. Of course as the length of the 
     * number would increase so should the adjustment which we have done using the array below.
     * and decimal length
     */
    private static double[] _Adjustments;

    /// <summary>
    /// Fills the shared _Adjustments table once, before any instance can call AdjustDecimalValue.
    /// </summary>
    static DbLayoutField()
    {
        InitAdjustments();
    }

    public DbLayoutField()
    {
    }

    /// <summary>
    /// The base constructor handles the shared field parts and Init copies the database-specific
    /// ones.
    /// </summary>
    public DbLayoutField(DbLayoutField source) : base(source)
    {
        Init(source);
    }

    /// <summary>
    /// Only a DbLayoutField source has its database-specific values copied; other BaseField kinds
    /// get nothing beyond the base constructor.
    /// </summary>
    public DbLayoutField(BaseField source) : base(source)
    {
        if (source is DbLayoutField field)
        {
            Init(field);
        }
    }

    /// <summary>
    /// Starts from an empty field and takes every value from the column, including a newly
    /// generated UniqueId.
    /// </summary>
    public DbLayoutField(IColumn column)
    {
        SetColumnValues(column);
    }

    public DbLayoutField(IMetaElement element) : base(element)
    {
        // Guid meta elements are stored with the String data type.
        DataType = element.DataType == DataType.Guid ? DataType.String : element.DataType;

        // If the element is both an IColumn and an IHasDbType, the IHasDbType values applied next
        // overwrite the length, decimals and type names taken from the column.
        if (element is IColumn column)
        {
            SetColumnValues(column);
        }

        if (element is IHasDbType field)
        {
            SetDbTypeFields(field);
        }
    }

    // The ID of an association/relationship
    public IdRef RelationshipId
    {
        get => (IdRef)GetValueTypeValue(nameof(RelationshipId));
        set => SetPropertyValue(nameof(RelationshipId), value);
    }

    /// <summary>
    /// Serializable reference to a Field's Primary Key Field. Use this to connect your field to its Primary Key Field.
    /// </summary>
    public IdRef PrimaryKeyFieldId
    {
        get => (IdRef)GetValueTypeValue(nameof(PrimaryKeyFieldId));
        set => SetPropertyValue(nameof(PrimaryKeyFieldId), value);
    }

    public AggregateTypes AggregateType { get; set; }

    /// <summary>
    /// Through the IColumn interface, Name reads and writes the database column name, not the
    /// field's own Name.
    /// </summary>
    string IColumn.Name
    {
        get => ColumnName;
        set => ColumnName = value;
    }

    private static void InitAdjustments()
    {
        _Adjustments = new double[40];
        for (var i = 0; i < 40; i++)
        {
            // Entry i holds 10 to the power -(i+1): index 0 is 0.1, index 1 is 0.01 and index 2 is
            // 0.001.
            _Adjustments[i] = 1 * Math.Pow(10, -(i + 1));
        }
    }

    /// <summary>
    /// Copies identity, key, type and SCD/fact settings. AllowsNull and DataType are not copied
    /// here.
    /// </summary>
    private void Init(DbLayoutField field)
    {
        Name = field.Name;
        Length = field.Length;
        IsSystemGenerated = field.IsSystemGenerated;
        IsPrimaryKey = field.IsPrimaryKey;
        ColumnName = field.ColumnName;
        DbDataTypeName = field.DbDataTypeName;
        DbProviderType = field.DbProviderType;
        CoreDbType = field.CoreDbType;
        DecimalLength = field.DecimalLength;
        FactFieldType = field.FactFieldType;
        ScdFieldType = field.ScdFieldType;
        IsSelected = field.IsSelected;
    }

    private void SetColumnValues(IColumn column)
    {
        // Each call assigns a fresh UniqueId, so two fields built from the same column get
        // different ids.
        UniqueId = Guid.NewGuid();
        ColumnName = column.Name;

        // A Name that is already set is kept; otherwise one is derived from the column name
        // through MakeValidName.
        if (string.IsNullOrWhiteSpace(Name))
        {
            Name = column.Name.MakeValidName();
        }

        // When the column's DataType is Unknown, the field falls back to mapping the column's .NET
        // Type.
        DataType = column.DataType == DataType.Unknown ? 
            column.Type.GetDataTypeForNetType() : 
            column.DataType;
        
        DbProviderType = column.DbProviderType;
        AllowsNull = column.AllowsNull;
        IsSystemGenerated = column.IsSystemGenerated;
        IsPrimaryKey = column.IsPrimaryKey;
        Length = column.Length;
        DecimalLength = column.DecimalLength;
        DbDataTypeName = column.DbDataTypeName;
        CoreDbType = column.CoreDbType;

        IsCreateable = column.IsCreateable;
        IsUpdateable = column.IsUpdateable;
        IsCalculated = column.IsCalculated;
        IsExternalId = column.IsExternalId;
        IsFilterable = column.IsFilterable;
        IsDecimalAllowed = column.IsDecimalAllowed;
        IsLengthAllowed = column.IsLengthAllowed;
        IsLengthRequired = column.IsLengthRequired;
        ReferencedTable = column.ReferencedTable;
        HasCollections = column.HasCollections;
        IsForeignKey = column.IsForeignKey;
        DefaultValue = column.DefaultValue;
        DBDefaultValue = column.DBDefaultValue;
        PredefinedValues = column.PredefinedValues;
        FactFieldType = column.FactFieldType;
        ScdFieldType = column.ScdFieldType;
        ActiveValue = column.ActiveValue;
        InactiveValue = column.InactiveValue;
        RelatedScdFieldName = column.RelatedScdFieldName;
    }

    private void SetDbTypeFields(IHasDbType dbTypeField)
    {
        Length = dbTypeField.Length;
        DecimalLength = dbTypeField.DecimalLength;
        DbDataTypeName = dbTypeField.DbDataTypeName;
        DbProviderType = dbTypeField.DbProviderType;
        CoreDbType = dbTypeField.CoreDbType;
    }

    internal override void VerifyDefaultValue(LayoutVerificationContext context, int contextIndex)
    {
        // Only string fields with IsLengthAllowed, a non-negative Length and a default value
        // longer than Length reach the error. For example, Length 5 with default "abcdef" (6
        // characters) is reported, while "abcde" passes.
        if (DefaultValue == null
            || DataType != DataType.String
            || !IsLengthAllowed || Length < 0
            || DefaultValue.Length <= Length)
        {
            return;
        }

        var message = string.Format(Localizable.Messages.LengthOfDefaultValueP0IsGreaterThanFieldLengthP1.Text, DefaultValue.Length, Length);

        // The error is always tagged with ContextType.Mapper, whatever the caller's context.
        context.Errors.Add(new VerificationMessage(message, Name, contextIndex, ContextType.Mapper));
    }

    public object AdjustDecimalValue(object val)
    {
        if (val is double val1)
        {
            // Non-double values, zero, non-Number types and fields without decimals are returned
            // unchanged.
            if (val1 == 0 || CoreDbType != CoreDbType.Number || DecimalLength <= 0)
            {
                return val;
            }

            var d = val1;

            // The step moves the value away from zero and is chosen by DecimalLength. With
            // DecimalLength 2 the step is _Adjustments[2] = 0.001, so -1.38 becomes about -1.381.
            // The table has 40 entries, so DecimalLength must stay below 40.
            if (d > 0)
            {
                d += _Adjustments[DecimalLength];
            }
            else
            {
                d -= _Adjustments[DecimalLength];
            }

            val = d;
        }

        return val;
    }

    /// <summary>
    /// The checks run in order and any early exit returns true. Long text, CLOB and binary types,
    /// non-strings, fields without a layout, CosmosDb targets and negative lengths are all accepted
    /// before the value itself is measured.
    /// </summary>
    public override bool IsLengthOK(object value)
    {
        // OK if datatype is not a string or we don't specify a limit
        if (CoreDbType is CoreDbType.NText or CoreDbType.Text or CoreDbType.NClob or CoreDbType.Binary || DataType != DataType.String)
        {
            return true;
        }

        if (Layout == null)
        {
            return true;
        }

        // Assumes the layout's WriterOptions is a DbWriterOptions; the cast throws otherwise.
        if (((DbWriterOptions)Layout.WriterOptions).DbInfo.DataProvider == DataProviderType.CosmosDb)
        {
            return true;
        }

        if (Length < 0)
        {
            return true;
        }

        // The value is measured as text. For example, with Length 3 the value 1234 becomes "1234",
        // whose 4 characters fail. A null value always passes.
        if (value != null && Convert.ToString(value)?.Length > Length)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Length, DataType, provider type, key flag, CoreDbType, decimals, AllowsNull and IsSelected
    /// are always overwritten. The type name, defaults and sequence name keep their current value
    /// when the column's is null.
    /// </summary>
    public void SyncWithColumn(DbLayoutField column)
    {
        Length = column.Length;
        DataType = column.DataType;
        DbProviderType = column.DbProviderType;
        IsPrimaryKey = column.IsPrimaryKey;
        CoreDbType = column.CoreDbType;
        DbDataTypeName = column.DbDataTypeName ?? DbDataTypeName;
        DecimalLength = column.DecimalLength;
        DefaultValue = column.DefaultValue ?? DefaultValue;
        DBDefaultValue = column.DBDefaultValue ?? DBDefaultValue;
        AllowsNull = column.AllowsNull;
        SequenceObjectName = column.SequenceObjectName ?? SequenceObjectName;
        IsSelected = column.IsSelected;
    }

    [XmlIgnore]
    public override string Header
    {
        // Header stores its value in ColumnName and is excluded from XML, so the value is written
        // only once.
        get => ColumnName;
        set => ColumnName = value;
    }

    public string DbDefaultName
    {
        get => GetPropertyValue(nameof(DbDefaultName)) as string;
        set => SetPropertyValue(nameof(DbDefaultName), value);
    }

    public string DomainName
    {
        get => GetPropertyValue(nameof(DomainName)) as string;
        set => SetPropertyValue(nameof(DomainName), value);
    }

    public IdRef DomainId
    {
        get => (IdRef)GetValueTypeValue(nameof(DomainId));
        set => SetPropertyValue(nameof(DomainId), value);
    }

    [XmlAttribute]
    public string ColumnName
    {
        // Falls back to Name when no column name is stored or the stored one is empty.
        get => GetPropertyValue(nameof(ColumnName)) as string is { Length: > 0 } columnName
            ? columnName
            : Name;

        set
        {
            SetPropertyValue(nameof(ColumnName), value);
            OnPropertyChanged(nameof(ColumnName));
        }
    }

    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        try
        {
            // Base checks run first and still apply in record-layout context.
            base.Verify(context, contextIndex, contextType);

            // In record-layout context, verification stops after the base checks.
            if (contextType is ContextType && (ContextType)contextType == ContextType.RecordLayout)
            {
                return;
            }

            // Without a database type name there is nothing to resolve against the provider, so
            // provider checks are skipped.
            if (string.IsNullOrWhiteSpace(DbDataTypeName))
            {
                return;
            }

            VerifyWithDbLayout(context, contextIndex, contextType);
            VerifyUnsupportedTypes(context, contextIndex, contextType);
        }
        catch (Exception)
        {
            //Object reference not set to an instance of an object when connect is pressed
        }
    }

    private void VerifyUnsupportedTypes(VerificationContext context, int contextIndex, object contextType)
    {
        // Xml and ByteArray fields are rejected only when verifying a data model for
        // read-and-write deployment.
        if (contextType is ContextType && (ContextType)contextType == ContextType.DataModelForReadAndWriteDeployment)
        {
            if (DataType == DataType.Xml || DataType == DataType.ByteArray)
            {
                var message = string.Format(Localizable.Messages.FieldP0HasUnsupportedDataTypeP1.Text, Name, DataType.ToString());
                context.Errors.Add(new VerificationMessage(message, Name, contextIndex, contextType));
            }
        }
    }

    private bool VerifyWithDbLayout(VerificationContext context, int contextIndex, object contextType)
    {
        // Fields that are not attached to a DbLayout skip all provider checks.
        if (Layout is not DbLayout layout)
        {
            return true;
        }

        // Package providers skip VerifyColumn. For other providers, column errors are collected in
        // a separate context and merged into the caller's under this field's name.
        if (layout.DbInfo.DataProvider != DataProviderType.Package)
        {
            var cx = new VerificationContext();
            layout.DbInfo.GetProvider().VerifyColumn(cx, this);
            VerificationContext.AppendToTransferVerificationContext(cx, context, Name, -1, contextType);
        }

        var provider = layout.DbInfo.GetProvider();
        var typeProcessor = provider.DbTypeProcessor;
        IDbProviderDataType providerDataType;

        try
        {
            // The type name is resolved with zero length and decimals. An unknown type surfaces as
            // a CPException, which is reported with the field name and ends the remaining checks.
            providerDataType = typeProcessor.GetDbDataType(DbDataTypeName, 0, 0, layout.DbInfo);
        }
        catch (CPException ex)
        {
            context.Errors.Add(new VerificationMessage(Name + " :: " + ex.Message, Name, contextIndex, contextType)
            {
                ErrorInfo = new ErrorInfo(ex)
            });
            return true;
        }

        VerifyLength(context, contextIndex, contextType, providerDataType);

        // A system-generated field must have the Integer data type, except when verifying a source
        // record.
        if (IsSystemGenerated && DataType != DataType.Integer)
        {
            if (contextType?.ToString() != ContextType.SourceRecord.ToString())
            {
                var message = string.Format(Localizable.Messages.
                    FieldP0IsMarkedAsSystemGenerated_OnlyFieldsWithIntegerDataTypeCanBeMarkedAsSystemGenerated.Text, Name);
                context.Errors.Add(new VerificationMessage(message, Name, contextIndex, contextType));
            }
        }
        
        // A system-generated field may not also name a sequence object.
        if (IsSystemGenerated && !string.IsNullOrEmpty(SequenceObjectName))
        {   
            var message = string.Format(Localizable.Messages.FieldP0IsMarkedAsSystemGeneratedAndSpecifiesASequenceObjectNotAllowed.Text, Name);
            context.Errors.Add(new VerificationMessage(message, Name, contextIndex, contextType));
        }

        return false;
    }

    protected override void VerifyName(LayoutVerificationContext context, int contextIndex = -1, object contextType = null)
    {
        if (!Name.IsValidName())
        {
            var message = string.Format(Localizable.Messages.InvalidFieldNameP0.Text, Name);
            // The message is added with an empty element name rather than the field name.
            context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
        }
    }

    /// <summary>
    /// Scans the layout's relationships to find whether this layout is a parent and whether this
    /// field appears as a parent or child element. An error is added if a non-key field is a parent
    /// element, if a primary key sits in a parent layout without being a parent element, or if a
    /// field that is not a foreign key is a child element.
    /// </summary>
    protected override void VerifyRelationships(LayoutVerificationContext context, int contextIndex = -1,
        object contextType = null)
    {
        if (Layout is DbLayout layout)
        {
            var addedAsPrime = false;
            var addedAsParent = false;
            var addedAsChild = false;

            foreach (var flowDocumentItemRelationship in layout.Relationships)
            {
                if (flowDocumentItemRelationship.ParentActionName == Layout.Name)
                {
                    addedAsPrime = true;
                }

                foreach (var flowDocumentRelationshipElement in flowDocumentItemRelationship.Elements)
                {
                    if (flowDocumentRelationshipElement.ParentElement == Name &&
                        flowDocumentItemRelationship.ParentActionName == Layout.Name)
                    {
                        addedAsParent = true;
                    }

                    if (flowDocumentRelationshipElement.ChildElement == Name &&
                        flowDocumentItemRelationship.ChildActionName == Layout.Name)
                    {
                        addedAsChild = true;
                    }
                }
            }

            if (!IsPrimaryKey && addedAsParent ||
                IsPrimaryKey && addedAsPrime && !addedAsParent ||
                !IsForeignKey && addedAsChild)
            {
                context.Errors.Add(
                    new VerificationMessage(Localizable.Messages.InvalidRelationships.Text, "", contextIndex,
                        contextType));
            }
        }
    }

    private void VerifyLength(VerificationContext context, int contextIndex, object contextType, IDbProviderDataType dbDataType)
    {
    }

    /// <summary>
    /// XmlSerializer calls these ShouldSerialize methods to leave empty or default values out of
    /// the output.
    /// </summary>
    public bool ShouldSerializeDomainName()
    {
        return !string.IsNullOrEmpty(DomainName);
    }

    public bool ShouldSerializeDomainId()
    {
        return DomainId.Id != Guid.Empty;
    }

    public bool ShouldSerializeRelationshipId()
    {
        return RelationshipId.Id != Guid.Empty;
    }

    public bool ShouldSerializePrimaryKeyFieldId()
    {
        // Returns true when PrimaryKeyFieldId?.Id is null or not Guid.Empty, so only an empty id
        // is left out.
        return PrimaryKeyFieldId?.Id == null || PrimaryKeyFieldId?.Id != Guid.Empty;
    }

    public bool ShouldSerializeDbDefaultName()
    {
        return !string.IsNullOrEmpty(DbDefaultName);
    }

    public bool ShouldSerializeAggregateType()
    {
        return AggregateType != AggregateTypes.None;
    }

    public bool ShouldSerializeColumnName()
    {
        // ColumnName is written only when it differs from Name, because the getter falls back to
        // Name anyway.
        return !string.IsNullOrEmpty(ColumnName) && ColumnName != Name;
    }
}
