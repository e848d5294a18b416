using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the script index create command.
	/// </summary>
	internal class DbBrowserCommandScriptIndexCreate : DbBrowserCommandScriptBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandScriptIndexCreate"/> class.
		/// </summary>
		public DbBrowserCommandScriptIndexCreate()
		{
			Name		= "ScriptIndexCreate";
			Descriptor	= Localizable.Commands.DbBrowserCommandScriptIndexCreate;
        }

		/// <summary>
		/// Gets the script contained in this command.
		/// </summary>
		/// <returns>A <see cref="String"/> object containing the script.</returns>
		public override string GetScript()
		{
			// With no index selected an empty script is returned, and the base Perform then does
			// nothing.
			var index = SelectedIndex;
			if (index == null)
				return string.Empty;

			// DbInfo is not null-checked here; enablement already requires it.
			return DbInfo.GetProvider().GetCreateIndexScript(index);
		}
	}
}
