/*
 * Source connection page, parallel to the destination page but working on the layout's reader
 * options. On moving on, it narrows the chosen DatabaseInfo's provider filter to its own provider
 * and stores the connection. It saves it as the last, default and recent connection and offers to
 * clear the source fields if the connection changed. On setting load it records the original
 * connection and disables the provider combo when the filter names only one provider.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DatabaseConnectionPage", Title = "Source Connection", Tooltip = "Specify your source database. Enter the database connection details and credentials for the database you want to use as your destination." + " Or, you can use an existing data source by selecting it from the Data Source dropdown.")]
	public partial class WizardPageDbConnectionSource : WizardPageDbConnection
	{
		public WizardPageDbConnectionSource()
		{
			InitializeComponent();
		}

		public override bool CanMoveNext
		{
			get
			{
				// Nothing below runs unless the base test connection opened; each read of this
				// property repeats these steps.
				if (!base.CanMoveNext)
					return false;

				// The filter is set on the same object that becomes ReaderOptions.DbInfo, so the
				// layout's reader connection carries a one-entry filter naming its provider, the
				// case OnSettingChanged handles by locking the provider combo.
				var providerFilter = new List<DataProviderType>();
				providerFilter.Add(connectionInfoCollControl.CurrentInstance.DatabaseInfo.DataProvider);
				connectionInfoCollControl.CurrentInstance.DatabaseInfo.providerFilter = providerFilter;

				var layout = (DbLayout) this.Setting.Source;
				layout.ReaderOptions.DbInfo = connectionInfoCollControl.CurrentInstance.DatabaseInfo;

				//set preferred source connection
				DefaultManager.SetLastExportConnection(layout.ReaderOptions.DbInfo);
				DefaultManager.SetDefaultDbInfo(layout.ReaderOptions.DbInfo);

				DefaultManager.SaveDataSourceToMru(layout.ReaderOptions.DbInfo);

				// The prompt needs existing fields and an original connection with server and
				// database set; answering No keeps the fields, and the move goes ahead either way.
				if (Setting.Source.Fields.Count > 0 &&
				    !string.IsNullOrEmpty(_OriginalDbInfo.Server) &&
				    !string.IsNullOrEmpty(_OriginalDbInfo.Database) &&
				    !DbProviderBase.IsIdenticalConnections(_OriginalDbInfo, layout.ReaderOptions.DbInfo))
				{
					if (InfoBox.ShowYesNoWithCaption(
						    Localizable.Messages.ConnectionHasBeenChangedDoYouWantToRebuildYourDestinationFieldsLayoutIfYouChoseNoYouCanRebuildDestinationFieldsLayoutInTheSourceFieldsPageByClickingTheRefreshCommand.Text,
						    Localizable.Messages.SourceFields.Text) == DialogResult.Yes)
					{
						Setting.Source.Fields.Clear();
					}
				}
				return true;
			}
		}

		protected override void OnSettingChanged()
		{
			var setting = (DbLayout) Setting.Source;
			_OriginalDbInfo = new DatabaseInfo(setting.ReaderOptions.DbInfo);
			// Reset here so the combo is enabled unless the one-provider case below disables it.
			connectionInfoCollControl.DisableProviderTypeCombo = false;

			if (_OriginalDbInfo.providerFilter == null || _OriginalDbInfo.providerFilter.Count == 0)
			{
				connectionInfoCollControl.DataProviderTypeFilter = Common.GetFilterForSupportedProviders();
			}
			else
			{
				connectionInfoCollControl.DataProviderTypeFilter = _OriginalDbInfo.providerFilter;
				
				//If data provider type is only one in the filter, the combo should be disabled.
				if (_OriginalDbInfo.providerFilter.Count == 1)
				{
					connectionInfoCollControl.DisableProviderTypeCombo = true;
				}
			}
			
			// Recent sources are filtered with the filter chosen above, so that assignment must
			// come first.
			connectionInfoCollControl.RecentlyUsed = DefaultManager.RetrieveRecentDataSources(connectionInfoCollControl.DataProviderTypeFilter);
			connectionInfoCollControl.CurrentInstance = new DataSource(setting.ReaderOptions.DbInfo);

			base.OnSettingChanged();
		}
	}
}
