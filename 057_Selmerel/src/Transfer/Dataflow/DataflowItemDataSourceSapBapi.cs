using Selmerel.Core;
using Selmerel.DataContracts;
using Sap.Ado.Net;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Represents a data flow item that reads data from an SAP BAPI (SET) function.
/// </summary>
/// <remarks>
/// SET in this context refer to Structure/Element/Table.
/// </remarks>
[FlowTemplateName(TemplateNames.SapBapiSource)]
public class DataflowItemDataSourceSapBapi
  : DataflowItemDataWithDualMeta
  , IContainsReferenceToAction
  , IHasDbInfo
  , IAppliesSharedConnectionInfo
{
    private const string Import = nameof(Import);
    private const string FunctionList = nameof(FunctionList);

    /// <summary>
    /// Gets or sets the database information associated with this data flow item.
    /// </summary>
    [ParameterContainer]
    public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo { DataProvider = DataProviderType.SAP };

    /// <summary>
    /// Gets or sets the properties associated with the SAP function call.
    /// </summary>
    public SapFuncProperties Properties { get; set; }

    /// <summary>
    /// Gets or sets the SAP BAPI function associated with this data flow item.
    /// </summary>
    public SapBapiFunction BapiFunction { get; set; }

    /// <summary>
    /// Performs actions to handle when the action has been modified within a designer context.
    /// </summary>
    /// <param name="context">The designer context in which the action was modified.</param>
    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);
        // Drops the cached display meta so that the next read reflects the change.
        ResetMetas();
    }

    /// <inheritdoc />
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

    private static bool IsValueMapped(ObjectPathDictionary<ObjectPath> mapped, SapBapiFuncParam parameter)
    {
        if (mapped == null)
        {
            return false;
        }

        // Only the parameter name is compared, so a mapping into any branch whose last node has
        // that name satisfies the check.
        return mapped.Where(map => map.Key.LastNode.Name == parameter.Name).Select(i => i.Key).FirstOrDefault() != null;
    }

    /// <summary>
    /// Determines whether there are any missing values for required parameters in the SAP function.
    /// </summary>
    /// <param name="mapped">The path of mapped entities.</param>
    /// <param name="checkMapped">Boolean value indicating whether to check if required parameters are mapped</param>
    /// <param name="errors">The list for storing the error messages.</param>
    /// <returns>Returns true if there are missing values for required parameters, otherwise false.</returns>
    public bool MissingValuesForRequiredParameters(ObjectPathDictionary<ObjectPath> mapped = null, bool checkMapped = true, List<string> errors = null)
    {
        if (InboundMeta == null)
        {
            // With no meta, the answer is true unless at least one input parameter is optional; a
            // null function or null input list also gives true.
            return BapiFunction?.InputParams?.Any(i => i.IsOptional) != true;
        }

        var missing = false;
        // Assumes the inbound meta has an "Import" entry; the indexer is used without a presence
        // check.
        var scalarFields = GetScalarFields(InboundMeta.Referenced[Import]);

        foreach (var objelement in scalarFields)
        {
            if (objelement is MetaElement element)
            {
                // A meta element with no input parameter of the same name gives null here, and
                // such an element is never reported as missing.
                var value = BapiFunction.InputParams.Any() ? BapiFunction.InputParams.FirstOrDefault(i => i.Name == element.Name) : null;

                // A parameter counts as missing only when it is required and its value is null or
                // its string form is empty.
                if (string.IsNullOrEmpty(value?.Value?.ToString()) && value?.IsOptional == false)
                {
                    // A required empty parameter is allowed when a mapping supplies it, matched by
                    // the last node name of the mapping key.
                    if (!checkMapped || !IsValueMapped(mapped, value))
                    {
                        // Only the element name is reported; the caller decides how to present the
                        // list.
                        errors?.Add(element.Name);
                        missing = true;
                    }
                }
            }
        }

        return missing;
    }

    private List<object> GetScalarFields(IMetaObject obj)
    {
        var scalar = new List<object>();
        foreach (var item in obj.Elements)
        {
            scalar.Add(item);
        }

        return scalar;
    }

    /// <summary>
    /// Static and shared by every instance, so the function list is fetched from SAP once per
    /// process until ClearFunctionCache removes the entry. A list cached for one system is also
    /// returned for any other DbInfo.
    /// </summary>
    private static PersistedDictionary<string, List<SapFunctionWrapper>> FunctionListCache;

    /// <summary>
    /// Gets or sets the name of the BAPI component.
    /// </summary>
    public string BapiComponentName
    {
        get => _BapiComponentName;
        set
        {
            if (_BapiComponentName == value)
            {
                return;
            }

            _BapiComponentName = value;
        }
    }

    /// <summary>
    /// Gets the SAP connection based on the available information.
    /// </summary>
    /// <returns>The SAP connection.</returns>
    public SapDestination GetConnection()
    {
        try
        {
            // Construction errors are wrapped with this item's name so that the failing flow step
            // can be identified.
            return new SapDestination(DbInfo);
        }
        catch (SapException exception)
        {

            throw new TransferException(exception.Message, exception, Name);
        }
        catch (Exception e)
        {
            throw new TransferException(e.Message, e, Name);
        }
    }

    /// <summary>
    /// This method clears the function cache.
    /// </summary>
    public static bool ClearFunctionCache()
    {
        try
        {
            // Returns false when the cache was never created or holds no list.
            return FunctionListCache?.Remove(FunctionList) ?? false;
        }
        catch (TransferException)
        {
            // Rethrown unchanged so that it is not wrapped a second time by the general handler.
            throw;
        }
        catch (Exception exception)
        {
            throw new TransferException(exception);
        }
    }

    private void InitializeCache()
    {
        // The arguments are passed to PersistedDictionary as they stand.
        FunctionListCache = new PersistedDictionary<string, List<SapFunctionWrapper>>(false, 1);
        FunctionListCache.Initialize();
    }

    /// <summary>
    /// Ping connection
    /// </summary>
    public void PingConnection(DatabaseInfo DbInfo)
    {
        try
        {
            // Uses the DbInfo parameter, not the property of this item.
            var connection = new SapDestination(DbInfo);
            connection.Ping();
        }
        catch (SapException exception)
        {
            throw exception;
        }
    }

    /// <summary>
    /// Loads an SAP function using the specified BAPI function name.
    /// </summary>
    /// <param name="throwError">Boolean value indicating whether to throw an error if the function loading fails.</param>
    public void LoadFunction(bool throwError = true)
    {
        try
        {
            var connection = GetConnection();
            BapiFunction = SapBapiMetadata.GetFunction(connection, BapiFunctionName);

            // A new properties object is created when the function name has changed; otherwise the
            // existing one is refilled, which keeps its instance.
            if (Properties == null || Properties.Name != BapiFunctionName)
            {
                Properties = new SapFuncProperties(BapiFunction);
            }
            else
            {
                Properties.PopulateProperties(BapiFunction);
            }
        }
        catch (SapException exception)
        {
            // With throwError false, an SAP failure leaves BapiFunction and Properties as they
            // were, which may be from an earlier function. Exceptions other than SapException are
            // not affected by throwError.
            if (throwError)
            {
                throw new TransferException(exception);
            }
        }
    }

    /// <summary>
    /// Get cached functions or retreive them from the sap system
    /// </summary>
    public IEnumerable<SapFunctionWrapper> GetFunctions()
    {
        try
        {
            // The cache is created lazily on first use and not when the class loads.
            if (FunctionListCache == null)
                InitializeCache();

            if (FunctionListCache.ContainsKey(FunctionList))
                return GetCachedFunctions();
            else
                return GetBapiFunctions();
        }
        catch (SapException exception)
        {
            throw new TransferException(exception);
        }
    }

    private IEnumerable<SapFunctionWrapper> GetCachedFunctions() => FunctionListCache?[FunctionList].AsEnumerable();

    public IEnumerable<SapFunctionWrapper> GetBapiFunctions()
    {
        var connection = GetConnection();
        var functions = SapBapiMetadata.GetFunctionInfos(connection);

        var functionList = new List<SapFunctionWrapper>();
        functionList = functions.Select(item => new SapFunctionWrapper { Name = item.Name, Component = item.ObjectName })
                                    .ToList();

        // Add runs only after a cache miss, so the key is not yet present on that path. A direct
        // call while the entry already exists passes an existing key to Add.
        FunctionListCache?.Add(FunctionList, functionList);
        return functionList.AsEnumerable();
    }

    /// <summary>
    /// Get function names
    /// </summary>
    public IEnumerable<string> GetFunctionNames()
    {
        // Results are sorted before blank names are removed; the sequence is lazy and fetches or
        // reads the cache when it is enumerated.
        return GetFunctions().OrderBy(item => item.Name).Select(item => item.Name).Where(name => !string.IsNullOrWhiteSpace(name));
    }

    /// <summary>
    /// Get function names of specific component
    /// </summary>
    public IEnumerable<string> GetFunctionNames(string ComponentName)
    {
        return GetFunctions().Select(item => item)
                              .Where(item2 => item2.Component == ComponentName)
                              .OrderBy(item3 => item3.Name)
                              .Select(item4 => item4.Name)
                              .Where(name => !string.IsNullOrWhiteSpace(name));
    }

    /// <summary>
    /// Get component names
    /// </summary>
    public IEnumerable<string> GetObjectNames()
    {
        // Components are not deduplicated, so a component name appears once for each function that
        // belongs to it.
        return GetFunctions().OrderBy(item => item.Component).Select(item => item.Component).Where(item => !string.IsNullOrEmpty(item));
    }

    protected override void OnRenamed(string oldName, string newName)
    {
        // The meta is built with Name, so a rename makes the cached meta stale.
        ResetMetas();
    }

    private void ResetMetas()
    {
        _DisplayMeta = null;
    }

    /// <summary>
    /// Creates a new instance of <see cref="IProcessor"/> that is associated with the current <see cref="DataflowItemDataSourceSapBapi"/> instance and a given <see cref="DataflowRuntimeContext"/>.
    /// </summary>
    /// <param name="context">The <see cref="DataflowRuntimeContext"/> associated with the data flow item.</param>
    /// <returns>A new instance of <see cref="IProcessor"/> that is associated with the current <see cref="DataflowItemDataSourceSapBapi"/> instance and a given <see cref="DataflowRuntimeContext"/>.</returns>
    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new SapSetProcessor(this, context);
    }

    #region IAppliesSharedConnectionInfo

    /// <summary>
    /// Indicates that a shared connection will be used
    /// </summary>
    public bool SharingConnection { get; set; }

    /// <summary>
    /// Gets or sets the name of the shared connection.
    /// </summary>
    public string SharedConnectionName { get; set; }

    /// <summary>
    /// The connection type of shared connection
    /// </summary>
    public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Erp;

    /// <summary>
    /// Gets or sets the name of the SAP BAPI function associated with this data flow item.
    /// </summary>
    public string BapiFunctionName
    {
        get => _BapiFunctionName;
        set
        {
            if (_BapiFunctionName == value)
            {
                return;
            }

            _BapiFunctionName = value;
            // A different function has different parameters, so the cached meta must be rebuilt; a
            // change of component name does not reset it.
            ResetMetas();
        }
    }

    private string _BapiComponentName;
    private string _BapiFunctionName;
    #endregion

    private IMetaObject _DisplayMeta;

    /// <summary>
    /// Gets the associated meta object that represents the structure of inbound data of this dataflow action.
    /// </summary>
    public override IMetaObject InboundMeta
    {
        get
        {
            if (!string.IsNullOrEmpty(BapiFunctionName))
            {
                BuildMetasIfNecessary();
            }

            return _DisplayMeta;
        }
    }

    /// <summary>
    /// Gets the associated meta object that represents the structure outbound data of this dataflow action.
    /// </summary>
    public override IMetaObject OutboundMeta
    {
        get
        {
            if (!string.IsNullOrEmpty(BapiFunctionName))
            {
                BuildMetasIfNecessary();
            }

            return _DisplayMeta;
        }
    }

    /// <summary>
    /// Gets the display-only version of the top-most meta node.
    /// </summary>
    public override IMetaObject DisplayMeta
    {
        get
        {
            if (!string.IsNullOrEmpty(BapiFunctionName))
            {
                BuildMetasIfNecessary();
            }

            return _DisplayMeta;
        }
    }

    private bool IsConnectionWorking()
    {
        try
        {
            PingConnection(DbInfo);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The three meta getters share this cache; it is cleared by renaming, by a BapiFunctionName
    /// change and by ActionModified, and is rebuilt on the next read.
    /// </summary>
    private void BuildMetasIfNecessary()
    {
        if (_DisplayMeta != null)
        {
            return;
        }

        // The function is reloaded when none is held yet or when the SAP system answers a ping, so
        // an existing BapiFunction is kept only while the system cannot be reached. Reaching
        // LoadFunction with no connection still throws a TransferException.
        if (BapiFunction == null ||  
            IsConnectionWorking())
        {
            LoadFunction();
        }
        
        // Stays null when no function could be loaded, so callers of the meta getters must handle
        // null.
        _DisplayMeta = BapiFunction?.BuildSingleMeta(Name);
    }
}
