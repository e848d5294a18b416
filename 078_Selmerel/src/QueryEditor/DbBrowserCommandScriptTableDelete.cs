using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    /// <summary>
	/// Defines the script table delete command.
	/// </summary>
    internal class DbBrowserCommandScriptTableDelete : DbBrowserCommandScriptTableBase
    {
        #region Constructors

        /// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandScriptTableDelete"/> class.
		/// </summary>
        public DbBrowserCommandScriptTableDelete()
		{
			Name		= "ScriptTableDelete";
			Descriptor	= Localizable.Commands.DbBrowserCommandScriptTableDelete;
		}
        #endregion

        #region Protected Methods

        /// <summary>
		/// Gets the script containing the table delete script for the specified 
		/// table.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		protected override string GetTableScript(Table table)
		{
			// No exception handling here: a provider exception propagates unless it is a
			// CPException, which the base Perform catches. Argument order is table, then DbInfo.
			return DbInfo.GetProvider().GetDeleteScript(table, DbInfo); 
		}
		#endregion
	}
}
