/*
 * A variant of the maps control that hides the details panel and edits each replacement in a modal
 * FormConnectionColl dialog instead. AddMap clears the new replacement again if that dialog is
 * cancelled. EditMap copies the dialog's DatabaseInfo back only on OK and keeps CreateNewTable.
 * With the sync and selection overrides left empty, the timer and row selection no longer touch
 * the maps, so edits happen only through double-click.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.WindowsControls
{
	public class DbConnectionMapsControlWithPopupEdit : DbConnectionMapsControl
	{
		public DbConnectionMapsControlWithPopupEdit()
		{
			navigationBarPanelDetails.Visible = false;
			labelDatabaseConnectionDescription.Visible = true;
			dataGridView.Dock = DockStyle.Fill;
		}

		internal override void AddMap(DatabaseInfoMap map)
		{
			map.NewInfo = new DatabaseInfo();
			//Copy databaseprovider from source connection
			map.NewInfo.DataProvider = map.CurrentInfo.DataProvider;
			map.NewInfo.CreateNewTable = map.CurrentInfo.CreateNewTable;
			// A cancelled dialog leaves no half-made replacement behind.
			if (EditMap(map) == DialogResult.Cancel)
				map.NewInfo = null;
		}

		internal override DialogResult EditMap(DatabaseInfoMap map)
		{
			var recentItems = new List<DataProviderType>();
			recentItems.Add(map.NewInfo.DataProvider);

            FormConnectionColl form = new FormConnectionColl();
			form.DataProviderTypeFilter = recentItems;
			form.RecentItems = new List<DataSource>(DefaultManager.RetrieveRecentDataSources(recentItems));
			form.CurrentInstance = new DataSource(map.NewInfo);
			form.DisableProviderTypeCombo = true;
			form.AskForDatabaseName = true;
			form.ShowSchema = true;

			if (form.ShowDialog() == DialogResult.OK)
			{
				var tmp = map.NewInfo.CreateNewTable;
				map.NewInfo = (form.CurrentInstance as DataSource).DatabaseInfo;
				map.NewInfo.CreateNewTable = tmp;
			}
			_CurrentMap = map;

			RefreshGrid();

			// Returned so AddMap can tell a cancel from OK.
			return form.DialogResult;
		}

		/// <summary>
		/// Empty, so each timer tick only refreshes the toolbar and the grid.
		/// </summary>
		protected override void RefreshNewConnectionInfo()
		{
		}

		protected override void PerformCellChangedAction()
		{
		}

		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize) (this.navigationBarPanelDetails)).BeginInit();
			this.SuspendLayout();
			// 
			// navigationBarPanelDetails
			// 
			this.navigationBarPanelDetails.Location = new System.Drawing.Point(0, 208);
			this.navigationBarPanelDetails.Size = new System.Drawing.Size(530, 252);
			// 
			// labelDatabaseConnectionDescription
			// 
			this.labelDatabaseConnectionDescription.AutoEllipsis = true;
			this.labelDatabaseConnectionDescription.AutoSize = false;
			this.labelDatabaseConnectionDescription.Size = new System.Drawing.Size(530, 29);
			this.labelDatabaseConnectionDescription.Text = Localizable.Messages.AlternateConnectionInformation.Text;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.Name = "DbConnectionMapsControlWithPopupEdit";
			((System.ComponentModel.ISupportInitialize) (this.navigationBarPanelDetails)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
