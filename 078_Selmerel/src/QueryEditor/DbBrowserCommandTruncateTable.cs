using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the truncate table command.
	/// </summary>
	internal class DbBrowserCommandTruncateTable : DbBrowserTableCommandBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandTruncateTable"/> class.
		/// </summary>
		public DbBrowserCommandTruncateTable()
		{
			Name			= "TruncateTable";
			Descriptor		= Localizable.Commands.DbBrowserCommandTruncateTable;
        }

        #endregion
		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether the query editor command
		/// is enabled in the popup menu.
		/// </summary>
		public override bool PopupEnabled	=> 
            DbInfo.DataProvider != DataProviderType.File && DbInfo.GetProvider().SupportsDdl;


        #endregion
		#region Protected Methods

		/// <summary>
		/// Truncates the specified table.
		/// </summary>
		/// <param name="tableInfo">An instance of a <see cref="TableInfo"/> object.</param>
		protected override void PerformTableCommand(TableInfo tableInfo)
		{
			IDbProvider conn = DbInfo.GetProvider();
			try
			{
				// Checks that the table exists before asking for confirmation, so the user is not
				// asked about a missing table.
				if (!conn.DoesTableExist(DbInfo, tableInfo))
				{
					InfoBoxInvoker.ShowMessage(Form, string.Format(
						Localizable.Messages.TableP0DoesNotExist.Text, tableInfo.FullName));
					return;
				}
			}
			catch (DbProviderException ex)
			{
				// When the existence check throws, the error is shown and execution goes on to the
				// confirmation prompt.
				InfoBoxWPF.ShowError(ex);
			}

			// Truncation cannot be undone, so it runs only after explicit confirmation.
			if (!(IsConfirmed(Form, "Are you sure you want to truncate table <" +
				tableInfo.FullName + ">")))
			{
				return;
			}
			var sql = conn.GetTruncateTableScript(tableInfo);

			// A null or empty script means the provider cannot truncate, and the user is told so.
			if (string.IsNullOrEmpty(sql))
			{
				InfoBoxInvoker.ShowMessage(Form, Localizable.Messages.TruncateOperationIsNotSupportedForThisProvider.Text);
				return;
			}

			try
			{
				// Runs directly against the database; the browser tree is not refreshed
				// afterwards.
				conn.ExecuteNonQuery(sql, DbInfo);
			}
			catch (DbProviderException ex)
			{
				InfoBoxInvoker.ShowError(Form, ex);
			}
		}
		#endregion
	}
}
