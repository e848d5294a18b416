/*
 * Builds a diagnostic report covering every provider the manager knows, with its display name,
 * factory and provider type names, license state and any error. Each provider's runtime info is
 * fetched first, so its install state and factory are filled in before its entry is written.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

public class DbProviderDiagnosticsBuilder
{
	private readonly DbProviderManager Manager;

	public DbProviderDiagnosticsBuilder(DbProviderManager manager)
	{
		Manager = manager;
	}
	public DbProviderDiagnosticInfo CreateDiagnostic()
	{
		var diagnosticInfo = new DbProviderDiagnosticInfo();
		foreach (var provider in Manager.GetProviderInfos())
		{
            var providerType = provider.ProviderType.ToString();
			var runtimeInfo = Manager.GetOrCreateRuntimeInfo(providerType);
			diagnosticInfo.InstalledDrivers.Add(provider.DisplayName);
			// Writes the license result back onto the shared info object, so later reads of
			// IsLicensed see it.
			provider.IsLicensed = Manager.IsProviderLicensed(providerType);
			AddDiagnosticsProvider(diagnosticInfo, provider, runtimeInfo);
		}

		return diagnosticInfo;
	}

	private static void AddDiagnosticsProvider(DbProviderDiagnosticInfo diagnosticInfo,
		DbProviderInfo provider, DbProviderRuntimeInfo runtimeInfo)
	{
		var factoryName = string.Empty;
		ErrorInfo? error = null;
		var providerType = string.Empty;

		try
		{
			// An exception from the factory or type lookups is caught below and recorded as this
			// entry's error, so one bad provider does not stop the whole report.
			providerType = runtimeInfo.Factory?.GetType().FullName ?? Strings.notFound;

			if (provider.ErrorInfo != null)
			{
				error = provider.ErrorInfo;
			}

			else if (!provider.IsInstalled)
			{
				factoryName = Strings.notInstalled;
			}

			else
				factoryName = provider.FactoryTypeName ?? provider.RegistryAdoProviderInfo?.GetFactory()?.GetType().Name;
		}
		catch (Exception e)
		{
			error = new ErrorInfo(e);
		}

		diagnosticInfo.ProviderInfos.Add(new ProviderDiagnosticInfoEntry
		{
			DisplayName = provider.DisplayName,
			FactoryTypeName = factoryName,
			ProviderTypeName = providerType,
			Error = error,
			IsLicensed = provider.IsLicensed ?? false,
		});
	}
}
