using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the script table insert command.
	/// </summary>
	internal class DbBrowserCommandScriptTableInsert : DbBrowserCommandScriptTableBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandScriptTableInsert"/> class.
		/// </summary>
		public DbBrowserCommandScriptTableInsert()
		{
			Name		= "ScriptTableInsert";
			Descriptor	= Localizable.Commands.DbBrowserCommandScriptTableInsert;
        }

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the script containing the table insert script for the specified 
		/// table.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		protected override string GetTableScript(Table table)
		{
			// Passes null as the third argument, and handles no exceptions here.
			return DbInfo.GetProvider().GetInsertScript(table, DbInfo, null); 
		}
		#endregion
	}
}
