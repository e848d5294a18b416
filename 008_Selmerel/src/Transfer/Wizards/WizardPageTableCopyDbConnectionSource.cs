/*
 * Edits the source connection of a table-copy batch. OnSettingChanged fills the connection control
 * from the batch's source connection, offering only recent data sources of that provider. Leaving
 * the page in either direction copies the chosen connection into the batch, checks that each
 * setting's table exists in it, points the tables that exist at the new connection and removes the
 * rest from the batch. The connection is then recorded as the default, the last import connection,
 * the default under "TableCopySourceTag" and a recent data source.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName="DatabaseConnectionPage", Title="Source Connection", Tooltip="Specify your source database. Enter the database connection details and credentials for the database you want to use as your destination. Or, you can use an existing data source by selecting it from the Data Source dropdown.")]
	public class WizardPageTableCopyDbConnectionSource : WizardPageDbConnection, IWizardPageDbBatch, IEditorPage
	{
		#region Interface & Overrides

		public WizardPageTableCopyDbConnectionSource()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext) return false;

				// The batch is updated first so the defaults below record the newly chosen
				// connection.
				UpdateSourceDb();

				DefaultManager.SetDefaultDbInfo(Batch.SourceDbInfo);
				DefaultManager.SetLastImportConnection(Batch.SourceDbInfo);
				DefaultManager.SetDefaultDbInfo("TableCopySourceTag", Batch.SourceDbInfo);
				DefaultManager.SaveDataSourceToMru(Batch.SourceDbInfo);

				return true;
			}
		}

		public override bool CanMoveBack
		{
			get
			{
				if (!base.CanMoveBack) return false;
				UpdateSourceDb();
				DefaultManager.SetDefaultDbInfo(Batch.SourceDbInfo);
				DefaultManager.SetLastImportConnection(Batch.SourceDbInfo);
				DefaultManager.SetDefaultDbInfo("TableCopySourceTag", Batch.SourceDbInfo);
				DefaultManager.SaveDataSourceToMru(Batch.SourceDbInfo);

				return true;
			}
		}

		/// <summary>
		/// Specifies the batch for the current settings <seealso cref="WizardPageBase.Setting"/>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TransferBatchTableCopy Batch
		{
			get { return _Batch; }
			set
			{
				_Batch = value;
				OnSettingChanged();
			}
		}

		protected override void OnSettingChanged()
		{
			base.OnSettingChanged();

			// Unlike the destination page the schema field is not shown; the provider type is
			// still fixed.
			connectionInfoCollControl.DisableProviderTypeCombo = true;
			List<DataProviderType> types = new List<DataProviderType>();
			types.Add(Batch.SourceDbInfo.DataProvider);
			connectionInfoCollControl.RecentlyUsed = DefaultManager.RetrieveRecentDataSources(types);
			connectionInfoCollControl.CurrentInstance = new Selmerel.Persistence.DataSource(Batch.SourceDbInfo);
		}

		private void UpdateSourceDb()
		{
			// Example: with settings for A, B and C and a new source lacking B, A and C are
			// pointed at the new source and B is removed.
			Batch.SourceDbInfo = connectionInfoCollControl.CurrentInstance.DatabaseInfo;

			IDbProvider provider = Batch.SourceDbInfo.GetProvider();
			DbLayout source;
			TableInfo tableInfo;
			List<TransferSetting> settings = new List<TransferSetting>();
			foreach (TransferSetting setting in Batch.Settings)
			{
				source = (DbLayout)setting.Source;
				tableInfo = source.DbInfo.TableInfo;
				try
				{
					// A table that is missing, or whose check throws DbProviderException, is
					// queued for removal instead of being updated.
					if (provider.DoesTableExist(Batch.SourceDbInfo, tableInfo))
					{
						var dbInfo = new DatabaseInfo(Batch.SourceDbInfo);
						dbInfo.TableInfo = tableInfo;
						source.DbInfo = dbInfo;
						source.ReaderOptions.DbInfo = dbInfo;
					}
					else settings.Add(setting);
				}
				catch (DbProviderException)
				{
					settings.Add(setting);
				}
			}
			// Removal waits until the loop ends so Batch.Settings is not changed while it is being
			// enumerated.
			for (int i = 0; i < settings.Count; i++)
				Batch.Settings.Remove(settings[i]);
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
			// WizardPageTableCopyDbConnectionSource
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "WizardPageTableCopyDbConnectionSource";
			this.Size = new System.Drawing.Size(504, 260);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
