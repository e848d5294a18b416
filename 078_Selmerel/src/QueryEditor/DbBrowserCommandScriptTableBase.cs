using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
	/// Defines the script table command base.
	/// </summary>
	internal abstract class DbBrowserCommandScriptTableBase : DbBrowserCommandScriptBase
	{
        #region Protected Methods

        /// <summary>
		/// Gets the script for the specified table.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		protected abstract string GetTableScript(Table table);
		#endregion

        #region Constructors

        /// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandScriptTableBase"/> class.
		/// </summary>
		public DbBrowserCommandScriptTableBase()
		{
			// Fallback name for the base class; derived constructors overwrite it.
			Name					= "ScriptTable";
        }

        #endregion
		#region Public Methods

		/// <summary>
		/// Gets the script for this command.
		/// </summary>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		public override string GetScript()
		{
			if (SelectedTable == null)
				return string.Empty;

			// Reloads the full table definition so that scripts see the current columns.
			var table = LoadSelectedTable(SelectedTable);
			// A table that cannot be loaded, or one that has no columns, is reported as not
			// existing. Subclasses are therefore always given at least one column.
			if (table == null || table.Columns.Count == 0)
			{
				InfoBoxInvoker.ShowMessage(Form, string.Format(
					Localizable.Messages.TableP0DoesNotExist.Text, SelectedTable));
				return string.Empty;
			}

			return (GetTableScript(table));
		}
		#endregion
	}
}
