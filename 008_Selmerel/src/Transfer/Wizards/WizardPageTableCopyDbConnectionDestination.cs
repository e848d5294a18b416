/*
 * Edits the destination connection of a table-copy batch. OnSettingChanged fills the connection
 * control from the batch's destination connection, offering only recent data sources of that same
 * provider. Leaving the page in either direction copies the chosen connection back into the batch
 * and into each setting's destination, then records it as the default connection, the last export
 * connection, the default under "TableCopyDestinationTag" and a recent data source.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.WindowsControls;
using Selmerel.Persistence;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName="DatabaseConnectionPage", Title="Destination Connection", Tooltip="Specify your destination database. Enter the database connection details and credentials for the database you want to use as your destination. Or, you can use an existing data source by selecting it from the Data Source dropdown.")]
	public class WizardPageTableCopyDbConnectionDestination : WizardPageDbConnection, IWizardPageDbBatch, IEditorPage
	{
		#region Interface & Overrides

		public WizardPageTableCopyDbConnectionDestination()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Specifies the batch for the current settings <seealso cref="WizardPageBase.Setting"/>
		/// </summary>
		public TransferBatchTableCopy Batch
		{
			get { return _Batch; }
			set
			{
				_Batch = value;
				OnSettingChanged();
			}
		}

		public override bool CanMoveNext
		{
			get
			{
				// Nothing is written back when the base page refuses to move.
				if (!base.CanMoveNext) return false;

				// The batch is updated first so the defaults below record the newly chosen
				// connection.
				UpdateDestinationDb();

				DefaultManager.SetDefaultDbInfo(Batch.DestinationDbInfo);
				DefaultManager.SetLastExportConnection(Batch.DestinationDbInfo);
				DefaultManager.SetDefaultDbInfo("TableCopyDestinationTag", Batch.DestinationDbInfo);
				DefaultManager.SaveDataSourceToMru(Batch.DestinationDbInfo);

				return true;
			}
		}

		public override bool CanMoveBack
		{
			get
			{
				// Going back saves the connection the same way, so edits are kept.
				if (!base.CanMoveBack) return false;

				UpdateDestinationDb();

				DefaultManager.SetDefaultDbInfo(Batch.DestinationDbInfo);
				DefaultManager.SetLastExportConnection(Batch.DestinationDbInfo);
				DefaultManager.SetDefaultDbInfo("TableCopyDestinationTag", Batch.DestinationDbInfo);
				DefaultManager.SaveDataSourceToMru(Batch.DestinationDbInfo);

				return true;
			}
		}

		protected override void OnSettingChanged()
		{
			base.OnSettingChanged();

			// The schema field is shown and the provider type is fixed, so the user can change the
			// connection but not the provider.
			connectionInfoCollControl.ShowSchema = true;
			connectionInfoCollControl.DisableProviderTypeCombo = true;
			List<DataProviderType> types = new List<DataProviderType>();
			types.Add(Batch.DestinationDbInfo.DataProvider);
			connectionInfoCollControl.RecentlyUsed = DefaultManager.RetrieveRecentDataSources(types);
			connectionInfoCollControl.CurrentInstance = new Selmerel.Persistence.DataSource(Batch.DestinationDbInfo);
		}

		private void UpdateDestinationDb()
		{
			// Each destination gets a new DatabaseInfo built from the chosen connection, keeping
			// its own table info and taking the batch's CreateNewTable flag.
			Batch.DestinationDbInfo = connectionInfoCollControl.CurrentInstance.DatabaseInfo;

			foreach (TransferSetting setting in Batch.Settings)
			{
				var destination = (DbLayout)setting.Destination;
				var tableInfo = destination.DbInfo.TableInfo;

				var dbInfo = new DatabaseInfo(Batch.DestinationDbInfo);
				dbInfo.TableInfo = tableInfo;
				dbInfo.CreateNewTable = Batch.CreateNewTable;
				destination.DbInfo = dbInfo;

                // A schema named on the connection becomes every destination's table schema;
                // without one, TableSchema stays as the copied DatabaseInfo holds it.
                if (!string.IsNullOrEmpty(connectionInfoCollControl.CurrentInstance.DatabaseInfo.Schema))
                {
                    dbInfo.TableSchema = connectionInfoCollControl.CurrentInstance.DatabaseInfo.Schema;
                }

				// The writer options get the same object, so they also see the schema set above.
				destination.WriterOptions.DbInfo = dbInfo;
			}
		}

		#endregion

		#region Private Fields

		private Selmerel.Transfer.TransferBatchTableCopy _Batch;
		private IContainer components;

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// connectionInfoCollControl
			//
			this.connectionInfoCollControl.AutoScroll = true;
			this.connectionInfoCollControl.Size = new System.Drawing.Size(504, 260);
			//
			// WizardPageTableCopyDbConnectionDestination
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "WizardPageTableCopyDbConnectionDestination";
			this.Size = new System.Drawing.Size(504, 260);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
