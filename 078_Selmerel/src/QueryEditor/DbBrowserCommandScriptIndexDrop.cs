using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the script index drop command.
	/// </summary>
	internal class DbBrowserCommandScriptIndexDrop : DbBrowserCommandScriptBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandScriptIndexDrop"/> class.
		/// </summary>
		public DbBrowserCommandScriptIndexDrop()
		{
			Name		= "ScriptIndexDrop";
			Descriptor	= Localizable.Commands.DbBrowserCommandScriptIndexDrop;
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

			// The provider builds the DROP statement for the selected index; DbInfo is not
			// null-checked here.
			return DbInfo.GetProvider().GetDropIndexScript(index);
		}
	}
}
