/*
 * Upgrades a repository database to the current multi-tenant schema, or builds one on an empty
 * database. PerformAsync first works on the UI dispatcher to ask for connection details, capture
 * any legacy server profiles and get confirmation, then runs the scripts on a thread pool thread.
 * On success it returns to the dispatcher to show the result, refresh the deployment tree and turn
 * the captured profiles into upgrade requests, and last asks the current server to reload
 * configurations and deploy dashboard graphs. Legacy profiles are read before the scripts run,
 * because GetLegacyProfiles only reads them while the repository is not yet reported as upgraded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

internal class ServerCommandUpgradeRepository : ServerCommandRepositoryBase
{
	public ServerCommandUpgradeRepository()
	{
		Descriptor = Localizable.Commands.ServerCommandUpgradeRepository;
		IsAsync = true;
	}

	public override bool Enabled => !IsServerDown();

	protected override async Task PerformAsync()
	{
		// Filled inside the dispatcher lambda; the defaults make a null connection result or a No
		// answer end the command at the early return below.
		DatabaseInfo dbInfo = null;
		List<LegacyServerProfile> legacyProfiles = null;
		var confirmed = false;

		await Application.Current.Dispatcher.InvokeAsync(() =>
		{
			dbInfo = GetDbInfo();
			if (dbInfo == null)
				return;

			legacyProfiles = GetLegacyProfiles(dbInfo);

			confirmed = InfoBoxWPF.ShowYesNo(Localizable.Messages.ConfirmRepositoryUpgrade.Text) == MessageBoxResult.Yes;
		});

		if (dbInfo == null || !confirmed)
			return;

		try
		{
			ToastNotification.ShowInfo("Upgrading repository, please wait...");

			// An empty result means the user declined to build a new repository on an empty
			// database, so nothing further happens.
			var successMessage = await Task.Run(() => RunUpgradeScripts(dbInfo));

			if (string.IsNullOrEmpty(successMessage))
				return;

			await Application.Current.Dispatcher.InvokeAsync(() =>
			{
				ToastNotification.ShowSuccess(successMessage);
				PostUpgradeWork(dbInfo, legacyProfiles);
			});

			// Errors here only produce a warning toast, so they never reach the
			// DbProviderException handler.
			await ReloadConfigurationsAndDeployGraphsAsync();
		}
		catch (DbProviderException ex)
		{
			// Only DbProviderException is reported here; other exceptions leave PerformAsync.
			await Application.Current.Dispatcher.InvokeAsync(() => InfoBoxWPF.ShowError(ex));
		}
	}

	private string RunUpgradeScripts(DatabaseInfo dbInfo)
	{
		using (dbInfo.CreateAndOpenConnection(HostConnectionUsage.Short))
		{
			var message = Localizable.Messages.RepositorySuccessfullyUpgraded.Text;

			// A database with zero tables has nothing to upgrade; Dispatcher.Invoke blocks this
			// worker thread until the user answers whether to build a new repository instead.
			if (Server.GetCountOfTablesInDatabase(dbInfo) is 0)
			{
				var shouldBuildNew = false;

				Application.Current.Dispatcher.Invoke(() =>
				{
					shouldBuildNew =
						InfoBoxWPF.ShowYesNo(Localizable.Messages.RepositoryCantUpgradeOnEmptyDatabase.Text) ==
						MessageBoxResult.Yes;
				});

				if (shouldBuildNew)
				{
					BuildMultiTenantDbAndRepo(dbInfo, false);
					message = Localizable.Messages.RepositorySuccessfullyBuilt_PleaseConfigureYourServerToUseTheNewRepository.Text;
				}
				else
				{
					// Null tells PerformAsync to skip the success toast, profile conversion and
					// server reload.
					return null;
				}
			}
			else
			{
				BuildMultiTenantDbAndRepo(dbInfo, true);
			}

			return message;
		}
	}

	private void PostUpgradeWork(DatabaseInfo dbInfo, List<LegacyServerProfile> legacyProfiles)
	{
		RefreshDeploymentTree();

		UpgradeLegacyServerProfiles(dbInfo, legacyProfiles);
	}

	private static async Task ReloadConfigurationsAndDeployGraphsAsync()
	{
		var server = JaldaLinContext.Client.Servers.Current;

		try
		{
			await Task.Run(() => server.ReloadServerConfigurations());
			await Task.Run(() => server.DeployApiDashboardGraphs());
		}
		catch (Exception)
		{
			// Server may not be reachable; notify the user but don't block the upgrade flow.
			await Application.Current.Dispatcher.InvokeAsync(() =>
				ToastNotification.ShowWarning("Repository upgraded successfully, but the server could not be reached to reload configurations."));
		}
	}

	private void UpgradeLegacyServerProfiles(DatabaseInfo dbInfo, List<LegacyServerProfile> legacyProfiles)
	{
		// Null when the repository already counts as upgraded or reading legacy profiles failed.
		if (legacyProfiles is null)
			return;
		
		legacyProfiles.ForEach(legacyProfile =>
		{
			var components = GetServerComponentTypes(legacyProfile.ComponentTypes);
			var newProfile = GetServerProfile(components, legacyProfile);
			Server.UpgradeServerProfile(new ServerProfileUpgradeRequest(newProfile, dbInfo));
		});
	}

	private ServerProfile GetServerProfile(List<ServerComponentTypes> components, LegacyServerProfile legacyProfile)
	{
		return new ServerProfile
		{
			Id = legacyProfile.Id,
			Name = legacyProfile.Name,
			EventSeverity = legacyProfile.EventSeverity,
			CreateDtTm = legacyProfile.CreateDtTm,
			UpdateDtTm = legacyProfile.UpdateDtTm,
			ComponentTypes = components,
		};
	}

	internal static List<ServerComponentTypes> GetServerComponentTypes(LegacyServerComponentTypes componentTypes)
	{
		// All maps to the whole current component group; any other flag combination goes
		// through the converter.
		if (componentTypes == LegacyServerComponentTypes.All)
		{
			return ServerComponentGroups.GetServerComponentTypeList(
				ServerComponentGroupType.All).ToList();
		}

		var types = new Selmerel.DataContracts.LegacyServerComponentConvertor(componentTypes).GetUpdatedComponents();
		return types;
	}

	private List<LegacyServerProfile> GetLegacyProfiles(DatabaseInfo dbInfo)
	{
		List<LegacyServerProfile> legacyProfiles = null;
		// Evaluated outside the try, so only the profile read is shielded; a failure there just
		// means no profiles are converted.
		var isCurrentRepo = Server.IsUpgradedRepository(dbInfo);

		try
		{
			if(!isCurrentRepo)
				legacyProfiles = Server.GetLegacyServerProfiles(dbInfo);
		}
		catch
		{
			// ignored
		}

		return legacyProfiles;
	}

	protected override DatabaseInfo GetDbInfo()
	{
		var connectionInfoUi = new ConnectionInfoUIWPF();
		connectionInfoUi.AskForDatabaseName = true;

		var providers = new List<DataProviderType>();
		providers.AddRange(JaldaLinContext.Client.DbProviders.GetRepositoryDbProviders());

		return connectionInfoUi.GetDbInfo(null, "ServerDbInfo", false, providers);
	}
}
