using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the QueryEditorCommandForeignKeyDrop command.
	/// </summary>
	internal class QueryEditorCommandForeignKeyDrop : DbBrowserCommandForeignKeyBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="QueryEditorCommandForeignKeyDrop"/> class.
		/// </summary>
		public QueryEditorCommandForeignKeyDrop()
		{
			Name			= "DropForeignKey";
			Descriptor		= Localizable.Commands.QueryEditorCommandForeignKeyDrop;
        }
		#endregion

		#region Protected Methods

		/// <summary>
		/// Drops the given foreign key.
		/// </summary>
		/// <param name="key">An instance of a <see cref="ForeignKey"/> object.</param>
		protected override void PerformForeignKeyCommand(ForeignKey key)
		{
			try
			{
				// A null or empty script ends the method without executing anything and without
				// telling the user.
				var script = DbInfo.GetProvider().GetDropForeignKeyScript(key);
				if (string.IsNullOrEmpty(script))
					return;
				// Executes at once, with no confirmation prompt.
				DbInfo.GetProvider().ExecuteNonQuery(script, DbInfo);
				// Refreshes only after a successful drop.
				DbBrowserControlTree?.RefreshSelectedTable();
			}
			catch (DbProviderException ex)
			{
				InfoBoxInvoker.ShowError(Form, ex);
			}
		}
		#endregion
	}
}
