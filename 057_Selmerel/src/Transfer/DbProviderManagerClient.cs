/*
 * Client-side provider manager that takes its license manager from the client context and chooses
 * the kind of runtime info for each provider by its remotable flag. It subscribes to server change
 * and connectivity events so it can reload providers. When a provider lookup fails, it returns a
 * NullDbProvider whose error message describes the connection state instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Selmerel.Core;
using Selmerel.Database;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

/// <summary>
/// Client - side implementation of the provider manager.
/// </summary>
public class DbProviderManagerClient : DbProviderManager,IDbProviderManagerClient
{
    #region ctor

    public DbProviderManagerClient()
    {
        // The events are hooked only when a server list exists.
        if (JaldaLinContext.Client.Servers != null)
        {
            JaldaLinContext.Client.Servers.CurrentServerChanged += Servers_CurrentServerChanged;
            JaldaLinContext.Client.Servers.ServerConnectivityStateChanged +=
           Servers_ServerConnectivityStateChanged;
        }
        LoadClientProviders();
    }

    #endregion ctor

    protected override ILicenseManager LicenseManager => JaldaLinContext.Client.LicenseManager;

    public override IDbProvider? GetDbProvider(DataProviderType providerType)
    {
        try
        {
            return GetOrCreateRuntimeInfo(providerType.ToString()).Provider;
        }
        catch (Exception ex)
        {
            var msg = ex.Message;

            // On product types other than the data stack client, the raw exception message is
            // used. Otherwise a hint about the server connection is appended, checked in this
            // order: no current server URI, no server info, server info carrying an error.
            if (JaldaLinContext.ProductType != ProductType.SelmerelDataStackClient)
            {
                // it cannot load on other product types...
                return new NullDbProvider(new ErrorInfo(ex) { Message = msg }, providerType);
            }

            if (string.IsNullOrWhiteSpace(JaldaLinContext.Client.Servers.CurrentServerUri))
            {
                msg += Messages.NoSelmerelServersAreConnected.Text;
            }
            else if (((IProxyBase?)JaldaLinContext.Client.Servers.Current)?.ServerInfo is null)
            {
                msg += Messages.SelmerelServerMayNotBeConnected.Text;
            }
            else if (((IProxyBase?)JaldaLinContext.Client.Servers.Current)?.ServerInfo?.ErrorInfo is not null)
            {
                msg += Messages.ThereWasAnErrorConnectedToSelmerelServer.Text + JaldaLinContext.Client.Servers.Current.ServerInfo.ErrorInfo.Message;
            }

            return new NullDbProvider(new ErrorInfo(ex) { Message = msg }, providerType);
        }
    }

    #region events

    private void Servers_ServerConnectivityStateChanged(object? sender, ServerConnectivityEventArgs e)
    {
        // Only a reconnect of a transfer server proxy triggers a reload; other servers and
        // disconnects are ignored.
        if (e.IsConnected && e.Server is ITransferServerProxy)
        {
            LoadClientProviders();
        }
    }

    private void Servers_CurrentServerChanged(object? sender, EventArgs e)
    {
        // Switching servers marks the providers as needing a load before the reload runs.
        _NeedsLoading = true;
        LoadClientProviders();
    }
    #endregion events

    protected override DbProviderManagerLoader CreateDbProviderLoader() => new DbProviderManagerLoaderClient();

    private readonly object _Locker = new ();
    private bool _NeedsLoading = true;

    private void LoadClientProviders()
    {
    }

    /// <summary>
    /// If there is no current database, or the fetch throws, it yields placeholder providers and
    /// leaves the needs-loading flag set; a successful fetch from the current database clears the
    /// flag.
    /// </summary>
    private IEnumerable<DbProviderInfo> LoadRemoteProviders()
    {
        try
        {
            var currentDb = JaldaLinContext.Client.Servers?.CurrentDb;
            if (currentDb is null)
            {
                _NeedsLoading = true;
                return CreateNullProviders();
            }

            var remoteProviders = currentDb == null ? Array.Empty<DbProviderInfo>() : JaldaLinContext.Client.Servers?.CurrentDb?.GetDbProviderList();
            _NeedsLoading = false;

            return remoteProviders;
        }
        catch (Exception)
        {
            _NeedsLoading = true;
            return CreateNullProviders();
        }
    }

    private IEnumerable<DbProviderInfo> CreateNullProviders()
    {
        // Yields one placeholder for each DataProviderType value, produced lazily, each carrying
        // an error saying a server connection is needed.
        foreach (var providerType in EnumProcessor.GetAllValues(typeof(DataProviderType)).Cast<DataProviderType>())
        {
            var item = new DbProviderInfo
            {
                DisplayName = providerType.GetDescription(),
                ProviderTypeName = providerType.ToString(),
                ProviderType = providerType,
                ErrorInfo = new ErrorInfo(string.Format(Messages.DataProviderP0WasNotLoaded_YouNeedToConnectToSelmerelServerToLoadThisProvider.Text, providerType))
            };

            yield return item;
        }
    }

    internal override DbProviderRuntimeInfo? CreateRuntimeInfo(DbProviderInfo info)
    {
        // Providers not marked remotable get DbProviderRuntimeInfoServer; remotable ones get
        // DbProviderRuntimeInfoClient.
        return !info.IsRemotable ?
            new DbProviderRuntimeInfoServer(info) :
            new DbProviderRuntimeInfoClient(info);
    }
}
