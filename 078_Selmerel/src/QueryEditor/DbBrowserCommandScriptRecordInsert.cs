using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the script record insert command.
	/// </summary>
	internal class DbBrowserCommandScriptRecordInsert : DbBrowserCommandScriptTableBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandScriptRecordInsert"/> class.
		/// </summary>
		public DbBrowserCommandScriptRecordInsert()
		{
			Name		= "ScriptTableRecordInsert";
			Descriptor	= Localizable.Commands.DbBrowserCommandScriptRecordInsert;
        }

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the script containing the insert records script for the specified 
		/// table.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		protected override string GetTableScript(Table table)
		{
			try
			{
				// Passes an empty string and 1000 as the third and fourth arguments to the
				// provider.
				return DbInfo.GetProvider().GetRecordInsertScript(DbInfo, table, string.Empty, 1000);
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
