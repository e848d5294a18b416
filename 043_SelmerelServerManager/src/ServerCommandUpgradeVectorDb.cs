/*
 * Upgrades the vector database schema, or creates it on an empty database, and then refreshes
 * template embeddings. The command is enabled only while the server is up and both the server
 * database and the vector database are configured; those flags are cached and refreshed in the
 * background on each read. PerformAsync prefers the vector database info stored on the current
 * server and prompts for connection details only when none is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.ServerManager.VectorDb;

namespace Selmerel.ServerManager;

internal class ServerCommandUpgradeVectorDb : ServerCommandRepositoryBase
{
	private readonly IVectorDbService _vectorDbService;
	/// <summary>
	/// Static, so every instance shares the flag written by the background load.
	/// </summary>
	private static bool _isVectorDbConfigured;
	private bool? isDbConfigured = null;

	public ServerCommandUpgradeVectorDb()
	{
		Descriptor = Localizable.Commands.ServerCommandUpgradeVectorDatabase;
		IsAsync = true;
		_vectorDbService = new VectorDbService();
		LoadIsVectorDbConfiguredAsync();
	}

	protected bool IsVectorDbConfigured
	{
		get
		{
			// Starts a refresh without awaiting it and returns the cached value, so a change shows
			// up on a later read; a failed or skipped load keeps the previous value.
			LoadIsVectorDbConfiguredAsync();

			return _isVectorDbConfigured;
		}
		set => _isVectorDbConfigured = value;
	}

	private async Task LoadIsVectorDbConfiguredAsync()
	{
		try
		{
			if (JaldaLinContext.Client?.Servers?.CurrentAsync != null)
			{
				_isVectorDbConfigured = await JaldaLinContext.Client.Servers.CurrentAsync.IsVectorDbConfiguredAsync();
			}
		}
		catch
		{
		}
	}

	protected bool IsDbConfigured
	{
		get
		{
			// A full client always reports false, which keeps the command disabled.
			if (JaldaLinContext.IsFullClient)
			{
				return false;
			}

			ServerDbConfigureHelper.LoadIsDbConfiguredAsync();
			return ServerDbConfigureHelper.IsDbConfigured;
		}
		set => ServerDbConfigureHelper.IsDbConfigured = value;
	}

	public override bool Enabled =>
		base.Enabled &&
		!IsServerDown() && 
		IsDbConfigured &&
		IsVectorDbConfigured;

	protected override async Task PerformAsync()
	{
		try
		{
			var loadedDbInfo =
				await JaldaLinContext.Client.Servers.CurrentAsync.LoadVectorDatabaseInfoAsync();

			var dbInfo = loadedDbInfo ?? GetDbInfo();
			if (dbInfo is null)
				return;

			var confirmed = InfoBoxWPF.ShowYesNo(Localizable.Messages.ConfirmVectorDatabaseUpgrade.Text) == MessageBoxResult.Yes;
			if (!confirmed)
				return;

			await RunUpgradeScripts(dbInfo);
		}
		catch (Exception e)
		{
			InfoBoxWPF.ShowError(e);
		}
	}

	private async Task RunUpgradeScripts(DatabaseInfo vectorDbInfo)
	{
		try
		{
			var tableCount = Server.GetCountOfVectorTablesInDatabaseAsync(vectorDbInfo);
			var message = Localizable.Messages.VectorDatabaseSuccessfullyUpgraded.Text;

			// Zero tables means there is no schema to upgrade; declining to build one returns
			// without any message.
			if (tableCount == 0)
			{
				var shouldBuildNew = InfoBoxWPF.ShowYesNo(Localizable.Messages.VectorDatabaseCantUpgradeOnEmptyDatabase.Text) == MessageBoxResult.Yes;

				if (shouldBuildNew)
				{
					await JaldaLinContext.Client.Servers.CurrentAsync.CreateVectorDbSchemaAsync(vectorDbInfo);
					message = Localizable.Messages.VectorDatabaseSuccessfullyBuilt.Text;
				}
				else
				{
					return;
				}
			}
			else
			{
				await ServerAsync.UpgradeVectorDbSchemaAsync(vectorDbInfo);
			}

			var updatedTemplatesCount = await JaldaLinContext.Client.Servers.CurrentAsync.UpdateTemplateEmbeddingsAsync(vectorDbInfo);
			// For example, 3 updated templates append " Updated 3 template embeddings
			// successfully." to the success text.
			message += $" Updated {updatedTemplatesCount} template embeddings successfully.";
			
			InfoBoxWPF.ShowMessage(message);
		}
		catch (AggregateException ae)
		{
			// Each inner exception is shown as its own warning.
			foreach (var ie in ae.InnerExceptions)
			{
				InfoBoxWPF.ShowWarning(ie.Message);
			}
		}
		catch (Exception e)
		{
			InfoBoxWPF.ShowWarning(e.Message);
		}
	}

	protected override DatabaseInfo GetDbInfo()
	{
		var connectionInfoUi = new ConnectionInfoUIWPF();
		connectionInfoUi.AskForDatabaseName = true;

		var providers = new List<DataProviderType> {DataProviderType.PostgreSql};
		return connectionInfoUi.GetDbInfo(null, "ServerVectorDbInfo", false, providers.ToList());
	}
}
