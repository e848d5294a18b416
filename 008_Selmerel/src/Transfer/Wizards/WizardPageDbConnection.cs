/*
 * Base wizard page for choosing a database connection. The page can only advance once a live
 * connection to the control's current DatabaseInfo opens, and a button shows the same settings in
 * a tester dialog.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.Transfer.Wizards
{
	public partial class WizardPageDbConnection : WizardPageBase
	{
		/// <summary>
		/// Connection the layout had when the setting was loaded; subclasses compare it with the
		/// new one to decide whether to offer clearing the field list.
		/// </summary>
		protected DatabaseInfo _OriginalDbInfo;

		public WizardPageDbConnection()
		{
			InitializeComponent();
			// Overrides the designer value so the provider type stays fixed unless a subclass
			// enables it again.
			connectionInfoCollControl.DisableProviderTypeCombo = true;
		}

		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext)
					return false;

				var dbInfo = connectionInfoCollControl.CurrentInstance.DatabaseInfo;

				try
				{
					// The connection is opened only as a test and disposed at once; provider and
					// CP exceptions are shown and block the move, and other exceptions are not
					// caught here.
					using (dbInfo.CreateAndOpenConnection())
					{
					}
				}
				catch (DbProviderException fdbe)
				{
					InfoBox.Show(fdbe.Message);
					return false;
				}
				catch(CPException exception)
				{
					InfoBox.Show(exception.Message);
					return false;
				}
				return true;
			}
		}

		void bitmapButtonTestConnection_Click(object sender, EventArgs e)
		{
			var tester = new DataSourceTesterForm();
			var dbInfo = connectionInfoCollControl.CurrentInstance.DatabaseInfo;
            
            tester.DatabaseInfo = dbInfo;
			tester.ShowDialog(this);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			bitmapButtonTestConnection.Text = Localizable.Controls.WizardPageDbConnection_bitmapButtonTestConnection_Text;
		}
	}
}
