/*
 * Keeps, per manager instance, a cache of runtime info for each database provider, built on demand
 * from the process-wide dictionary in DbProviderInfoSupplier. Subclasses supply the license
 * manager, the loader and the kind of runtime info; Create and CreateClientProviderManager build
 * server and client managers and attach an optional callback that fires when a provider is
 * created. Most queries (installed, preview, factory, provider) go through GetOrCreateRuntimeInfo,
 * which also fills install and type fields on the shared DbProviderInfo. The manager also caches
 * data models per DatabaseInfo and turns commands that start with "=" into SQL through an LLM
 * template.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Licensing;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

public abstract class DbProviderManager : IDbProviderManager
{
    private readonly DataModelCache _dataModelCache = new DataModelCache(20, new TimeSpan(0, 10, 0));

    private bool _RuntimeCreated;

    protected abstract ILicenseManager? LicenseManager { get; }

    protected abstract DbProviderManagerLoader CreateDbProviderLoader();

    internal abstract DbProviderRuntimeInfo CreateRuntimeInfo(DbProviderInfo info);

    protected static Dictionary<string, DbProviderInfo> ProviderInfos => DbProviderInfoSupplier.ProviderInfos;
    
    
    public IDbProvider? GetArchiveProvider() => GetDbProvider(DataProviderType.Sqlite);

    public virtual IDbProvider? GetDbProvider(DataProviderType providerType) => GetOrCreateRuntimeInfo(providerType.ToString())?.Provider;
    
    public IDbProvider? GetRepositoryProvider() => GetDbProvider(DataProviderType.Repository);
    
    /// <summary>
    /// With installedOnly false every known provider type is returned; with true, only those whose
    /// IsInstalled is set, and that flag is filled in when runtime info is created.
    /// </summary>
    public IEnumerable<DataProviderType> GetProviders(bool installedOnly = false) => GetProviderTypes(item => !installedOnly || item.IsInstalled);

    /// <summary>
    /// The NullProvider type always counts as installed and licensed, with no runtime info created for it.
    /// </summary>
    public bool IsProviderInstalled(string providerType) => IsNullProvider(providerType) || GetOrCreateRuntimeInfo(providerType).IsInstalled;
                                                                                       

    public bool IsProviderPreview(string providerType) => !IsNullProvider(providerType) && GetOrCreateRuntimeInfo(providerType).Provider.IsPreview;

    public bool IsProviderNotReleased(string providerType) => !IsNullProvider(providerType) && GetOrCreateRuntimeInfo(providerType).Provider.IsNotReleased;

    /// <summary>
    /// NullProvider is always licensed. Without a license manager the stored IsLicensed flag
    /// decides, with null counting as unlicensed; a NullPackage licenses everything.
    /// </summary>
    public virtual bool IsProviderLicensed(string providerType)
    {
        if (IsNullProvider(providerType))
            return true;

        var info = ProviderInfos[providerType];

        if (LicenseManager is null)
        {
            return info.IsLicensed ?? false;
        }

        if (LicenseManager.CurrentPackage is NullPackage)
            return true;

        var isLicensed = LicenseManager.CurrentPackage.IsItemLicensed(info.ProviderType.ToString());

        // Reads as (isLicensed && IsLegacy) ? IsLegacyLicense : isLicensed. For example, a
        // licensed item on a legacy provider under a non-legacy license gives false, and an
        // unlicensed item gives false whatever the other values are.
        return isLicensed && info.IsLegacy ? LicenseManager.IsLegacyLicense : isLicensed;
    }

    public IEnumerable<DbProviderInfo> GetProviderInfos()
    {
        // The first call creates runtime info for every provider, so the install and type-name
        // fields on the returned infos are filled in; the flag stops later calls from doing this
        // again.
        if (!_RuntimeCreated)
        {
            ProviderInfos.Values.ForEach(item => GetOrCreateRuntimeInfo(item.ProviderTypeStr));
            _RuntimeCreated = true;
        }

        return ProviderInfos.Values;
    }

    public DbProviderInfo? GetProviderInfo(string providerType)
    {
        // create the runtime info from the provider so the Provider properties is set...
        GetOrCreateRuntimeInfo(providerType);
        return ProviderInfos[providerType];
    }

    public DbProviderFactory? GetFactory(DataProviderType providerType) => GetOrCreateRuntimeInfo(providerType.ToString()).Factory;

    public IDataModel GetDataModel(DatabaseInfo dbInfo) => _dataModelCache[dbInfo];

    public string? GetSchemaDescriptor(DatabaseInfo dbInfo, string filter)
    {
        var dataModel = GetDataModel(dbInfo);
        return new DataModelDescriptor((DataModelDocument)dataModel).GetTableDescriptions(filter);
    }

    public DbProviderDiagnosticInfo CreateDiagnostic()
    {
        var builder = new DbProviderDiagnosticsBuilder(this);
        return builder.CreateDiagnostic();
    }

    /// <summary>
    /// A command that does not start with "=" after trimming comes back unchanged. "  =count
    /// orders" becomes the query "count orders", which is sent to the SQL generation template
    /// together with the model's schema descriptions and the provider name.
    /// </summary>
    public string ConvertFromNaturalLanguageToSql(DatabaseInfo dbInfo, string command, bool useJsonFormat = true)
    {
        // if the commands does not start with the equals sign
        if (!command.Trim().StartsWith("="))
        {
            return command;
        }

        // remove the equals sign
        command = command.Trim().Substring(1);
        var dataModel = (DataModelDocument)GetDataModel(dbInfo);
        var inputParams = new NameValue[]
        {
            new NameValue("Query", command),
            new NameValue("Schema", dataModel.GetSchemaTableDescriptions()),
            new NameValue("DbProvider", dbInfo.DataProvider.ToString())
        };

        return new TemplateRunner(BuiltInLlmGenerationTemplates.GenerateSql).RunTemplate(inputParams,
            CancellationToken.None, useJsonFormat);
    }

    private IEnumerable<DataProviderType> GetProviderTypes(Func<DbProviderInfo, bool> filter) =>
        ProviderInfos.Values.Where(filter).Select(item => item.ProviderType);

    protected bool IsNullProvider(string providerType) => 
        (DataProviderType) EnumProcessor.Parse(typeof(DataProviderType), providerType) == DataProviderType.NullProvider;

    protected virtual Dictionary<string, DbProviderInfo> LoadProviders()
    {
        var loader = CreateDbProviderLoader();
        loader.Load();

        return loader.BuildProviderInfos().ToDictionary(item => item.ProviderType.ToString(), item => item);
    }

    /// <summary>
    /// Works like TryGetInfoOrError, but a known provider that is not licensed and has no error yet
    /// gets an error built by GetProviderError, stored on its shared info.
    /// </summary>
    private DbProviderInfo? GetInfo(string providerType)
    {
        if (!TryGetInfoOrError(providerType, out var info))
            return info;

        var isLicensed = IsProviderLicensed(providerType);

        if (info.ErrorInfo == null && !isLicensed)
        {
            info.ErrorInfo = new ErrorInfo(GetProviderError(info));
        }

        return info;
    }

    /// <summary>
    /// Returns true with the loaded info when the key exists. Otherwise it builds a detached info
    /// carrying a "does not exist / may not be licensed" error, which is not added to
    /// ProviderInfos; Enum.Parse throws if the string is not a DataProviderType name.
    /// </summary>
    private bool TryGetInfoOrError(string providerType, out DbProviderInfo? info)
    {
        if (ProviderInfos.TryGetValue(providerType, out info))
            return true;

        // check if the provider type exists in the enum ...
        var ex = new ErrorInfo(string.Format(Messages.ProviderP0DoesNotExist_ThisProviderMayNotBeLicensedForThisInstallation.Text, providerType));
        var dataProviderType = (DataProviderType)Enum.Parse(typeof(DataProviderType), providerType); //validated before !
        info = new DbProviderInfo
        {
            ProviderType = dataProviderType,
            ErrorInfo = ex,
            DisplayName = dataProviderType.GetDescription(),
        };

        return false;
    }

    /// <summary>
    /// A cache hit returns the stored runtime info without touching the provider info. On a miss,
    /// the info (real or error-carrying) is passed to the subclass's CreateRuntimeInfo, then
    /// completed and stored.
    /// </summary>
    internal virtual DbProviderRuntimeInfo? GetOrCreateRuntimeInfo(string providerType)
    {
        // Try to get the cached one...
        if (RuntimeInfos.TryGetValue(providerType, out var runtimeInfo))
            return runtimeInfo;

        // Get the provider info
        // It will return a proxy if the provider has errors or is not licensed...
        TryGetInfoOrError(providerType, out var info);

        // Create the runtime info server / client
        runtimeInfo = CreateRuntimeInfo(info!);
        return CreateAndReturnRuntimeProviderInfo(providerType, runtimeInfo, info);
    }

    internal IEnumerable<DataProviderType> GetOrCreateAllRuntimeInfos() => ProviderInfos.Keys.Select(k => GetOrCreateRuntimeInfo(k).Provider.ProviderType);

    private DbProviderRuntimeInfo CreateAndReturnRuntimeProviderInfo(string providerType, 
        DbProviderRuntimeInfo? runtimeInfo, DbProviderInfo info)
    {
        // The creation callback fires only when a provider object exists.
        if (runtimeInfo.Provider != null)
        {
            InvokeOnProviderCreated(runtimeInfo.Provider);
        }

        info.ProviderTypeName = runtimeInfo.Provider?.GetType().FullName;
        info.DbProviderAssemblyName = runtimeInfo.Provider?.GetType().Assembly.FullName;
        // A provider counts as installed exactly when its runtime info has a factory.
        info.IsInstalled = runtimeInfo.Factory != null;
        

        // If another thread stored an entry for this key first, that entry is returned, so all
        // callers share one runtime info per provider type.
        if (!RuntimeInfos.TryAdd(providerType, runtimeInfo))
            return RuntimeInfos[providerType];

        return runtimeInfo;
    }

    /// <summary>
    /// Exceptions from the callback are logged and swallowed, so a failing subscriber cannot stop
    /// runtime info creation.
    /// </summary>
    private void InvokeOnProviderCreated(IDbProvider provider)
    {
        try
        {
            OnProviderCreated?.Invoke(provider);
        }
        catch (Exception ex)
        {
            JaldaLinContext.Logger.Log($"Error loading data type. {ex.Message}.");
        }
    }

    /// <summary>
    /// Picks one message in priority order: a load error first, then explicitly unlicensed
    /// (IsLicensed false; null does not count), then not installed, and otherwise an unknown-error
    /// message.
    /// </summary>
    public string GetProviderError(DbProviderInfo provider)
    {
        var error = new StringBuilder();
        var msg = string.Empty;
        if (provider.ErrorInfo != null)
            msg = $"Provider {provider.DisplayName} was not loaded successfully. " + provider.ErrorInfo.Message;

        else if (provider.IsLicensed == false)
            msg = string.Format(Messages.ProviderP0IsNotLicensedOnThisMachine.Text, provider.ProviderType);

        else if (!provider.IsInstalled)
            msg = string.Format(Messages.ProviderP0IsNotInstalledOnThisMachine.Text, provider.ProviderType);

        else
            msg = string.Format(Messages.ProviderP0EncounteredAnUnknownErrorWhileLoading.Text, provider.ProviderType);

        error.Append(msg);
        return error.ToString();
    }

    private Action<IDbProvider>? OnProviderCreated { get; set; }

    /// <summary>
    /// The callback is assigned after the constructor runs, so it fires only for runtime infos
    /// created afterwards.
    /// </summary>
    public static IDbProviderManagerClient CreateClientProviderManager(Action<IDbProvider>? onProviderCreated = null)
    {
        var result = new DbProviderManagerClient();
        result.OnProviderCreated = onProviderCreated;
        return result;
    }

    public static DbProviderManager Create(string subdomain, Action<IDbProvider>? onProviderCreated = null)
    {
        var result = new DbProviderManagerServer(subdomain);
        result.OnProviderCreated = onProviderCreated;
        return result;
    }

    /// <summary>
    /// A per-manager cache of runtime info keyed by provider type name; as a concurrent dictionary
    /// it lets TryGetValue and TryAdd run at the same time without a lock.
    /// </summary>
    private readonly ConcurrentDictionary<string, DbProviderRuntimeInfo?> RuntimeInfos = new ConcurrentDictionary<string, DbProviderRuntimeInfo?>();
}
