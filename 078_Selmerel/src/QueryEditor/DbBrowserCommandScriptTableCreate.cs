using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the script table create command.
	/// </summary>
	internal class DbBrowserCommandScriptTableCreate : DbBrowserCommandScriptTableBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandScriptTableCreate"/> class.
		/// </summary>
		public DbBrowserCommandScriptTableCreate()
		{
			Name		= "ScriptTableCreate";
			Descriptor	= Localizable.Commands.DbBrowserCommandScriptTableCreate;
        }

        #endregion
		#region Protected Methods

		/// <summary>
		/// Gets the script containing the table create script for the specified 
		/// table.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		protected override string GetTableScript(Table table)
		{
			try
			{
				// The provider may return several statements. Passes false and true as the second
				// and third arguments.
				var scripts = DbInfo.GetProvider().GetCreateTableScript(table, false, true);
				// Joins the statements with newlines into one script.
				return CombineCommands(scripts);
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
