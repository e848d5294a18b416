/*
 * Shows the current database connection as label text beside a button; a click opens a connection
 * dialog seeded with that connection, stores the result through DbInfo, which refreshes the label,
 * and then raises OnDBInfoUpdate.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public partial class DBInfoButtonLabelControl : BaseUserControl
	{
		private DatabaseInfo _DbInfo;

		public DatabaseInfo DbInfo
		{
			get
			{
				return _DbInfo;
			}
			set
			{
				// Null assignments are ignored, so once set DbInfo never returns to null and the
				// label keeps its text.
				if (value == null)
				{
					return;
				}
				_DbInfo = value;
				RefreshControls();
			}
		}

		public event Action OnDBInfoUpdate;

		private void buttonDBInfo_Click(object sender, EventArgs e)
		{
			DbInfo = ShowDBInfo(DbInfo);
			RefreshControls();
			// Raised after every click, even when the dialog is cancelled and DbInfo is unchanged.
			if (OnDBInfoUpdate != null)
			{
				OnDBInfoUpdate();
			}
		}

		public DBInfoButtonLabelControl()
		{
			InitializeComponent();
		}

		private void RefreshControls()
		{
			if (DbInfo != null)
			{
				labelDBInfo.Text = DbInfo.ToString();
			}
		}

		private DatabaseInfo ShowDBInfo(DatabaseInfo DbInfo)
		{
			FormConnectionColl formConnectionColl = new FormConnectionColl();
			formConnectionColl.MruTag = DefaultManager.ConnectionMru;
			formConnectionColl.LoadRecentItems();
			formConnectionColl.AskForDatabaseName = true;
			formConnectionColl.StartPosition = FormStartPosition.CenterParent;
			// With no prior info the dialog starts from a new DatabaseInfo, which is returned on
			// cancel.
			if (DbInfo == null)
			{
				DbInfo = new DatabaseInfo();
			}
			DataSource currentInstance = new DataSource(DbInfo);
			formConnectionColl.CurrentInstance = currentInstance;
			formConnectionColl.ShowSchema = true;
			if (formConnectionColl.ShowDialog(this) == DialogResult.OK)
			{
				DbInfo = formConnectionColl.CurrentInstance.DatabaseInfo;
			}
			return DbInfo;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// Replaces any connection text already shown.
			labelDBInfo.Text = Localization.Localizable.Controls.DBInfoNotsSet;
		}
	}
}
