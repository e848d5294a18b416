/*
 * Wizard page where the user enters a database connection. The embedded connection control holds
 * the database info being edited. A test button opens a tester dialog for that info. CanMoveNext
 * allows leaving the page only after the provider is set, a connection opens and the provider
 * accepts the info. Any failure is shown in an info box.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
	/// <summary>
	/// Interaction logic for PageDbConnectionWPF.xaml
	/// </summary>
	[WizardPageDescription(Constants.DbConnection)]
	public partial class PageDbConnectionWPF : BaseDataFlowItemEditorControlWPF
	{
	    public DatabaseInfo _OriginalDbInfo;

		public PageDbConnectionWPF()
		{
			this.InitializeComponent();

			// The provider-type combo is disabled and then enabled again, so it ends up enabled.
			this.connectionInfoCollControl.DisableProviderTypeCombo = true;
			this.bitmapButtonTestConnection.Click+= bitmapButtonTestConnection_Click;
			this.connectionInfoCollControl.DisableProviderTypeCombo = false;
			this.connectionInfoCollControl.WhereClause = null;
            // Makes the connection control ask the user for a database name.
            connectionInfoCollControl.AskForDatabaseName = true;
		}

	    public DataSourceCollectionControlWithOnlyConnectionInfoWPF ConnectionInfoCollControl => connectionInfoCollControl;

	    /// <summary>
	    /// Reading this property opens a real connection and can show a message box, so each read
	    /// has side effects.
	    /// </summary>
	    public bool CanMoveNext
        {
	        get
	        {
	            var databaseInfo = ConnectionInfoCollControl.CurrentInstance.DatabaseInfo;

	            try
	            {
	                // A missing provider and the NullDbProvider placeholder are treated alike.
	                // Both raise the same "not set" message that is caught below.
	                if (!databaseInfo.IsProviderSet() || databaseInfo.GetProvider() is NullDbProvider)
	                {
	                    throw new DbProviderException(
	                        Localizable.Messages.DatabaseInfoNotSet.Text);
	                }

	                // The connection is opened only to prove it works, and is disposed at once.
	                using (databaseInfo.CreateAndOpenConnection())
	                {
	                }

	                databaseInfo.GetProvider().VerifyDatabaseInfo(databaseInfo);
	            }
	            catch (DbProviderException exc)
	            {
	                InfoBoxWPF.Show(exc.Message);
	                return false;
	            }
	            catch (CPException exc)
	            {
	                InfoBoxWPF.Show(exc.Message);
	                return false;
	            }
	            return true;
	        }
	    }

        private void bitmapButtonTestConnection_Click(object? sender, EventArgs e)
		{
			DataSourceTesterFormWPF form = new DataSourceTesterFormWPF();
            var databaseInfo = ConnectionInfoCollControl.CurrentInstance.DatabaseInfo;
            // The dialog gets the same database info object the page edits, not a separate value.
            form.DatabaseInfo = databaseInfo;
			form.ShowDialog();
		}

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            bitmapButtonTestConnection.Content= Localizable.Controls.WizardPageDbConnection_bitmapButtonTestConnection_Text;
        }
    }
}
