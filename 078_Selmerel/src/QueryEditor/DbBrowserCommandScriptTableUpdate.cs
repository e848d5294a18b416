using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the script table update command.
	/// </summary>
	internal class DbBrowserCommandScriptTableUpdate : DbBrowserCommandScriptTableBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandScriptTableUpdate"/> class.
		/// </summary>
		public DbBrowserCommandScriptTableUpdate()
		{
			Name		= "ScriptTableUpdate";
			Descriptor	= Localizable.Commands.DbBrowserCommandScriptTableUpdate;
        }
		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the script containing the table update script for the specified 
		/// table.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		protected override string GetTableScript(Table table)
		{
			// Provider exceptions are not handled here; only the base Perform's CPException catch
			// applies.
			return DbInfo.GetProvider().GetUpdateScript(table, DbInfo); 
		}
		#endregion
	}
}
