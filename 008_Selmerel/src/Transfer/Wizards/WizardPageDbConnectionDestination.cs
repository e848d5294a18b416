/*
 * Destination connection page. When the setting loads, it records the layout's current connection
 * and fills the control with it, its provider filter and recent data sources. When the user moves
 * on, it stores the chosen connection in the writer options and saves it as the last, default and
 * recent connection. It then offers to clear the destination fields if the connection changed.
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
	[PageProperties(ImageName = "DatabaseConnectionPage", Title = "Destination Connection", Tooltip = "Specify your destination database. Enter the database connection details and credentials for the database you want to use as your destination." + " Or, you can use an existing data source by selecting it from the Data Source dropdown.")]
	public partial class WizardPageDbConnectionDestination : WizardPageDbConnection
	{
		public WizardPageDbConnectionDestination()
		{
			InitializeComponent();
		}

		public override bool CanMoveNext
		{
			get
			{
				// The base check opens a test connection first, so nothing below runs for a
				// connection that cannot be opened; each read of this property repeats every step
				// below.
				if (!base.CanMoveNext)
					return false;

				var layout = (DbLayout) this.Setting.Destination;
				// CreateNewTable is saved before DbInfo is replaced by the control's instance and
				// restored afterwards, so the table-creation choice survives a connection change.
				var createNewTable = layout.WriterOptions.DbInfo.CreateNewTable;

				layout.WriterOptions.DbInfo = connectionInfoCollControl.CurrentInstance.DatabaseInfo;
				layout.WriterOptions.DbInfo.CreateNewTable = createNewTable;

				//set preferred destination connection
				DefaultManager.SetLastImportConnection(layout.WriterOptions.DbInfo);
				DefaultManager.SetDefaultDbInfo(layout.WriterOptions.DbInfo);

				DefaultManager.SaveDataSourceToMru(layout.WriterOptions.DbInfo);

				// The prompt appears only when fields exist and the original connection had both
				// server and database set, so a fresh layout with an empty server never asks;
				// answering No keeps the fields, and the move goes ahead either way.
				if (Setting.Destination.Fields.Count > 0 &&
				    !string.IsNullOrEmpty(_OriginalDbInfo.Server) &&
				    !string.IsNullOrEmpty(_OriginalDbInfo.Database) &&
				    !DbProviderBase.IsIdenticalConnections(_OriginalDbInfo, layout.WriterOptions.DbInfo))
				{
					if (InfoBox.ShowYesNoWithCaption(
						    Localizable.Messages.ConnectionHasBeenChangedDoYouWantToRebuildYourDestinationFieldsLayoutIfYouChoseNoYouCanRebuildDestinationFieldsLayoutInTheDestinationFieldsPageByClickingTheRefreshCommand.Text,
						    Localizable.Messages.DestinationFields.Text) == DialogResult.Yes)
					{
						Setting.Destination.Fields.Clear();
					}
				}

				return true;
			}
		}

		protected override void OnSettingChanged()
		{
			var layout = (DbLayout) this.Setting.Destination;
			// Built from the layout's DbInfo before the control can change it, giving CanMoveNext
			// a baseline to compare against.
			_OriginalDbInfo = new DatabaseInfo(layout.WriterOptions.DbInfo);
			connectionInfoCollControl.ShowSchema = true;

			// A null or empty filter falls back to all supported providers.
			if (_OriginalDbInfo.providerFilter == null || _OriginalDbInfo.providerFilter.Count == 0)
			{
				connectionInfoCollControl.DataProviderTypeFilter = Common.GetFilterForSupportedProviders();
			}
			else
			{
				connectionInfoCollControl.DataProviderTypeFilter = _OriginalDbInfo.providerFilter;
			}

			connectionInfoCollControl.DisableProviderTypeCombo = false;
			// Recent data sources are fetched with the filter just assigned, so the filter must be
			// set first.
			connectionInfoCollControl.RecentlyUsed =
				new List<DataSource>(DefaultManager.RetrieveRecentDataSources(connectionInfoCollControl.DataProviderTypeFilter));
			connectionInfoCollControl.CurrentInstance = new DataSource(layout.WriterOptions.DbInfo);

			base.OnSettingChanged();
		}
	}
}
