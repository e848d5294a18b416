using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the QueryEditorCommandForeignKeyScriptCreate command.
	/// </summary>
	internal class QueryEditorCommandForeignKeyScriptCreate : DbBrowserCommandScriptBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="QueryEditorCommandForeignKeyScriptCreate"/> class.
		/// </summary>
		public QueryEditorCommandForeignKeyScriptCreate()
		{
			Name			= "ScriptForeignKeyCreate";
			Descriptor		= Localizable.Commands.QueryEditorCommandForeignKeyScriptCreate;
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

			// DbInfo is not null-checked here; enablement already requires it.
			return DbInfo.GetProvider().GetCreateForeignKeyScript(fk);
		}
		#endregion
	}
}
