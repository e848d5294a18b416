/*
 * Base class for every record layout. It holds an ordered list of fields plus nested child and
 * referenced layouts, and it exposes them through the metadata interfaces so rules, interpreters
 * and readers can walk the tree. Reader and writer options are attached so that each points back
 * to its owning layout. Writers call CheckForNulls and CheckLengthsOrTruncate on each record
 * before writing. Caches such as the null-check bitmap and the default-value flag are computed on
 * first use from the current Fields. Copying goes through CreateCopy (from any IMetaObject) or
 * Fill (from another layout), and subclasses supply the concrete layout and field types through
 * CreateLayout and CreateField.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Cobol;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using System.Collections;
using System.Diagnostics;
using System.Xml.Serialization;
using Common = Selmerel.Core.Common;
namespace Selmerel.Transfer;
[Serializable]
[XmlInclude(typeof(FixedLayout))]
[XmlInclude(typeof(DbLayout))]
[XmlInclude(typeof(DelimitedLayout))]
[XmlInclude(typeof(ParquetLayout))]
[XmlInclude(typeof(NoSqlLayout))]
[XmlInclude(typeof(VectorDbLayout))]
[XmlInclude(typeof(CassandraLayout))]
[XmlInclude(typeof(DynamoDbLayout))]
[XmlInclude(typeof(QueryLayout))]
[XmlInclude(typeof(ExcelLayout))]
[XmlInclude(typeof(PowerBILayout))]
[XmlInclude(typeof(SqlQueryLayout))]
[XmlInclude(typeof(SqlQueryLayoutDestination))]
[XmlInclude(typeof(XmlLayout))]
[XmlInclude(typeof(JsonLayout))]
[XmlInclude(typeof(AvroLayout))]
[XmlInclude(typeof(CobolLayout))]
[XmlInclude(typeof(ReportLayout))]
[XmlInclude(typeof(RecordLayout))]
[XmlInclude(typeof(AggregateMapperLayout))]
[XmlInclude(typeof(UdExportTableLayout))]
[XmlInclude(typeof(ReconcileLayout))]
[XmlInclude(typeof(RestParamLayout))]
[XmlInclude(typeof(DataprepLayout))]
public abstract class BaseLayout : PersistableBase, ILayout, ILayoutUiSupport, ILicensedConnector, IMetaObjectWithMessages
{
    public const string STR_DefaultReaderOptions = "DefaultReaderOptions";
    public const string STR_DefaultWriterOptions = "DefaultWriterOptions";

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BaseLayoutList _Children;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LayoutFieldList _Fields;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? _HasElementsWithDefaultValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LayoutSpecInfo _LayoutSpecInfo;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IDataObject _NullObject;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ReaderOptions _privateReaderOptions;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private WriterOptions _privateWriterOptions;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BaseLayoutList _Referenced;

    /// <summary>
    /// One bit per field position, set when that field is writable and disallows nulls. It is built
    /// on first use by ShouldCheckForNull, and nothing in this class resets it, so later field
    /// changes are not reflected in it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BitArray _ShouldCheckForNulls;

    /// <summary>
    /// Starts as an empty list, so ValidationRules can be read or counted without a null check
    /// unless a caller assigns null through the setter.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DataQualityRuleList _ValidationRules = new();

    /// <summary>
    /// When true, Verify also requires a name that does not start with an underscore.
    /// </summary>
    public bool IsSharedLayout;
    private readonly MessagesMetaObject _Messages = MessagesMetaObject.Instance;

    /// <summary>
    /// RecordType is abstract and is read here, during base construction, before any subclass
    /// constructor body runs. An override must therefore return a value that does not depend on
    /// subclass constructor state. The field list is created here so that Fields is never null on a
    /// newly built layout.
    /// </summary>
    protected BaseLayout()
    {
        Name = "Record";
        LayoutBuildingOptions = new() { LayoutBuildingProcess = LayoutBuildingProcess.Default, RecordType = RecordType };
        _Fields = new(this);

        SupportsGridMapping = true;
        SupportsQuickStats = true;
        SupportsSourcePreview = true;
    }

    /// <summary>
    /// The chained this() runs first, so the field list exists before CreateCopy adds fields to it.
    /// </summary>
    protected BaseLayout(IMetaObject source) : this()
    {
        CreateCopy(source);
    }

    public abstract BaseLayout CreateLayout();

    public abstract BaseField CreateField();

    public LayoutBuildingOptions LayoutBuildingOptions { get; set; }

    [XmlAttribute]
    public bool IsHierarchicalFile { get; set; }

    public bool SuppressLayoutBuilding { get; set; }

    [XmlIgnore]
    public bool IsValid => true;

    public virtual string ShortDescriptionSource { get; } = string.Empty;

    public virtual string ShortDescriptionDestination { get; } = string.Empty;

    public LayoutSpecInfo LayoutSpecInfo
    {
        get => _LayoutSpecInfo;
        set => _LayoutSpecInfo = value;
    }

    [XmlIgnore]
    internal ReaderOptions _ReaderOptions
    {
        get => _privateReaderOptions;
        // Assigning options also sets their Layout to this layout, so options always point back to
        // the layout that holds them. A null value clears the options without any back-link.
        set
        {
            _privateReaderOptions = value;

            if (_privateReaderOptions != null)
            {
                _privateReaderOptions.Layout = this;
            }
        }
    }

    [XmlIgnore]
    public ReaderOptions ReaderOptions
    {
        get => _ReaderOptions;
        set => _ReaderOptions = value;
    }

    [XmlIgnore]
    protected WriterOptions _WriterOptions
    {
        get => _privateWriterOptions;
        // Works the same way as the reader setter: a non-null WriterOptions gets Layout set to
        // this layout on assignment.
        set
        {
            _privateWriterOptions = value;

            if (_privateWriterOptions != null)
            {
                _privateWriterOptions.Layout = this;
            }
        }
    }

    [XmlIgnore]
    public WriterOptions WriterOptions
    {
        get => _WriterOptions;
        set => _WriterOptions = value;
    }

    [XmlArrayItem(typeof(DbLayoutField))]
    [XmlArrayItem(typeof(DelimitedLayoutField))]
    [XmlArrayItem(typeof(ParquetLayoutField))]
    [XmlArrayItem(typeof(FixedLayoutField))]
    [XmlArrayItem(typeof(ExcelLayoutField))]
    [XmlArrayItem(typeof(QueryLayoutField))]
    [XmlArrayItem(typeof(XmlLayoutField))]
    [XmlArrayItem(typeof(JsonLayoutField))]
    [XmlArrayItem(typeof(NoSqlLayoutField))]
    [XmlArrayItem(typeof(VectorDbLayoutField))]
    [XmlArrayItem(typeof(CassandraLayoutField))]
    [XmlArrayItem(typeof(RecordField))]
    [XmlArrayItem(typeof(ReportLayoutField))]
    [XmlArrayItem(typeof(UdExportField))]
    [XmlArrayItem(typeof(ReconcileField))]
    [XmlArrayItem(typeof(PowerBILayoutField))]
    [XmlArrayItem(typeof(RestParamLayoutField))]
    [XmlArrayItem(typeof(AvroLayoutField))]
    public LayoutFieldList Fields
    {
        get => _Fields;
        set => _Fields = value;
    }

    internal virtual bool NeedsSourcePath => false;

    /// <summary>
    /// Child and referenced lists are created lazily on first access, owned by this layout, so a
    /// layout without nested members allocates nothing for them.
    /// </summary>
    public BaseLayoutList Children => _Children ??= new(this);

    public BaseLayoutList Referenced => _Referenced ??= new(this);

    public bool HasExpressions => Fields.Cast<BaseField>().Any(baseField => !string.IsNullOrWhiteSpace(baseField.Expression));

    /// <summary>
    /// The bitmap is indexed by position in Fields. CheckForNulls looks bits up by field.Index, so
    /// it relies on each field's Index matching its position in the list.
    /// </summary>
    private BitArray ShouldCheckForNull
    {
        get
        {
            if (_ShouldCheckForNulls != null)
            {
                return _ShouldCheckForNulls;
            }

            var bitArray = new BitArray(Fields.Count);
            for (var i = 0; i < Fields.Count; i++)
            {
                var @field = Fields[i];
                // Example: three fields where only field 1 is writable and has AllowsNull false
                // give bits false, true, false, so only field 1 is ever null-checked.
                bitArray[i] = IsFieldWritable(@field) && !@field.AllowsNull;
            }

            _ShouldCheckForNulls = bitArray;
            return _ShouldCheckForNulls;
        }
    }

    public abstract RecordType RecordType { get; }

    /// <summary>
    /// Records one message per non-nullable writable field whose value IsNull reports as null, then
    /// throws if the record carries any messages at all. Messages added to the record before this
    /// call also trigger the throw. Pass throwException false to only collect the messages.
    /// </summary>
    public virtual void CheckForNulls(RecordObject record, bool throwException = true)
    {
        // WriterOptions is dereferenced here, so this method needs writer options to be set. When
        // their CheckForNulls is off, no checking or throwing happens.
        if (!WriterOptions.CheckForNulls) return;

        var shouldCheckForNull = ShouldCheckForNull;

        foreach (var f in Fields)
        {
            // The bitmap test comes first, so IsNull, which is virtual, runs only for fields that
            // must be checked.
            if (shouldCheckForNull[f.Index] && IsNull(f, record[f.Index]))
            {
                record.Messages.Add(new LogMessageInfo(f.Index, f.Name,
                    string.Format(Localizable.Messages.NullValueSpecifiedForFieldP0WhichDoesNotAllowNulls.Text, f.Name), ProcessingStep.Writing));
            }
        }

        if (record.Messages.Count > 0 && throwException)
        {
            throw new WriterRecordException(record);
        }
    }

    /// <summary>
    /// Returns the name of the licensing scheme for the connector.
    /// </summary>
    public virtual string LicenseCode => GetType().Name;

    [XmlIgnore]
    public virtual bool HasElementsWithDefaultValues
    {
        get
        {
            // The answer is cached in the nullable field after the first read, so the field scan
            // runs at most once per instance.
            if (_HasElementsWithDefaultValue.HasValue)
            {
                return _HasElementsWithDefaultValue.Value;
            }
            _HasElementsWithDefaultValue = false;
            // A field counts only if it implements IHasDefaultValue and its DefaultValue is not
            // null, empty or whitespace.
            if (Fields.Cast<object>().Any(element => element is IHasDefaultValue defaultValueElement &&
                                                     !string.IsNullOrWhiteSpace(defaultValueElement.DefaultValue)))
            {
                _HasElementsWithDefaultValue = true;
            }
            return _HasElementsWithDefaultValue.Value;
        }
    }

    /// <summary>
    /// A copy of this layout: a new layout of the same kind filled from this one. Layouts with
    /// state of their own override it.
    /// </summary>
    public virtual BaseLayout Clone()
    {
        var clone = CreateLayout();
        // Fill copies the name, description, fields and both option sets. Children, referenced
        // layouts and validation rules are not copied by Fill.
        clone.Fill(this);
        return clone;
    }

    /// <summary>
    /// Recursively copies name, elements, referenced objects and children from any metadata object.
    /// Every nested copy is made with CreateLayout, so the whole tree takes the concrete type of
    /// this layout. Fields are appended, so calling this on a layout that already has fields adds
    /// to them.
    /// </summary>
    internal void CreateCopy(IMetaObject source)
    {
        Name = source.Name;

        foreach (IMetaElement element in source.Elements)
        {
            // Each source element is converted to a field of this layout's RecordType before it is
            // added.
            BaseField field = LayoutConverter.CreateField(element, RecordType, true);
            Fields.Add(field);
        }

        foreach (IMetaObject referenced in source.Referenced)
        {
            BaseLayout referencedLayout = CreateLayout();
            referencedLayout.CreateCopy(referenced);
            Referenced.Add(referencedLayout);
        }

        foreach (IMetaObject child in source.Children)
        {
            BaseLayout childLayout = CreateLayout();
            childLayout.CreateCopy(child);
            Children.Add(childLayout);
        }
    }

    public BaseField GetField(string name, Guid guid)
    {
        return Fields.TryGet(name, guid, out BaseField field) ? field : null;
    }

    /// <summary>
    /// Builds a field of this layout's own field type and appends it. The header is applied only if
    /// the new field has none yet. A non-null value is stored as its string form, for example 5
    /// becomes the default value "5".
    /// </summary>
    public BaseField AddField(string name, DataType dataType = DataType.String, string header = null, object value = null)
    {
        BaseField field = CreateField();
        field.Name = name;
        field.DataType = dataType;
        field.Header ??= header;
        field.DefaultValue = value != null ? value.ToString() : null;
        Fields.Add(field);
        
        return field;
    }

    /// <summary>
    /// Adds an XML-serialization clone, not the caller's instance, so later edits to the passed
    /// field do not affect this layout. An existing field with the same name is removed first, so
    /// the clone replaces it rather than duplicating the name.
    /// </summary>
    public void AddField(BaseField field)
    {
        var clone = XmlConverter.CloneObject(field);

        if (Fields.Contains(field.Name))
        {
            Fields.Remove(field.Name);
        }

        Fields.Add(clone);
    }

    /// <summary>
    /// Unlike AddField, a name clash keeps the existing field and gives the incoming clone a unique
    /// name instead.
    /// </summary>
    public void AddFieldWithRename(BaseField field)
    {
        var clone = XmlConverter.CloneObject(field);

        if (Fields.Contains(clone.Name))
        {
            RenameField(clone);
        }

        Fields.Add(clone);
    }

    private void RenameField(BaseField field)
    {
        string currentName = field.Name;

        // GetUniqueName receives a predicate that accepts only names not already present in Fields
        // and is given '_' as its separator.
        field.Name = currentName.GetUniqueName(name => !Fields.Contains(name), '_');
    }

    public BaseField GetFilePathField()
    {
        return Fields.Cast<BaseField>().FirstOrDefault(field => field.FieldRoles.HasFlag(FieldRoles.FilePath));
    }

    /// <summary>
    /// The member kind of currentName decides which list is renamed: fields, children or referenced
    /// layouts. The call fails when the current name is not a member, when the new name is already
    /// taken by any member kind, when either name is empty, or when the new name is not a valid
    /// object name.
    /// </summary>
    public void RenameMember(string currentName, string newName)
    {
        var memberType = this.GetMemberType(currentName);

        if (memberType == MemberType.Invalid)
        {
            throw new TransferException(string.Format(Localizable.Messages.MemberP0DoesNotExistInP1.Text, currentName, Name));
        }

        // Any member kind counts as a clash, so a field cannot take the name of a child or
        // referenced layout.
        var newMemberType = this.GetMemberType(newName);

        if (newMemberType is not MemberType.Invalid)
        {
            throw new TransferException(string.Format(Localizable.Messages.CannotRename_AMemberWithNameP0AlreadyExists.Text, newName));
        }

        if (string.IsNullOrEmpty(newName) || string.IsNullOrEmpty(Name))
        {
            throw new TransferException(string.Format(Localizable.Messages.CurrentOrNewNameCannotBeNull.Text));
        }

        if (!Common.IsValidName(newName))
        {
            throw new TransferException($"{newName} is not a valid object name.");
        }

        if (memberType == MemberType.Element)
        {
            Fields.Rename(currentName, newName);
        }
        else if (memberType == MemberType.Child)
        {
            Children.Rename(currentName, newName);
        }
        else if (memberType == MemberType.Referenced)
        {
            Referenced.Rename(currentName, newName);
        }
    }

    /// <summary>
    /// Adds or removes new fields needed to generate layouts from source paths.
    /// </summary>
    /// <param name="paths">Collection of paths of the elements from the source layout</param>
    public virtual void ProcessSourcePaths(IEnumerable<ObjectPath> paths)
    {
    }

    /// <summary>
    /// works with destination layouts only.
    /// Destination layout gets generated from source paths collections.
    /// </summary>
    /// <param name="paths"></param>
    public virtual void ProcessDestinationPaths(IEnumerable<ObjectPath> paths)
    {
    }

    /// <summary>
    /// Turns incoming paths into the paths this layout needs. A null input yields an empty array.
    /// Paths with no nodes are skipped, each remaining path goes through the AddObjectNode hook,
    /// and only results that point at an element are kept. Dependencies of validation and filter
    /// rules are then appended, so those fields are included even when no mapped path names them.
    /// </summary>
    protected ObjectPath[] ProcessPaths(IEnumerable<ObjectPath> paths)
    {
        if (paths == null)
        {
            return Array.Empty<ObjectPath>();
        }

        var paths2 = new List<ObjectPath>();

        foreach (ObjectPath path in paths)
        {
            if (path.Nodes.Count > 0)
            {
                ObjectPath newpath = AddObjectNode(path);

                if (newpath.IsElement)
                {
                    paths2.Add(newpath);
                }
            }
        }

        ObjectPath[] filterpaths = GetValidationAndFilterRlePaths();
        paths2.AddRange(filterpaths);

        return paths2.ToArray();
    }

    /// <summary>
    /// Hook for subclasses to rewrite a source path. The base version returns the same instance
    /// unchanged.
    /// </summary>
    protected virtual ObjectPath AddObjectNode(ObjectPath sourcePath)
    {
        return sourcePath;
    }

    /// <summary>
    /// Rule dependencies are resolved with the root declared as "Record", the same name
    /// CreateValidationRulesInterpreter uses. ReaderOptions is dereferenced for its filter rules,
    /// so reader options must be set.
    /// </summary>
    protected ObjectPath[] GetValidationAndFilterRlePaths()
    {
        List<ObjectPath> paths = new(ValidationRules.GetDependencies("Record", Meta));
        paths.AddRange(ReaderOptions.FilterRules.GetDependencies("Record", Meta));

        foreach (var path in paths)
        {
            // Replaces the first node's "Record" name with Meta.Name, so the returned paths start
            // at this layout's actual name.
            path.Nodes.SetName(0, Meta.Name);
        }

        return paths.ToArray();
    }

    /// <summary>
    /// Replaces rather than appends: a new field list owned by this layout is created before
    /// copying, so fields already present are dropped. The option factories build new option
    /// objects from the source's, and the setters point them back at this layout.
    /// </summary>
    internal virtual void Fill(BaseLayout obj)
    {
        Name = obj.Name;
        Description = obj.Description;

        _Fields = new(this);
        _Fields.Fill(obj.Fields);
        _ReaderOptions = ReaderOptionsFactory.Create(obj.ReaderOptions);
        _WriterOptions = WriterOptionsFactory.Create(obj.WriterOptions);
    }

    internal virtual bool VerifySource(VerificationContext context)
    {
        return true;
    }

    /// <summary>
    /// Both option objects are cleared in place and kept attached, not replaced with null.
    /// </summary>
    internal virtual void Clear()
    {
        Description = string.Empty;
        Fields.Clear();

        if (ReaderOptions != null)
        {
            _ReaderOptions.Clear();
        }

        if (WriterOptions != null)
        {
            _WriterOptions.Clear();
        }
    }

    public virtual void ClearFields()
    {
        Fields.Clear();
    }

    /// <summary>
    /// Declares the same layout under both "Database" and "Destination", so write-condition
    /// expressions can use either name for the record being written.
    /// </summary>
    public NetInterpreter CreateWriteConditionInterpreter()
    {
        NetInterpreter interpreter = new(false);
        interpreter.Declare("Database", Meta, false);
        interpreter.Declare("Destination", Meta, false);
        return interpreter;
    }

    /// <summary>
    /// Appends an underscore and a counter until the name is free. For example, with "Amount" and
    /// "Amount_1" taken, "Amount" becomes "Amount_2". Nothing changes when the name is already
    /// unique.
    /// </summary>
    public void AssignUniqueFieldName(BaseField field)
    {
        if (!Fields.Contains(field.Name))
        {
            return;
        }

        int number = 1;
        var newName = field.Name;

        while (Fields.Contains(newName))
        {
            // The "##" format prints the counter with no padding, so 1 gives "1" and 12 gives
            // "12".
            newName = $"{field.Name}_{number:##}";
            number++;
        }

        field.Name = newName;
    }

    /// <summary>
    /// Raised internally when full lifecycle of layout is changed.
    /// Event is raised when layout cannot be saved as-is and requires intervention,
    /// for example to update physical structures.
    /// </summary>
    internal event LayoutModifiedEventHandler LayoutModified;

    /// <summary>
    /// Raises internal event <see cref="LayoutModified"/>.
    /// </summary>
    /// <param name="modificationType">Defines the change on layout</param>
    /// <param name="index">Field index being modified</param>
    /// <param name="field">Field being modified</param>
    internal void RaiseModificationEvent(ModificationType modificationType, int index, BaseField field)
    {
        // With no subscribers the event arguments are not even built.
        if (LayoutModified == null)
        {
            return;
        }

        var args = new LayoutModifiedEventArgs { Layout = this, ModificationType = modificationType, FieldIndex = index, Field = field };
        LayoutModified(this, args);
    }

    /// <summary>
    /// Opens a reader over the given layout, initializes it and asks it for the distinct values of
    /// one field. The field is addressed by the layout name joined to fieldPath, for example
    /// "Orders" and "City" give "Orders.City". The using block disposes the reader even when the
    /// lookup throws.
    /// </summary>
    public static object[] GetUniqueValues(BaseLayout layout, string fieldPath)
    {
        string fieldName = layout.Name + "." + fieldPath;

        using (var reader = ReaderFactory.CreateReader(layout, null))
        {
            reader.Initialize();

            // The factory result is cast to BaseReader, so this works only when the factory
            // returns a BaseReader.
            return ((BaseReader)reader).GetUniqueValues(fieldName, true);
        }
    }

    /// <summary>
    /// Writability gates null checks, length checks and truncation. Subclasses override it to
    /// exclude fields the writer does not fill.
    /// </summary>
    public virtual bool IsFieldWritable(BaseField field) => true;

    /// <summary>
    /// The base rule treats both a null reference and DBNull.Value as null. Subclasses can widen
    /// this.
    /// </summary>
    protected virtual bool IsNull(BaseField field, object data)
    {
        return data == null || data == DBNull.Value;
    }

    /// <summary>
    /// Changes the type and length of all fields to the specified values.  
    /// </summary>
    /// <param name="options">Mass change options, containing new type and length</param>
    public void PerformMassChange(MassChangeOptions options)
    {
        // Tree layouts are left untouched by mass changes.
        if (IsTreeLayout) return;

        foreach (var field in Fields)
        {
            ChangeField(field, options);
        }
    }

    /// <summary>
    /// Change the type and length of a field through 'PerformMassChange'
    /// </summary>
    /// <param name="field">Field to change</param>
    /// <param name="options">Mass change options</param>
    private void ChangeField(BaseField field, MassChangeOptions options)
    {
        if (options.DataType != DataType.Unknown)
        {
            field.DataType = options.DataType;

            // Example: switching a field with Length 0 to String sets its length to
            // MaxFieldLengthInLayoutBuilding, or to 100 when that is 0. A positive options.Length
            // set just below then overrides either value.
            if (field.DataType is DataType.String && field.Length == 0)
            {
                //when mass changing the type, set string length to default 100 if no length option is selected
                field.Length = field.MaxFieldLengthInLayoutBuilding != 0
                    ? field.MaxFieldLengthInLayoutBuilding
                    : 100;
            }
        }

        if (options.Length > 0)
        {
            field.Length = options.Length;
        }
        // Any NullOption other than these two leaves AllowsNull as it was.
        if (options.NullOption == MassChangeOptions.NullChangeOption.ChangeAllToNotNull)
        {
            field.AllowsNull = false;
        }
        else if (options.NullOption == MassChangeOptions.NullChangeOption.ChangeAllToNull)
        {
            field.AllowsNull = true;
        }
    }

    /// <summary>
    /// Truncates data to fit field lengths in the layout
    /// </summary>
    /// <param name="record"></param>
    private void TruncateToFit(RecordObject record)
    {
        foreach (BaseField field in Fields)
        {
            // Null values are skipped. An over-long value is replaced by the leftmost Length
            // characters of its string form, so a non-string value becomes a string here.
            if (IsFieldWritable(field) && record[field.Index] != null && !field.IsLengthOK(record[field.Index]))
            {
                record[field.Index] = record[field.Index].ToString().Left((int)field.Length);
            }
        }
    }

    /// <summary>
    /// Check length of the specified records or layouts.
    /// </summary>
    /// <param name="record">Target record.</param>
    /// <param name="truncate">default = false. when set to true, data is truncated to fit the field lengths.</param>
    /// <returns></returns>
    public bool CheckLengthsOrTruncate(RecordObject record, bool truncate = false)
    {
        // Truncating always reports success. Otherwise the record gets one message per writable
        // field with an over-length value, and the result is false when there is at least one.
        if (truncate)
        {
            TruncateToFit(record);
            return true;
        }

        return AreLengthsOk(record);
    }

    private bool AreLengthsOk(RecordObject record)
    {
        var fieldsWithInvalidLength = 0;
        foreach (BaseField field in Fields)
        {
            if (IsFieldWritable(field) && !field.IsLengthOK(record[field.Index]))
            {
                record.Messages.Add(new LogMessageInfo(field.Index, field.Name,
                    string.Format(Localizable.Messages.LengthOfDataP0IsGreaterThanFieldSizeP1.Text, record[field.Index], field.Length), ProcessingStep.Writing));
                // All fields are checked rather than stopping at the first failure, so every
                // offending field gets its own message.
                fieldsWithInvalidLength++;
            }
        }
        return fieldsWithInvalidLength == 0;
    }

    internal virtual DatabaseInfo[] GetSourceDbInfo()
    {
        return Array.Empty<DatabaseInfo>();
    }

    internal virtual DatabaseInfo[] GetDestinationDbInfo()
    {
        return Array.Empty<DatabaseInfo>();
    }

    internal virtual void ReplaceSourceDbInfos(DatabaseInfoMapCollection maps)
    {
    }

    internal virtual void ReplaceDestinationDbInfos(DatabaseInfoMapCollection maps)
    {
    }
    /// <summary>
    /// Produces a single RecordLayout with no children or references. Every field of this layout
    /// and of all nested layouts is copied, in order: own fields, then children, then referenced
    /// layouts, depth first.
    /// </summary>
    public BaseLayout GetFlattenedLayout()
    {
        BaseLayout flattenedLayout = new RecordLayout
        {
            Name = Name
        };

        FlattenLayout(this, flattenedLayout);

        return flattenedLayout;
    }

    private void FlattenLayout(BaseLayout current, BaseLayout flattenedLayout)
    {
        // The path is computed from this root layout to the current nested one, so nested fields
        // get names qualified by their position in the tree.
        string currentPath = ObjectPath.GetPathForObject(this, current).ToString();

        foreach (BaseField field in current.Fields)
        {
            string fieldPath = currentPath + $".{field.Name}";
            var flattenedField = new RecordField(field)
            {
                Name = fieldPath
            };

            // The header is derived from the qualified name through the flattened layout's
            // GetUniqueName, evaluated before the field is added to it.
            flattenedField.Header = flattenedLayout.GetUniqueName(flattenedField.Name);

            flattenedLayout.Fields.Add(flattenedField);
        }

        foreach (BaseLayout child in current.Children)
        {
            FlattenLayout(child, flattenedLayout);
        }

        foreach (BaseLayout reference in current.Referenced)
        {
            FlattenLayout(reference, flattenedLayout);
        }
    }

    public virtual bool IsTreeLayout => this is ITreeLayout;
    
    LayoutFieldList ILayout.Fields => _Fields;

    [XmlIgnore]
    public virtual IMetaObject Meta => this;

    [XmlIgnore]
    public List<int> KeyFieldIndexes => Fields.KeyFieldIndexes;
    
    public DataQualityRuleList ValidationRules
    {
        get => _ValidationRules;
        set => _ValidationRules = value;
    }

    /// <summary>
    /// Skips the rest of verification when the shared-layout name is empty, or when field
    /// verification adds any error. Reader options are checked only in a source-record context and
    /// writer options only in a destination-record context. Validation rules are checked only when
    /// a context type is given. Any exception is turned into an error entry instead of propagating.
    /// </summary>
    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        try
        {
            if (IsSharedLayout)
            {
                if (string.IsNullOrEmpty(Name))
                {
                    context.Errors.Add(new(Localizable.Messages.RecordLayoutNameCannotBeNull.Text, "", contextIndex, contextType));
                    return;
                }

                if (Name[0] == '_')
                {
                    context.Errors.Add(new(Localizable.Messages.ForSharedLayoutsNameCannotBeginWithAnUnderscoreCharacter.Text));
                }
            }

            // Snapshot of the error count, so only errors added by the field checks below stop
            // verification, not errors already in the context.
            var errorCount = context.Errors.Count;

            foreach (var field in Fields)
            {
                // Each field is re-pointed at this layout before verification, so field checks see
                // the right owner even after fields were moved or deserialized.
                field.Layout = this;
            }
            var isInDbLayout = this is DbLayout;

            if (isInDbLayout)
            {
                Fields.VerifyLayout(context);
            }

            Fields.Verify(context, contextType: contextType);

            if (context.Errors.Count > errorCount)
            {
                return;
            }

            if (ReaderOptions != null)
            {
                // Context types are compared by their string form, so any object whose ToString
                // matches the enum name works here.
                if ((contextType?.ToString()) == ContextType.SourceRecord.ToString())
                {
                    ReaderOptions.Verify(context, contextIndex, ContextType.SourceFilterRule);
                }
            }

            if (WriterOptions != null)
            {
                if ((contextType?.ToString()) == ContextType.DestinationRecord.ToString())
                {
                    WriterOptions.Verify(context, contextIndex, ContextType.WriterOptions);
                }
            }

            if (contextType != null)
            {
                // Any context type other than SourceRecord, including WriterOptions, makes the
                // rules verify as destination validation rules.
                ValidationRules.Verify(context, contextIndex, contextType.ToString() == ContextType.SourceRecord.ToString() 
                    ? ContextType.SourceValidationRule : ContextType.DestinationValidationRule);
            }
        }
        catch (Exception ex)
        {
            context.Errors.Add(new VerificationMessage(ex.Message, Name) { ErrorInfo = new(ex) });
        }
    }

    /// <summary>
    /// The layout is declared as "Record", matching the root name used when rule dependencies are
    /// resolved.
    /// </summary>
    public virtual NetInterpreter CreateValidationRulesInterpreter()
    {
        NetInterpreter interpreter = new(false);

        interpreter.Declare("Record", Meta, true);
        return interpreter;
    }

    [XmlIgnore]
    public bool SupportsGridMapping { get; set; }

    [XmlIgnore]
    public bool SupportsSourcePreview { get; set; }

    [XmlIgnore]
    public bool SupportsQuickStats { get; set; }
    
    public virtual void UpdateFieldDependencies(BaseField field) { } 
    
    /// <summary>
    /// An empty or null stored name reads back as "Record", so Name never returns an empty value.
    /// </summary>
    public override string Name
    {
        get
        {
            if (!string.IsNullOrEmpty(base.Name))
            {
                return base.Name;
            }

            return "Record";
        }
        set => base.Name = value;
    }

    IMetaObjectList IMetaObject.Children => Children;

    IMetaElementList IMetaObject.Elements => _Fields;

    [XmlIgnore]
    public IMetaObject Parent { get; set; }

    IMetaObjectList IMetaObject.Referenced => Referenced;

    public int GetElementIndex(string elementName)
    {
        return Fields.IndexOf(elementName);
    }

    public int GetChildIndex(string childName)
    {
        return Children.IndexOf(childName);
    }

    public int GetReferencedIndex(string memberName)
    {
        return Referenced.IndexOf(memberName);
    }

    /// <summary>
    /// Created on first access from this layout and reused afterwards.
    /// </summary>
    [XmlIgnore]
    public IDataObject NullObject => _NullObject ??= new RecordObject(this);

    [XmlIgnore]
    public IMetaObject Messages => _Messages;

    public bool IsReadOnly { get; set; }

    public bool IsReferencedCardinalityDifferent => false;

    /// <summary>
    /// Produces an indented plain-text outline covering the layout type, name, fields with key,
    /// nullability and header marks, nested child and referenced layouts, and validation rules.
    /// </summary>
    public string BuildAiDescription()
    {
        var description = new System.Text.StringBuilder();
        BuildLayoutDescription(description, 0);
        return description.ToString();
    }

    private void BuildLayoutDescription(System.Text.StringBuilder description, int indentLevel)
    {
        // Two spaces per level, so a child of a child is indented by four spaces. A field line
        // then reads like "    - Id (Int32)", followed by "      * Primary Key" when it applies.
        var indent = new string(' ', indentLevel * 2);

        description.AppendLine($"{indent}Layout Type: {GetType().Name}");
        description.AppendLine($"{indent}Name: {Name}");


        if (Fields.Count > 0)
        {
            description.AppendLine($"{indent}Fields:");
            foreach (var field in Fields)
            {
                description.AppendLine($"{indent}- {field.Name} ({field.DataType})");
                if (field.IsPrimaryKey)
                {
                    description.AppendLine($"{indent}  * Primary Key");
                }
                if (field.AllowsNull)
                {
                    description.AppendLine($"{indent}  * Nullable");
                }
                if (!string.IsNullOrEmpty(field.Header))
                {
                    description.AppendLine($"{indent}  * Header: {field.Header}");
                }
            }
        }

        if (Children.Count > 0)
        {
            description.AppendLine($"{indent}Child Layouts:");
            foreach (BaseLayout child in Children)
            {
                description.AppendLine($"{indent}- Child: {child.Name}");
                // Nested layouts are described recursively one level deeper, below the line naming
                // them.
                child.BuildLayoutDescription(description, indentLevel + 1);
            }
        }

        if (Referenced.Count > 0)
        {
            description.AppendLine($"{indent}Referenced Layouts:");
            foreach (BaseLayout referenced in Referenced)
            {
                description.AppendLine($"{indent}- Referenced: {referenced.Name}");
                referenced.BuildLayoutDescription(description, indentLevel + 1);
            }
        }

        if (ValidationRules.Count > 0)
        {
            description.AppendLine($"{indent}Validation Rules:");
            foreach (ValidationRule rule in ValidationRules)
            {
                description.AppendLine($"{indent}- {rule.FieldName}: {rule.Description}");
            }
        }
    }
}
