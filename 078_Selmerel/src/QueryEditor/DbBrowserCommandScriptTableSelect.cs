using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the script table select command.
	/// </summary>
	internal class DbBrowserCommandScriptTableSelect : DbBrowserCommandScriptTableBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandScriptTableSelect"/> class.
		/// </summary>
		public DbBrowserCommandScriptTableSelect()
		{
			Name		= "ScriptTableSelect";
			Descriptor	= Localizable.Commands.DbBrowserCommandScriptTableSelect;
        }
		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the script containing the table select script for the specified 
		/// table.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		protected override string GetTableScript(Table table)
		{
			// Passes true as the third argument; provider exceptions are not handled here.
			return DbInfo.GetProvider().GetSelectScript(table, DbInfo, true); 
		}
		#endregion
	}
}
