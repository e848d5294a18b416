using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the script table drop command.
	/// </summary>
	internal class DbBrowserCommandScriptTableDrop : DbBrowserCommandScriptTableBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandScriptTableDrop"/> class.
		/// </summary>
		public DbBrowserCommandScriptTableDrop()
		{
			Name		= "ScriptTableDrop";
			Descriptor	= Localizable.Commands.DbBrowserCommandScriptTableDrop;
        }

		#region Protected Methods

		/// <summary>
		/// Gets the script containing the table drop script for the specified 
		/// table.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		protected override string GetTableScript(Table table)
		{
			try
			{
				// The statement text is built here and not by the provider. The table name comes
				// from the provider's BuildTableName. The result ends with "\n" and has no
				// statement terminator.
				return "DROP TABLE " + DbInfo.GetProvider().BuildTableName(table) + "\n";
			}
			catch (DbProviderException ex)
			{
				// A provider failure is shown to the user, and an empty script is returned so that
				// no destination is written.
				InfoBoxInvoker.ShowError(Form, ex);
				return string.Empty;
			}
		}
		#endregion
	}
}
