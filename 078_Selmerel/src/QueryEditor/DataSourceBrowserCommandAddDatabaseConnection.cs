/*
 * Adds a database connection, described through the DatabaseInfo prompt, to the data source
 * browser. It then saves the connections to the init file and marks user options as needing
 * saving.
 */
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.QueryEditor
{
	internal class DataSourceBrowserCommandAddDatabaseConnection : DbBrowserCommandBase
	{
		public DataSourceBrowserCommandAddDatabaseConnection()
		{
			Name			= "AddDatabaseEngine";
			Descriptor		= Localizable.Commands.DbBrowserCommandAddDatabaseEngine;

			ImageSource image = IconManager.GetImage(Localizable.Images.DataSourceBrowserIconAddDatabaseConnection);
			MenuImage         = image;
			ToolbarImage      = image;
		}

		public override bool Enabled => true;

		protected override void Perform()
		{
			DatabaseInfo dbInfo = GetDbInfo(_DefaultDbInfoTag, false);
			// A null result or an email provider adds nothing.
			if (dbInfo == null || dbInfo.DataProvider == DataProviderType.Email)
				return;

			IDbProvider provider = dbInfo.GetProvider();

			// do not add this if database name is not specified and it is needed for connection
			if (string.IsNullOrEmpty(dbInfo.Database) && provider is { NeedsDatabaseForConnection: true })
				return;

			// For providers that connect without a database, any entered database name is cleared;
			// a null provider matches neither pattern, so the name is kept and the connection is
			// still added.
			if (provider is { NeedsDatabaseForConnection: false })
			{
				dbInfo.Database = "";
			}

			DataSourceBrowserControl?.AddDataSource(dbInfo);

			// The save and the options flag run on every add that gets this far.
			SaveConnectionsToInitFile();
			UserOptions.NeedsSaving = true;
		}
	}
}
