using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the QueryEditorCommandForeignKeyScriptDrop command.
	/// </summary>
	internal class QueryEditorCommandForeignKeyScriptDrop : DbBrowserCommandScriptBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="QueryEditorCommandForeignKeyScriptDrop"/> class.
		/// </summary>
		public QueryEditorCommandForeignKeyScriptDrop()
		{
			Name			= "ScriptForeignKeyDrop";
			Descriptor		= Localizable.Commands.QueryEditorCommandForeignKeyScriptDrop;
        }
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the script for this command.
		/// </summary>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		public override string GetScript()
		{
			// With no foreign key selected an empty script is returned, and the base Perform then
			// does nothing.
			var fk = SelectedForeignKey;
			if (fk == null)
				return string.Empty;

			// Produces the script only; unlike QueryEditorCommandForeignKeyDrop, it executes
			// nothing.
			return DbInfo.GetProvider().GetDropForeignKeyScript(fk);
		}
		#endregion
	}
}
