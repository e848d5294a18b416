/*
 * Configures a database lookup step in a dataflow. It reads the lookup table's schema through the
 * configured provider into one cached LookupMetaObject, which serves as inbound, outbound and
 * display meta alike. Destination paths fill InboundColumns and source paths fill OutboundColumns.
 * Comparer and GetElementMap turn these lists into index arrays for the DbLookupProcessor created
 * at runtime, while detached mode derives both lists from InputParameters and ReturnColumnName
 * instead. Choosing a different table or modifying the action drops the cached meta so it is
 * rebuilt, and renaming renames it.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Localization;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Selmerel.Transfer;

[FlowTemplateName("DBLookup")]
public class DataflowItemDataDbLookupMap :
    DataflowItemDataCachedLookupMapDb,
    IDataflowItemDataDBLookupMap,
    INeedsSourcePaths,
    INeedsDestinationPaths,
    ISupportsViewTableDataAndSchema,
    IDeterminesProcessorType,
    ISupportsScope,
    IDynamicCachedLookup
{
    [XmlIgnore] [JsonIgnore] public IEnumerable<DataProviderType> ProviderFilters
    {
        get
        {
            // The supported-provider filter is written into DbInfo on every read before being
            // returned, so DbInfo always holds the current filter after this getter runs.
            DbInfo.providerFilter = Common.GetFilterForSupportedProviders();
            return DbInfo.providerFilter;
        }
    }

    public bool PushdownKeysAreUnique { get; set; }
    public VectorComparisonOptions VectorComparisonOptions { get; set; } = new();
    /// <summary>
    /// Name of a source path element that ProcessSourcePaths leaves out of OutboundColumns.
    /// </summary>
    public const string STR_CacheAction = "CacheAction";

    public override KeyComparerFlat Comparer
    {
        get
        {
            // Built afresh on each read: every inbound column becomes its element position in
            // InboundMeta, or -1 when the meta is missing or lacks the name. Example: inbound
            // columns Id and Code sitting at lookup elements 3 and 0 give [3, 0].
            int[] elementIndices = new int[InboundColumns.Count];

            for (int i = 0; i < InboundColumns.Count; i++)
            {
                LookupTableColumn input = InboundColumns[i];
                elementIndices[i] = InboundMeta?.GetElementIndex(input.Name) ?? -1;
            }

            return KeyComparer.Create(elementIndices);
        }
    }

    [XmlIgnore] public LookupTableColumnList InboundColumns { get; } = new LookupTableColumnList();

    [XmlIgnore] public LookupTableColumnList OutboundColumns { get; } = new LookupTableColumnList();

    public List<string> InputParameters { get; } = new List<string>();

    /// <summary>
    /// Yields an empty sequence rather than null when the lookup meta cannot be built.
    /// </summary>
    public IEnumerable<IMetaElement> InboundElements => InboundMeta?.Elements.Cast<IMetaElement>() ??
                                                        Array.Empty<IMetaElement>();

    public IEnumerable<IMetaElement> OutboundElements => OutboundMeta?.Elements.Cast<IMetaElement>() ??
                                                         Array.Empty<IMetaElement>();

    public LookupMetaObject LookupMeta
    {
        // Reads build the meta on demand and return null instead of throwing when the schema
        // cannot be read.
        get => GetLookupMetaObject(suppressError: true);
        set => _LookupMeta = value;
    }

    /// <summary>
    /// Inbound, outbound and display meta are the same object, so an index found in one is valid in
    /// the others.
    /// </summary>
    public override IMetaObject InboundMeta => LookupMeta;

    public override IMetaObject OutboundMeta => LookupMeta;
    public override IMetaObject DisplayMeta => LookupMeta;

    protected override MetaUsage SingleMetaUsage => MetaUsage.Both;

    public bool NeedsRebuildingLayout { get; set; }

    /// <summary>
    /// Keeps the database connection open while processing records. Not opening and closing
    /// for each record drastically increases speed. Some providers don't support this.
    /// </summary>
    public bool KeepDatabaseConnectionsOpen { get; set; }

    /// <summary>
    /// Meta info of table to be looked up
    /// </summary>
    [ParameterContainer("ProvideLookupTableInformation")]
    public TableInfo TableInfo
    {
        get => _TableInfo;
        set
        {
            // A null assignment is ignored, so the table cannot be cleared through this setter.
            if (value == null) return;

            // The cached meta survives the first assignment and a table with the same full name;
            // any other table clears it so the next read loads the new schema.
            if (_TableInfo == null || _TableInfo.FullName == value.FullName)
                _TableInfo = value;
            else
            {
                _TableInfo = value;
                _LookupMeta = null;
            }
        }
    }

    /// <summary>
    /// Lookup where clause
    /// </summary>
    [Parameterize("WhereClause", SupportsInterpolation = true)]
    public string WhereClause { get; set; }

    public bool IsSingleProcessor => MultipleMatchesFoundOption != MultipleRecordsFoundOption.ReturnAll;

    /// <summary>
    /// Unmapped-value handling applies only to a static cache, that is, caching on and the dynamic
    /// cache off.
    /// </summary>
    public override bool UnmappedValueApplicable => IsCaching && !IsDynamicCache;

    /// <summary>
    /// Cached until ActionModified; input parameter names not found in the lookup meta are dropped
    /// without a message here.
    /// </summary>
    [XmlIgnore] public override IMetaElement[] DetachedParameters => _DetachedParameters ??=
        InputParameters
            .Where(elementName => LookupMeta.Elements.Contains(elementName))
            .Select(elementName => LookupMeta.Elements[elementName]).Cast<IMetaElement>().ToArray();

    public override DataType DetachedReturnDataType
    {
        get
        {
            // The zero DataType value is returned when there is no meta or the return column is
            // unset or unknown.
            if (LookupMeta == null)
                return 0;
            if (string.IsNullOrWhiteSpace(ReturnColumnName)
                || !LookupMeta.Elements.Contains(ReturnColumnName))
                return 0;
            return LookupMeta.Elements[ReturnColumnName].DataType;
        }
    }

    public string DynamicCacheKeyColumnName { get; set; }

    /// <summary>
    /// Set by GetElementMap to the OutboundColumns position of the dynamic cache key column; stays
    /// -1 when that column is not among them.
    /// </summary>
    [XmlIgnore]
    public int KeyColumnIndex = -1;

    public DynamicLookupCacheOption DynamicLookupCacheOption { get; set; }

    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);
        // Both caches are cleared so the next access rebuilds them from the changed settings.
        _LookupMeta = null;
        _DetachedParameters = null;
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        // The message count is taken before the base checks; if the error count afterwards is
        // larger, the table, option and detached checks are skipped.
        var errorMessageCount = verifier.Messages.Count;
        base.Verify(name, verifier);
        if (verifier.Messages.ErrorCount > errorMessageCount)
            return;

        VerifyLookupTable(name, verifier);
        VerifyAssignmentOptions(name, verifier);
        VerifyDetachedSettings(verifier);
        VerifyDynamicLookup(verifier);

        this.VerifyPersistentLookup(name, verifier);
    }

    private void VerifyDynamicLookup(FlowDocumentVerifier verifier)
    {
        // A dynamic cache needs a key column, cannot be detached and only works with ReturnFirst;
        // each rule that fails adds its own message.
        if (!IsDynamicCache)
            return;

        if (string.IsNullOrWhiteSpace(DynamicCacheKeyColumnName))
            verifier.AddMessage(Name,
                Localizable.Messages.WhenDynamicCachingIsSelectedTheKeyColumnMustBeSpecified.Text);

        if (IsDetached)
            verifier.AddMessage(Name,
                Localizable.Messages.DynamicCachingIsNotAllowedForDetachedLookup.Text);

        if (MultipleMatchesFoundOption != MultipleRecordsFoundOption.ReturnFirst)
            verifier.AddMessage(Name,
                Localizable.Messages.DynamicCachingIsNotAllowedWithReturnAllOrReturnLastOptions.Text);
    }

    public void ProcessDestinationPaths(IEnumerable<ObjectPath> paths)
    {
        // The list is replaced, not appended to; each path's element and index become one inbound
        // column, in path order.
        InboundColumns.Clear();
        foreach (var path in paths)
            InboundColumns.Add(new LookupTableColumn(path.MetaElement, path.ElementIndex));
    }

    public void ProcessSourcePaths(IEnumerable<ObjectPath> paths, bool isPreviewing)
    {
        // Without a meta object the existing outbound columns are left untouched.
        if (LookupMeta == null) return;

        OutboundColumns.Clear();

        // With a dynamic cache the first lookup element is always placed first, at index 0, ahead
        // of the mapped paths.
        if (IsDynamicCache)
            OutboundColumns.Add(new LookupTableColumn(LookupMeta.Elements[0], 0));

        foreach (var path in paths.Where(path => path.MetaElement.Name != STR_CacheAction))
            OutboundColumns.Add(new LookupTableColumn(path.MetaElement, path.ElementIndex));
    }

    public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrMorePerSource;

    DatabaseInfo ISupportsViewTableDataAndSchema.DbInfo
    {
        get
        {
            // Returns null when either part is missing; otherwise new DatabaseInfo and TableInfo
            // objects are built from the current ones for the caller.
            if (DbInfo == null || TableInfo == null)
            {
                return null;
            }

            var dbInfo = new DatabaseInfo(DbInfo);
            dbInfo.TableInfo = new TableInfo(TableInfo);
            return dbInfo;
        }
    }

    private LookupMetaObject GetLookupMetaObject(bool suppressError = false)
    {
        // A cached meta is reused only when it has elements; a null or empty one triggers a
        // rebuild.
        if (_LookupMeta?.Elements is { Count: > 0 })
        {
            // The type fix-up runs on the cached path only, so a freshly built meta is returned
            // without it and fixed on a later read.
            if (!fixedCoreDbTypeOnce)
                FixCoreDbTypes();

            return _LookupMeta;
        }

        try
        {
            // BuildMetaObjects returns without setting the meta when DbInfo or the table name is
            // missing, so this can return null with no error.
            BuildMetaObjects();
            return _LookupMeta;
        }
        catch (Exception ex)
        {
            // With suppressError a failure yields null; otherwise it is rethrown as a
            // TransferException carrying the step name.
            if (suppressError)
                return null;

            throw new TransferException(ex.Message, ex, Name);
        }
    }

    private bool fixedCoreDbTypeOnce;

    /// <summary>
    /// Fills in CoreDbType for elements that have none, using the type name the provider's default
    /// spec gives for the element's DataType. The flag is set even when nothing was done, so this
    /// runs only once per instance.
    /// </summary>
    private void FixCoreDbTypes()
    {
        if (DbInfo != null && _LookupMeta != null)
        {
            if (_LookupMeta.Elements.Any(item => item.CoreDbType == CoreDbType.None))
            {
                var provider = DbInfo.GetProvider();
                foreach (var element in _LookupMeta.Elements)
                {
                    // schema generated from query do not contain CoreDbTypes, so we must assume one
                    if (element.CoreDbType == CoreDbType.None)
                    {
                        var defaultTypeName = provider.DbTypeProcessor
                            .GetDefaultDbTypeSpec(element.DataType, -1, -1).DatabaseTypeName;
                        element.CoreDbType = provider.DbTypeProcessor[defaultTypeName].CoreDbType;
                    }
                }
            }
        }

        fixedCoreDbTypeOnce = true;
    }

    internal void SetColumnsForDetachedMode()
    {
        // Only for detached lookups with a built meta; the outbound list then holds at most the
        // return column and the inbound list holds every input parameter.
        if (!IsDetached || OutboundMeta == null || InboundMeta == null || LookupMeta == null) return;

        OutboundColumns.Clear();
        InboundColumns.Clear();

        // The return column is checked against LookupMeta but read from OutboundMeta; both are the
        // same object, so the index is the same.
        if (!string.IsNullOrEmpty(ReturnColumnName) && LookupMeta.Elements.Contains(ReturnColumnName))
        {
            var returnElement = OutboundMeta.Elements[ReturnColumnName];
            var index = OutboundMeta.Elements.IndexOf(ReturnColumnName);
            OutboundColumns.Add(new LookupTableColumn(returnElement, index));
        }

        foreach (var column in InputParameters)
        {
            var element = InboundMeta.Elements[column];
            var index = InboundMeta.Elements.IndexOf(column);
            InboundColumns.Add(new LookupTableColumn(element, index));
        }
    }

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);

        // Keeps the meta's name in step with the step's name.
        if (LookupMeta != null) LookupMeta.Name = newName;
    }

    public override MetaUsage GetPathUsage(ObjectPath path) => MetaUsage.Both;

    public int NumberOfConnectionsToKeepOpen { get; set; } = 5;

    internal int[] GetElementMap()
    {
        // When nothing was mapped, every lookup element is added in order, so element i maps to
        // outbound position i.
        if (OutboundColumns.Count == 0 || OutboundMeta == null || InboundMeta == null)
        {
            // It must be detached lookup without set of fields mapped (no actual Transformation to this lookup).
            // Add all possible columns to the outbound.

            var lookupMeta = GetLookupMetaObject();
            // Called without suppressError, so a schema failure throws here.
            for (int i = 0; i < lookupMeta.Elements.Count; ++i)
            {
                var element = lookupMeta.Elements[i];
                var column = new LookupTableColumn(element, i);
                OutboundColumns.Add(column);
            }
        }

        var result = new int[OutboundMeta.Elements.Count];
        // -1 marks lookup elements that are not returned. Example: four elements with Id at 0 and
        // Name at 2, and outbound columns Name then Id, give [1, -1, 0, -1].
        result.SetAll(-1);

        for (var i = 0; i < OutboundColumns.Count; i++)
        {
            var input = OutboundColumns[i];
            var lookupIndex = OutboundMeta.Elements.IndexOf(input.Name);
            // Every outbound column must exist in the lookup meta; an unknown name stops the
            // mapping with an error naming the column and the step.
            if (lookupIndex < 0)
                throw new TransferException(
                    string.Format(Localizable.Messages.ColumnP0NotFoundInLookupObjectP1.Text, input.Name, Name), Name);

            if (input.Name == DynamicCacheKeyColumnName) KeyColumnIndex = i;

            result[lookupIndex] = i;
        }

        return result;
    }

    public override void BuildMetaObjects()
    {
        try
        {
            // Without a database or a table name there is nothing to read, and the current meta is
            // kept.
            if (DbInfo is null || string.IsNullOrWhiteSpace(TableInfo?.Name))
            {
                return;
            }

            var table = DbInfo.GetProvider().GetTableSchema(TableInfo, DbInfo);
            // Set through the LookupMeta property, which stores the new object in the cache field.
            LookupMeta = new LookupMetaObject(this, table, Name);
        }
        catch (DbProviderException ex)
        {
            throw new TransferException(ex.Message, ex, Name);
        }
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        => new DbLookupProcessor(context, this);

    public void UpdateTableInfo(DataflowRuntimeContext context)
    {

        // Only a shared connection needs this; the database name from the shared connection is
        // copied onto TableInfo, and a missing archive provider or shared item leaves it
        // unchanged.
        if (!SharingConnection) return;

        var sharedItemsProvider = context.DocumentContext.Archive?.GetSharedItemsProvider();
        if (sharedItemsProvider is null) return;

        var sharedItemExists = sharedItemsProvider.SharedItemExists(SharedConnectionName);
        if (!sharedItemExists) return;

        var connectionAction = sharedItemsProvider.GetSharedConnectionAction(SharedConnectionName);
        var dbInfo = CommonPushdownMethods.GetDbInfo(connectionAction);
        TableInfo.Database = dbInfo.Database;
    }

    private void VerifyLookupTable(string name, FlowDocumentVerifier verifier)
    {
        // A missing table name is reported and ends the table checks.
        if (string.IsNullOrWhiteSpace(TableInfo?.Name))
        {
            verifier.AddMessage(name, Localizable.Messages.LookupTableNameNotSpecified_PleaseSelectALookupTable.Text);
            return;
        }

        // A shared connection is checked where it is defined, and without DbInfo no schema can be
        // read, so column checks are skipped in both cases.
        if (SharingConnection || DbInfo is null)
        {
            return;
        }

        Table table;
        try
        {
            var dbProvider = DbInfo.GetProvider();
            table = dbProvider.GetTableSchema(TableInfo, DbInfo);
        }
        catch (DbProviderException ex)
        {
            // A schema read failure is reported as a message rather than thrown, and the column
            // checks are skipped.
            verifier.AddMessage(name,
                string.Format(Localizable.Messages.UnableToAccessLookupTableP0ForVerification_P1.Text, TableInfo.Name,
                    ex.Message));
            return;
        }

        // Only the inbound columns are compared with the table schema.
        VerifyColumns(name, verifier, table, InboundColumns);
    }

    private void VerifyDetachedSettings(FlowDocumentVerifier verifier)
    {
        if (!IsDetached || LookupMeta == null)
            return;

        this.VerifyDetacheed(verifier);

        if (!string.IsNullOrWhiteSpace(ReturnColumnName) && !LookupMeta.Elements.Contains(ReturnColumnName))
            verifier.AddMessage(Name,
                string.Format(Localizable.Messages.InvalidReturnValueElementP0SpecifiedForDetachedLookup.Text,
                    ReturnColumnName));

        // Each input parameter missing from the lookup meta gets its own message.
        var invalidInputs = InputParameters.Where(inputElement => !LookupMeta.Elements.Contains(inputElement));

        foreach (var invalidInput in invalidInputs)
            verifier.AddMessage(Name,
                string.Format(Localizable.Messages.InvalidInputElementP0SpecifiedForDetachedLookup.Text, invalidInput));
    }

    private void VerifyAssignmentOptions(string name, FlowDocumentVerifier verifier)
    {
        // Keeping the incoming value only makes sense with a single inbound column, so more than
        // one is reported.
        if (InboundColumns.Count > 1 && UnmappedValueOption == UnmappedValueOption.SetToOriginal)
            verifier.AddMessage(name,
                Localizable
                    .Messages
                    .LookupHasMoreThanOneInboundMapsAndMissingValueOptionIsSetToAssignTheIncomingValue_ThisCombinationIsNotAllowed
                    .Text);

        // Outbound columns whose names also appear inbound are not counted. Example: outbound Id,
        // Name, Price with inbound Id leaves Name and Price, so SetToDefault is reported.
        var extraColumns = OutboundColumns.Except(InboundColumns,
            new KeyEqualityComparer<LookupTableColumn>(s => s.Name));

        if (extraColumns.Count() > 1 && UnmappedValueOption == UnmappedValueOption.SetToDefault)
            verifier.AddMessage(name,
                Localizable
                    .Messages
                    .LookupHasMoreThanOneOutboundMapAndMissingValueOptionIsSetToAssignThisValue_ThisCombinationIsNotAllowed
                    .Text);
    }

    private void VerifyColumns(string name, FlowDocumentVerifier verifier, Table table,
        LookupTableColumnList columns)
    {
        foreach (var column in columns)
        {
            if (!table.Columns.Contains(column.Name))
            {
                verifier.AddMessage(name,
                    string.Format(Localizable.Messages.ColumnP0DoesNotExistInTableP1.Text, column.Name, table.Name));
                // A missing column gets no data type check.
                continue;
            }

            VerifyColumnDataType(name, verifier, table, column);
        }
    }

    private static void VerifyColumnDataType(string name, FlowDocumentVerifier verifier, Table table,
        LookupTableColumn column)
    {
        var systemType = table.Columns[column.Name].DataType;
        try
        {
            // A TransferException from this conversion means the column's type has no supported
            // system type.
            systemType.GetSystemType();
        }
        catch (TransferException)
        {
            verifier.AddMessage(name,
                string.Format(Localizable.Messages.UnsupportedDataTypeP0InColumnP1.Text, systemType, column.Name));
        }
    }

    public Table GetTable()
    {
        // Every column is marked nullable and carries only its name and data type from the lookup
        // meta; an unbuilt meta throws.
        var result = new Table { Schema = TableInfo.Schema, Name = TableInfo.Name };

        if (LookupMeta is null)
            throw new TransferException(string.Format(Localizable.Messages.ActionP0NotInitialized.Text, Name));

        foreach (var e in LookupMeta.Elements)
        {
            var c = new TableColumn { Name = e.Name, DataType = e.DataType, AllowsNull = true };
            result.Columns.Add(c);
        }

        return result;
    }

    private Selmerel.Core.IMetaElement[] _DetachedParameters;
    private LookupMetaObject _LookupMeta;
    private TableInfo _TableInfo;
}
